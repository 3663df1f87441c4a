// Stand-in for the host platform: one version of the RISC compiled-code interface.
using System.Collections.Generic;

namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IRiscCompiledCode2 : IRiscCompiledCode
    {
        IList<IRiscCompiledCodeEntry> InstructionList { get; }

        IDictionary<string, IRiscLabel> LabelTable { get; }
    }
}
