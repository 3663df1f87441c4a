// Stand-in for the host platform: a type of the visualization that the visual elements use.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IInputActionControl
    {
        void InitializeBounds(System.Drawing.Rectangle nodeBounds, System.Drawing.Rectangle viewBounds);
        void SetPositionOffset(long lPositionOffset, System.Windows.Forms.Control control);
        long GetPositionOffset(System.Windows.Forms.Control control);
    }
}
