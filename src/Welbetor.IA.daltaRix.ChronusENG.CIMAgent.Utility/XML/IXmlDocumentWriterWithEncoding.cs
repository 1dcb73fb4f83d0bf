using System;
using System.Xml;

namespace Welbetor.IA.daltaRix.ChronusENG.CIMAgent.Utility.XML
{
    /// <summary>
    /// Writes an <see cref="XmlDocument"/> as a text with its encoding declared; <see cref="object.ToString"/> gives the text.
    /// </summary>
    public interface IXmlDocumentWriterWithEncoding : IDisposable
    {
        void SaveFrom(XmlDocument document);
    }
}
