// Stand-in for the host platform: the compiler-version manager: the compiler version of the
// project (3.5.17.0 until it is changed).
using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{C9BC433E-6A60-4F98-963C-9F4BC5250F8D}")]
    [SystemInterface("_3S.ElreVia.Core.LanguageModel.ICompilerVersionManager")]
    public class CompilerVersionManager : ICompilerVersionManager7
    {
        public Version CompilerVersion { get; private set; } = new Version(3, 5, 17, 0);

        public event EventHandler<CompilerVersionChangingEventArgs> CompilerVersionChanging;

        public event CompilerVersionChangedEventHandler CompilerVersionChanged;

        public bool CompilerVersionGreaterEq(int nMajor, int nMinor, int nServicePack, int nPatch) =>
            CompilerVersion >= new Version(nMajor, nMinor, nServicePack, nPatch);

        public Version MapFromInternalToOEM(Version version) => version;

        public bool ChangeCompilerVersion(Version newVersion, out Exception cancelReason)
        {
            Version previous = CompilerVersion;
            var changing = new CompilerVersionChangingEventArgs(previous, newVersion);
            CompilerVersionChanging?.Invoke(this, changing);
            cancelReason = changing.CancelReason;
            if (cancelReason != null)
                return false;
            CompilerVersion = newVersion;
            CompilerVersionChanged?.Invoke(this, new CompilerVersionChangedEventArgs(previous, newVersion));
            return true;
        }
        /// <summary>The compilers installed with the host: the one a new project starts with.</summary>
        public Version[] AvailableCompilerVersions => new[] { new Version(3, 5, 17, 0) };

        public Version CompilerVersionToUse(int nProjectHandle) => CompilerVersion;

        public Version CompilerVersionToUse() => CompilerVersion;

        public void SetCompilerVersion(Version version) => ChangeCompilerVersion(version, out _);

        public void ClearLanguageModel() => throw new NotImplementedException();
    }
}
