using System;

namespace TestAutomationInterfaces.Python
{
    /// <summary>
    /// Script-facing entry point for applying configurations and producing uba files for
    /// applications.
    /// </summary>
    public interface IScriptConfigurationManager
    {
        /// <summary>
        ///     Applies the given configuration.
        /// </summary>
        bool ApplyConfiguration(string configration);

        /// <summary>
        ///     Creates a uba file at the given path for the application with the given guid.
        /// </summary>
        bool create_uba_file(Guid applicationGuid, string path);
    }
}
