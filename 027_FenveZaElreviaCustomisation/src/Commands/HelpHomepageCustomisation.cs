/*
 * Overrides the command identified by OriginalCommandGuid so that running it opens a fixed vendor
 * drives web page and its menu name is a fixed string.
 */
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Helpers;
using System;
using System.Diagnostics;
using System.Windows.Forms;
using ElreVia = global::_3S.ElreVia;

namespace FenveZa.Elrevia.Customisation.Commands
{
    [TypeGuidAttribute("{EECA9CF2-EE25-442F-993E-18036E0EF040}")]
    public class HelpHomepageCustomisation : CustomizedStandardCommandBase
    {
        #region properties

        public override Guid OriginalCommandGuid
        {
            get { return MachineControlStudio.Common.Guids.CommandGuids.Elrevia.www3sSoftwareComCommand; }
        }

        #endregion

        public override void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            // The arguments and the original command are unused, so the original command's own
            // action is not run here.
            Process.Start("https://www.drives-vendor.example/en/drives");
        }

        public override string GetName(ICommand originalCommand)
        {
            return "Braranex Drives Homepage...";
        }
    }
}
