/*
 * Builds XML text in memory through one XmlWriter over a StringWriter whose Encoding reports
 * UTF-8, so the XML declaration the writer emits names UTF-8 although the text is a .NET string.
 * Callers either write element by element and then Close, or pass a whole XmlDocument to SaveFrom.
 * ToString reads the buffered text, which is complete only once the writer has been closed or
 * flushed. Dispose closes the writer first and then the string buffer.
 */
using System.IO;
using System.Text;
using System.Xml;

namespace Welbetor.IA.daltaRix.ChronusENG.CIMAgent.Utility.XML
{
    /// <summary>
    /// String writer with UTF-8 encoding: the XML text it writes declares UTF-8.
    /// </summary>
    public class XmlWriterWithEncoding : IXmlWriterWithEncoding, IXmlDocumentWriterWithEncoding
    {
        private readonly StringWriter text = new Utf8StringWriter();

        private readonly XmlWriter writer;

        public XmlWriterWithEncoding()
        {
            // The XmlWriter takes its declared encoding from the StringWriter below it, so
            // Utf8StringWriter decides the encoding. Indent only adds line breaks and indentation.
            writer = XmlWriter.Create(text, new XmlWriterSettings() { Indent = true });
        }

        public void WriteStartElement(string localName)
        {
            writer.WriteStartElement(localName);
        }

        public void WriteEndElement()
        {
            writer.WriteEndElement();
        }

        public void WriteElementString(string localName, string value)
        {
            writer.WriteElementString(localName, value);
        }

        public void WriteAttributeString(string localName, string value)
        {
            writer.WriteAttributeString(localName, value);
        }

        public void WriteString(string value)
        {
            writer.WriteString(value);
        }

        public void SaveFrom(XmlDocument document)
        {
            document.Save(writer);
            // Pushes the XmlWriter's buffered output into text, so ToString gives the whole
            // document without a call to Close.
            writer.Flush();
        }

        public void Close()
        {
            writer.Close();
        }

        public void Dispose()
        {
            writer.Close();
            text.Dispose();
        }

        /// <summary>
        /// The XML text written: after Close or SaveFrom.
        /// </summary>
        public override string ToString()
        {
            return text.ToString();
        }

        /// <summary>
        /// StringWriter.Encoding is UTF-16 by default; without this override the declaration would
        /// name UTF-16.
        /// </summary>
        private class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding
            {
                get { return Encoding.UTF8; }
            }
        }
    }
}
