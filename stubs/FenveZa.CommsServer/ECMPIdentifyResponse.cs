// Stand-in for the maker's comms server library: a device's answer to an identify request.
namespace FenveZa.CommsServer
{
    public class ECMPIdentifyResponse
    {
        public string AttributeData { get; set; }

        public int CANopenProfileId { get; set; }

        public int ProductType { get; set; }

        public int DriveDerivative { get; set; }

        public int OptionID { get; set; }
    }
}
