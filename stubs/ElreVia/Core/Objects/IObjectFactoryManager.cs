// Stand-in for the host platform: finds the object factories by their type guid.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public interface IObjectFactoryManager
    {
        IObjectFactory GetFactory(Guid factoryGuid);

        /// <summary>Every object factory of the plug-ins.</summary>
        IObjectFactory[] Factories { get; }
    }
}
