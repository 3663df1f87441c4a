// Stand-in for the maker's parameter library: a drive parameter as a parameter file holds it.
namespace FenveZa.Parameters
{
    public interface IParameter
    {
        int Menu { get; }
        int Number { get; }
        string Name { get; }
        string Caption { get; }
        string Keypad { get; }
        long Minimum { get; }
        long Maximum { get; }
        long Default { get; }
        int Precision { get; }
        int Size { get; }
        bool Signed { get; }
        bool PseudoReadOnly { get; }
        bool Writeable { get; }
        int UnitId { get; }
        int DisplayFormat { get; }
    }
}
