// Stand-in for the host platform: the kinds of machine registers.
namespace _3S.ElreVia.Core.LanguageModel
{
    public enum RegisterType
    {
        Data,
        Address,
        // The names of the TriCore back end.
        DR = Data,
        AR = Address,
        dRegister = Data,
        aRegister = Address,
    }
}
