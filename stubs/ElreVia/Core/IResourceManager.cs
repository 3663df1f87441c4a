// Stand-in for the host platform: loads icons and cursors embedded in a part's assembly.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace _3S.ElreVia.Core
{
    public interface IResourceManager
    {
        Icon GetIcon(Type type, string stResourceName);

        Cursor GetCursor(Type type, string stResourceName);
    }
}
