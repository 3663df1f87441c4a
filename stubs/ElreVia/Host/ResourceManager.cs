// Stand-in for the host platform: loads icons and cursors from the resources embedded in the
// assembly of the given type.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using _3S.ElreVia.Core;

namespace _3S.ElreVia.Host
{
    public class ResourceManager : IResourceManager
    {
        public Icon GetIcon(Type type, string stResourceName)
        {
            using (Stream s = Open(type, stResourceName))
                return new Icon(s);
        }

        public Cursor GetCursor(Type type, string stResourceName)
        {
            using (Stream s = Open(type, stResourceName))
                return new Cursor(s);
        }

        private static Stream Open(Type type, string stResourceName)
        {
            return type.Assembly.GetManifestResourceStream(stResourceName)
                ?? throw new ArgumentException("No resource " + stResourceName + " in " + type.Assembly.GetName().Name);
        }
    }
}
