/*
 * Base for result documents built from files fetched from a target PC, each stored as an XML
 * string in the data dictionary under a name key. Subclasses call CreateXmlWriter, write through
 * the protected helpers, then call CloseXmlWriter to get the text; the helpers do nothing while no
 * writer is open. Key-based helpers go through GetXmlDocument, which parses each file once and
 * caches it. A missing or malformed file therefore just leaves its values out. Section writers
 * copy each source file's Status onto their element, and UpdateRootStatus later folds all those
 * statuses into the root.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.XPath;
using System.Globalization;
using Welbetor.IA.daltaRix.ChronusENG.CIMAgent.Utility;
using Welbetor.IA.daltaRix.ChronusENG.CIMAgent.Utility.XML;
using Welbetor.IA.daltaRix.ChronusENG.Log;
using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Common;

namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Result
{
    public abstract class ResultXml
    {

        #region const
        /// <summary>
        /// Attribute and element names shared by every result document. Changing one changes the
        /// output of all subclasses that use it.
        /// </summary>
        public const string Attribute_ComputerName = "ComputerName";
        public const string Attribute_DateTime = "DateTime";
        public const string Attribute_ErrorCode = "ErrorCode";
        public const string Attribute_id = "id";
        public const string Attribute_Message = "Message";
        public const string Attribute_Name = "Name";
        public const string Attribute_Port = "Port";
        public const string Attribute_Position = "Position";
        public const string Attribute_Revision = "Revision";
        public const string Attribute_Status = "Status";
        public const string Attribute_Type = "Type";
        /// <summary>
        /// Possible values of a Network element's Type attribute, as chosen by GetNetworkBusType.
        /// </summary>
        public const string Attribute_Value_ControlBus = "ControlBus";
        public const string Attribute_Value_OpenBus = "OpenBus";
        public const string Attribute_Value_VnetOpenBus = "OpenBusVnet";
        public const string Element_AdditionalData = "AdditionalData";
        public const string Element_AdditionalDataTop = "AdditionalDataSet";
        public const string Element_AgentStatus = "AgentStatus";
        public const string Element_AV11000 = "AV11000";
        public const string Element_BIOSVersion = "BIOSVersion";
        public const string Element_Children = "Children";
        public const string Element_CPU = "CPU";
        public const string Element_DatDate = "DatDate";
        public const string Element_DatVersion = "DatVersion";
        public const string Element_Devices = "Devices";
        public const string Element_DriverVersion = "DriverVersion";
        public const string Element_EngineVersion = "EngineVersion";
        public const string Element_ExpiredPeriod = "ExpiredPeriod";
        public const string Element_ProductType = "ProductType";
        public const string Element_FirmwareVersion = "FirmwareVersion";
        public const string Element_GenerationTimestamp = "GenerationTimestamp";
        public const string Element_HDDSize = "HDDSize";
        public const string Element_HostName = "HostName";
        public const string Element_InstallDate = "InstallDate";
        public const string Element_IPAddress = "IPAddress";
        public const string Element_KnowledgeBases = "KnowledgeBases";
        public const string Element_License = "License";
        public const string Element_Licenses = "Licenses";
        public const string Element_MACAddress = "MACAddress";
        public const string Element_MemorySize = "MemorySize";
        public const string Element_Network = "Network";
        public const string Element_OSArchitecture = "OSArchitecture";
        public const string Element_OSName = "OSName";
        public const string Element_OSVersion = "OSVersion";
        public const string Element_Patches = "Patches";
        public const string Element_PCComponent = "PCComponent";
        public const string Element_PCInfo = "PCInfo";
        public const string Element_Position = "Position";
        public const string Element_ProductName = "ProductName";
        public const string Element_ProjectID = "ProjectID";
        public const string Element_RedundantPC = "RedundantPC";
        public const string Element_SecurityModelType = "SecurityModelType";
        public const string Element_SecurityUserManagement = "SecurityUserManagement";
        public const string Element_SecurityVersion = "SecurityVersion";
        public const string Element_SerialNumber = "SerialNumber";
        public const string Element_Softwares = "Softwares";
        public const string Element_SubnetMask = "SubnetMask";
        public const string Element_Vendor = "Vendor";
        public const string Element_Version = "Version";
        #endregion const

        /// <summary>
        /// ターゲットPCから取得したファイルをストリームの形で受け取るためのメンバ変数
        /// </summary>
        private IDictionary<string, string> data;

        /// <summary>
        /// Parsed files keyed like data. A key mapped to null means its file failed to parse, so it
        /// is neither parsed nor logged again.
        /// </summary>
        private IDictionary<string, XmlDocument> xmlDocuments;

        /// <summary>
        /// XMLを生成するために使用するXmlWriterWithEncodingのインスタンス
        /// </summary>
        private IXmlWriterWithEncoding xmlWriter;

        /// <summary>
        /// XML生成で使用するターゲットのIPアドレス
        /// </summary>
        protected string ipAddress;

        /// <summary>
        /// Optional error code and message. The base class never writes errorCode itself, and
        /// ErrorXml is where both are written out.
        /// </summary>
        protected ErrorCode errorCode;

        protected string msg;

        /// <summary>
        /// 生成したいXMLのステータスを保持するのに使います。
        /// </summary>
        protected AgentResult status = AgentResult.Success;

        /// <summary>
        /// ロガー
        /// </summary>
        protected ILogger logger;

        /// <summary>
        /// 生成したXMLを返します。実装はサブクラスに委ねる。
        /// </summary>
        /// <returns>生成したXML</returns>
        public abstract string GetXml(string key);

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="data"></param>
        /// <param name="ipAddress"></param>
        /// <param name="status"></param>
        public ResultXml(IDictionary<string, string> data, string ipAddress, AgentResult status) : this(data, ipAddress, status, null, null)
        {
        }

        /// <summary>
        /// Rejects null data so later lookups need no null check. ipAddress and msg may be null,
        /// and WriteAttributeString then leaves those attributes out.
        /// </summary>
        public ResultXml(IDictionary<string, string> data, string ipAddress, AgentResult status, ErrorCode errorCode, string msg)
        {
            if(data == null)
            {
                throw new ArgumentNullException("data");
            }
            this.data = data;
            this.ipAddress = ipAddress;
            this.status = status;
            this.errorCode = errorCode;
            this.msg = msg;
            this.xmlDocuments = new Dictionary<string, XmlDocument>();
            this.logger = LoggerManager.Instance.GetLoggerByObject(this); // このインスタンスの呼び出し元からロガーを取得。
        }

        /// <summary>
        /// XmlWriterを作ります。すでに生成済みの場合は何もしない。
        /// </summary>
        /// <returns>インスタンスを生成した場合だけtrue. すでにインスタンスがあったらfalse</returns>
        protected bool CreateXmlWriter()
        {
            // Only the call that actually creates the writer gets true, which lets GetXml detect a
            // document already in progress and skip writing.
            if(this.xmlWriter == null)
            {
                this.xmlWriter = new XmlWriterWithEncoding();
                return true;
            }
            return false;
        }

        /// <summary>
        /// xmlWriterを閉じて、Xmlテキストを返す。
        /// </summary>
        /// <returns>生成したXMLの文字列</returns>
        protected string CloseXmlWriter()
        {
            // With no open writer the result is an empty string.
            string content = "";
            if(this.xmlWriter != null)
            {
                this.xmlWriter.Close();
                // xmlStringには頭ののStreamReaderへのアクセスは含まれず完全なXML文字列が入っています。
                // 処理は閉じた時点で完了です。
                content = this.xmlWriter.ToString();
                // Disposing and clearing the field lets the same instance build a fresh document
                // on a later GetXml call.
                this.xmlWriter.Dispose();
                this.xmlWriter = null;
            }
            return content;
        }

        /// <summary>
        /// Returns a Closer wrapping WriteEndElement, which the callers dispose through using so
        /// the element gets its end tag. With no writer open it returns null, and a using block
        /// over null skips disposal.
        /// </summary>
        protected Closer WriteStartElement(string name)
        {
            if(this.xmlWriter != null)
            {
                this.xmlWriter.WriteStartElement(name);
                return new Closer(WriteEndElement);
            }
            return null;
        }

        protected void WriteEndElement()
        {
            if(this.xmlWriter != null)
            {
                this.xmlWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Every key-based and node-based element helper ends here, so all of them write nothing
        /// while no writer is open.
        /// </summary>
        protected void WriteElementString(string name, string value)
        {
            if(this.xmlWriter != null)
            {
                this.xmlWriter.WriteElementString(name, value);
            }
        }

        /// <summary>
        /// 取得したデータからxpathの値を足し合わせ、XMLのエレメントを作ります。
        /// </summary>
        /// <param name="name">対象のエレメント名</param>
        /// <param name="key">対象のXMLを格納したDictionaryのキー</param>
        /// <param name="xpath">取得したいノードの値が入っているテキストノードを指すXPath</param>
        protected void WriteElementSum(string name, string key, string xpath)
        {
            // A missing or unparsable file produces no element at all.
            XmlDocument xmlDoc = GetXmlDocument(key);
            if(xmlDoc != null)
            {
                // 対象のノードリストを取得し、その数だけ繰り返す。
                XmlNodeList nodes = xmlDoc.SelectNodes(xpath);
                if(nodes != null)
                {
                    Int64 size = 0;
                    bool hasValue = false;
                    foreach(XmlNode node in nodes)
                    {
                        Int64 value;
                        // Values that do not parse as Int64 are skipped. For disk sizes 100, junk
                        // and 200, the written total is 300.
                        if(Int64.TryParse(node.Value.ToString(), out value))
                        {
                            size += value;
                            hasValue = true;
                        }
                    }
                    // hasValue keeps an element from being written when nothing parsed, while a
                    // real sum of 0 from parsed values is still written.
                    if(hasValue)
                    {
                        WriteElementString(name, size.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// 取得したデータからxpathの値を取り出し、XMLのエレメントを作ります。
        /// </summary>
        /// <param name="name">対象のエレメント名</param>
        /// <param name="key">対象のXMLを格納したDictionaryのキー</param>
        /// <param name="xpath">取得したいノードの値が入っているテキストノードを指すXPath</param>
        protected void WriteElementString(string name, string key, string xpath)
        {
            // SelectSingleNode takes the first match in document order. The XPath must select a
            // text or attribute node, because an element node has a null Value.
            XmlDocument xmlDoc = GetXmlDocument(key);
            if(xmlDoc != null)
            {
                // 対象のノードリストを取得し、その数だけ繰り返す。
                XmlNode node = xmlDoc.SelectSingleNode(xpath);
                if(node != null)
                {
                    string value = node.Value.ToString();
                    WriteElementString(name, value);
                }
            }
        }

        /// <summary>
        /// Unlike WriteElementString, the element is written whenever the file parsed, even if
        /// xpath finds nothing, so the output still carries the file's status.
        /// </summary>
        protected void WriteElementStringWithStatus(string name, string key, string xpath)
        {
            XmlDocument xmlDoc = GetXmlDocument(key);
            if(xmlDoc != null)
            {
                using(WriteStartElement(name))
                {
                    // CIM Agentが返したStatusを解析して、書く
                    AgentResult status;
                    XmlNode statusNode = xmlDoc.SelectSingleNode("/*/@Status");
                    // Falls back to Failed when the source root has no Status or its value is
                    // neither an AgentResult name nor a number that Enum.TryParse accepts.
                    if(statusNode == null || !Enum.TryParse(statusNode.Value, out status))
                    {
                        status = AgentResult.Failed;
                    }
                    WriteAttributeString(Attribute_Status, status.ToString());

                    XmlNode node = xmlDoc.SelectSingleNode(xpath);
                    if(node != null)
                    {
                        WriteString(node.Value.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// 複数XPathから同じElementを出力する
        /// </summary>
        /// <param name="name"></param>
        /// <param name="key"></param>
        /// <param name="xpaths"></param>
        protected void WriteElementString(string name, string key, params string[] xpaths)
        {
            var xmlDoc = GetXmlDocument(key);
            if(xmlDoc != null)
            {
                // 対象のノードリストを取得し、その数だけ繰り返す。
                var nodes = from path in xpaths select xmlDoc.SelectSingleNode(path) into node where node != null select node;
                // The query keeps only paths that matched, in the order given. It is deferred, so
                // it runs once for Count and again for the foreach.
                if(nodes.Count() == 0) { return; }

                // 出力する文字列の生成
                StringBuilder sb = new StringBuilder();
                foreach(var node in nodes)
                {
                    // Each value is trimmed and followed by a space, and the final Trim drops the
                    // last one, so " A " and "B" give "A B".
                    string value = node.Value.ToString().Trim();
                    sb.Append(value);
                    sb.Append(" ");
                }

                // Elementを出力する
                WriteElementString(name, sb.ToString().Trim());
            }
        }

        /// <summary>
        /// 取得したデータをStatus属性付きのエレメントで出力します。
        /// </summary>
        /// <param name="name">対象のエレメント名</param>
        /// <param name="key">対象のXMLを格納したDictionaryのキー</param>
        /// <param name="xpath">取得したいノードの値が入っているテキストノードを指すXPath</param>
        /// <param name="attributeName">追加したいXMLの属性名</param>
        /// <param name="attributeValue">追加したいXMLの属性値</param>
        protected void WriteElementStringWithStatus(string name, string key, string xpath, string attributeName, string attributeValue)
        {
            // Same as the four-argument form, but a found value also gets one extra attribute on
            // its element.
            XmlDocument xmlDoc = GetXmlDocument(key);
            if(xmlDoc != null)
            {
                using(WriteStartElement(name))
                {
                    // CIM Agentが返したStatusを解析して、書く
                    AgentResult status;
                    XmlNode statusNode = xmlDoc.SelectSingleNode("/*/@Status");
                    if(statusNode == null || !Enum.TryParse(statusNode.Value, out status))
                    {
                        status = AgentResult.Failed;
                    }
                    WriteAttributeString(Attribute_Status, status.ToString());

                    XmlNode node = xmlDoc.SelectSingleNode(xpath);
                    if(node != null)
                    {
                        // The extra attribute is written only when xpath matches. It comes before
                        // the text because XmlWriter does not accept attributes after element
                        // content.
                        WriteAttributeString(attributeName, attributeValue);
                        WriteString(node.Value.ToString());
                    }
                }
            }
        }

        protected void WriteString(string value)
        {
            if(this.xmlWriter != null)
            {
                this.xmlWriter.WriteString(value);
            }
        }

        /// <summary>
        /// Writes text into the currently open element, and silently does nothing when node or its
        /// match is missing.
        /// </summary>
        protected void WriteString(XmlNode node, string xpath)
        {
            if(node != null)
            {
                XmlNode target = node.SelectSingleNode(xpath);
                if(target != null)
                {
                    string value = target.Value.ToString();
                    WriteString(value);
                }
            }
        }

        /// <summary>
        /// Converts a WMI-style timestamp (fourteen digits, a fraction, then a signed offset in
        /// minutes) to an ISO 8601 style string. Any text that does not match is written unchanged.
        /// </summary>
        protected void WriteElementDateTime(string name, string key, string xpath)
        {
            XmlDocument xmlDoc = GetXmlDocument(key);
            if(xmlDoc != null)
            {
                // 対象のノードを取得し、変換する。
                XmlNode node = xmlDoc.SelectSingleNode(xpath);
                if(node != null)
                {
                    string value = node.Value.ToString();
                    // The whole value must match. The fractional seconds are matched but dropped
                    // from the result.
                    var match = Regex.Match(value, @"^(?<year>\d{4})(?<month>\d{2})(?<day>\d{2})(?<hour>\d{2})(?<minute>\d{2})(?<second>\d{2})\.\d+(?<timezone>[-+]\d+)$");
                    if(match.Success) {
                        var timeZoneOffsetString = "";
                        var timeZoneOffset = -1; // set invalid value
                        if (Int32.TryParse(match.Groups["timezone"].Value.ToString(), out timeZoneOffset))
                        {
                            // The offset is in minutes: 540 gives +09:00, and -330 gives -5 hours
                            // and -30 minutes, written as -05:30. Division and remainder keep the
                            // sign, so Math.Abs removes it and the sign is taken from the total; 0
                            // becomes +00:00.
                            var offsetH = timeZoneOffset / 60;
                            var offsetM = timeZoneOffset % 60;
                            timeZoneOffsetString = String.Format("{0}{1:00}:{2:00}", ((timeZoneOffset < 0)?"-":"+"), Math.Abs(offsetH), Math.Abs(offsetM));
                        }
                        // The result reads yyyy-MM-ddTHH:mm:ss plus the offset. If the offset
                        // digits did not fit an Int32, no offset is appended.
                        value = String.Format("{0}-{1}-{2}T{3}:{4}:{5}{6}",
                            match.Groups["year"].Value,
                            match.Groups["month"].Value,
                            match.Groups["day"].Value,
                            match.Groups["hour"].Value,
                            match.Groups["minute"].Value,
                            match.Groups["second"].Value,
                            timeZoneOffsetString);    
                    }
                    WriteElementString(name, value);
                }
            }
        }

        /// <summary>
        /// The xpath is evaluated relative to node, which is how per-item values inside a list are
        /// read.
        /// </summary>
        protected void WriteElementString(string name, XmlNode node, string xpath)
        {
            if(node != null)
            {
                // 対象のノードを取得し、変換する。
                XmlNode target = node.SelectSingleNode(xpath);
                if(target != null)
                {
                    string value = target.Value.ToString();
                    WriteElementString(name, value);
                }
            }
        }

        /// <summary>
        /// Same as the node overload, but writes the value upper-cased, so ab-cd becomes AB-CD.
        /// </summary>
        protected void WriteElementUpperString(string name, XmlNode node, string xpath)
        {
            if(node != null)
            {
                // 対象のノードを取得し、変換する。
                XmlNode target = node.SelectSingleNode(xpath);
                if(target != null)
                {
                    string value = target.Value.ToString().ToUpper();
                    WriteElementString(name, value);
                }
            }
        }

        /// <summary>
        /// Null values are dropped rather than written as empty, so callers that need an attribute
        /// to always appear pass an empty string instead. Attributes must be written before any
        /// content of the open element.
        /// </summary>
        protected void WriteAttributeString(string name, string value)
        {
            if(this.xmlWriter != null && value != null)
            {
                this.xmlWriter.WriteAttributeString(name, value);
            }
        }

        /// <summary>
        /// Copies an attribute from a relative match on node. Nothing is written if node or the
        /// match is missing.
        /// </summary>
        protected void WriteAttributeString(string name, XmlNode node, string xpath)
        {
            if(node != null)
            {
                XmlNode target = node.SelectSingleNode(xpath);
                if(target != null)
                {
                    string value = target.Value.ToString();
                    WriteAttributeString(name, value);
                }
            }
        }

        /// <summary>
        /// ルートエレメントに対し、指定された属性を書き出します。
        /// 書き出される属性はコンピューター名、日時、ステータスです。
        /// </summary>
        /// <param name="key">エージェントステータスの属性を読む場合のキーです。nullの場合はインスタンスにより指定されたステータスを利用します。</param>
        protected void WriteRootAttribute(string key)
        {
            // ComputerName holds the target IP address. DateTime is the local time at generation,
            // not a time read from the agent files.
            WriteAttributeString(Attribute_ComputerName, ipAddress);
            WriteAttributeString(Attribute_DateTime, GetDateTimeString(DateTime.Now));
            // keyが指定されていなかったらインスタンスにより提供されたステータスを使う
            if(string.IsNullOrEmpty(key))
            {
                WriteAttributeString(Attribute_Status, status.ToString());
            }
            else
            {
                // keyが指定されていたら、ファイルにあるステータスを使う。
                WriteAttributeStatus(key);
            }
        }

        /// <summary>
        /// 指定されたキーが指すエージェントのリビジョンを属性に出力する。
        /// </summary>
        /// <param name="key">リビジョンを設定するエレメント名</param>
        protected void WriteAttributeRevision(string key)
        {
            // Revision falls back to an empty string, so the attribute is present even when the
            // file is missing or has no root Revision.
            string revision = "";
            XmlDocument xmlDoc = GetXmlDocument(key);
            if(xmlDoc != null)
            {
                XmlNode node = xmlDoc.SelectSingleNode("/*/@Revision");
                if(node != null)
                {
                    revision = node.Value;
                }
            }
            WriteAttributeString(Attribute_Revision, revision);
        }

        /// <summary>
        /// ステータス属性を書き出します。
        /// </summary>
        /// <param name="key">ステータス属性を抜き出したいエージェントのキー</param>
        protected void WriteAttributeStatus(string key)
        {
            // Defaults to Failed when the file is missing or malformed or has no root Status. A
            // found value is copied verbatim and is only checked later by UpdateRootStatus.
            string status = AgentResult.Failed.ToString();
            XmlDocument xmlDoc = GetXmlDocument(key);
            if(xmlDoc != null)
            {
                XmlNode node = xmlDoc.SelectSingleNode("/*/@Status");
                if(node != null)
                {
                    status = node.Value;
                }
            }
            WriteAttributeString(Attribute_Status, status);
        }

        /// <summary>
        /// ノードのステータス属性を書き出します。
        /// </summary>
        /// <param name="node">ステータス属性を抜き出したいノード</param>
        protected void WriteAttributeStatus(XmlNode node)
        {
            // Reads Status from node itself rather than from a file root, with the same Failed
            // default.
            string status = AgentResult.Failed.ToString();
            if(node != null)
            {
                XmlNode target = node.SelectSingleNode("@Status");
                if(target != null)
                {
                    status = target.Value;
                }
            }
            WriteAttributeString(Attribute_Status, status);
        }

        /// <summary>
        /// 指定されたキーが指すXMLに対し、指定されたXPath式を評価して、XmlNodeオブジェクトのコレクションを返します。
        /// </summary>
        /// <param name="key">XPathを評価するXMLのキー</param>
        /// <param name="xpath">評価するXPath</param>
        /// <returns>XmlNodeオブジェクトのコレクション</returns>
        protected XmlNodeList SelectNodes(string key, string xpath)
        {
            // Returns null, not an empty list, when the file is missing or malformed, and the
            // section writers check for that.
            XmlNodeList node = null;
            var doc = GetXmlDocument(key);
            if(doc != null)
            {
                node = doc.SelectNodes(xpath);
            }
            return node;
        }

        protected XmlNode SelectSingleNode(string key, string xpath)
        {
            XmlNode node = null;
            var doc = GetXmlDocument(key);
            if(doc != null)
            {
                node = doc.SelectSingleNode(xpath);
            }
            return node;
        }

        /// <summary>
        /// node must not be null. A missing match gives an empty string instead of null, which the
        /// string concatenations and comparisons below rely on.
        /// </summary>
        protected string GetValueInNodeAsString(XmlNode node, string xpath)
        {
            string val = "";
            var n = node.SelectSingleNode(xpath);
            if(n != null)
            {
                val = n.Value;
            }
            return val;
        }

        /// <summary>
        /// 指定された日時をXMLに書き出すのに適する文字列に変換します。
        /// </summary>
        /// <param name="time">変換対象の日時</param>
        /// <returns>変換後の日時文字列</returns>
        protected string GetDateTimeString(DateTime time)
        {
            // "s" gives yyyy-MM-ddTHH:mm:ss and "%K" appends the kind's offset: +09:00 style for
            // local time such as DateTime.Now, Z for UTC, nothing for an unspecified kind.
            return time.ToString("s") + time.ToString("%K");
        }

        /// <summary>
        /// 指定されたキーが指すXMLドキュメントを取得します。
        /// 取得したXMLドキュメントは内部でキャッシュされているため、呼び出し側は特に還された場合に気にする必要はありません。
        /// </summary>
        /// <param name="key">XMLドキュメントを指す、一意のキー</param>
        /// <returns>指定されたキーが示すXmlドキュメント</returns>
        private XmlDocument GetXmlDocument(string key)
        {
            // key must not be null, because the cache dictionary throws on a null key. A key
            // absent from data is never cached, so each call looks it up again and returns null.
            XmlDocument xmlDoc = null;
            // xmlDocumentにキーが無かったら、
            if(!this.xmlDocuments.TryGetValue(key, out xmlDoc))
            {
                // dataのキーを参照し
                string fileString;
                // Parsing happens only on first use of a key, so files that no section asks for
                // are never parsed.
                if(this.data.TryGetValue(key, out fileString))
                {
                    xmlDoc = new XmlDocument();
                    try
                    {
                        xmlDoc.LoadXml(fileString);
                    }
                    catch(Exception e)
                    {
                        // Xmlのパースにエラーがおきた状況。
                        // 環境やエージェントによって異なるエージェントXMLへのアクセスでその項目だけ空と返せるように、ログを吐くだけにする。
                        logger.Error(string.Format("{0} is invalid xml.", key), e);
                        xmlDoc = null;
                    }
                    // Caches even a failed parse as null. Add cannot collide because this branch
                    // runs only for keys not yet in the cache.
                    this.xmlDocuments.Add(key, xmlDoc);
                }
            }
            return xmlDoc;
        }

        #region MethodsImportingFromPCInfoXmlBuilderImpl
        /// <summary>
        /// セキュリティ情報をXMLに書き出す
        /// </summary>
        protected void WriteSecurityInformation()
        {
            // All three values come from the ConditionFile entry, and a missing or malformed file
            // leaves all three elements out.
            WriteElementString(Element_SecurityVersion, "ConditionFile", @"/condition/securityversion/text()");
            WriteElementString(Element_SecurityModelType, "ConditionFile", @"/condition/modeltype/text()");
            WriteElementString(Element_SecurityUserManagement, "ConditionFile", @"/condition/usermanagement/text()");
        }

        /// <summary>
        /// ライセンス情報をXMLに書き出す。
        /// ライセンス情報はLicense.xmlから抜き出される。
        /// </summary>
        protected void WriteLicenseInformation()
        {
            // The Licenses element is written even when the file is missing, with Status Failed
            // and no children.
            using(WriteStartElement(Element_Licenses))
            {
                WriteAttributeStatus(Element_Licenses);
                var licenses = SelectNodes(Element_Licenses, @"//License");
                if (licenses != null)
                {
                    // id counts licenses from 0 in document order. Each child element is left out
                    // when its value is missing from that license.
                    int index = 0;
                    foreach (XmlNode license in licenses)
                    {
                        using (WriteStartElement(Element_License))
                        {
                            WriteAttributeString(Attribute_id, (index++).ToString());
                            WriteElementString(Element_ProductName, license, "Name/text()");
                            WriteElementString(Element_Version, license, "Version/text()");
                            WriteElementString(Element_Vendor, license, "Vendor/text()");
                            WriteElementString(Element_ProjectID, license, "ProjectID/text()");
                            WriteElementString(Element_ExpiredPeriod, license, "ExpiredPeriod/text()");
                            WriteElementString(Element_ProductType, license, "ProductType/text()");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// パッチ情報をXMLに書き出す。
        /// </summary>
        protected void WritePatchInformation()
        {
            using(WriteStartElement(Element_Patches))
            {
                WriteAttributeStatus(Element_Patches);
                var patches = SelectNodes(Element_Patches, @"//Patch");
                if (patches != null)
                {
                    int index = 0;
                    foreach (XmlNode patch in patches)
                    {
                        using (WriteStartElement(Element_PCComponent))
                        {
                            WriteAttributeString(Attribute_id, (index++).ToString());
                            // The product name always comes from CreateProductName4Patch, so an
                            // element is written even when DisplayName is absent.
                            WriteElementString(Element_ProductName, CreateProductName4Patch(patch));
                            WriteElementString(Element_Version, patch, "@VersionString");
                            WriteElementString(Element_Vendor, patch, "@Publisher");
                            WriteElementString(Element_InstallDate, patch, "@InstallDate");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends the version in parentheses, so DisplayName X with VersionString 1.2 gives
        /// X(1.2). Without a version only the name is returned, and a missing name with a version
        /// gives (1.2).
        /// </summary>
        private string CreateProductName4Patch(XmlNode node)
        {
            var name = GetValueInNodeAsString(node, "@DisplayName");
            var version = GetValueInNodeAsString(node, "@VersionString");
            if (String.IsNullOrEmpty(version))
            {
                return name;
            }
            return String.Format(CultureInfo.InvariantCulture, "{0}({1})", name, version);
        }

        /// <summary>
        /// ウィルス対策情報をXMLに書き出す。
        /// </summary>
        protected void WriteAV11000Information()
        {
            using(WriteStartElement(Element_AV11000))
            {
                WriteAttributeStatus(Element_AV11000);
                // The AV11000 element name also serves as the file key, and each value is the
                // first match anywhere in that file.
                WriteElementString(Element_EngineVersion, Element_AV11000, @"//EngineVersion/text()");
                WriteElementString(Element_DatVersion, Element_AV11000, @"//DatVersion/text()");
                WriteElementString(Element_DatDate, Element_AV11000, @"//DatDate/text()");
            }
        }

        /// <summary>
        /// デバイス情報をXMLに書き出す。
        /// </summary>
        protected void WriteDeviceInformation()
        {
            using(WriteStartElement(Element_Devices))
            {
                WriteAttributeStatus(Element_Devices);
                var devices = SelectNodes(Element_Devices, @"//Device");
                if (devices != null)
                {
                    int index = 0;
                    foreach (XmlNode device in devices)
                    {
                        using (WriteStartElement(Element_PCComponent))
                        {
                            WriteAttributeString(Attribute_id, (index++).ToString());
                            // ProductName is written only when the device has one, while the other
                            // three elements follow the usual skip-if-missing rule.
                            if (device.SelectSingleNode(@"ProductName/text()") != null)
                            {
                                var productName = device.SelectSingleNode(@"ProductName/text()").Value.ToString();
                                XmlNode productIndex = device.SelectSingleNode(@"ProductName/@Index");
                                // A missing Index or Index 1 leaves the name unchanged. Any other
                                // index is appended, so Adapter with Index 2 becomes Adapter(2).
                                string idx = "1";
                                if (productIndex != null)
                                    idx = device.SelectSingleNode(@"ProductName/@Index").Value.ToString();

                                if (idx != "1")
                                {
                                    productName = string.Format("{0}({1})", productName, idx);
                                }
                                WriteElementString(Element_ProductName, productName);
                            }
                            WriteElementString(Element_Vendor, device, @"ProviderName/text()");
                            // The device class is written as the Position element.
                            WriteElementString(Element_Position, device, @"Class/text()");
                            WriteElementString(Element_DriverVersion, device, @"Version/text()");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ナレッジベース情報をXMLに書き出す。
        /// </summary>
        protected void WriteKnowledgeBaseInformation()
        {
            using(WriteStartElement(Element_KnowledgeBases))
            {
                // Status and entries come from the file under the KB key, not under the output
                // element name, with entries at /KB/KB.
                WriteAttributeStatus(@"KB");
                var kbs = SelectNodes(@"KB", @"/KB/KB");
                if(kbs != null)
                {
                    int index = 0;
                    foreach(XmlNode kb in kbs)
                    {
                        using(WriteStartElement(Element_PCComponent))
                        {
                            WriteAttributeString(Attribute_id, (index++).ToString());
                            WriteElementString(Element_ProductName, kb, @"Title/text()");
                            WriteElementString(Element_InstallDate, kb, @"Date/text()");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ソフトウェア情報をXMLに書き出す。
        /// </summary>
        protected void WriteSoftwareInformation()
        {
            using(WriteStartElement(Element_Softwares))
            {
                WriteAttributeStatus(@"InstalledSoftware");
                // Software entries come from the InstalledSoftware key; the Status lookup just
                // above uses the same key, not the output element name.
                var nodes = SelectNodes(@"InstalledSoftware", @"//Software");
                if(nodes != null)
                {
                    int index = 0;
                    foreach(XmlNode node in nodes)
                    {
                        using (WriteStartElement(Element_PCComponent))
                        {
                            WriteAttributeString(Attribute_id, (index++).ToString());
                            WriteElementString(Element_ProductName, node, @"DisplayName/text()");
                            WriteElementString(Element_Version, node, @"DisplayVersion/text()");
                            WriteElementString(Element_Vendor, node, @"Publisher/text()");
                            WriteElementString(Element_InstallDate, node, @"InstallDate/text()");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ネットワーク情報を XML に書き出す。
        /// </summary>
        protected void WriteNetworkInformation()
        {
            // Only adapter configurations whose IPEnabled text is True become Network elements,
            // numbered from 0 in document order. No Network element appears if WmiInfo is missing.
            var nodes = SelectNodes(@"WmiInfo", @"//Win32_NetworkAdapterConfiguration[IPEnabled/text()='True']");
            if( nodes != null ){
                int index = 0;
                foreach( XmlNode node in nodes ){
                    using(WriteStartElement(Element_Network)){
                        WriteAttributeString(Attribute_id, (index++).ToString());

                        // The configuration's Index text links it to its Win32_NetworkAdapter
                        // entry for bus type detection.
                        WriteAttributeString(Attribute_Type, GetNetworkBusType(GetValueInNodeAsString(node, "Index/text()")));

                        WriteElementUpperString(Element_MACAddress, node, "MACAddress/text()");
                        WriteElementUpperString(Element_IPAddress, node, "IPAddress/text()");
                        WriteElementUpperString(Element_SubnetMask, node, "IPSubnet/text()");
                    }
                }
            }
        }

        /// <summary>
        /// 指定インデックスのネットワーク情報からネットワークバスの種別を判定して返す
        /// </summary>
        /// <param name="indexOfNetworkAdapterConfig"></param>
        /// <returns></returns>
        private string GetNetworkBusType(string indexOfNetworkAdapterConfig)
        {
            // Starts at OpenBus and returns it as soon as the adapter or its PnP entity cannot be
            // found. The IDs are inserted into XPath string literals inside single quotes.
            string defaultValue = Attribute_Value_OpenBus;

            // Index で、XPath検索を行う。
            var na = SelectSingleNode("WmiInfo", string.Format("//Win32_NetworkAdapter/Win32_NetworkAdapter[Index/text()='{0}']", indexOfNetworkAdapterConfig));
            if(na == null){ return defaultValue; }

            // PNPDeviceID でXpath検索を行う
            var pnpDeviceId = GetValueInNodeAsString(na, @"PNPDeviceID/text()");
            // The adapter's PNPDeviceID links to the PnP entity, whose hardware ID and description
            // decide the bus type.
            var nodePnp = SelectSingleNode("WmiInfo", string.Format("//Win32_PnPEntity[PNPDeviceID/text()='{0}']", pnpDeviceId));
            if(nodePnp == null) { return defaultValue; }

            // Hardware ID でXpath検索を行う
            var hardwareId = nodePnp.SelectSingleNode("HardwareID/text()");
            // Uses the first HardwareID text under the entity. Without one, the value stays
            // OpenBus and the description check below decides.
            if(hardwareId != null) { defaultValue = GetBusTypeFromHardwareID(hardwareId.Value); }

            // Hardware ID で決まらなければ、vEngnet向け処理（デバイスの説明に基づいて決対応）
            if(defaultValue == Attribute_Value_OpenBus)
            {
                // Runs only when the hardware ID gave OpenBus or was absent, so ControlBus or
                // OpenBusVnet from the hardware ID is kept.
                defaultValue = GetBusType4Virtualization(na, nodePnp);
            }

            return defaultValue;
        }

        /// <summary>
        /// Plain substring tests on the hardware ID. The vendor constant must appear; then either
        /// of the first two device constants gives ControlBus and the third gives OpenBusVnet. An
        /// ID containing VEN_1281 and DEV_001C therefore gives OpenBusVnet, and anything else stays
        /// OpenBus.
        /// </summary>
        private string GetBusTypeFromHardwareID(string hardwareID)
        {
            const string YKGW_VENDORID = "VEN_1281";
            const string YKGW_VNETPCI_DEVID_R23 = "DEV_0003";
            const string YKGW_VNETPCI_DEVID_R31 = "DEV_003F";
            const string YKGW_VNETPCI_DEVID_R32 = "DEV_001C";
            
            string result = Attribute_Value_OpenBus;

            if(hardwareID.Contains(YKGW_VENDORID))
            {
                if(hardwareID.Contains(YKGW_VNETPCI_DEVID_R23) || hardwareID.Contains(YKGW_VNETPCI_DEVID_R31))
                {
                    result = Attribute_Value_ControlBus;
                }
                else if (hardwareID.Contains(YKGW_VNETPCI_DEVID_R32))
                {
                    result = Attribute_Value_VnetOpenBus;
                }
            }

            return result;
        }

        /// <summary>
        /// 仮想向け処理（デバイスの説明に基づいて決める）
        /// </summary>
        /// <param name="networkAdapterNode"></param>
        /// <param name="pnpEntityNode"></param>
        /// <returns></returns>
        private string GetBusType4Virtualization(XmlNode networkAdapterNode, XmlNode pnpEntityNode)
        {
            // 当該PCのデバイスの説明「Description/text()」がVnetアダプタであれば、ControlBusとする。
            var desc = GetValueInNodeAsString(pnpEntityNode, @"Description/text()");
            // The whole Description text is compared case-insensitively, and an absent description
            // is an empty string, which gives OpenBus.
            if (desc.Equals(@"Welbetor Vnet Adapter", StringComparison.InvariantCultureIgnoreCase))
            {
                return Attribute_Value_ControlBus;
            }
            return Attribute_Value_OpenBus;
        }

        protected void WriteAdditionalDataInformation()
        {
            using (WriteStartElement(Element_AdditionalDataTop))
            {
                // With the file missing, the AdditionalDataSet element is still written but stays
                // empty and has no Status attribute.
                var nodes = SelectNodes(Element_AdditionalData, @"//AdditionalDataSet/AdditionalData");
                if (nodes != null)
                {
                    foreach (XmlNode node in nodes)
                    {
                        // Each entry copies only Name, Type and Status, with no id. Status
                        // defaults to Failed when the entry has none.
                        using (WriteStartElement(Element_AdditionalData))
                        {
                            WriteAttributeString(Attribute_Name, node, @"@Name");
                            WriteAttributeString(Attribute_Type, node, @"@Type");
                            WriteAttributeStatus(node);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reparses the finished text and folds every Status attribute, including the root's own,
        /// into the worst one via AgentResultPriority, starting from Success. It then writes that
        /// value to the root and reserializes the document.
        /// </summary>
        protected void UpdateRootStatus(ref string xml)
        {
            if (!String.IsNullOrEmpty(xml))
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(xml);
                    var nodes = doc.SelectNodes("//@Status");
                    AgentResult rootStatus = AgentResult.Success;
                    foreach (XmlNode node in nodes)
                    {
                        try
                        {
                            // Enum.Parse is case-sensitive here and throws on unknown names, which
                            // counts as Failed. Later values are still combined with that result.
                            var result = (AgentResult)System.Enum.Parse(typeof(AgentResult), node.Value);
                            rootStatus = AgentResultPriority.GetWorstResult(rootStatus, result);
                        }
                        catch (Exception e)
                        {
                            logger.Error("Failed to parse AgentResult({0}): {1}",
                                node.Value, e.StackTrace);
                            rootStatus = AgentResult.Failed;
                        }
                    }
                    // A root without a Status attribute is left without one, though the document
                    // is still rewritten.
                    var rootNode = doc.SelectSingleNode("/*/@Status");
                    if (rootNode != null)
                    {
                        rootNode.Value = rootStatus.ToString();
                    }
                    using (IXmlDocumentWriterWithEncoding writer = new XmlWriterWithEncoding())
                    {
                        // The text comes back through a fresh writer, so its formatting follows
                        // that writer rather than the original output.
                        writer.SaveFrom(doc);
                        xml = writer.ToString();
                    }
                }
                catch
                {
                    // 失敗したらあきらめて取得したXMLを返す。
                }
            }
        }
        #endregion MethodsImportingFromPCInfoXmlBuilderImpl
    }
}//namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Result
