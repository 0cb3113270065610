// Stand-in for Windows' WMI (System.Management), which Mono leaves empty. Only the members that
// DORDETEC.Util.SystemInfo calls; each WMI class is answered from this machine's /sys and /proc,
// and a class that the machine has nothing for gives an empty collection, as WMI would.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Management
{
    /// <summary>
    /// One WMI object: its properties by name, whatever their case.
    /// </summary>
    public class ManagementObject
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal ManagementObject(params object[] nameValues)
        {
            for (int i = 0; i + 1 < nameValues.Length; i += 2)
            {
                properties[(string)nameValues[i]] = nameValues[i + 1];
            }
        }

        public object this[string propertyName]
        {
            // An unknown property name gives null in this stub, whereas the indexer of
            // System.Management's ManagementObject throws a ManagementException.
            get { return properties.TryGetValue(propertyName, out object value) ? value : null; }
        }
    }

    /// <summary>
    /// The instances of one WMI class.
    /// </summary>
    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(string className)
        {
            switch (className.ToLowerInvariant())
            {
                case "win32_baseboard": objects = BaseBoards(); break;
                case "win32_physicalmedia": objects = PhysicalMedia(); break;
                case "win32_networkadapterconfiguration": objects = NetworkAdapters(); break;
                case "win32_processor": objects = Processors(); break;
                // A class this stub doesn't know gives an empty collection, whereas WMI fails such
                // a query with a ManagementException for an invalid class.
                default: objects = new List<ManagementObject>(); break;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }

        private static string Read(string path)
        {
            return File.Exists(path) ? File.ReadAllText(path).Trim() : "";
        }

        private static List<ManagementObject> BaseBoards()
        {
            string product = Read("/sys/class/dmi/id/board_name");
            var list = new List<ManagementObject>();
            if (product != "")
            {
                list.Add(new ManagementObject("Product", product));
            }
            return list;
        }

        private static List<ManagementObject> PhysicalMedia()
        {
            var list = new List<ManagementObject>();
            if (!Directory.Exists("/sys/block"))
            {
                return list;
            }
            foreach (string disk in Directory.GetDirectories("/sys/block").OrderBy(d => d))
            {
                string serial = Read(Path.Combine(disk, "serial"));
                if (serial == "")
                {
                    serial = Read(Path.Combine(disk, "device", "serial"));
                }
                if (serial != "")
                {
                    list.Add(new ManagementObject("SerialNumber", serial));
                }
            }
            return list;
        }

        private static List<ManagementObject> NetworkAdapters()
        {
            var list = new List<ManagementObject>();
            if (!Directory.Exists("/sys/class/net"))
            {
                return list;
            }
            foreach (string adapter in Directory.GetDirectories("/sys/class/net").OrderBy(d => d))
            {
                if (Path.GetFileName(adapter) == "lo")
                {
                    continue;
                }
                list.Add(new ManagementObject(
                    "MacAddress", Read(Path.Combine(adapter, "address")).ToUpperInvariant(),
                    "IPEnabled", Read(Path.Combine(adapter, "operstate")) == "up"));
            }
            return list;
        }

        // CPUID leaf 1 EDX feature bits, in bit order, as /proc/cpuinfo names them.
        private static readonly string[] EdxFlags =
        {
            "fpu", "vme", "de", "pse", "tsc", "msr", "pae", "mce", "cx8", "apic", "", "sep", "mtrr", "pge", "mca", "cmov",
            "pat", "pse36", "pn", "clflush", "", "dts", "acpi", "mmx", "fxsr", "sse", "sse2", "ss", "ht", "tm", "ia64", "pbe"
        };

        /// <summary>
        /// One object a processor; ProcessorId is CPUID leaf 1's EDX and EAX in hex, as WMI gives it,
        /// rebuilt from the flags, family, model and stepping that /proc/cpuinfo shows.
        /// </summary>
        private static List<ManagementObject> Processors()
        {
            var list = new List<ManagementObject>();
            string cpuinfo = Read("/proc/cpuinfo");
            foreach (string block in cpuinfo.Split(new[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                var fields = new Dictionary<string, string>();
                foreach (string line in block.Split('\n'))
                {
                    int colon = line.IndexOf(':');
                    if (colon > 0)
                    {
                        fields[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                    }
                }
                if (!fields.ContainsKey("processor"))
                {
                    continue;
                }
                string id = null;
                if (fields.TryGetValue("cpu family", out string f) && fields.TryGetValue("model", out string m) && fields.TryGetValue("stepping", out string s))
                {
                    int family = int.Parse(f), model = int.Parse(m), stepping = int.Parse(s);
                    int baseFamily = Math.Min(family, 15);
                    uint eax = (uint)(stepping | (model & 0xF) << 4 | baseFamily << 8 | (model >> 4) << 16 | (family - baseFamily) << 20);
                    string[] flags = fields.TryGetValue("flags", out string fl) ? fl.Split(' ') : new string[0];
                    uint edx = 0;
                    for (int bit = 0; bit < EdxFlags.Length; bit++)
                    {
                        if (EdxFlags[bit] != "" && flags.Contains(EdxFlags[bit]))
                        {
                            edx |= 1u << bit;
                        }
                    }
                    id = edx.ToString("X8") + eax.ToString("X8");
                }
                list.Add(new ManagementObject("ProcessorId", id));
            }
            return list;
        }
    }

    /// <summary>
    /// A WQL query of the form "select * from CLASS".
    /// </summary>
    public class ManagementObjectSearcher
    {
        private readonly string className;

        public ManagementObjectSearcher(string queryString)
        {
            // Only the last space-separated word of the query is kept as the class name, so a
            // WHERE clause is lost, unlike the real searcher, which evaluates the whole WQL query.
            className = queryString.Trim().Split(' ').Last();
        }

        public ManagementObjectCollection Get()
        {
            return new ManagementObjectCollection(className);
        }
    }

    /// <summary>
    /// A WMI class by its path, such as "win32_processor".
    /// </summary>
    public class ManagementClass
    {
        private readonly string path;

        public ManagementClass(string path)
        {
            this.path = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            return new ManagementObjectCollection(path);
        }
    }
}
