// Stand-in for WMI (System.Management), for non-Windows builds only: Mono's own throws
// NotImplementedException. It answers WQL queries on Win32_SerialPort and Win32_PnPEntity from the
// serial devices present here: in the working folder, each link COMn (to the device) that resolves,
// with its properties as Key=Value lines in COMn.device beside it (written by stubs/panel.py).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementObjectSearcher : IDisposable
    {
        private static readonly Regex Wql = new Regex(
            @"^\s*SELECT\s+(?<props>.+?)\s+FROM\s+(?<cls>\w+)(?:\s+WHERE\s+(?<where>.+?))?\s*$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex Condition = new Regex(
            @"^\s*(?<prop>\w+)\s*(?<op>=|LIKE)\s*'(?<value>[^']*)'\s*$", RegexOptions.IgnoreCase);

        private readonly string _query;

        public ManagementObjectSearcher(string queryString)
        {
            _query = queryString;
        }

        public ManagementObjectCollection Get()
        {
            var m = Wql.Match(_query ?? "");
            if (!m.Success) throw new ManagementException("Invalid query: " + _query);
            string cls = m.Groups["cls"].Value;
            var props = m.Groups["props"].Value.Split(',').Select(p => p.Trim()).ToList();
            var conditions = new List<Func<Dictionary<string, object>, bool>>();
            if (m.Groups["where"].Success)
            {
                foreach (var part in Regex.Split(m.Groups["where"].Value, @"\s+AND\s+", RegexOptions.IgnoreCase))
                {
                    var c = Condition.Match(part);
                    if (!c.Success) throw new ManagementException("Invalid query: " + _query);
                    string prop = c.Groups["prop"].Value, value = c.Groups["value"].Value;
                    var test = c.Groups["op"].Value == "="
                        ? new Regex("^" + Regex.Escape(value) + "$", RegexOptions.IgnoreCase)
                        : new Regex("^" + Regex.Escape(value).Replace("%", ".*").Replace("_", ".") + "$",
                            RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    conditions.Add(d => d.TryGetValue(prop, out var v) && v != null && test.IsMatch(v.ToString()));
                }
            }
            var result = new ManagementObjectCollection();
            foreach (var instance in Instances(cls).Where(d => conditions.All(c => c(d))))
            {
                var selected = props.Contains("*") ? instance
                    : props.Where(instance.ContainsKey).ToDictionary(p => p, p => instance[p], StringComparer.OrdinalIgnoreCase);
                result.Add(new ManagementObject(selected));
            }
            return result;
        }

        /// <summary>The instances of a class, one per serial device present in the working folder.</summary>
        private static IEnumerable<Dictionary<string, object>> Instances(string cls)
        {
            bool serialPort = cls.Equals("Win32_SerialPort", StringComparison.OrdinalIgnoreCase);
            if (!serialPort && !cls.Equals("Win32_PnPEntity", StringComparison.OrdinalIgnoreCase)) yield break;
            foreach (var link in Directory.GetFiles(".", "COM*").OrderBy(f => f, StringComparer.Ordinal))
            {
                string port = Path.GetFileName(link);
                string sidecar = link + ".device";
                if (!Regex.IsMatch(port, @"^COM\d+$", RegexOptions.IgnoreCase) || !File.Exists(sidecar)) continue;
                if (access(link, 0) != 0) continue; // a dangling link is a device no longer present
                var d = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                foreach (var line in File.ReadAllLines(sidecar))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0) d[line.Substring(0, eq)] = line.Substring(eq + 1);
                }
                if (!d.ContainsKey("PNPDeviceID")) continue;
                d["DeviceID"] = serialPort ? port : d["PNPDeviceID"];
                yield return d;
            }
        }

        [System.Runtime.InteropServices.DllImport("libc")]
        private static extern int access(string path, int mode);

        public void Dispose()
        {
        }
    }

    public class ManagementObjectCollection : List<ManagementObject>, IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class ManagementObject
    {
        private readonly Dictionary<string, object> _properties;

        internal ManagementObject(Dictionary<string, object> properties)
        {
            _properties = properties;
        }

        /// <summary>A property the query selected; any other one throws, as WMI does.</summary>
        public object this[string propertyName] =>
            _properties.TryGetValue(propertyName, out var v) ? v : throw new ManagementException("Not found: " + propertyName);
    }

    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message)
        {
        }
    }

    /// <summary>Declared by the app (Form1's process watchers) but never used: no members.</summary>
    public class ManagementEventWatcher
    {
    }
}
