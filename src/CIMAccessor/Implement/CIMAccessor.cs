/*
 * Wraps a remote agent service accessor and a WMI data acquirer, both obtained from factories, and
 * passes the AD server address and project id given at construction into every request.
 * GetAgentStatus reads the agent's XML reply: the root Status attribute becomes an AgentResult,
 * throwIfError turns certain error categories into exceptions, and revision data is copied into a
 * fresh AgentStatus. GetPCInfo and GetPCInfoByWMI return XML strings instead, logging and
 * swallowing failures and substituting a Failed error XML whenever no XML came back. Each public
 * method runs inside a MethodLogger using block, so a Begin and an End line are logged, with any
 * failure message recorded as the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor;
using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor.Args;
using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor.Result;
using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.DataModel;
using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Result;
using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Utility;
using Welbetor.IA.daltaRix.ChronusENG.Log;

namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor
{

    /// <summary>
    /// Defines the <see cref="CIMAccessor" />.
    /// </summary>
    public class CIMAccessor : ICIMAccessor
    {
        /// <summary>
        /// Defines the factory
        /// </summary>
        private IAccessorFactory<ICIMAccessorServiceAccessor> factory;

        /// <summary>
        /// Defines the wmiFactory
        /// </summary>
        private IAccessorFactory<IWMIDataAcquirer> wmiFactory;

        /// <summary>
        /// Defines the adServerIPAddress
        /// </summary>
        private string adServerIPAddress;

        /// <summary>
        /// Defines the projectId
        /// </summary>
        private ProjectId projectId;

        /// <summary>
        /// Defines the logger
        /// </summary>
        private ILogger logger;

        /// <summary>
        /// The CreateErrorXml
        /// </summary>
        /// <param name="name">The name<see cref="string"/></param>
        /// <param name="result">The result<see cref="AgentResult"/></param>
        /// <returns>The <see cref="string"/></returns>
        private string CreateErrorXml(string name, AgentResult result)
        {
            // Builds the fallback reply used when no accessor can be obtained or a call produced
            // no XML.
            return new ErrorXml(name, result).GetXml("");
        }

        /// <summary>
        /// The getAgentResult
        /// </summary>
        /// <param name="doc">The doc<see cref="XmlDocument"/></param>
        /// <returns>The <see cref="AgentResult"/></returns>
        /// <exception cref="CIMException"></exception>
        private static AgentResult getAgentResult(XmlDocument doc)
        {
            // Reads the Status attribute of the root element, whatever the root is named. A
            // missing attribute, or text that Enum.TryParse cannot turn into an AgentResult, ends
            // in a CIMException whose message carries the whole reply.
            var statusAttribute = doc.SelectSingleNode("/*/@Status");
            // The initial value only satisfies the out parameter, because TryParse overwrites it.
            var agentResult = AgentResult.Failed;
            if (statusAttribute == null || !System.Enum.TryParse<AgentResult>(statusAttribute.Value, out agentResult))
            {
                throw new CIMException(AgentResult.Failed, ErrorCodeDetailCIMAgent.AccessorServiceReturnXMLError, "Status attribute not found or invalid in Agent XML: " + doc.OuterXml);
            }

            return agentResult;
        }

        /// <summary>
        /// The throwIfError
        /// </summary>
        /// <param name="doc">The doc<see cref="XmlDocument"/></param>
        /// <param name="result">The result<see cref="AgentResult"/></param>
        private static void throwIfError(XmlDocument doc, AgentResult result)
        {
            // A successful reply is never inspected for error attributes.
            if (result == AgentResult.Success)
            {
                return;
            }

            // ErrorCode and Message are optional root attributes. Without an error code the reply
            // is treated as InternalError, and without a message an empty one is used.
            var errorCodeAttribute = doc.SelectSingleNode("/*/@ErrorCode");
            var errorCode = errorCodeAttribute != null ? ErrorCode.Parse(errorCodeAttribute.Value) : ErrorCodeDetailCIMAgent.InternalError;
            var messageAttribute = doc.SelectSingleNode("/*/@Message");
            string message = messageAttribute != null ? messageAttribute.Value : "";
            // The authentication category is tested first so callers can catch
            // CIMUserAuthenticationException separately from its base class. A code in neither
            // category returns without throwing, and the caller then fills the status with
            // IsEnable false.
            if (errorCode.BelongsTo(ErrorCodeDetailCIMAgent.ADServerUserAuthDetailCategory))
            {
                throw new CIMUserAuthenticationException(result, errorCode, message);
            }

            if (errorCode.BelongsTo(ErrorCodeDetailCIMAgent.AccesorServiceAccessDetailCategory))
            {
                throw new CIMException(result, errorCode, message);
            }
        }

        /// <summary>
        /// The UpdateAgentStatusFromXml
        /// </summary>
        /// <param name="status">The
        /// status<see cref="AgentStatus"/></param>
        /// <param name="xml">The xml<see cref="string"/></param>
        private static void UpdateAgentStatusFromXml(AgentStatus status, string xml)
        {
            // Malformed XML makes LoadXml throw. GetAgentStatus catches that in its general
            // handler and wraps it as InternalError.
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            var agentResult = getAgentResult(doc);
            throwIfError(doc, agentResult);
            // Reaching this line means either Success or an error outside the throwing categories,
            // so only Success enables the agent.
            status.IsEnable = agentResult == AgentResult.Success;
            // The // path matches at any depth, and only the first CommonRevision element is used.
            var commonRevisionNode = doc.SelectSingleNode("//CommonRevision");
            if (commonRevisionNode != null)
            {
                status.Revision = commonRevisionNode.InnerText;
            }

            // Each Revision element anywhere in the reply adds one ProductRevision to the list,
            // which must already exist; GetAgentStatus creates it empty. Missing Type, Revision or
            // CimRevision attributes become empty strings.
            var revisionNodes = doc.SelectNodes("//Revision");
            if (revisionNodes != null)
            {
                foreach (XmlNode revisionNode in revisionNodes)
                {
                    var typeAttribute = revisionNode.SelectSingleNode("@Type");
                    string type = typeAttribute == null ? string.Empty: typeAttribute.Value;

                    var revisionAttribute = revisionNode.SelectSingleNode("@Revision");
                    string revision = revisionAttribute == null ? string.Empty: revisionAttribute.Value;

                    var enableRevInfAttribute = revisionNode.SelectSingleNode("@IsEnableRevInf");
                    bool isEnableRevInf = false;
                    // bool.TryParse accepts only true or false, ignoring case. For example, "True"
                    // gives true, while "1", "yes" or an absent attribute give false.
                    if (enableRevInfAttribute != null && !bool.TryParse(enableRevInfAttribute.Value, out isEnableRevInf))
                    {
                        isEnableRevInf = false;
                    }

                    var cimRevisionAttribute = revisionNode.SelectSingleNode("@CimRevision");
                    string cimRevision = string.Empty;
                    if (cimRevisionAttribute != null)
                    {
                        cimRevision = cimRevisionAttribute.Value;
                    }
                    status.Revisions.Add(new ProductRevision(type, revision, isEnableRevInf, cimRevision));
                }
            }
        }

        /// <summary>
        /// The MergeAdditionalDataToAll
        /// </summary>
        /// <param name="additionalData">The additionalData<see
        /// cref="IDictionary{EnumIdNamePair{AdditionalDataType},IDictionary{string,
        /// byte[]}}"/></param>
        /// <returns>The <see cref="IDictionary{AdditionalDataType,
        /// IDictionary{string, byte[]}}"/></returns>
        private IDictionary<AdditionalDataType, IDictionary<string, byte[]>> MergeAdditionalDataToAll(IDictionary<EnumIdNamePair<AdditionalDataType>, IDictionary<string, byte[]>> additionalData)
        {
            // Keeps each returned data group under its enum value and also flattens every group
            // into one All dictionary. On duplicate inner keys the group enumerated later wins,
            // because GroupBy keeps input order and Last is taken. For example, A:{x:1} then
            // B:{x:2,y:3} gives All {x:2,y:3}. If two pairs convert to the same enum value, Add
            // throws ArgumentException, and a null input throws on the foreach. GetPCInfo catches
            // both.
            var merged = new Dictionary<AdditionalDataType, IDictionary<string, byte[]>>();
            IDictionary<string, byte[]> allData = new Dictionary<string, byte[]>();
            foreach (var key in additionalData.Keys)
            {
                allData = allData.Concat(additionalData[key]).GroupBy(x => x.Key).ToDictionary(x => x.Key, x => x.Last().Value);
                merged.Add(key.ConvertToEnum(), additionalData[key]);
            }

            // The indexer is used so that an All entry already present in the input is replaced
            // instead of raising a duplicate-key error.
            merged[AdditionalDataType.All] = allData;
            return merged;
        }

        /// <summary>
        /// The ConvertAdditionalDataType2EnumIdNamePair
        /// </summary>
        /// <param name="additionalDataType">The additionalDataType<see
        /// cref="AdditionalDataType"/></param>
        /// <returns>The <see
        /// cref="EnumIdNamePair{AdditionalDataType}"/></returns>
        private EnumIdNamePair<AdditionalDataType> ConvertAdditionalDataType2EnumIdNamePair(AdditionalDataType additionalDataType)
        {
            // A single type is wrapped as is. All itself is not sent; it is replaced by the
            // bitwise OR of every other member of the enum, so the request names each individual
            // type.
            if (additionalDataType != AdditionalDataType.All)
            {
                return new EnumIdNamePair<AdditionalDataType>(additionalDataType);
            }

            var combined = AdditionalDataType.None;
            foreach (AdditionalDataType value in System.Enum.GetValues(typeof(AdditionalDataType)))
            {
                if (value != AdditionalDataType.All)
                {
                    combined |= value;
                }
            }

            return new EnumIdNamePair<AdditionalDataType>(combined);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CIMAccessor"/> class.
        /// </summary>
        /// <param name="adServerIPAddress">The adServerIPAddress<see
        /// cref="string"/></param>
        /// <param name="projectId">The projectId<see
        /// cref="ProjectId"/></param>
        /// <param name="factory">The factory<see cref="IAccessorFactory{ICIMAccessorServiceAccessor}"/></param>
        /// <param name="wmiFactory">The wmiFactory<see cref="IAccessorFactory{IWMIDataAcquirer}"/></param>
        public CIMAccessor(string adServerIPAddress, ProjectId projectId, IAccessorFactory<ICIMAccessorServiceAccessor> factory = null, IAccessorFactory<IWMIDataAcquirer> wmiFactory = null)
        {
            // Only null is rejected; an empty address string is accepted.
            if (adServerIPAddress == null)
            {
                throw new ArgumentNullException("adServerIPAddress");
            }

            if (projectId == null)
            {
                throw new ArgumentNullException("projectId");
            }

            this.adServerIPAddress = adServerIPAddress;
            this.projectId = projectId;
            // Default factories are built only when none are passed in, so callers may supply
            // their own accessor sources.
            this.factory = factory != null ? factory : new CIMAccessorServiceAccessorFactory();
            this.wmiFactory = wmiFactory != null ? wmiFactory : new WMIDataAcquirerFactory();
            logger = LoggerManager.Instance.GetLoggerByObject(this);
        }

        /// <summary>
        /// The GetAgentStatus
        /// </summary>
        /// <param name="ipAddress">The ipAddress<see cref="string"/></param>
        /// <returns>The <see cref="AgentStatus"/></returns>
        /// <exception cref="Exception">Exception e. </exception>
        public AgentStatus GetAgentStatus(string ipAddress)
        {
            // The logger is opened before the null check, so even a rejected call logs Begin and
            // End lines.
            using (var methodLogger = new MethodLogger(logger, ipAddress, MethodBase.GetCurrentMethod().Name))
            {
                if (ipAddress == null)
                {
                    throw new ArgumentNullException("ipAddress");
                }

                // These defaults are what callers receive when no accessor is available: a
                // disabled agent with no revisions.
                var status = new AgentStatus();
                status.IPAddress = ipAddress;
                status.IsEnable = false;
                status.Revisions = new List<ProductRevision>();
                // A null accessor is not an error here; the disabled status is returned without
                // contacting anything.
                var accessor = factory.GetAccessor();
                if (accessor == null)
                {
                    return (status);
                }

                try
                {
                    // The status is filled in place, so a failure partway through leaves it partly
                    // updated.
                    var retVal = accessor.GetAgentStatus(new AgentAccessArgs(adServerIPAddress, projectId, ipAddress));
                    UpdateAgentStatusFromXml(status, retVal.XML);
                }
                catch (ArgumentException argumentException)
                {
                    // Argument errors are only logged, and the partly filled status is still
                    // returned. The null ipAddress check sits outside the try, so its exception
                    // still reaches the caller.
                    logger.Error("Invalid argument.", argumentException);
                }
                catch (CIMException cimException)
                {
                    // CIMException, including the authentication subclass, is rethrown unchanged
                    // after its message is recorded for the End log line.
                    methodLogger.Result = cimException.Message;
                    logger.Error("GetAgentStatus is failed.", cimException);
                    throw;
                }
                catch (Exception exception)
                {
                    methodLogger.Result = exception.Message;
                    logger.Error("GetAgentStatus is failed with unexpexted Exception.", exception);
                    // Any other failure, such as malformed XML, reaches the caller as an
                    // InternalError CIMException with the original exception kept as the inner
                    // exception.
                    throw new CIMException(AgentResult.Failed, ErrorCodeDetailCIMAgent.InternalError, "Unexpected Exception.", exception);
                }

                return (status);
            }
        }

        /// <summary>
        /// The GetPCInfo
        /// </summary>
        /// <param name="ipAddress">The ipAddress<see cref="string"/></param>
        /// <param name="additionalDataType">The additionalDataType<see cref="AdditionalDataType"/></param>
        /// <param name="attachments">The attachments<see cref="IDictionary{string,
        /// string}"/></param>
        /// <param name="additionalData">The additionalData<see
        /// cref="IDictionary{AdditionalDataType,
        /// IDictionary{string, byte[]}}"/></param>
        /// <returns>The <see cref="string"/></returns>
        public string GetPCInfo(string ipAddress, AdditionalDataType additionalDataType, out IDictionary<string, string> attachments, out IDictionary<AdditionalDataType, IDictionary<string, byte[]>> additionalData)
        {
            using (var methodLogger = new MethodLogger(logger, ipAddress, MethodBase.GetCurrentMethod().Name))
            {
                if (ipAddress == null)
                {
                    throw new ArgumentNullException("ipAddress");
                }

                // The outputs are assigned before any work, so every failure path leaves callers
                // with empty attachments and additionalData holding only an empty All entry.
                var xml = "";
                attachments = new Dictionary<string, string>();
                additionalData = new Dictionary<AdditionalDataType, IDictionary<string, byte[]>>()
                {
                    { AdditionalDataType.All, new Dictionary<string, byte[]>() },
                };

                var accessor = factory.GetAccessor();
                if (accessor == null)
                {
                    // With no accessor, the caller gets a Failed error reply instead of an
                    // exception.
                    return CreateErrorXml("PCInfo", AgentResult.Failed);
                }

                try
                {
                    // Converting here means an All request is sent as the union of the individual
                    // types.
                    var dataTypePair = ConvertAdditionalDataType2EnumIdNamePair(additionalDataType);
                    var retVal = accessor.GetPCInfo(new GetPCInfoArgs(adServerIPAddress, projectId, ipAddress, dataTypePair));
                    xml = retVal.XML;
                    // The outputs are replaced one at a time. If the merge throws, attachments
                    // already hold the service's data while additionalData keeps its default.
                    attachments = retVal.Attachments;
                    additionalData = MergeAdditionalDataToAll(retVal.AdditionalData);
                }
                catch (CIMException cimException)
                {
                    // Unlike GetAgentStatus, failures are never rethrown; the caller sees them
                    // only through the error XML returned below.
                    methodLogger.Result = cimException.Message;
                    logger.Error("GetPCInfo is failed.", cimException);
                }
                catch (Exception exception)
                {
                    methodLogger.Result = exception.Message;
                    logger.Error("GetPCInfo is failed with unexpexted Exception.", exception);
                }

                // Null or empty XML appears when the call failed before xml was set or when the
                // service returned none. If the merge failed after xml was set, the service's XML
                // is returned as is.
                if (string.IsNullOrEmpty(xml))
                {
                    xml = CreateErrorXml("PCInfo", AgentResult.Failed);
                }
                return (xml);
            }
        }

        /// <summary>
        /// The GetPCInfoByWMI
        /// </summary>
        /// <param name="ipAddress">The ipAddress<see cref="string"/></param>
        /// <param name="attachments">The attachments<see cref="IDictionary{string, string}"/></param>
        /// <returns>The <see cref="string"/></returns>
        public string GetPCInfoByWMI(string ipAddress, out IDictionary<string, string> attachments)
        {
            using (var methodLogger = new MethodLogger(logger, ipAddress, MethodBase.GetCurrentMethod().Name))
            {
                if (ipAddress == null)
                {
                    throw new ArgumentNullException("ipAddress");
                }

                var xml = "";
                attachments = new Dictionary<string, string>();
                // This method uses the WMI factory, not the agent service factory used by the
                // other two methods.
                var acquirer = wmiFactory.GetAccessor();
                if (acquirer == null)
                {
                    return CreateErrorXml("PCInfo", AgentResult.Failed);
                }

                try
                {
                    var retVal = acquirer.GetPCInfoByWMI(new GetPCInfoByWMIArgs(adServerIPAddress,
                        projectId, ipAddress));
                    xml = retVal.XML;
                    attachments = retVal.Attachments;
                }
                catch (CIMUserAuthenticationException authenticationException)
                {
                    // Authentication failures become a PermissionError reply rather than Failed.
                    // This catch must come before the CIMException catch, because the compiler
                    // rejects a base-class catch placed ahead of a derived one.
                    methodLogger.Result = authenticationException.Message;
                    logger.Error("GetPCInfoByWMI is failed.", authenticationException);
                    xml = CreateErrorXml("PCInfo", AgentResult.PermissionError);
                }
                catch (CIMException cimException)
                {
                    methodLogger.Result = cimException.Message;
                    logger.Error("GetPCInfoByWMI is failed.", cimException);
                }
                catch (Exception exception)
                {
                    methodLogger.Result = exception.Message;
                    logger.Error("GetPCInfoByWMI is failed with unexpexted Exception.", exception);
                }
                // The PermissionError XML is not empty, so it survives this check; other failures
                // leave xml empty and become a Failed reply.
                if (string.IsNullOrEmpty(xml))
                {
                    xml = CreateErrorXml("PCInfo", AgentResult.Failed);
                }
                return (xml);
            }
        }
    }
}
