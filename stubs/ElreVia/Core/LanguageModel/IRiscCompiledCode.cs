// Stand-in for the host platform: the code a RISC back end builds for a POU: its entries, labels and breakpoints.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IRiscCompiledCode : ICompiledCode
    {
        /// <summary>Appends the entry; returns its index.</summary>
        int AppendEntry(IRiscCompiledCodeEntry entry);

        /// <summary>Defines the label at the next entry; returns its name.</summary>
        string DefineLabel(string stLabel);

        /// <summary>The entry appended last uses the label.</summary>
        void UseLabel(string stLabel);

        /// <summary>The next instruction starts the code of the expression.</summary>
        void DefineBreakpoint(IExprement expr);

        /// <summary>Resolves the labels and writes the code of the POU.</summary>
        void Generate(ICompiledPOU cpou);

        /// <summary>The code offset of the next entry appended.</summary>
        uint CurrentOffset { get; }

        /// <summary>Bytes from the end of the entry nFromIndex to the start of the entry nToIndex.</summary>
        int GetDistance(int nToIndex, int nFromIndex);
    }
}
