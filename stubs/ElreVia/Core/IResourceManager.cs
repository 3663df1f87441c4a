// Stand-in for the host platform: loads icons, cursors and strings embedded in a part's assembly.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace _3S.ElreVia.Core
{
    public interface IResourceManager
    {
        Icon GetIcon(Type type, string stResourceName);

        Cursor GetCursor(Type type, string stResourceName);

        /// <summary>The image embedded under the name (an icon as its bitmap); null where there is none.</summary>
        Bitmap GetBitmap(Type type, string stResourceName);

        /// <summary>The string of the resources named after the type (its full name) in the type's assembly.</summary>
        string GetString(Type type, string stResourceName);
    }
}
