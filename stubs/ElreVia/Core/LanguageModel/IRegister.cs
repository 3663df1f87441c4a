// Stand-in for the host platform: one machine register; PartnerReg holds the upper half of a 64-bit value.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IRegister
    {
        uint Num { get; }

        RegisterType Type { get; }

        IRegister PartnerReg { get; set; }

        /// <summary>How often the register is allocated now (0: free).</summary>
        int Usage { get; }

        /// <summary>Allocated at least once since the register manager was reset.</summary>
        bool EverUsed { get; }

        /// <summary>Allocates the register once more.</summary>
        void Use();

        /// <summary>Frees one allocation of the register.</summary>
        void Free();
    }
}
