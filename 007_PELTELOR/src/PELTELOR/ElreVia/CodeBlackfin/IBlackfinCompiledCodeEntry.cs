using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeBlackfin
{
    /// <summary>
    /// An entry of the Blackfin's compiled code: an instruction, a group of instructions, a string
    /// constant or a listing line. Its ResolveLabel codes a jump's distance in the Blackfin's jump
    /// forms.
    /// </summary>
    public interface IBlackfinCompiledCodeEntry : IRiscCompiledCodeEntry
    {
    }
}
