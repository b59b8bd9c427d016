// Stand-in for System.Management where Windows and its WMI host are absent: only the members CaldaTec
// calls. ManagementClass("win32_processor").GetInstances() yields one instance whose processorID is
// this machine's processor signature, read from /proc/cpuinfo.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Management
{
    public class ManagementClass : IDisposable
    {
        private readonly string _path;

        public ManagementClass(string path)
        {
            _path = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            var instances = new List<ManagementBaseObject>();
            // In this stub, any class but win32_processor gives an empty collection, whereas WMI
            // returns the instances of the class named.
            if (string.Equals(_path, "win32_processor", StringComparison.OrdinalIgnoreCase))
                instances.Add(new ManagementBaseObject(new Dictionary<string, object> { { "processorID", ProcessorId() } }));
            return new ManagementObjectCollection(instances);
        }

        /// <summary>Holds no handle here.</summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// The CPUID signature (family, model, stepping) as WMI gives it, after a 32-bit FNV-1a hash of
        /// the vendor and model name: 16 hex digits.
        /// </summary>
        private static string ProcessorId()
        {
            // Only the first processor block of /proc/cpuinfo is read, so there is one instance
            // even on machines where WMI lists one Win32_Processor per socket.
            var fields = File.ReadLines("/proc/cpuinfo")
                .TakeWhile(line => line.Trim().Length > 0)
                .Select(line => line.Split(':', 2))
                .Where(parts => parts.Length == 2)
                .GroupBy(parts => parts[0].Trim())
                .ToDictionary(group => group.Key, group => group.First()[1].Trim());
            int Number(string key) => fields.TryGetValue(key, out var value) && int.TryParse(value, out var number) ? number : 0;

            var family = Number("cpu family");
            var model = Number("model");
            var signature = (Number("stepping") & 0xF) | ((model & 0xF) << 4) | ((Math.Min(family, 0xF) & 0xF) << 8)
                            | ((model >> 4) << 16) | (Math.Max(family - 0xF, 0) << 20);
            var hash = 2166136261u;
            foreach (var character in fields.GetValueOrDefault("vendor_id") + fields.GetValueOrDefault("model name"))
                hash = (hash ^ character) * 16777619u;
            return $"{hash:X8}{signature:X8}";
        }
    }

    public class ManagementObjectCollection : IEnumerable<ManagementBaseObject>, IDisposable
    {
        private readonly List<ManagementBaseObject> _objects;

        internal ManagementObjectCollection(List<ManagementBaseObject> objects)
        {
            _objects = objects;
        }

        public IEnumerator<ManagementBaseObject> GetEnumerator() => _objects.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>Holds no handle here.</summary>
        public void Dispose()
        {
        }
    }

    public class ManagementBaseObject
    {
        internal ManagementBaseObject(Dictionary<string, object> values)
        {
            Properties = new PropertyDataCollection(values);
        }

        public PropertyDataCollection Properties { get; }
    }

    public class PropertyDataCollection
    {
        private readonly Dictionary<string, object> _values;

        internal PropertyDataCollection(Dictionary<string, object> values)
        {
            _values = new Dictionary<string, object>(values, StringComparer.OrdinalIgnoreCase);
        }

        public PropertyData this[string propertyName] => new PropertyData(_values[propertyName]);
    }

    public class PropertyData
    {
        internal PropertyData(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }
}
