// Stand-in for the host platform: the parameter values of a gateway, by parameter id.
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.Host
{
    public class GatewayParams : IGatewayParams, ICloneable
    {
        private readonly Dictionary<long, object> _values = new Dictionary<long, object>();

        public object this[long id]
        {
            get => _values.TryGetValue(id, out object value) ? value : null;
            set => _values[id] = value;
        }

        public IEnumerable<long> Ids => _values.Keys;

        public object Clone()
        {
            var copy = new GatewayParams();
            foreach (KeyValuePair<long, object> value in _values)
                copy[value.Key] = value.Value;
            return copy;
        }
    }
}
