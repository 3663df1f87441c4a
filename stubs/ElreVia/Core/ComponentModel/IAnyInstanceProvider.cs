// Stand-in for the host platform: creates the component with a given type guid.
using System;

namespace _3S.ElreVia.Core.ComponentModel
{
    public interface IAnyInstanceProvider<out T>
    {
        T Create(Guid typeGuid);

        T TryCreate(Guid typeGuid);
    }
}
