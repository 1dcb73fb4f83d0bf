namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor.Result
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// XML 形式のデータモデル用の基底クラスです。
    /// </summary>
    [DataContract]
    public abstract class XMLRetValBase
    {
        /// <summary>
        /// XML 形式のデータを取得または設定します。
        /// </summary>
        [DataMember]
        public string XML { get; set; }

        /// <summary>
        /// <see cref="XMLRetValBase"/> のインスタンスを初期化します。
        /// </summary>
        protected XMLRetValBase()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// <see cref="XMLRetValBase"/> のインスタンスを初期化します。
        /// </summary>
        /// <param name="xml">XML 形式のデータ</param>
        protected XMLRetValBase(string xml)
        {
            // The parameterless path passes an empty string, so XML starts non-null; the public
            // setter can still assign null later.
            if (xml == null)
            {
                throw new ArgumentNullException("xml");
            }

            this.XML = xml;
        }
    }
}
