// Stand-in for the host platform: a structure (or union) type a device defines, with its components.
using System.Collections.Generic;

namespace _3S.ElreVia.DeviceObject
{
    public interface ITypeStructureUnion : ITypeDefinition
    {
        IList<ITypeComponent> TypeComponents { get; }

        ITypeComponent AddComponent(string stIdentifier, string stType, IStringRef visibleName, string stDefault);
    }
}
