using System;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
    /// <summary>
    /// Result of CheckoutDialog.
    /// </summary>
    public interface ICASCheckoutDialogResult
    {
        /// <summary>
        /// Get the configured server <see cref="Uri"/>.
        /// </summary>
        Uri ServerUrl { get; }

        /// <summary>
        /// Gets the name of the project.
        /// </summary>
        string ProjectName { get; }

        /// <summary>
        /// Gets the project location.
        /// </summary>
        string ProjectLocation { get; }

        /// <summary>
        /// Gets the selected commit.
        /// </summary>
        SimpleCommit SelectedCommit { get; }

        /// <summary>
        /// Gets the extract information for the local project archive.
        /// </summary>
        ZaldetorProjectArchiveExtractInfo ExtractInfo { get; }
    }
}
