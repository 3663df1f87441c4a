// Stand-in for the host platform: what the visual editor tells an element about itself (project, object, style, hotkeys, target profile).
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElemEditiorContext
    {
        IVisualElemTargetConstraint[] TargetConstraints { get; }

        int ProjectHandle { get; }

        Guid ObjectGuid { get; }

        _3S.ElreVia.VisualStyles.IVisualizationStyle CurrentlyActiveStyle { get; }

        object AvailableHotkeysProvider { get; }

        object HotkeysConfiguration { get; }
    }
}
