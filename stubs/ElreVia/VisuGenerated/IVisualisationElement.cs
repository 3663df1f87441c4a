// Stand-in for the host platform: an element of a visualization with its converted code.
using _3S.ElreVia.ConvertedIECCode;
using _3S.ElreVia.VisualElem;

namespace _3S.ElreVia.VisuGenerated
{
    public interface IVisualisationElement
    {
        IVisualElementIEC VisualElementIEC { get; set; }

        IVisualElem VisualElem { get; }

        int TopLevelPosition { get; set; }

        IInputConfiguration InputConfiguration { get; }
    }
}
