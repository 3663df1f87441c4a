/*
 * Creates a new project from a network scan by reusing the standard new-file command.
 * CreateBatchArguments reads the NetworkScan.template file from the Templates folder under the
 * component root folder. It picks a default file name in the current UI language and makes a
 * project name from it at the default project location. ExecuteBatch hands its arguments unchanged
 * to the file-new command, which is also the GUID given to the base constructor.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml;
using FenveZa.MachineControlStudio.NetworkScanner.Properties;
using FenveZa.MachineControlStudio.ProjectBuilder;

namespace FenveZa.MachineControlStudio.NetworkScanner.Commands
{
    [TypeGuid("{2D299096-1F52-4B1B-90A0-E69BE26E075F}")]
    public class NewProjectFromNetworkScanCommand : ExtendedStandardCommandBase
    {
        public NewProjectFromNetworkScanCommand()
            : base(CommandGuids.Elrevia.FileNewCommand)
        {
        }

        public override string[] BatchCommand => new[] { "file", "newfromscan" };

        public override string Description => Name;

        public override Icon LargeIcon => SmallIcon;

        public override string Name => "New Project from Network Scan... ";

        public override Icon SmallIcon => Resources.FileNewFromScan;

        public override string ToolTipText => Name;

        /// <summary>
        /// Gets the value of the localized string matching the current UI language culture
        /// </summary>
        /// <param name="xmlel">XML element containing the localized strings (child tags "DefaultString" and "LocalizedString")</param>
        /// <returns>String translated in the current UI language</returns>
        private static string GetLocalizedString(XmlElement xmlel)
        {
            // get current UI language
            CultureInfo ci = Thread.CurrentThread.CurrentUICulture;
            // A missing element yields null, so callers get null rather than an exception when the
            // template has no DefaultFileName.
            if (xmlel == null)
                return null;

            foreach (XmlElement nd in xmlel.GetElementsByTagName("LocalizedString"))
            {
                string culture = nd.Attributes["Culture"].Value;
                // Matching is by prefix and stops at the first hit, so a Culture of "de" matches
                // UI culture "de-DE". Element order in the template decides ties.
                if (ci.Name.StartsWith(culture))
                    return nd.InnerText;
            }
            // With no matching LocalizedString, the DefaultString child is used.
            return xmlel["DefaultString"].InnerText;
        }

        public override string[] CreateBatchArguments()
        {
            string filePath = Path.Combine(ComponentManager.Singleton.RootFolder, "Templates", "NetworkScan.template");
            XmlDocument templateDoc = new XmlDocument();
            templateDoc.Load(filePath);

            if (templateDoc.DocumentElement == null)
                throw new Exception("Unable to load Network Scan Project Template.");

            XmlElement fileNameEl = templateDoc.DocumentElement["DefaultFileName"];
            string defaultName = GetLocalizedString(fileNameEl);
            string defaultLocation = HelperMethods.GetDefaultProjectLocation();
            string projectName = NameHelper.GenerateProjectName(defaultName, defaultLocation);
            // The generated project name fills both the second and fourth positions, after the
            // template path and around the location.
            return new[] { filePath, projectName, defaultLocation, projectName, string.Empty };
        }

        /// <summary>
        /// The arguments are expected in the layout built by CreateBatchArguments, since they go
        /// straight to the file-new command.
        /// </summary>
        public override void ExecuteBatch(string[] arguments)
        {
            ((ICommandManager2)APEnvironment.CommandManager).ExecuteCommand(CommandGuids.Elrevia.FileNewCommand, arguments);
        }
    }
}
