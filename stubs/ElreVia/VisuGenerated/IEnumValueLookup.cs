// Stand-in for the host platform: the values of the visualization libraries' enumerations (null for a value the enumeration lacks).
namespace _3S.ElreVia.VisuGenerated
{
    public interface IEnumValueLookup
    {
        object GetEnumValue(string stEnum, string stValue);
    }
}
