using System;

namespace Welbetor.IA.daltaRix.ChronusENG.CIMAgent.Utility.XML
{
    /// <summary>
    /// Writes an XML text with its encoding declared; <see cref="object.ToString"/> gives the text.
    /// </summary>
    public interface IXmlWriterWithEncoding : IDisposable
    {
        void WriteStartElement(string localName);

        void WriteEndElement();

        void WriteElementString(string localName, string value);

        void WriteAttributeString(string localName, string value);

        void WriteString(string text);

        void Close();
    }
}
