// Stand-in for the maker's parameter library: how a parameter value is shown on the keypad.
namespace FenveZa.Parameters.Values
{
    public enum ParameterDisplayFormat
    {
        Standard,
        String,
        Binary,
        Date,
        Time,
        IPAddress,
        Slot
    }
}
