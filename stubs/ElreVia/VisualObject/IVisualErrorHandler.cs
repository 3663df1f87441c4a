// Stand-in for the host platform: takes the findings of the visualization checks.
namespace _3S.ElreVia.VisualObject
{
    public interface IVisualErrorHandler
    {
        void AddError(VisualErrorSeverity severity, string stMessage, IVisualSourcePosition2 position);
    }
}
