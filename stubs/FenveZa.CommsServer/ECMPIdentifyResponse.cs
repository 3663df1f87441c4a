// Stand-in for the maker's comms server library: a device's answer to an identify request.
namespace FenveZa.CommsServer
{
    public class ECMPIdentifyResponse
    {
        public string AttributeData { get; set; }

        /// <summary>The kind of device (the entry's Kind).</summary>
        public T_IDENTIFY_CATEGORY Category { get; set; }

        /// <summary>The attributes answered, and beside them (same index) their data.</summary>
        public System.Collections.Generic.List<T_IDENTIFY_ATTRIBUTE> Attributes { get; } = new System.Collections.Generic.List<T_IDENTIFY_ATTRIBUTE>();

        public System.Collections.Generic.List<string> AttributesData { get; } = new System.Collections.Generic.List<string>();

        public int CANopenProfileId { get; set; }

        public int ProductType { get; set; }

        public int DriveDerivative { get; set; }

        public int OptionID { get; set; }
    }
}
