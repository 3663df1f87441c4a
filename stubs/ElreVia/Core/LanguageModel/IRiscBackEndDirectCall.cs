// Stand-in for the host platform: a back end that calls a function directly at its linked address.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IRiscBackEndDirectCall
    {
    }
}
