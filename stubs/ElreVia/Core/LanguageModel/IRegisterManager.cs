// Stand-in for the host platform: hands out the registers of a back end: registers are created, added to the pool
// in the order they are to be allocated, allocated, freed.
using System.Collections;

namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IRegisterManager
    {
        IRegister CreateRegister(uint uiNum, RegisterType type);

        void AddRegister(IRegister Reg);

        IRegister AllocateRegister(RegisterType type);

        /// <summary>Two registers, the second as the first one's PartnerReg; bEvenOdd: the first has an even number and the second the next one.</summary>
        IRegister AllocateRegisterPair(bool bEvenOdd);

        /// <summary>Two registers of the type, the second as the first one's PartnerReg (bEvenOdd as above).</summary>
        IRegister AllocateRegisterPair(RegisterType type, bool bEvenOdd);

        void FreeRegister(IRegister Reg);

        /// <summary>The registers of the pool of this type, in pool order.</summary>
        ArrayList GetRegisterList(RegisterType type);

        /// <summary>True when every register of the pool is free.</summary>
        bool CheckState();

        /// <summary>Frees every register and forgets which were ever used (a new POU).</summary>
        void Reset();
    }
}
