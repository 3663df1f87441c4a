// Stand-in for the host platform: the context an element is edited in: the project and object,
// the style in use, what the target allows, and the hotkeys.
using System;
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisualStyles;

namespace _3S.ElreVia.VisualElem
{
    public class VisualElemEditorContext : IVisualElemEditiorContext
    {
        public VisualElemEditorContext(int nProjectHandle, Guid objectGuid, IVisualizationStyle style, IVisualElemTargetConstraint[] targetConstraints,
            IAvailableHotkeysProvider hotkeysProvider, IHotkeysConfiguration hotkeysConfiguration)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            CurrentlyActiveStyle = style;
            TargetConstraints = targetConstraints;
            AvailableHotkeysProvider = hotkeysProvider;
            HotkeysConfiguration = hotkeysConfiguration;
        }

        public IVisualElemTargetConstraint[] TargetConstraints { get; }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        public IVisualizationStyle CurrentlyActiveStyle { get; }

        public object AvailableHotkeysProvider { get; }

        public object HotkeysConfiguration { get; }
    }
}
