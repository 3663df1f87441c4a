// Stand-in for the host platform: a cell value (as text) of a number within a range.
namespace _3S.ElreVia.Controls.Controls
{
    /// <summary>Reads a number from its text.</summary>
    public delegate long Range32ValueConverter(string stValue, bool bSigned);

    public class Range32CellTreeTableViewCellData : GenericCellTreeTableViewCellData
    {
        public Range32CellTreeTableViewCellData(string stValue, long lMinimum, long lMaximum, bool bSigned, Range32ValueConverter converter)
        {
            Value = stValue;
            Minimum = lMinimum;
            Maximum = lMaximum;
            Signed = bSigned;
            Converter = converter;
        }

        public string Value { get; }

        public long Minimum { get; }

        public long Maximum { get; }

        public bool Signed { get; }

        public Range32ValueConverter Converter { get; }

        /// <summary>Whether the text is a number within the range.</summary>
        public bool IsValid(string stValue)
        {
            try
            {
                long lValue = Converter(stValue, Signed);
                return lValue >= Minimum && lValue <= Maximum;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        public override GenericCellDataType Type => GenericCellDataType.TriState;

        public override string ToString() => Value;

        public override int CompareTo(object obj) => string.CompareOrdinal(ToString(), obj?.ToString());
    }
}
