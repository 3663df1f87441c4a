// Stand-in for the host platform: a type of the visualization that the visual elements use.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IInputAction
    {
        void Load(System.Windows.Forms.Control control, IVisualElem elem);
        void Save(System.Windows.Forms.Control control);

        object Clone();

        /// <summary>The action's code (ST statements) for the element the data names.</summary>
        string GenerateSTCode(IInputCodeGenerationData data);
    }
}
