// Stand-in for the host platform: a visual element interface.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IInitialValueProvider
    {
        /// <summary>The value a member of the type node starts with.</summary>
        object GetInitialValue(object typeNode);
    }
}
