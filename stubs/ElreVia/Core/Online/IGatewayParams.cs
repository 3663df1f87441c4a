// Stand-in for the host platform: the parameters of a gateway connection.
using System.Collections.Generic;

namespace _3S.ElreVia.Core.Online
{
    public interface IGatewayParams
    {
        object this[long id] { get; set; }

        IEnumerable<long> Ids { get; }
    }
}
