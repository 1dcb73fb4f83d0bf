/*
 * Wraps one System.Management ManagementClass that Initialize binds to a scope and class name, and
 * that every read method then uses. GetProperties turns each instance into a dictionary of
 * property names to values. EnumKey, GetStringValue and GetDWORDValue call the same-named methods
 * of the bound class on the HKEY_LOCAL_MACHINE hive. Initialize must run first, and each call
 * replaces the bound class; before that, the reads return an empty list or null. Text conversion
 * and date parsing are passed to ResultStringHelper.
 */
using System;
using System.Collections.Generic;
using System.Management;
using Welbetor.IA.daltaRix.ChronusENG.CIMAgent.Utility.XML;
using Welbetor.IA.daltaRix.ChronusENG.Log;

namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor
{
    public class WMIAccessorCore : IWMIAccessorCore
    {
        /// <summary>
        /// Set only by Initialize and shared by all read methods; while it is null, those methods
        /// return an empty list or null instead of throwing.
        /// </summary>
        private ManagementClass managementClass;
        private ILogger logger;

        public WMIAccessorCore()
        {
            logger = LoggerManager.Instance.GetLoggerByObject(this);
        }


        #region IWMIAccessorCore

        public void Initialize(string scope, string path)
        {
            #region Argument Check

            if (scope == null)
            {
                throw new ArgumentNullException("scope");
            }
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            #endregion
            
            // Default ConnectionOptions carry no user name or password, so the connection uses the
            // credentials of the current process.
            ConnectionOptions connOptions = new ConnectionOptions();
            ObjectGetOptions objectGetOptions = new ObjectGetOptions();
            ManagementScope managementScope = new ManagementScope(scope, connOptions);
            managementClass = new ManagementClass(managementScope, new ManagementPath(path), objectGetOptions);
        }

        /// <summary>
        /// Keys come from the properties declared on the class, and values are read from each
        /// instance; for example, a class declaring Name and Size with two instances yields two
        /// dictionaries of two entries each.
        /// </summary>
        public IList<IDictionary<string, object>> GetProperties()
        {
            var results = new List<IDictionary<string, object>>();

            if (managementClass != null)
            {
                foreach (ManagementObject mo in managementClass.GetInstances())
                {
                    IDictionary<string, object> properties = new Dictionary<string, object>();
                    foreach (PropertyData pd in managementClass.Properties)
                    {
                        properties.Add(pd.Name, mo.GetPropertyValue(pd.Name));
                    }
                    results.Add(properties);
                }
            }

            return results;
        }

        public string GetText(object o)
        {
            if (o == null)
            {
                // Null becomes an empty string rather than being passed to the helper.
                return string.Empty;
            }

            return ResultStringHelper.GetText(o);
        }
        
        private const uint HKEY_LOCAL_MACHINE = 0x80000002;
        /// <summary>
        /// Unlike the two value readers, this method has no catch, so a failing InvokeMethod throws
        /// to the caller; it returns null when the class is not bound or the output has no non-null
        /// sNames.
        /// </summary>
        public string[] EnumKey(string path) // method を実行<method invocation>
        {
            if (managementClass != null)
            {
                ManagementBaseObject inParams = managementClass.GetMethodParameters("EnumKey"); // 呼出して取得
                // Every registry call here targets the local-machine hive of the bound host; this
                // class offers no way to reach another hive.
                inParams["hDefKey"] = HKEY_LOCAL_MACHINE;
                inParams["sSubKeyName"] = path;
                ManagementBaseObject outParams = managementClass.InvokeMethod("EnumKey", inParams, null);
                // Output properties are scanned by name, so an absent or null sNames ends in null
                // rather than an exception.
                foreach (PropertyData prop in outParams.Properties)
                {
                    // 戻り値はString型の配列として返す
                    if (prop.Value != null && prop.Name.Equals("sNames"))
                        return prop.Value as string[];
                }
            }
            return null;
        }

        public string GetStringValue(string path, string valueName)
        {
            if(managementClass != null)
            {
                try
                {
                    ManagementBaseObject inParams = managementClass.GetMethodParameters("GetStringValue");
                    inParams["hDefKey"] = HKEY_LOCAL_MACHINE;
                    inParams["sSubKeyName"] = path;
                    inParams["sValueName"] = valueName;
                    ManagementBaseObject outParams = managementClass.InvokeMethod("GetStringValue", inParams, null);
                    foreach (PropertyData prop in outParams.Properties)
                    {
                        if (prop.Value != null && prop.Name.Equals("sValue"))
                            return prop.Value as string;
                    }
                }
                catch (Exception ex)
                {
                    // The error is logged and swallowed, so the caller gets null, exactly as for a
                    // value that does not exist.
                    logger.Error("GetStringValue is failed.", ex);
                }
            }
            return null;
        }

        public string GetDWORDValue(string path, string valueName)
        {
            if (managementClass != null)
            {
                try
                {
                    ManagementBaseObject inParams = managementClass.GetMethodParameters("GetDWORDValue");
                    inParams["hDefKey"] = HKEY_LOCAL_MACHINE;
                    inParams["sSubKeyName"] = path;
                    inParams["sValueName"] = valueName;
                    ManagementBaseObject outParams = managementClass.InvokeMethod("GetDWORDValue", inParams, null);
                    foreach (PropertyData prop in outParams.Properties)
                    {
                        // uValue is boxed as uint, and its decimal text is returned; for example,
                        // 1 becomes "1", the form GetInstalledSoftware compares against.
                        if (prop.Value != null && prop.Name.Equals("uValue"))
                            return ((uint)prop.Value).ToString();
                    }
                }
                catch (Exception ex)
                {
                    logger.Error("GetDWORDValue is failed.", ex);
                }
            }
            return null;
        }

        public bool ParseDate(object value, out DateTime date)
        {
            return ResultStringHelper.ParseDate(value, out date);
        }
        #endregion
    }
}
