// Stand-in for the host platform: the object tree of one project, telling of its changes.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public interface IProjectStructure
    {
        event EventHandler<PSChangedEventArgs> Changed;
    }
}
