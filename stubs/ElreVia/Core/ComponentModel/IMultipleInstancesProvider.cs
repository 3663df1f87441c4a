// Stand-in for the host platform: creates new instances of every component of a kind.
using System.Collections.Generic;

namespace _3S.ElreVia.Core.ComponentModel
{
    public interface IMultipleInstancesProvider<out T>
    {
        IEnumerable<T> Create();

        T CreateFirst();
    }
}
