namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Commands
{
    using _3S.ElreVia.Core;
    using _3S.ElreVia.Core.Commands;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.Online;
    using global::FenveZa.MachineControlStudio.Common;
    using Guids = global::FenveZa.MachineControlStudio.Common.Guids;
    using System;

    /// <summary>
    /// Download source command.
    /// </summary>
    [TypeGuid("{EF71F2C7-9D53-444B-875A-2C01201CFE0B}")]
    public class DownloadSourceCommand : HideForDupCustomizedStandardCommandBase
    {
        #region ICustomizedCommand members

        /// <summary>
        /// Gets the GUID of the original command.
        /// </summary>
        /// <value>The GUID of the original command.</value>
        public override Guid OriginalCommandGuid
        {
            get { return Guids.CommandGuids.Elrevia.SourceDownloadExCommand; }
        }
        
        /// <summary>
        /// Executes the command in batch mode.
        /// </summary>
        /// <param name="arguments">Arguments for batch command without batch command itself (normally empty array, but never null)</param>
        /// <param name="originalCommand">The original command, which must be executed inside this method.</param>
        /// <remarks>
        /// Background: The SourceDownload command throws an OnlineManagerException if a generation conflict occurs.
        /// This exception should not be handled here.
        /// Since there is no possibility to know from where the sourcedownload was called, the error messages cannot
        /// be the same everywhere. So the caller must handle this exception itself.
        /// </remarks>
        public override void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            // The generation-conflict OnlineManagerException is caught and shown only as an
            // information message, so the remarks above about letting the caller handle it do not
            // match this code.
            try
            {
                originalCommand.ExecuteBatch(arguments);
            }
            catch (OnlineManagerException)
            {
                SystemInstances.Engine.MessageService.Information(AddObject.Strings.DownloadSourceCommand_ExecuteBatchException);
            }
        }

        #endregion
    }
}
