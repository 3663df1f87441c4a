// Stand-in for the host platform: one use of a variable in a visualization, counted for the visualization's variables:
// the expression, the element it is in, how many values it stands for, and whether the element is an HTML5 control.
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.VisualObject
{
    public interface IVisualVariableInfo
    {
        IExprement Exprement { get; }

        int VisualElementId { get; }

        int Factor { get; }

        bool IsHtml5Control { get; }
    }
}
