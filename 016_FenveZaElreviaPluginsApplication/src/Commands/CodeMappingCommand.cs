/*
 * Locates a runtime error in the code of the active application. Running the command deletes any
 * leftover code-map UBA file and opens a modeless ErrorLocatorDialog, then waits for the dialog's
 * result event. When that event carries a result, the handler runs the host's
 * create-boot-application command by GUID. Its arguments name the active application, the UBA file
 * path and the code location. The command is shown only outside context menus and only for a
 * NextGenApplicationsModule application. It is enabled only while that application is not logged
 * in online.
 */
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.CodeMapping;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Common_Controls;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.NGA_Error_Locator;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Properties;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using _3S.ElreVia.Core.Components;
// using _3S.ElreVia.Online; (not in the host stand-in; nothing of it is used)
using System;
using System.Drawing;
using System.IO;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Commands
{
    [TypeGuid("{4D7B962E-8126-4E8A-BBEF-85430CE313B6}")]
    public class CodeMappingCommand : IStandardCommand
    {
        /// <summary>
        /// Get the main application form
        /// </summary>
        private Form _mainForm
        {
            get
            {
                // Read again on every access, so the dialog is parented to whatever frame form is
                // current at execution time.
                return APEnvironment.Frame.Form;
            }
        }

        private ICommandManager12 _cmdMrg
        {
            get
            {
                return APEnvironment.CommandManager;
            }
        }

        #region IUICommand Members

        public Guid Category => CommandCategoryGuids.Mcs.FenveZaCommandCategory;

        public string Name => Resources.LocateMciError;

        public string Description => Resources.LocateMciErrorDescription;

        public string ToolTipText => this.Name;

        public Icon SmallIcon => Resources.CodeMapping;

        public Icon LargeIcon => null;

        /// <summary>
        /// If no online application is found for the active application, IsLoggedIn yields false,
        /// so the command stays enabled.
        /// </summary>
        public bool Enabled => !IsLoggedIn;

        /// <summary>
        /// A new empty array on each read, so CreateBatchArguments passes no arguments, and
        /// ExecuteBatch ignores its arguments anyway.
        /// </summary>
        public string[] BatchCommand => new string[] { };

        #endregion

        #region ICommand Members

        public void AddedToUI()
        { }

        #region IBatchCommand Members

        public string[] CreateBatchArguments()
        {
            return BatchCommand;
        }

        public void ExecuteBatch(string[] arguments)
        {
            // Delete the temporary UBA file, if it exists.
            if (File.Exists(CodeMappingHelper.CodeMapperUBAFile))
                File.Delete(CodeMappingHelper.CodeMapperUBAFile);
            
            // Show the error locator dialog
            ErrorLocatorDialog errLocDiag = new ErrorLocatorDialog(_mainForm);
            // Show is modeless and returns at once, so the result arrives later through the
            // ErrorLocatorResult event rather than from this call.
            errLocDiag.Show();
            errLocDiag.BringToFront();
            errLocDiag.ErrorLocatorResult += ErrorLocatorDiag_ErrorLocatorResult;
        }

        #endregion

        private void ErrorLocatorDiag_ErrorLocatorResult(object sender, ErrorLocatorResultEventArgs e)
        {
            ErrorLocatorDialog errLocDiag;

            if ((errLocDiag = sender as ErrorLocatorDialog)!= null)
            {
                // The dialog is disposed on every result event, whether or not it carries a
                // location.
                errLocDiag.Dispose();
            }

            if (e.HasResult)
            {
                // With MemoryArea 3 and Offset 256, the last argument becomes "codemap=3x256"; the
                // application argument is Guid.Empty when there is no active application.
                string[] args = new string[]
                    {
                        string.Format("application={0}", this.GetActiveAppId()),
                        $"path={CodeMappingHelper.CodeMapperUBAFile}",
                        $"codemap={e.MemoryArea}x{e.Offset}"
                    };

                // Runs the host command by GUID through the command manager rather than calling it
                // directly.
                _cmdMrg.ExecuteCommand(CommandGuids.Elrevia.CreateBootApplicationCommand, args);
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu &&
                CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().IsActiveApplicationType(CTProgramImageType.NextGenApplicationsModule);
        }

        public void RemovedFromUI()
        { }

        #endregion


        #region Helper Functions

        private Guid GetActiveAppId()
        {
            // Falls back to Guid.Empty when there is no primary project or it has no active
            // application.
            return APEnvironment.PrimaryProject?.ActiveApplication ?? Guid.Empty;
        }


        private bool IsLoggedIn
        {
            get
            {
                var onlineApplication = SystemInstances.OnlineMgr.GetApplication(this.GetActiveAppId());
                return onlineApplication?.IsLoggedIn ?? false;
            }
        }
        #endregion
    }
}
