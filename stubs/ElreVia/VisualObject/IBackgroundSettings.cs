// Stand-in for the host platform: a visualization object interface.
using System;

namespace _3S.ElreVia.VisualObject
{
    public interface IBackgroundSettings
    {
        string BackgroundBitmapId { get; set; }
        int BackgroundColor { get; set; }
        bool UseBackgroundBitmap { get; set; }
        bool UseBackgroundColor { get; set; }
    }
}
