/*
 * Gathers hardware, operating system and installed-software details from a remote PC over WMI and
 * returns them as XML for a service call. GetPCInfoByWMI first checks the caller's project rights
 * on the AD server, then runs the WMI-info query and the installed-software query in that order,
 * each adding one XML fragment to a shared data dictionary under its own key. A failure that the
 * accessor reports becomes an error XML fragment, while a thrown exception marks the whole result
 * Failed. Failures of the rights check itself are rethrown as CIMUserAuthenticationException.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.ServiceModel;
using System.Xml;
using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor.Args;
using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor.Result;
using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Result;
using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Utility;
using Welbetor.IA.daltaRix.ChronusENG.CIMAgent.Utility;
using Welbetor.IA.daltaRix.ChronusENG.Log;

namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor
{
    public class WMIDataAcquirer : IWMIDataAcquirer
    {
        private readonly ILogger logger;
        private readonly IADServerAccess adServerAccess;
        private readonly IAccessorFactory<IWMIAccessor> factoryForWMI;

        // WMI で取得するプロパティのリスト
        private readonly IDictionary<string, IList<string>> WmiProperties = new Dictionary<string, IList<string>>()
        {
            // See: http://msdn.microsoft.com/en-us/library/aa394077
            {"Win32_BIOS", new List<string>() { "BIOSVersion" } },

            // See: http://msdn.microsoft.com/en-us/library/aa394102
            {"Win32_ComputerSystem", new List<string>() { "Model", "TotalPhysicalMemory" }},

            // See: http://msdn.microsoft.com/en-us/library/aa394072
            {"Win32_ComputerSystemProduct", new List<string>() { "Name", "Version", "Vendor", "IdentifyingNumber" } },

            // See: http://msdn.microsoft.com/en-us/library/aa394173
            {"Win32_LogicalDisk", new List<string>() { "Size", "DriveType"} },

            // See: http://msdn.microsoft.com/en-us/library/aa394216
            {"Win32_NetworkAdapterConfiguration", new List<string>() { "IPAddress", "MACAddress", "IPSubnet", "IPEnabled" }},

            // See: http://msdn.microsoft.com/en-us/library/windows/desktop/aa394239.aspx
            {"Win32_OperatingSystem", new List<string>() { "Caption", "CSDVersion", "Version", "InstallDate", "OSArchitecture" }},
             
            // See: http://msdn.microsoft.com/en-us/library/aa394373
            {"Win32_Processor", new List<string>() { "Name" }},
        };
 
        /// <summary>
        /// WMI 関連のクラスをテストするためのコンストラクタです。
        /// </summary>
        /// <param name="factoryForWMI">WMI 取得用ファクトリクラスです。</param>
        /// <param name="adServerAccess">アクセス権限確認用クラスです。</param>
        public WMIDataAcquirer(IAccessorFactory<IWMIAccessor> factoryForWMI = null, IADServerAccess adServerAccess = null)
        {
            // Defaults are created per instance, so each acquirer built without arguments gets its
            // own WMI factory and AD access checker.
            if (factoryForWMI == null)
            {
                factoryForWMI = new WMIAccessorFactory();
            }

            this.factoryForWMI = factoryForWMI;

            if (adServerAccess == null)
            {
                adServerAccess = new ADServerAccess();
            }

            this.adServerAccess = adServerAccess;

            logger = LoggerManager.Instance.GetLoggerByObject(this);
        }

        public GetPCInfoByWMIRetVal GetPCInfoByWMI(GetPCInfoByWMIArgs args)
        {
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }

            GetPCInfoByWMIRetVal result;

            // The target address and method name label this call's log scope; ml.Result records
            // the exception message if collection fails.
            using (var ml = new MethodLogger(logger, args.TargetAddress.Address, System.Reflection.MethodBase.GetCurrentMethod().Name))
            {
                // A false answer returns a permission-error document with no attachments; an
                // exception from the check is not caught here and leaves this method.
                if (!HasAccessRights(args.GlobalADProjectID))
                {
                    return new GetPCInfoByWMIRetVal(CreateErrorXml("PCInfo", AgentResult.PermissionError));
                }
                AgentResult agentResult = AgentResult.Success;

                // 返却用のデータ 書き込み用のデータはすべてここに突っ込む
                AttachmentsDictionary attachments = new AttachmentsDictionary();

                // 戻り値で返却するパラメータ。
                // data.xml に展開する値のみを設定する。
                DataDictionary data = new DataDictionary();

                try
                {
                    // If this throws partway, data keeps whatever fragments were added before the
                    // failure, for example WmiInfo without InstalledSoftware, and those still go
                    // into the result XML.
                    GetWMIPCInformation(args.TargetAddress.Address, attachments, data);
                }
                catch (Exception e)
                {
                    agentResult = AgentResult.Failed;
                    ml.Result = e.Message;
                }

                // The target address and the overall result are written into the PCInfo document
                // alongside the collected fragments.
                string resultxml = new PCInfoXml(data, args.TargetAddress.Address, agentResult, false).GetXml();

                result = new GetPCInfoByWMIRetVal(resultxml, attachments);
            }

            return result;
        }

        private void GetWMIPCInformation(string ipAddress, IDictionary<string, string> attachments, IDictionary<string, string> data)
        {
            // The two queries run in sequence; an exception from the first skips the second.
            GetWmiInfoByWMI(ipAddress, attachments, data);
            GetInstalledSoftwareByWMI(ipAddress, attachments, data);
        }

        /// <summary>
        /// エラー情報の XML を生成して返します。
        /// xml が指定されている場合は、そのルート要素の Revision 属性の値を引き継ぎます。
        /// 取得できない場合は Revision を空文字とします。
        /// </summary>
        /// <param name="key"></param>
        /// <param name="result"></param>
        /// <param name="xml"></param>
        /// <returns></returns>
        private string CreateErrorXml(string key, AgentResult result, string xml = "")
        {
            string revision = "";
            // Only the root element's Revision attribute is read: a failed query returning
            // <WmiInfo Revision="2"/> yields an error document with Revision 2. Unparsable input
            // is swallowed and leaves the revision empty.
            if (!string.IsNullOrEmpty(xml))
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(xml);
                    XmlNode refNode = doc.SelectSingleNode("/*/@Revision");
                    if (refNode != null)
                    {
                        revision = refNode.Value;
                    }
                }
                catch { }
            }
            var errorxml = new ErrorXml(key, revision, result);
            return errorxml.GetXml();
        }

        /// <summary>
        /// AD サーバ上に project が存在するか確認し、アクセス権の有無を返します。
        /// </summary>
        /// <param name="globalAdProjectId"></param>
        /// <returns></returns>
        private bool HasAccessRights(GlobalADProjectID globalAdProjectId)
        {
            using (var ml = new MethodLogger(logger, globalAdProjectId.ADServerAddress, System.Reflection.MethodBase.GetCurrentMethod().Name))
            {
                try
                {
                    // Result is set before the call and is overwritten with the exception message
                    // if the call throws.
                    ml.Result = "Success";
                    return adServerAccess.HasAccessRights(globalAdProjectId.ADServerAddress, globalAdProjectId.ProjectID);
                }
                catch (Exception e)
                {
                    ml.Result = e.Message;
                    // Both branches report PermissionError; only the detail code differs,
                    // separating authentication failures during security negotiation or
                    // authorization from other communication problems with the AD server.
                    if (e is System.ServiceModel.Security.SecurityNegotiationException ||
                        e is System.ServiceModel.Security.SecurityAccessDeniedException)
                    {
                        throw new CIMUserAuthenticationException(AgentResult.PermissionError,
                            ErrorCodeDetailCIMAgent.AccessorServiceWcfUserAuthentificationError,
                            "AD Server PC access denied.",
                            e);
                    }
                    else
                    {
                        throw new CIMUserAuthenticationException(AgentResult.PermissionError,
                            ErrorCodeDetailCIMAgent.ADServerCommunicationError,
                            "Communication error with AD Server.",
                            e);
                    }
                }
            }
        }

        /// <summary>
        /// WCF サービス実行ユーザを偽装を試みます。
        /// 偽装に失敗した場合は null を返却します。
        /// 単一PC には偽装不要の場合があり、発生確率不明かつ失敗時のケアはプログラム側では出来ないので、
        /// 例外を発行してトップに投げるのではなく、nullを返却してトップに呼び出しを継続させます。
        /// </summary>
        /// <returns></returns>
        private WindowsImpersonationContext ImpersonateScope()
        {
            try
            {
                // The caller owns the returned context and must dispose it to end impersonation; a
                // null return means the code keeps running as the current process identity.
                return ServiceSecurityContext.Current.WindowsIdentity.Impersonate();
            }
            catch (Exception e)
            {
                logger.Warn("Impersonation was failed. Reason:" + e.Message);
            }

            return null;
        }

        /// <summary>
        /// WMI を用いて指定された PC から情報を取得し、XML 情報に整形した文字列を data に追加します。
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="attachments"></param>
        /// <param name="data"></param>
        private void GetWmiInfoByWMI(string ipAddress, IDictionary<string, string> attachments, IDictionary<string, string> data)
        {
            string contents = string.Empty;

            string refName = "WmiInfo";
            AgentResult ar = AgentResult.Failed;
            IWMIAccessor wmiAccessor = factoryForWMI.GetAccessor();
            // A null accessor leaves ar at Failed and contents empty, so the fragment becomes an
            // error document with an empty revision.
            if (wmiAccessor != null)
            {
                ar = wmiAccessor.GetWmiInfo(ipAddress, this.WmiProperties, out contents);
            }

            if (ar != AgentResult.Success)
            {
                // Whatever the accessor returned on failure is used only to carry its Revision
                // into the error document.
                contents = CreateErrorXml(refName, ar, contents);
            }

            // Add throws if the key already exists; each request builds a fresh data dictionary,
            // so each key is added once per request.
            data.Add(refName, contents);
        }

        /// <summary>
        /// WMI を用いて指定された PC からインストール済みソフトウェアを取得し、XML 情報に整形した文字列を data に追加します。
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="attachments"></param>
        /// <param name="data"></param>
        private void GetInstalledSoftwareByWMI(string ipAddress, IDictionary<string, string> attachments, IDictionary<string, string> data)
        {
            string contents = string.Empty;

            string refName = "InstalledSoftware";
            AgentResult ar = AgentResult.Failed;
            IWMIAccessor wmiAccessor = factoryForWMI.GetAccessor();
            if (wmiAccessor != null)
            {
                // Failure handling matches GetWmiInfoByWMI, under the InstalledSoftware key.
                ar = wmiAccessor.GetInstalledSoftware(ipAddress, out contents);
            }

            if (ar != AgentResult.Success)
            {
                contents = CreateErrorXml(refName, ar, contents);
            }

            data.Add(refName, contents);
        }
    }
}
