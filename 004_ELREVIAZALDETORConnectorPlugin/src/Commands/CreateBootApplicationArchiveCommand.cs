/*
 * Context-menu command that writes a boot application archive for the single selected application.
 * CreateBatchArguments checks the selection and asks for a target file through a save dialog. It
 * then packs the project handle, the application GUID and the path into three strings.
 * ExecuteBatch parses them back in the same order, has the boot application service build the
 * image at that path, and reports the resulting zip path in an information message. Enabled and
 * CreateBatchArguments apply the same selection test.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using ELREVIA.ZALDETOR.Connector.Plugin.Data;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Commands {
    [TypeGuid("{11879D1B-1EF4-4F78-B5EC-6806DA5C2ADE}")]
    public class CreateBootApplicationArchiveCommand : AbstractZALDETORCommand, IStandardCommand {
        public string Description => "Creates a boot application archive for debugging/testing purposes";

        public override string Name => "Create BootAppArchive (testing only)";

        /// <summary>
        /// Return the small icon which is used to represent this command.
        /// </summary>
        public override Icon SmallIcon => null!;

        /// <summary>
        /// True only for exactly one selected node whose object type implements IApplicationObject.
        /// Without a primary project the null-conditional yields null, and the Length pattern then
        /// fails.
        /// </summary>
        public virtual bool Enabled {
            get {
                var nodes = APEnvironment.Engine.Projects.PrimaryProject?.SelectedSVNodes;

                return nodes is {Length: 1} && typeof(IApplicationObject).IsAssignableFrom(nodes[0].ObjectType);
            }
        }

        public virtual bool IsVisible(bool bContextMenu) {
            return bContextMenu;
        }

        /// <summary>
        /// Returns null both when the selection does not qualify and when the dialog is not
        /// confirmed, so nothing runs in either case.
        /// </summary>
        public string[]? CreateBatchArguments() {
            var nodes = APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes;

            if (nodes is not {Length: 1} || !typeof(IApplicationObject).IsAssignableFrom(nodes[0].ObjectType)) {
                return null;
            }
            
            SaveFileDialog dialog = new SaveFileDialog {
                                                           AddExtension = true, DefaultExt = ".bootapp.zip", FileName = nodes[0].Name + ".bootapp.zip",
                                                           Filter = "ZALDETOR boot application archives|*.bootapp.zip"
                                                       };
            if (DialogResult.OK == dialog.ShowDialog()) {
                // The order handle, GUID, path must match the indices ExecuteBatch reads. The
                // handle is written with the invariant culture so that it reads back as a plain
                // integer.
                return new[] {
                                 nodes[0].ProjectHandle.ToString(CultureInfo.InvariantCulture), nodes[0].ObjectGuid.ToString(), dialog.FileName
                             };
            } else {
                return null;
            }
        }

        public void ExecuteBatch(string[] arguments) {
            // Exactly three arguments are required; Int32.Parse and Guid.Parse then throw on text
            // that is not a number or a GUID.
            this.AssertExecuteBatchArguments(arguments, 3, 3);
            var projectHandle = Int32.Parse(arguments[0]);
            var applicationGuid = Guid.Parse(arguments[1]);
            var filename = arguments[2];
            var image = APEnvironment.ZALDETORBootAppService.CreateBootApplicationImage(applicationGuid, projectHandle, filename);

            // Besides the text, the zip path, the image, the handle and the GUID are passed as
            // extra message data under a fixed message key.
            APEnvironment.MessageService.Information("Boot application created at " + image.ZipFilePath, "ZaldetorBootApplicationCreated",
                image.ZipFilePath, image, projectHandle, applicationGuid);
        }
    }
}
