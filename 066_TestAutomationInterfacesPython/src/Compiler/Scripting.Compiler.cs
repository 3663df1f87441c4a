using System;

namespace TestAutomationInterfaces.Python.Compiler
{
    /// <summary>
    /// Compiler interface for scripting.
    /// </summary>
    public interface ITestCompilerVersionScriptDriver
    {
        /// <summary>
        ///     Gets the version number of the compiler currently selected for the test.
        /// </summary>
        Version current_compiler { get; }

        /// <summary>
        ///     Gets the version number of the latest compiler installed in ELREVIA for the test.
        /// </summary>
        Version latest_compiler { get; }
        /// <summary>
        ///     Sets the version number of the compiler to be used when compiling the primary project for that test. The various
        ///     recognized version constants are defined in <see cref="CompilerVersion" />.
        /// </summary>
        bool set_compiler_version(Version version);
        /// <summary>
        ///     Sets the version number of the compiler to be used when compiling the primary project for that test. The version
        ///     must be specified in a standard "M.m.S.P" - to indirectly identify a compiler default maintained in the form
        ///     "M.m.S-additional-P", or in the form "M.m.S-additional" - or can be set to one of constants defined in
        ///     <see cref="CompilerVersion" />.
        /// </summary>
        bool set_compiler_version(string version);

        /// <summary>
        ///     Checks if the version of the compiler in use is the same or newer (based on SemVer comparison) than the given
        ///     generation, version, service, and patch.
        /// </summary>
        bool compiler_greater_or_eq(UInt16 generation, UInt16 version, UInt16 servicePack, UInt16 patch);

        /// <summary>
        ///     Takes a boolean argument to determine whether the compiler version used on the <see cref="TestCaseRunner" />
        ///     should be the same as the one configured as the system's default ('True').
        /// </summary>
        bool use_latest { get; set; }
    }
}
