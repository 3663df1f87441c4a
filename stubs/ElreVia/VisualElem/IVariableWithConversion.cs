// Stand-in for the host platform: an element's variable with the unit conversion applied to it.
namespace _3S.ElreVia.VisualElem
{
    public interface IVariableWithConversion
    {
        string Variable { get; }

        /// <summary>The unit conversion applied to the variable; empty where there is none.</summary>
        string Conversion { get; }
    }
}
