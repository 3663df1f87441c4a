// Stand-in for the host platform: one version of the compiled code interface.
using System.IO;

namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICompiledCode4 : ICompiledCode
    {
        /// <summary>The bytes of the code.</summary>
        int CodeSize { get; }

        void GetCode(BinaryWriter binwriter);

        IRelocationList RelocationList { get; }

        /// <summary>Writes the listing (each entry's disassembly at its address); false where an entry is no valid instruction.</summary>
        bool GenerateDisassembly(TextWriter tw);
    }
}
