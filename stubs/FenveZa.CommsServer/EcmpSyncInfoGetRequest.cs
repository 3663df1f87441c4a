// Stand-in for the maker's comms server library: reads a drive's clock-synchronisation attributes.
using System.Collections.Generic;

namespace FenveZa.CommsServer
{
    public class EcmpSyncInfoGetRequest : ECMPSyncInfoRequest
    {
        public EcmpSyncInfoGetRequest(IEnumerable<T_SYNC_INFO_ATTRIBUTE> attributes)
            : base(attributes)
        {
        }
    }
}
