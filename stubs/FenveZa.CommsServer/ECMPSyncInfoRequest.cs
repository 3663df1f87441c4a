// Stand-in for the maker's comms server library: a request for a drive's clock-synchronisation attributes.
using System.Collections.Generic;

namespace FenveZa.CommsServer
{
    public class ECMPSyncInfoRequest : ECMPUserRequest
    {
        public ECMPSyncInfoRequest(IEnumerable<T_SYNC_INFO_ATTRIBUTE> attributes)
        {
            Attributes = new List<T_SYNC_INFO_ATTRIBUTE>(attributes);
        }

        public List<T_SYNC_INFO_ATTRIBUTE> Attributes { get; }
    }
}
