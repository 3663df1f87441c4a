// Stand-in for the host platform: the compiler-version manager.
using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{C9BC433E-6A60-4F98-963C-9F4BC5250F8D}")]
    [SystemInterface("_3S.ElreVia.Core.LanguageModel.ICompilerVersionManager")]
    public class CompilerVersionManager : ICompilerVersionManager7
    {
        // Not joined yet: no job runs through the compiler versions.
        public Version[] AvailableCompilerVersions => throw new NotImplementedException();

        public Version CompilerVersionToUse(int nProjectHandle) => throw new NotImplementedException();

        public void SetCompilerVersion(Version version) => throw new NotImplementedException();

        public void ClearLanguageModel() => throw new NotImplementedException();
    }
}
