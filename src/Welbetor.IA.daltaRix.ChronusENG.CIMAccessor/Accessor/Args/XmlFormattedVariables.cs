namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor.Args
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// XML 形式の文字列を保持するデータモデルです。
    /// </summary>
    [DataContract]
    public class XmlFormattedVariables
    {
        /// <summary>
        /// XML 形式の文字列を取得します。
        /// </summary>
        [DataMember]
        public string XML { get; private set; }

        /// <summary>
        /// <see cref="XmlFormattedVariables"/> のインスタンスを初期化します。
        /// </summary>
        /// <param name="xml">XML形式の文字列</param>
        public XmlFormattedVariables(string xml)
        {
            // Null is refused, but empty or non-XML text is stored unchanged; the content is never
            // parsed here.
            if (xml == null)
            {
                throw new ArgumentNullException("xml");
            }

            this.XML = xml;
        }
    }
}
