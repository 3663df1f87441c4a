// Stand-in for the host platform: loads the icons and pictures that the plug-ins embed.
using System;
using System.Drawing;

namespace _3S.ElreVia.Core
{
    public interface IResourceManager
    {
        /// <summary>The icon embedded in the assembly of the type under the name, or null when there is none.</summary>
        Icon GetIcon(Type type, string stResourceName);
    }
}
