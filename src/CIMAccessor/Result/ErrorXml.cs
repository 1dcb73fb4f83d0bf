/*
 * Builds a one-element error document for a CIM agent request, shaped like the error XML the
 * target agent itself returns. Every constructor funnels into the six-argument one. That
 * constructor passes an empty data dictionary, the address, status, error code and message to the
 * base class, and keeps the top element name and revision locally. GetXml opens the base writer
 * and writes the top element with Status, Revision, ComputerName, DateTime, an optional ErrorCode
 * and Message attributes. It then closes the writer into a string.
 */
using System;
using System.Collections.Generic;
using Welbetor.IA.daltaRix.ChronusENG.Log;
using Welbetor.IA.daltaRix.ChronusENG.CIMAgent.Utility;
using Welbetor.IA.daltaRix.ChronusENG.CIMAgent.Utility.XML;

namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Result
{
    public class ErrorXml : ResultXml
    {
        /// <summary>
        /// topエレメント
        /// </summary>
        private string topElementName;

        /// <summary>
        /// リビジョン
        /// </summary>
        private string revision;

        /// <summary>
        /// The data dictionary is empty because an error result reads no agent files; passing one
        /// still satisfies the base constructor's null check.
        /// </summary>
        public ErrorXml(string topElementName, string revision, string ipAddress, AgentResult status, ErrorCode errorCode, string msg)
            : base(new Dictionary<string, string>(), ipAddress, status, errorCode, msg)
        {
            if(topElementName == null)
            {
                throw new ArgumentException("topElement = null");
            }

            this.topElementName = topElementName; // ターゲットのCIM Agentが返すエラーXMLといい加減にあわせる。
            // Null becomes empty because the base WriteAttributeString drops null values, so the
            // Revision attribute appears in every error document this class writes.
            this.revision = (revision == null) ? String.Empty : revision ; // ターゲットのCIM Agentが返すエラーXMLにあわせて追加
        }

        public ErrorXml(string topElement, string revision, AgentResult status) : this(topElement, revision, null, status, null, null)
        {
        }

        public ErrorXml(string topElement, AgentResult status) : this(topElement, null, null, status, null, null)
        {
        }

        public ErrorXml(string topElement, string revision, AgentResult status, ErrorCode errorCode, string msg) : this(topElement, revision, null, status, errorCode, msg)
        {
        }

        public ErrorXml(string topElement, AgentResult status, ErrorCode errorCode, string msg) : this(topElement, null, null, status, errorCode, msg)
        {
        }

        public ErrorXml(string topElement, AgentResult status, string msg) : this(topElement, null, null, status, null, msg)
        {
        }

        /// <summary>
        /// Status, error code and message all come from the exception, so e must not be null.
        /// </summary>
        public ErrorXml(string topElement, CIMException e) : this(topElement, null, null, e.Result, e.ErrorCode, e.Message)
        {
        }

        public ErrorXml(string topElement, AgentResult status, ErrorCode errorCode, Exception e) : this(topElement, null, null, status, errorCode, e.Message)
        {
        }

        /// <summary>
        /// 生成したXMLを返します。
        /// </summary>
        /// <param name="key">使用しない。</param>
        /// <returns></returns>
        public override string GetXml(string key = "")
        {
            try
            {
                CreateXmlWriter();
                using (WriteStartElement(topElementName))
                {
                    WriteAttributeString(Attribute_Status, status.ToString());
                    WriteAttributeString(Attribute_Revision, this.revision);
                    WriteAttributeString(Attribute_ComputerName, ipAddress);
                    WriteAttributeString(Attribute_DateTime, GetDateTimeString(DateTime.Now));
                    // ErrorCode needs this explicit check because it is turned into text with
                    // ToString first. A null msg or ipAddress is simply omitted by
                    // WriteAttributeString.
                    if(this.errorCode != null)
                    {
                        WriteAttributeString(Attribute_ErrorCode, this.errorCode.ToString());
                    }
                    WriteAttributeString(Attribute_Message, this.msg);
                }
                return CloseXmlWriter();
            }
            catch(Exception e)
            {
                // Any failure while writing is logged and reported to the caller as an empty
                // string rather than an exception.
                logger.Error("ErrorXML cannot be created.", e);
            }
            return string.Empty;
        }
    }
}//namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Result
