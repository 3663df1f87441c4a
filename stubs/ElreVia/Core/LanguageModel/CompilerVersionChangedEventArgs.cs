// Stand-in for the host platform: the compiler version of the project changed.
using System;

namespace _3S.ElreVia.Core.LanguageModel
{
    public delegate void CompilerVersionChangedEventHandler(object sender, CompilerVersionChangedEventArgs e);

    public class CompilerVersionChangedEventArgs : EventArgs
    {
        public CompilerVersionChangedEventArgs(Version previousVersion, Version newVersion)
        {
            PreviousCompilerVersion = previousVersion;
            NewCompilerVersion = newVersion;
        }

        public Version PreviousCompilerVersion { get; }

        public Version NewCompilerVersion { get; }
    }
}
