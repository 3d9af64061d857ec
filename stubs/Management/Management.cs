// Stand-in for the WMI classes of System.Management, which Mono does not implement (its
// ManagementObjectSearcher.Get() throws NotImplementedException). Only the members that
// SerialPortInfo calls are here. This machine has no Windows Plug and Play entities, so every
// query finds none.
using System;
using System.Collections;
using System.Collections.Generic;

namespace System.Management
{
    public class ManagementBaseObject
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        public object this[string propertyName]
        {
            get { return _properties[propertyName]; }
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementBaseObject> _objects = new List<ManagementBaseObject>();

        public IEnumerator GetEnumerator() => _objects.GetEnumerator();
    }

    public class ManagementObjectSearcher : IDisposable
    {
        public ManagementObjectSearcher(string queryString)
        {
            QueryString = queryString;
        }

        public string QueryString { get; private set; }

        /// <summary>
        /// There are no Plug and Play entities to match, so the collection is empty.
        /// </summary>
        public ManagementObjectCollection Get() => new ManagementObjectCollection();

        public void Dispose()
        {
        }
    }
}
