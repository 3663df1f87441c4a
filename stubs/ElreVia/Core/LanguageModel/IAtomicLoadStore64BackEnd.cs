// Stand-in for the host platform: a back end that loads and stores 64-bit values atomically.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IAtomicLoadStore64BackEnd
    {
    }
}
