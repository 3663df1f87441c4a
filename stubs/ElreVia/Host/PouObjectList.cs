// Stand-in for the host platform: the POU calls of a task, a plain list.
using System.Collections.Generic;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.TaskConfig;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{33F568BB-4A2C-48CB-A762-34CCA3066D03}")]
    public class PouObjectList : List<IPouObject>, IPouObjectList
    {
        int IPouObjectList.Add(IPouObject pou)
        {
            Add(pou);
            return Count - 1;
        }
    }
}
