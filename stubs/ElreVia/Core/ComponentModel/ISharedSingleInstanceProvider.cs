// Stand-in for the host platform: gives the one shared instance of a service.
using System;

namespace _3S.ElreVia.Core.ComponentModel
{
    public interface ISharedSingleInstanceProvider<out T>
    {
        T Value { get; }

        /// <summary>The type guid of the component that gives the instance.</summary>
        Guid TypeGuid { get; }
    }
}
