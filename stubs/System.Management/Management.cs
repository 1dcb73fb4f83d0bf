// Stand-in for System.Management (WMI), which Mono does not implement and which has no WMI here.
// Only the types and members that the CIMAccessor's WMIAccessorCore and WMIAccessor use.
// The target PC is the address in the scope path (\\ADDRESS\root\cimv2, \\ADDRESS\root\default); its data is the
// file wmi/ADDRESS.xml in the stand-in data folder (CIMACCESSOR_STANDIN_DATA, default stubs/data under the working
// directory), read at each call:
//   <WMI>
//     <Win32_LogicalDisk><Size>100</Size><DriveType>3</DriveType></Win32_LogicalDisk>   an instance, a child per property
//     <Key Path="SOFTWARE\...\Uninstall\App">                                          a registry key of HKEY_LOCAL_MACHINE
//       <String Name="DisplayName">App</String><DWORD Name="SystemComponent">1</DWORD>
//     </Key>
//   </WMI>
// A property given several times is an array. No file for the address: a COMException, as for an unreachable PC.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace System.Management
{
    public class ConnectionOptions
    {
    }

    public class ObjectGetOptions
    {
    }

    public class InvokeMethodOptions
    {
    }

    public enum ManagementStatus
    {
        NoError,
        AccessDenied,
    }

    /// <summary>
    /// Not thrown by this stand-in: its data grants every access.
    /// </summary>
    public class ManagementException : Exception
    {
        public ManagementStatus ErrorCode { get; private set; }
    }

    public class ManagementScope
    {
        internal readonly string Address;

        public ManagementScope(string path, ConnectionOptions options)
        {
            // Keeps only the first segment of the path, which is the server, and ignores the
            // namespace and the options. System.Management parses and connects to the full path.
            Address = path.TrimStart('\\').Split('\\')[0];
        }
    }

    public class ManagementPath
    {
        internal readonly string ClassName;

        public ManagementPath(string path)
        {
            ClassName = path;
        }
    }

    public class PropertyData
    {
        internal PropertyData(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public object Value { get; private set; }
    }

    public class PropertyDataCollection : List<PropertyData>
    {
    }

    public class ManagementObjectCollection : List<ManagementObject>
    {
    }

    public class ManagementBaseObject
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public object this[string propertyName]
        {
            get { return GetPropertyValue(propertyName); }
            set { values[propertyName] = value; }
        }

        public virtual PropertyDataCollection Properties
        {
            get
            {
                var properties = new PropertyDataCollection();
                properties.AddRange(values.Select(v => new PropertyData(v.Key, v.Value)));
                return properties;
            }
        }

        public object GetPropertyValue(string propertyName)
        {
            object value;
            // A property that is not present gives null here, whereas System.Management throws a
            // ManagementException ("Not found").
            values.TryGetValue(propertyName, out value);
            return value;
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
    }

    public class ManagementClass : ManagementObject
    {
        private readonly string address;

        private readonly string className;

        public ManagementClass(ManagementScope scope, ManagementPath path, ObjectGetOptions options)
        {
            address = scope.Address;
            className = path.ClassName;
        }

        /// <summary>
        /// The class's properties: those that its instances have.
        /// </summary>
        public override PropertyDataCollection Properties
        {
            get
            {
                var properties = new PropertyDataCollection();
                properties.AddRange(Load().Root.Elements(className).Elements().Select(p => p.Name.LocalName).Distinct()
                    .Select(name => new PropertyData(name, null)));
                return properties;
            }
        }

        public ManagementObjectCollection GetInstances()
        {
            var instances = new ManagementObjectCollection();
            // Each property value is the element's text, a string or a string array. Real WMI
            // gives typed values, such as an unsigned integer for LogicalDisk Size.
            foreach (var element in Load().Root.Elements(className))
            {
                var instance = new ManagementObject();
                foreach (var property in element.Elements().GroupBy(p => p.Name.LocalName))
                {
                    var values = property.Select(p => p.Value).ToArray();
                    instance[property.Key] = values.Length == 1 ? (object)values[0] : values;
                }
                instances.Add(instance);
            }
            return instances;
        }

        public ManagementBaseObject GetMethodParameters(string methodName)
        {
            // Gives an empty object for any method name, whereas System.Management fills it with
            // the method's declared input parameters.
            return new ManagementBaseObject();
        }

        /// <summary>
        /// StdRegProv's EnumKey, GetStringValue and GetDWORDValue on HKEY_LOCAL_MACHINE.
        /// </summary>
        public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, InvokeMethodOptions options)
        {
            var keys = Load().Root.Elements("Key").ToList();
            var subKeyName = KeyPath((string)inParameters["sSubKeyName"]);
            var outParameters = new ManagementBaseObject();
            if (methodName == "EnumKey")
            {
                var prefix = subKeyName + "\\";
                var names = keys.Select(k => KeyPath(k.Attribute("Path").Value))
                    .Where(p => p.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    .Select(p => p.Substring(prefix.Length).Split('\\')[0])
                    .Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
                outParameters["sNames"] = names.Length == 0 ? null : names;
                return outParameters;
            }

            var isDWORD = methodName == "GetDWORDValue";
            var value = keys.Where(k => string.Equals(KeyPath(k.Attribute("Path").Value), subKeyName, StringComparison.OrdinalIgnoreCase))
                .Elements(isDWORD ? "DWORD" : "String")
                .FirstOrDefault(v => string.Equals((string)v.Attribute("Name"), (string)inParameters["sValueName"], StringComparison.OrdinalIgnoreCase));
            if (isDWORD)
            {
                outParameters["uValue"] = value == null ? null : (object)uint.Parse(value.Value);
            }
            else
            {
                outParameters["sValue"] = value == null ? null : value.Value;
            }
            return outParameters;
        }

        private static string KeyPath(string path)
        {
            return path.Replace('/', '\\').Trim('\\');
        }

        private XDocument Load()
        {
            var folder = Environment.GetEnvironmentVariable("CIMACCESSOR_STANDIN_DATA") ?? Path.Combine("stubs", "data");
            var path = Path.Combine(Path.Combine(folder, "wmi"), address + ".xml");
            if (!File.Exists(path))
            {
                throw new COMException("The RPC server is unavailable: " + address, unchecked((int)0x800706BA));
            }
            return XDocument.Load(path);
        }
    }
}
