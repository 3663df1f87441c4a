// Stand-in for the host platform: what makes a new element for the editor.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElementCreator
    {
        /// <summary>A new element of the instance name and id, in the editor's context, with the visualization's hotkeys.</summary>
        IVisualElem Create(string stInstanceName, int nId, IVisualElemEditiorContext context, bool bInitialize, _3S.ElreVia.VisualObject.IAvailableHotkeysProvider hotkeysProvider, _3S.ElreVia.VisualObject.IHotkeysConfiguration hotkeys);
    }
}
