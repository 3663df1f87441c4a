// Stand-in for the host platform: the engine's resource manager: icons from the plug-ins' embedded
// resources; null where the assembly embeds none under that name.
using System;
using System.Drawing;
using System.IO;
using _3S.ElreVia.Core;

namespace _3S.ElreVia.Host
{
    public class ResourceManager : IResourceManager
    {
        public Icon GetIcon(Type type, string stResourceName)
        {
            Stream stream = type.Assembly.GetManifestResourceStream(stResourceName);
            return stream == null ? null : new Icon(stream);
        }
    }
}
