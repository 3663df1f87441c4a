// Stand-in for the host platform: the state of a variable reference.
namespace _3S.ElreVia.Core.LanguageModel
{
    public enum VarRefFlag
    {
        Invalid,
        Monitor,
        Online,
        Save,
        NoRead,
    }
}
