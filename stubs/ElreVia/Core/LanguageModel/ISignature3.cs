// Stand-in for the host platform: one version of the Signature interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ISignature3 : ISignature
    {
        bool GetFlag(SignatureFlag flag);

        /// <summary>The name as it is written in the source.</summary>
        string OrgName { get; }

        /// <summary>The library the signature comes from (empty: the project).</summary>
        string LibraryPath { get; }

        /// <summary>The id of the signature this one is part of (a method's function block); -1 for none.</summary>
        int ParentSignatureId { get; }
    }
}
