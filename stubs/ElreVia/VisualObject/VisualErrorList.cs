// Stand-in for the host platform: the error handler that the host's visualization checks hand their checks: it keeps
// each finding as "<severity>: <text> (element <n>)".
using System.Collections.Generic;

namespace _3S.ElreVia.VisualObject
{
    public class VisualErrorList : IVisualErrorHandler
    {
        public List<string> Errors { get; } = new List<string>();

        public void AddError(VisualErrorSeverity severity, string stMessage, IVisualSourcePosition2 position) =>
            Errors.Add($"{severity}: {stMessage}" + (position != null ? $" (element {position.ElementNumber})" : string.Empty));
    }
}
