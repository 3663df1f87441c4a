// Stand-in for the host platform: one version of the RISC compiled-code interface.
using System.IO;

namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IRiscCompiledCode3 : IRiscCompiledCode2
    {
        /// <summary>The code Generate wrote; a back end may still rewrite it in place.</summary>
        Stream CodeStream { get; }
    }
}
