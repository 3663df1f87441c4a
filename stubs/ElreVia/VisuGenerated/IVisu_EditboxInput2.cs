// Stand-in for the host platform: a client's edit box whose variable is shown through a unit conversion.
namespace _3S.ElreVia.VisuGenerated
{
    public interface IVisu_EditboxInput2 : IVisu_EditboxInput
    {
        IVisuOnlineVariable SetVariables2(_3S.ElreVia.ConvertedIECCode.IVisualElementIEC element, string stVariable, string stMin, string stMax, string stConversion, object globalContext);
    }
}
