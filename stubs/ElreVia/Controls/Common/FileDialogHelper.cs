// Stand-in for the host platform: remembers the folder of a file dialog between uses, under the dialog's id in the user options.
using System;
using System.IO;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Options;

namespace _3S.ElreVia.Controls.Common
{
    public static class FileDialogHelper
    {
        private static IOptionKey Key(Guid typeId) => SystemInstances.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey("FileDialogs").CreateSubKey(typeId.ToString("B"));

        public static void RestoreState(FileDialog dialog, Guid typeId)
        {
            if (Key(typeId).HasValue("Folder", typeof(string)))
                dialog.InitialDirectory = (string)Key(typeId)["Folder"];
        }

        public static void StoreState(FileDialog dialog, Guid typeId) => Key(typeId)["Folder"] = Path.GetDirectoryName(dialog.FileName);
    }
}
