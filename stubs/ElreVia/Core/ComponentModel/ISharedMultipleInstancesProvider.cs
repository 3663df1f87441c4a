// Stand-in for the host platform: gives the shared instances of every component of a kind.
using System.Collections.Generic;

namespace _3S.ElreVia.Core.ComponentModel
{
    public interface ISharedMultipleInstancesProvider<out T>
    {
        IEnumerable<T> Value { get; }
    }
}
