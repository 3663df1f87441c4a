// Written from its callers (VisualEditor.MakeSpacing, ChangeSize): the editor's size and spacing commands.
using System;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>The size and spacing commands of the visual editor (the arrangement menu's items).</summary>
    public enum VisualCommandType
    {
        MakeSameWidth,
        MakeSameHeigth,
        MakeSameWidthAndHeigth,
        SizeToGrid,
        MakeHorizontalSpacingEqual,
        IncreaseHorizontalSpacing,
        DecreaseHorizontalSpacing,
        RemoveHorizontalSpacing,
        MakeVerticalSpacingEqual,
        IncreaseVerticalSpacing,
        DecreaseVerticalSpacing,
        RemoveVerticalSpacing
    }
}
