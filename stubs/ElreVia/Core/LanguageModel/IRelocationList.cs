// Stand-in for the host platform: the places of compiled code that hold an address in a data area.
using System.Collections.Generic;

namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IRelocationList
    {
        int Count { get; }

        /// <summary>The area (key) and code offset (value) of the relocation.</summary>
        KeyValuePair<int, int> this[int nIndex] { get; }
    }
}
