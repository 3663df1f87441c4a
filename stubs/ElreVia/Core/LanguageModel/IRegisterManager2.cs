// Stand-in for the host platform: one version of the register manager: a register of the pool by its number.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IRegisterManager2 : IRegisterManager
    {
        /// <summary>The register of the pool with this number and type; null when the pool has none.</summary>
        IRegister GetRegister(uint uiNum, RegisterType type);

        /// <summary>Takes back what the clone (a register level above this one) used.</summary>
        void RemoveClone(IRegisterManager clone);
    }
}
