/*
 * Builds XML reports about a remote host's WMI data through an IWMIAccessorCore supplied to the
 * constructor. GetWmiInfo binds the core to each requested class in root\cimv2 in turn and writes
 * the chosen properties of every instance. GetInstalledSoftware binds the core to StdRegProv in
 * root\default and walks two Uninstall registry keys to list software. Each method rebinds the
 * shared core, so interleaved calls on one instance would read from whichever class was bound
 * last. Both return an AgentResult and leave xml empty unless the whole document was written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Welbetor.IA.daltaRix.ChronusENG.CIMAgent.Utility;
using Welbetor.IA.daltaRix.ChronusENG.CIMAgent.Utility.XML;
using Welbetor.IA.daltaRix.ChronusENG.Log;

namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor
{
    public class WMIAccessor : IWMIAccessor
    {
        /// <summary>
        /// Holds the currently bound WMI class between Initialize and the reads that follow it.
        /// </summary>
        private IWMIAccessorCore core;
        private ILogger logger;

        public WMIAccessor(IWMIAccessorCore core)
        {
            if (core == null)
            {
                throw new ArgumentNullException("core");
            }

            this.core = core;
            logger = LoggerManager.Instance.GetLoggerByObject(this);
        }

        /// <summary>
        /// properties maps a WMI class name to the property names to output, and a key with a null
        /// list is skipped. For a class Win32_X with two instances, the output holds a Win32_X
        /// element containing one child Win32_X element per instance, with index attributes 0 and
        /// 1.
        /// </summary>
        public AgentResult GetWmiInfo(string ipAddress, IDictionary<string, IList<string>> properties, out string xml)
        {
            #region ArgumentCheck

            if (ipAddress == null)
            {
                throw new ArgumentNullException("ipAddress");
            }
            if (properties == null)
            {
                throw new ArgumentNullException("properties");
            }

            #endregion ArgumentCheck

            AgentResult result = AgentResult.Failed;
            // xml is assigned only after the document is complete, so any exception leaves it
            // empty.
            xml = string.Empty;

            try
            {
                using (IXmlWriterWithEncoding writer = new XmlWriterWithEncoding()) // String writer with UTF-8 encoding
                {
                    writer.WriteStartElement("WmiInfo");
                    {
                        writer.WriteAttributeString("Revision", AccessorRevision.Revision);
                        writer.WriteAttributeString("ComputerName", ipAddress);
                        // The "s" format gives the sortable local date and time, and "%K" appends
                        // the local UTC offset because Now has Local kind; the % lets K stand
                        // alone as a custom specifier.
                        writer.WriteAttributeString("DateTime", String.Format("{0}{1}", DateTime.Now.ToString("s"), DateTime.Now.ToString("%K")));
                        // Status is written as Success up front; a failure returns no XML at all,
                        // so no other value ever appears here.
                        writer.WriteAttributeString("Status", AgentResult.Success.ToString());

                        // プロパティ名と説明によるディクショナリをループする
                        foreach (KeyValuePair<string, IList<string>> property in properties)
                        {
                            if (property.Value == null) continue;

                            // The core is rebound for every key, so each class is queried
                            // separately; for example, ipAddress PC01 gives the scope
                            // \\PC01\root\cimv2.
                            core.Initialize(string.Format("\\\\{0}\\root\\cimv2", ipAddress), property.Key);

                            int index = 0;
                            writer.WriteStartElement(property.Key);
                            // There is no per-class catch, so an exception from the core for any
                            // one class ends the whole report.
                            foreach (IDictionary<string, object> instanceProperties in core.GetProperties()) // IDictionaryのIListにて、デバイス回数分処理をして保存
                            {
                                // 項目ごとに開始終了タグを追加
                                writer.WriteStartElement(property.Key);
                                // index counts instances from 0 within this class and restarts for
                                // the next key.
                                writer.WriteAttributeString("index", index.ToString());

                                // List に指定した文字列プロパティを展開
                                foreach (var propertyName in property.Value)
                                {
                                    object data;
                                    // A requested name that is missing from the class or has a
                                    // null value is left out, not written empty, so sibling
                                    // instances can have different child elements.
                                    if (instanceProperties.TryGetValue(propertyName, out data) && data != null)
                                    {
                                        // XML 情報に変換しつつ全角文字等の置き換えを行う
                                        var text = core.GetText(data);
                                        writer.WriteElementString(propertyName, text);
                                    }
                                }
                                index++; // "index" is increment
                                writer.WriteEndElement();
                            }
                            writer.WriteEndElement();
                        }
                    }
                    writer.WriteEndElement();
                    writer.Close();

                    xml = writer.ToString();
                }

                result = AgentResult.Success;
            }
            // WMI specific exception
            catch (System.Management.ManagementException e)
            {
                logger.Error("GetWmiInfo(WMI) is failed. ErrorCode=" + e.ErrorCode.ToString(), e);
                // Only AccessDenied among WMI status codes becomes PermissionError; codes such as
                // InvalidClass or InvalidNamespace give Failed.
                if (e.ErrorCode == System.Management.ManagementStatus.AccessDenied)
                {
                    result = AgentResult.PermissionError;
                }
                else
                {
                    result = AgentResult.Failed;
                }
            }
            // when authorization problem is. There is a possibility UnauthorizedAccessException is inner exception,
            // there is no way to distinguish Insert it.
            catch (UnauthorizedAccessException e)
            {
                logger.Error("GetWmiInfo(WMI) is failed.", e);
                // This catch sits after ManagementException, so it handles only an
                // UnauthorizedAccessException thrown directly, not one wrapped inside a WMI error.
                result = AgentResult.PermissionError;
            }
            catch(Exception e)
            {
                logger.Error("GetWmiInfo(WMI) is failed.", e);
                result = AgentResult.Failed;
            }

            return result;
        }

        /// <summary>
        /// ソフトウェアがインストールされているレジストリキーからソフトウェア名を読み込みます。
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="xml"></param>
        /// <returns></returns>
        /// <remarks>レジストリキーHKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall配下から読み込みます。</remarks>
        public AgentResult GetInstalledSoftware(string ipAddress, out string xml)
        {
            #region ArgumentCheck

            if (ipAddress == null)
            {
                throw new ArgumentNullException("ipAddress");
            }

            #endregion ArgumentCheck

            AgentResult result = AgentResult.Failed;
            // As in GetWmiInfo, xml is set only after the document is finished, so every failure
            // path returns it empty.
            xml = string.Empty;

            try
            {
                using (IXmlWriterWithEncoding writer = new XmlWriterWithEncoding()) // String writer with UTF-8 encoding
                {
                    writer.WriteStartElement("InstalledSoftware");
                    {
                        writer.WriteAttributeString("Revision", AccessorRevision.Revision);
                        writer.WriteAttributeString("ComputerName", ipAddress);
                        writer.WriteAttributeString("DateTime", String.Format("{0}{1}", DateTime.Now.ToString("s"), DateTime.Now.ToString("%K")));
                        writer.WriteAttributeString("Status", AgentResult.Success.ToString());

                        // The registry methods called through the core belong to StdRegProv in
                        // root\default, so this binding must come before any EnumKey or value
                        // read.
                        core.Initialize(string.Format("\\\\{0}\\root\\default", ipAddress), "StdRegProv");

                        // 32bitアプリは /Wow6432Node/、64bitアプリは /SOFTWARE/ 配下に登録される
                        string[] PATH_UNINSTALL = {
                            @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall",
                            @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall"
                        };

                        // A subkey name found under both views is examined once per path and can
                        // be written twice.
                        foreach (var uninstall_path in PATH_UNINSTALL)
                        {
                            // An exception from EnumKey is not caught in the core, so it ends the
                            // whole report through the catches below.
                            string[] subkeys = core.EnumKey(uninstall_path);
                            // A missing Uninstall key returns null and is skipped, so a host
                            // without the Wow6432Node view still reports its native entries.
                            if (subkeys == null) continue;

                            foreach (var sub_key in subkeys)
                            {
                                // subkeysのフルパスを取得
                                string fullpath = Path.Combine(uninstall_path, sub_key);

                                // 必要な情報がサブキー内にあるのでパスを使って取得
                                var SystemComponent = core.GetDWORDValue(fullpath, "SystemComponent");
                                // The value readers return null on absence or error, so each
                                // filter below treats a failed read the same as a missing value.
                                var ParentDisplayName = core.GetStringValue(fullpath, "ParentDisplayName");
                                var DisplayName = core.GetStringValue(fullpath, "DisplayName");

                                // Fail to acquire value under top directry, do not output XML
                                if (DisplayName == null || DisplayName == "")
                                    continue;

                                // Entries that have a parent are not output.
                                if (ParentDisplayName != null) continue;

                                // If the value is "1", it is a system component, so exclude it.
                                if (SystemComponent != null && SystemComponent == "1") continue;

                                // OK DisplayName Output
                                writer.WriteStartElement("Software");
                                {
                                    // The three pieces of information was added to the item.
                                    var DisplayVersion = core.GetStringValue(fullpath, "DisplayVersion");
                                    // These three values are read only for entries that pass the
                                    // filters, which saves registry calls for skipped subkeys.
                                    var Publisher = core.GetStringValue(fullpath, "Publisher");
                                    var InstallDate = core.GetStringValue(fullpath, "InstallDate");

                                    // By this point SystemComponent is null or a value other than
                                    // "1", such as "0", and it is written only when present.
                                    if (SystemComponent != null)
                                    {
                                        writer.WriteElementString("SystemComponent", SystemComponent);
                                    }

                                    // The filters above guarantee DisplayName is non-empty here,
                                    // so this element is always written.
                                    if (DisplayName != null)
                                    {
                                        writer.WriteElementString("DisplayName", DisplayName);
                                    }

                                    if (DisplayVersion != null)
                                    {
                                        writer.WriteElementString("DisplayVersion", DisplayVersion);
                                    }

                                    if (Publisher != null)
                                    {
                                        writer.WriteElementString("Publisher", Publisher);
                                    }
                                    
                                    DateTime resultDate;
                                    // InstallDate is written only when ParseDate succeeds and the
                                    // raw value is not null, and it is reformatted to yyyy-MM-dd;
                                    // which raw formats are accepted is decided by
                                    // ResultStringHelper.
                                    if (core.ParseDate(InstallDate, out resultDate) && InstallDate != null)
                                    {
                                        // Installed Date
                                        writer.WriteElementString("InstallDate", resultDate.ToString("yyyy-MM-dd"));
                                    }
                                }
                                // Each entry that passes the filters gets a Software element, even
                                // when DisplayName is its only child.
                                writer.WriteEndElement(); //</Software>
                            }
                        }
                    }
                    writer.WriteEndElement(); //</InstalledSoftware>
                    writer.Close();
                    xml = writer.ToString();
                }

                result = AgentResult.Success;
            }
            // WMI specific exception
            catch (System.Management.ManagementException e)
            {
                logger.Error("GetInstalledSoftware(WMI) is failed. ErrorCode=" + e.ErrorCode.ToString(), e);
                // AccessDenied maps to PermissionError, as in GetWmiInfo, and every other WMI
                // status maps to Failed.
                if (e.ErrorCode == System.Management.ManagementStatus.AccessDenied)
                {
                    result = AgentResult.PermissionError;
                }
                else
                {
                    result = AgentResult.Failed;
                }
            }
            // when failed authority. UnauthorizedAccessException exception occurs. As well as catch that
            catch (UnauthorizedAccessException e)
            {
                logger.Error("GetInstalledSoftware(WMI) is failed.", e);
                result = AgentResult.PermissionError;
            }
            catch (Exception e)
            {
                logger.Error("GetInstalledSoftware(WMI) is failed.", e);
                result = AgentResult.Failed;
            }

            return result;
        }
    }
}
