// Stand-in for the host platform: the compiler version of the project is about to change; a handler may cancel it.
using System;

namespace _3S.ElreVia.Core.LanguageModel
{
    public class CompilerVersionChangingEventArgs : CompilerVersionChangedEventArgs
    {
        public CompilerVersionChangingEventArgs(Version previousVersion, Version newVersion) : base(previousVersion, newVersion)
        {
        }

        /// <summary>The reason of the first handler that cancelled, or null.</summary>
        public Exception CancelReason { get; private set; }

        public void Cancel(Exception reason)
        {
            if (CancelReason == null)
                CancelReason = reason;
        }
    }
}
