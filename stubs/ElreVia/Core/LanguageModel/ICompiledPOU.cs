// Stand-in for the host platform: a POU as the compiler generates its code.
using System;

namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICompiledPOU
    {
        IStatement ParseTree { get; }

        string Name { get; }

        /// <summary>The id of the POU's signature in the scope.</summary>
        int SignatureId { get; }

        /// <summary>The POU's code once it is placed in the application; null before.</summary>
        ICompiledCode CompiledCode { get; }

        /// <summary>The object of the project the POU comes from (Guid.Empty for none).</summary>
        Guid ObjectGuid { get; }

        /// <summary>The source position of the statement the breakpoint stands for.</summary>
        ISourcePosition GetSourcePositionOfBreakpoint(IBreakpoint bp);

        /// <summary>The bytes of the frame's scratch area (after the callee area).</summary>
        int ScratchSize { get; }

        bool GetFlag(CompiledPOUFlags flag);
    }
}
