// Stand-in for the host platform: one version of the register manager: the register to hand out next.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IRegisterManager3 : IRegisterManager2
    {
        /// <summary>The register the next value is to be generated into, or null.</summary>
        IRegister NextRegister { get; set; }
    }
}
