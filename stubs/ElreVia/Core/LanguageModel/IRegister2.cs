// Stand-in for the host platform: one version of the register.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IRegister2 : IRegister
    {
    }
}
