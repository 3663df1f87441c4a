// Stand-in for the host platform: a POU's signature changed.
using System;

namespace _3S.ElreVia.Core.LanguageModel
{
    public class SignatureChangedEventArgs : EventArgs
    {
        public SignatureChangedEventArgs(ISignature oldSignature, ISignature newSignature)
        {
            OldSignature = oldSignature;
            NewSignature = newSignature;
        }

        public ISignature OldSignature { get; }

        public ISignature NewSignature { get; }

        /// <summary>The application whose signature changed (Guid.Empty: the project's global one).</summary>
        public Guid ApplicationGuid { get; }

        public SignatureChangedEventArgs(ISignature oldSignature, ISignature newSignature, Guid applicationGuid)
            : this(oldSignature, newSignature)
        {
            ApplicationGuid = applicationGuid;
        }
    }

    public delegate void SignatureChangedEventHandler(object sender, SignatureChangedEventArgs e);
}
