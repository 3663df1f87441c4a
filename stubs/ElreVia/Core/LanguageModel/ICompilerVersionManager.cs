// Stand-in for the host platform: one version of the CompilerVersionManager interface.
using System;

namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICompilerVersionManager
    {
        Version CompilerVersion { get; }

        bool CompilerVersionGreaterEq(int nMajor, int nMinor, int nServicePack, int nPatch);

        /// <summary>The version as the user knows it (the stand-in's are the same).</summary>
        Version MapFromInternalToOEM(Version version);

        /// <summary>Sets the compiler version; false (with the reason) when a Changing handler cancelled it.</summary>
        bool ChangeCompilerVersion(Version newVersion, out Exception cancelReason);

        event EventHandler<CompilerVersionChangingEventArgs> CompilerVersionChanging;

        event CompilerVersionChangedEventHandler CompilerVersionChanged;
    }
}
