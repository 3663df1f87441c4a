// Stand-in for the host platform: the kinds of machine registers.
namespace _3S.ElreVia.Core.LanguageModel
{
    public enum RegisterType
    {
        Data,
        Address,
        gp,
    }
}
