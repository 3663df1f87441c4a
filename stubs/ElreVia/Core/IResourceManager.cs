// Stand-in for the host platform: the engine's access to the icons embedded in the plug-ins.
using System;
using System.Drawing;

namespace _3S.ElreVia.Core
{
    public interface IResourceManager
    {
        /// <summary>The icon embedded under the resource name in the assembly of the type.</summary>
        Icon GetIcon(Type type, string stResourceName);
    }
}
