// Stand-in for the host platform: a back end that writes exception information at its calls.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IRiscBackEndExceptionInfo
    {
    }
}
