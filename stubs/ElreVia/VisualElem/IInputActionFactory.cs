// Stand-in for the host platform: a type of the visualization that the visual elements use.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IInputActionFactory
    {
        string Name { get; }
        string Description { get; }
        System.Drawing.Icon SmallIcon { get; }
        System.Drawing.Icon LargeIcon { get; }
        System.Windows.Forms.Control CreateControl();
        IInputAction CreateInputAction();
    }
}
