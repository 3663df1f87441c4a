// Stand-in for the maker's comms server library: the value of a drive parameter.
namespace FenveZa.CommsServer
{
    public class ParameterValue
    {
        public ParameterValue()
        {
        }

        public ParameterValue(int value)
        {
            INTData = value;
        }

        public ParameterValue(uint value)
        {
            INTData = unchecked((int)value);
        }

        public ParameterValue(string value)
        {
            STRINGData = value;
        }

        public ParameterValue(byte[] value)
        {
            BYTEARRAYData = value;
        }

        public string STRINGData { get; set; }

        public byte[] BYTEARRAYData { get; set; }

        public int INTData { get; set; }

        public bool BOOLEANData { get; set; }
    }
}
