/*
 * A standard command, run by the batch words help and showgettingstartedguide and grouped in the
 * getting-started category, that opens a PDF guide. ExecuteBatch looks for a folder named
 * Documentation beside the engine's settings folder. It then passes that folder to
 * LoadGettingStartedGuide, which starts the PDF or shows a not-found message. The command takes no
 * arguments, is always enabled and has no icon.
 */
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;

using ElreVia = global::_3S.ElreVia;


namespace FenveZa.Elrevia.Customisation.Commands
{
    [TypeGuidAttribute("{81B511D4-54A9-401E-8911-DC438FE69313}")]
    class GettingStartedGuideCommand : IStandardCommand
    {
        #region ICommand Members

        public string[] CreateBatchArguments()
        {
            return new string[] { };
        }

        private const string GettingStartedGuideFilename = "gettingstartedguide.pdf";

        public void AddedToUI()
        {
        }

        public string[] BatchCommand
        {
            get { return new string[] { "help", "showgettingstartedguide" }; }
        }

        public Guid Category
        {
            get { return GettingStartedCommandCategory.Guid; }
        }

        public string Description
        {
            get { return global::FenveZa.Elrevia.Customisation.Properties.Resources.GettingStartedGuideCommand_Description; }
        }

        public bool Enabled
        {
            get { return true; }
        }

        public void ExecuteBatch(string[] arguments)
        {
            // Example: a settings folder of C:\A\Settings leads to a search of C:\A for a
            // subfolder named exactly Documentation. The comparison is case-sensitive and the
            // first match wins. With no parent folder or no match, nothing happens and no message
            // is shown.
            DirectoryInfo appFolder = new DirectoryInfo(_3S.ElreVia.Core.SystemInstances.Engine.SettingsFolder);
            if (appFolder.Parent != null)
            {
                DirectoryInfo[] folders = appFolder.Parent.GetDirectories();
                for (int i = 0; i < folders.Length; i++)
                {
                    if (folders[i].Name == "Documentation")
                    {
                        LoadGettingStartedGuide(folders[i].FullName);
                        return;
                    }
                }
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            // Hidden only when asked about a context menu.
            return !bContextMenu;
        }

        public Icon LargeIcon
        {
            get
            {
                // Both icons resolve to null.
                return SmallIcon;
            }
        }

        public string Name
        {
            get { return global::FenveZa.Elrevia.Customisation.Properties.Resources.GettingStartedGuideCommand_Name; }
        }

        public void RemovedFromUI()
        {
        }

        public Icon SmallIcon
        {
            get
            {
                return null;
            }
        }

        public string ToolTipText
        {
            get { return Description; }
        }

        private static void LoadGettingStartedGuide(string fullName)
        {
            FileInfo info = new FileInfo(Path.Combine(fullName, GettingStartedGuideFilename));
            if (info.Exists)
            {
                try
                {
                    // Any exception from starting the file reaches the caller unchanged.
                    Process.Start(info.FullName);
                }
                catch (Exception)
                {
                    throw;
                }
            }
            else
            {
                // Reached only when the Documentation folder exists but holds no guide file.
                System.Windows.Forms.MessageBox.Show(global::FenveZa.Elrevia.Customisation.Properties.Resources.GettingStartedGuideCommand_FileNotFound);
            }
        }
        #endregion ICommand Members
    }
}
