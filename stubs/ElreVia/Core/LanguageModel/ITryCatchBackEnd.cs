// Stand-in for the host platform: a back end that codes the prolog and epilog of a TRY block.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ITryCatchBackEnd
    {
    }
}
