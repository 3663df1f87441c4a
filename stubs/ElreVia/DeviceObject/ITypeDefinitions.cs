// Stand-in for the host platform: the data types a device defines, by their name ("localTypes:X").
using System.Collections.Generic;

namespace _3S.ElreVia.DeviceObject
{
    public interface ITypeDefinitions
    {
        IDictionary<string, ITypeDefinition> Types { get; }

        ITypeStructureUnion AddStructureType(string stNamespace, string stName);
    }
}
