// Stand-in for the maker's comms server library: asks a device to identify itself by one attribute.
namespace FenveZa.CommsServer
{
    public class ECMPIdentifyRequest : ECMPUserRequest
    {
        public ECMPIdentifyRequest(T_IDENTIFY_ATTRIBUTE attribute)
        {
            Attribute = attribute;
        }

        public T_IDENTIFY_ATTRIBUTE Attribute { get; }
    }
}
