// Stand-in for the host platform: the pre-compiled state of an application or library.
using System;

namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IPreCompileContext
    {
        /// <summary>Empty for the project's own POUs, else the library the signature comes from.</summary>
        string LibraryPath { get; }

        Guid ApplicationGuid { get; }

        /// <summary>The scope of the POU (Guid.Empty: the application's global scope).</summary>
        IPreCompileScope CreatePrecompileScope(Guid objectGuid);

        ISignature GetSignature(string stName);

        ISignature[] AllSignatures { get; }

        /// <summary>The signatures declared inside the signature of the object (its methods, actions, properties).</summary>
        ISignature[] GetSubSignatures(Guid objectGuid);

        /// <summary>The namespace of the context's library; empty for an application's own POUs.</summary>
        string Namespace { get; }

        /// <summary>What the identifier stands for in the object's scope; empty when it is declared nowhere.</summary>
        IIdentifierInfo[] GetIdentifierInfo(Guid objectGuid, string stIdentifier);

        /// <summary>The identifiers below the access path ("" or ".": the global ones; a POU's name: its variables).</summary>
        IIdentifierInfo[] FindSubelements(Guid objectGuid, string stAccessPath, FindSubelementsFlags flags, out bool bSearchAborted);

        /// <summary>The signature of the object (the POU it generates); null for none.</summary>
        ISignature GetSignature(Guid objectGuid);

        /// <summary>The expression in the object's scope (Guid.Empty: the global scope) and its type.</summary>
        IExpressionInfo GetExpressionInfo(Guid objectGuid, string stExpression);
}
}
