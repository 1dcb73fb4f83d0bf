/*
 * Supplies the client-side WCF settings used to reach the CIM Agent: a TCP port and a
 * NetTcpBinding with transport security. The constructor loads an optional XML configuration file
 * once. GetCIMAccessorBinding first applies built-in defaults and then, only when that file was
 * loaded, overrides the port, buffer size and timeouts with values read by XPath. A missing file,
 * an unreadable file, an absent attribute or a value that does not convert all fall back to the
 * defaults.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.Xml;
using Welbetor.IA.daltaRix.ChronusENG.Log;

namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor
{
    /// <summary>
    /// CIM Agent 用の Configuration クラスです 
    /// </summary>
    public class CIMAgentConfiguration4Client
    {
        /// <summary>
        /// CIMAgent で使用するデフォルトポート番号
        /// </summary>
        public const int CIMAgentDefaultPortNumber = 34497;

        /// <summary>
        /// CIMAgent のバッファサイズデフォルト値です
        /// WCFでは8KBがデフォルトとなるが、CIMAgentR1.03では2GBにて固定とする。
        /// </summary>
        public const int DefaultMaxBufferSize = int.MaxValue;

        /// <summary>
        /// CIMAgentの設定情報ファイル名
        /// </summary>
        public const string Name = "CIMAgentConfiguration.xml";

        /// <summary>
        /// Open時のタイムアウト規定値です
        /// </summary>
        public readonly TimeSpan DefaultOpenTimeout = new TimeSpan(0, 0, 0, 30);

        /// <summary>
        /// Close時のタイムアウト規定値です
        /// </summary>
        public readonly TimeSpan DefaultCloseTimeout = new TimeSpan(0, 0, 0, 30);

        /// <summary>
        /// Send時のタイムアウト規定値です
        /// </summary>
        public readonly TimeSpan DefaultSendTimeout = new TimeSpan(0, 1, 0, 0);

        /// <summary>
        /// ドキュメントデータ
        /// </summary>
        private XmlDocument doc;

        /// <summary>
        /// CIMAgentConfiguration4Clientクラスの新しいインスタンスを初期化します。
        /// </summary>
        public CIMAgentConfiguration4Client()
        {
            try
            {
                // ファイルの存在しない場合はデフォルト値で起動する。
                var path = string.Join(Path.DirectorySeparatorChar.ToString(), new string[] {
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    "Welbetor", "IA", "daltaRix", "Products", "CIMAgent", "Config",
                    Name });
                if (File.Exists(path))
                {
                    doc = new XmlDocument();
                    doc.Load(path);
                }
                else doc = null;
            }
            catch (Exception ex)
            {
                // Load errors are logged and treated like a missing file, so a bad file does not
                // stop construction.
                doc = null;
                LoggerManager.Instance.GetLoggerByObject(this).Error("CIMAgentConfiguration.xml cannot be loaded", ex);
            }
        }

        /// <summary>
        /// CIMAccessor 用の WCF 通信の背景となる情報を取得します
        /// 注意: 原則として 1 つの CLI 実行中においては、一度のみ取得すれば良い情報を扱っています
        /// </summary>
        /// <param name="portNumber">CIM Agent が利用しているポート番号</param>
        /// <param name="binding">Channel binding info</param>
        public void GetCIMAccessorBinding(
            out int portNumber,
            out NetTcpBinding binding)
        {
            portNumber = CIMAgentDefaultPortNumber;
            // Defaults are 30-second open and close timeouts, a one-hour send timeout, and
            // int.MaxValue for message, buffer and string-content sizes.
            binding = new NetTcpBinding(SecurityMode.Transport);
            {
                binding.MaxReceivedMessageSize = binding.MaxBufferSize = DefaultMaxBufferSize;
                binding.ReaderQuotas.MaxStringContentLength = DefaultMaxBufferSize;
                binding.OpenTimeout = DefaultOpenTimeout;
                binding.CloseTimeout = DefaultCloseTimeout;
                binding.SendTimeout = DefaultSendTimeout;
            }
            
            if (doc != null)
            {
                // MaxReceivedMessageSize is set from the int MaxBufferSize value, so both follow
                // the same setting; MaxStringContentLength has no config entry and keeps its
                // default.
                portNumber = GetConfigValue("//CIMAgentService/ServerBinding/@PortNumber", CIMAgentDefaultPortNumber);
                binding.MaxReceivedMessageSize = binding.MaxBufferSize = GetConfigValue("//CIMAccessor/ClientBinding/@MaxBufferSize", DefaultMaxBufferSize);
                binding.OpenTimeout = GetConfigValue("//CIMAccessor/ClientBinding/@OpenTimeout", DefaultOpenTimeout);
                binding.CloseTimeout = GetConfigValue("//CIMAccessor/ClientBinding/@CloseTimeout", DefaultCloseTimeout);
                binding.SendTimeout = GetConfigValue("//CIMAccessor/ClientBinding/@SendTimeout", DefaultSendTimeout);
            }
        }

        /// <summary>
        /// ドキュメントデータから値を取得します。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="xpath">選択したいノードを指定する XPath 式を含む String。</param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        private T GetConfigValue<T>(string xpath, T defaultValue) where T : struct
        {
            try
            {
                if (doc != null)
                {
                    // The // prefix searches the whole document, so the first matching attribute
                    // anywhere is used.
                    XmlNode node = doc.SelectSingleNode(xpath);
                    if (node != null)
                    {
                        // The literal MaxValue reads the static MaxValue field of T by reflection,
                        // giving int.MaxValue for sizes or TimeSpan.MaxValue for timeouts.
                        if (node.Value == "MaxValue")
                        {
                            return (T)typeof(T).InvokeMember("MaxValue", BindingFlags.GetField, null, null, null);
                        }
                        // Other text goes through T's TypeConverter: OpenTimeout="00:01:00" gives
                        // one minute, while PortNumber="abc" fails IsValid and returns the default
                        // 34497.
                        TypeConverter converter = TypeDescriptor.GetConverter(typeof(T));
                        if (converter != null && converter.IsValid(node.Value))
                        {
                            return (T)converter.ConvertFromString(node.Value);
                        }
                    }
                }
            }
            catch { }
            // Reached when the node is absent, the text is invalid or any step throws.
            return defaultValue;
        }
    }
}
