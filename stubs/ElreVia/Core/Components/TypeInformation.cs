// Stand-in for the host platform: what the plug-in cache knows of one component of a plug-in.
using System;

namespace _3S.ElreVia.Core.Components
{
    public class TypeInformation
    {
        public TypeInformation(Guid typeGuid)
        {
            TypeGuid = typeGuid;
        }

        public Guid TypeGuid { get; }
    }
}
