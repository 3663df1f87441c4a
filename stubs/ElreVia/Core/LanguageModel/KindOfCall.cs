// Stand-in for the host platform: how a POU is called.
namespace _3S.ElreVia.Core.LanguageModel
{
    public enum KindOfCall
    {
        Call,
        CallFunction,
        CallNoEnable,
        Invoke,
    }
}
