// Stand-in for the maker's comms server library: a drive parameter value with its data type.
namespace FenveZa.CommsServer
{
    public class ParameterWithType
    {
        public ParameterWithType()
        {
        }

        public ParameterWithType(ParameterValueAndStatus valueAndStatus, int decimalPlaces, decimal decimalValue, string units)
        {
            ValueAndStatus = valueAndStatus;
            DecimalPlaces = decimalPlaces;
            DecimalValue = decimalValue;
            Units = units;
        }

        /// <summary>The value with its decimal places applied (e.g. 34.2).</summary>
        public decimal DecimalValue { get; set; }

        /// <summary>The raw value and the status of its read.</summary>
        public ParameterValueAndStatus ValueAndStatus { get; set; }

        public int DecimalPlaces { get; set; }

        public string Units { get; set; }
    }
}
