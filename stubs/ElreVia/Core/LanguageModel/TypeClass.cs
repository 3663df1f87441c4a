// Stand-in for the host platform: the class of an IEC type.
namespace _3S.ElreVia.Core.LanguageModel
{
    public enum TypeClass
    {
        String,
    }
}
