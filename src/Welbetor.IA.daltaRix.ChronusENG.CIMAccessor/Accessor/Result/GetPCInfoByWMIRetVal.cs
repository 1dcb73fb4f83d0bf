/*
 * Result of a WMI lookup: XML text from XMLRetValBase plus an attachments dictionary, both
 * serialized by data contract. Every constructor chains to the two-argument one, so the
 * parameterless form yields empty XML and an empty AttachmentsDictionary.
 */
namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor.Result
{
    using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor.Args;
    using System;
    using System.Runtime.Serialization;
    using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor;

    /// <summary>
    /// GetPCInfoByWMIRetVal のデータモデルです。
    /// </summary>
    [DataContract]
    public class GetPCInfoByWMIRetVal : XMLRetValBase
    {
        /// <summary>
        /// 添付ファイルを取得または設定します。
        /// </summary>
        [DataMember]
        public AttachmentsDictionary Attachments { get; set; }

        /// <summary>
        /// <see cref="GetPCInfoByWMIRetVal"/> のインスタンスを初期化します。
        /// </summary>
        public GetPCInfoByWMIRetVal()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// <see cref="GetPCInfoByWMIRetVal"/> のインスタンスを初期化します。
        /// </summary>
        /// <param name="xml">XML形式のステータス</param>
        public GetPCInfoByWMIRetVal(string xml)
            : this(xml, new AttachmentsDictionary())
        {
            // ここは何もしない。
        }

        /// <summary>
        /// <see cref="GetPCInfoByWMIRetVal"/> のインスタンスを初期化します。
        /// </summary>
        /// <param name="xml">XML形式のステータス</param>
        /// <param name="attachments">添付ファイル</param>
        public GetPCInfoByWMIRetVal(
            string xml,
            AttachmentsDictionary attachments)
            : base(xml)
        {
            // base(xml) runs first, so a null xml throws there before attachments is checked.
            if (attachments == null)
            {
                throw new ArgumentNullException("attachments");
            }

            // Only the constructor rejects null; the public Attachments setter assigns whatever it
            // is given.
            this.Attachments = attachments;
        }
    }
}
