// Stand-in for the host platform: a type of the visualization that the visual elements use.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IInputAction2 : IInputAction
    {
        void Load(System.Windows.Forms.Control control, int nProjectHandle, Guid gdOwningObject, IVisualElem elem);
    }
}
