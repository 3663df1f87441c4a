// Stand-in for the host platform: an expression the visualization checker found.
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.VisualObject.VisualizationChecking
{
    public interface IVisualizationExprementInfo
    {
        IExprement Exprement { get; }
    }
}
