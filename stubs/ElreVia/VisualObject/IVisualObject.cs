// Stand-in for the host platform: a visualization and its elements.
using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;

namespace _3S.ElreVia.VisualObject
{
    public interface IVisualObject : IObject
    {
        IVisualElemList VisualElemList { get; }

        /// <summary>The size the elements take (to the right and bottom edge of the farthest).</summary>
        System.Drawing.Size Size { get; }

        /// <summary>An instance name that no element of the visualization has yet (for a new element).</summary>
        string UniqueIdentifier { get; }

        /// <summary>The declaration of the visualization's interface (its variables).</summary>
        _3S.ElreVia.TextDocument.ITextDocument Interface { get; }
    }
}
