/*
 * Supplies shared helpers for the network scanner: a lazily created device description entry
 * factory, a project builder, and the folder a new project defaults to.
 */
#region Usings

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Application;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Options;
using _3S.ElreVia.DeviceObject;
using FenveZa.MachineControlStudio.Common.ExtensionMethods;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.NetworkScanner;
using FenveZa.MachineControlStudio.NetworkScanner.Properties;
using FenveZa.MachineControlStudio.ProjectBuilder;
using System;
using System.Drawing.Imaging;
using System.Xml.Serialization;
using static System.Environment;

#endregion Usings

namespace FenveZa.MachineControlStudio.NetworkScanner
{
    public static class HelperMethods
    {
        #region Private Fields

        private static IDeviceDescriptionEntryFactory _deviceDescriptionEntryFactory;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// The factory is created on first read and kept in the static field; if the creation call
        /// yields null, the field stays null and the next read tries again.
        /// </summary>
        public static IDeviceDescriptionEntryFactory DeviceDescriptionEntryFactory => _deviceDescriptionEntryFactory 
            ?? (_deviceDescriptionEntryFactory = CoreHelper.CreateInstanceSafe<IDeviceDescriptionEntryFactory>(ObjectGuids.Mcs.DeviceDescriptionEntryFactory));

        #endregion Public Properties

        #region Public Methods

        public static IProjectBuilder CreateProjectBuilder()
                    => CoreHelper.CreateInstanceSafe<IProjectBuilder>(ObjectGuids.Mcs.ProjectBuilder);

        public static string GetDefaultProjectLocation()
        {
            // The first configured new-project location is used; with none configured, it falls
            // back to the user's Personal (Documents) folder.
            return NetworkScannerOptionsHelper.NewProjectLocations.Count > 0
                                ? NetworkScannerOptionsHelper.NewProjectLocations[0].ToString()
                                : GetFolderPath(SpecialFolder.Personal);
        }

        #endregion Public Methods
    }
}
