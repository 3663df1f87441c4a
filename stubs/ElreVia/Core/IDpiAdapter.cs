// Stand-in for the host platform: adapts a control to the screen's DPI.
using System;

namespace _3S.ElreVia.Core
{
    public interface IDpiAdapter
    {
        void AdaptControl(System.Windows.Forms.Control control);
    }
}
