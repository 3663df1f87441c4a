// Stand-in for the host platform: a visualization's background.
using System;

namespace _3S.ElreVia.VisualObject
{
    public interface IBackgroundSettings2 : IBackgroundSettings
    {
        _3S.ElreVia.VisualEditor.IGradientInfo BackgroundGradient { get; set; }
        object[] NamedBackgroundColor { get; set; }
        bool UseBackgroundGradient { get; set; }
    }
}
