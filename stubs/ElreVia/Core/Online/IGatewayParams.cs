// Stand-in for the host platform: the parameter values of a gateway connection, by parameter id.
using System.Collections.Generic;

namespace _3S.ElreVia.Core.Online
{
    public interface IGatewayParams
    {
        object this[long id] { get; set; }

        IEnumerable<long> Ids { get; }
    }
}
