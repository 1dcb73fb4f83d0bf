/*
 * Result of GetPCInfo: XML text from XMLRetValBase, an attachments dictionary, and additional data
 * keyed by data type, each key mapping names to byte arrays. The shorter constructors chain to the
 * three-argument one with empty collections, so a constructed instance never starts with null
 * members.
 */
namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor.Result
{
    using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor.Args;
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using dm = Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.DataModel;
    using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor;

    /// <summary>
    /// GetPCInfoRetVal のデータモデルです。
    /// </summary>
    [DataContract]
    public class GetPCInfoRetVal : XMLRetValBase
    {
        /// <summary>
        /// 添付ファイルを取得または設定します。
        /// </summary>
        [DataMember]
        public AttachmentsDictionary Attachments { get; set; }

        /// <summary>
        /// 可変長表現データを取得または設定します。
        /// </summary>
        [DataMember]
        public IDictionary<dm.EnumIdNamePair<dm.AdditionalDataType>, IDictionary<string, Byte[]>> AdditionalData { get; set; }

        /// <summary>
        /// <see cref="GetPCInfoRetVal"/> のインスタンスを初期化します。
        /// </summary>
        public GetPCInfoRetVal()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// <see cref="GetPCInfoRetVal"/> のインスタンスを初期化します。
        /// </summary>
        /// <param name="xml">XML形式のステータス</param>
        public GetPCInfoRetVal(string xml)
            : this(
            xml,
            new AttachmentsDictionary(),
            new Dictionary<dm.EnumIdNamePair<dm.AdditionalDataType>, IDictionary<string, Byte[]>>())
        {
            // ここは何もしない。
        }

        /// <summary>
        /// <see cref="GetPCInfoRetVal"/> のインスタンスを初期化します。
        /// </summary>
        /// <param name="xml">XML形式のステータス</param>
        /// <param name="attachments">添付ファイル</param>
        /// <param name="additionalData">可変長表現データ</param>
        public GetPCInfoRetVal(
            string xml,
            AttachmentsDictionary attachments,
            IDictionary<dm.EnumIdNamePair<dm.AdditionalDataType>, IDictionary<string, Byte[]>> additionalData)
            : base(xml)
        {
            // xml is checked by the base constructor first, so a call with null xml and null
            // attachments reports xml.
            if (attachments == null)
            {
                throw new ArgumentNullException("attachments");
            }

            // An empty additionalData dictionary is accepted; only null is rejected.
            if (additionalData == null)
            {
                throw new ArgumentNullException("additionalData");
            }

            // Both dictionaries are stored by reference, so later changes by the caller show
            // through these properties.
            this.Attachments = attachments;
            this.AdditionalData = additionalData;
        }
    }
}
