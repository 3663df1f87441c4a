namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Commands
{
    using _3S.ElreVia.Core.Components;
    using global::FenveZa.MachineControlStudio.Common;
    using Guids = global::FenveZa.MachineControlStudio.Common.Guids;
    using System;

    /// <summary>
    /// Redirects the plain source download command so that it is hidden for AP applications through
    /// the base class; execution is left to the original command.
    /// </summary>
    [TypeGuid("{3CACFF8E-4EB6-4490-A20E-ED9F183E3929}")]
    public class DownloadSourceToConnectedDeviceCommand : HideForDupCustomizedStandardCommandBase
    {
        #region ICustomizedCommand members

        /// <summary>
        /// Gets the GUID of the original command.
        /// </summary>
        /// <value>The GUID of the original command.</value>
        public override Guid OriginalCommandGuid
        {
            get { return Guids.CommandGuids.Elrevia.SourceDownloadCommand; }
        }

        #endregion
    }
}
