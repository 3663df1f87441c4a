// Stand-in for the host platform: the compiler's default register manager. Registers are handed
// out in the order they were added to the pool; a register is free again when it is freed, and
// freeing a register frees its partner too. GetRegisterList gives the pool's own list of a type:
// a register the back end removes from it is no longer handed out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.Host
{
    public class RegisterManager : IRegisterManager3
    {
        private readonly List<Register> _pool = new List<Register>();
        private readonly Dictionary<RegisterType, ArrayList> _lists = new Dictionary<RegisterType, ArrayList>();

        public IRegister CreateRegister(uint uiNum, RegisterType type) => new Register(uiNum, type);

        public void AddRegister(IRegister Reg)
        {
            _pool.Add((Register)Reg);
            List(Reg.Type).Add(Reg);
        }

        public IRegister AllocateRegister(RegisterType type) =>
            Take(List(type).Cast<Register>().FirstOrDefault(r => r.Usage == 0)
                ?? throw new InvalidOperationException($"No free {type} register: the expression is too complex."));

        /// <summary>The pair is of the first register type of the pool that holds data (not addresses).</summary>
        public IRegister AllocateRegisterPair(bool bEvenOdd)
        {
            RegisterType type = _pool.Select(r => r.Type).FirstOrDefault(t => t != RegisterType.Address);
            return AllocateRegisterPair(type, bEvenOdd);
        }

        public IRegister AllocateRegisterPair(RegisterType type, bool bEvenOdd)
        {
            List<Register> list = List(type).Cast<Register>().ToList();
            foreach (Register first in list.Where(r => r.Usage == 0 && (!bEvenOdd || r.Num % 2 == 0)))
            {
                Register second = list.FirstOrDefault(r => r != first && r.Usage == 0 && (!bEvenOdd || r.Num == first.Num + 1));
                if (second == null)
                    continue;
                Take(first).PartnerReg = Take(second);
                return first;
            }
            throw new InvalidOperationException("No free register pair: the expression is too complex.");
        }

        public void FreeRegister(IRegister Reg)
        {
            if (Reg is Register register && _pool.Contains(register) && register.Usage > 0)
            {
                register.Usage--;
                IRegister partner = register.PartnerReg;
                register.PartnerReg = null;
                if (partner != null)
                    FreeRegister(partner);
            }
        }

        public ArrayList GetRegisterList(RegisterType type) => List(type);

        public IRegister GetRegister(uint uiNum, RegisterType type) => List(type).Cast<IRegister>().FirstOrDefault(r => r.Num == uiNum);

        public IRegister NextRegister { get; set; }

        /// <summary>The registers the clone ever used count as ever used here too (their values are saved in this level's code).</summary>
        public void RemoveClone(IRegisterManager clone)
        {
            foreach (Register register in ((RegisterManager)clone)._pool.Where(r => r.EverUsed))
                _pool.Where(r => r.Num == register.Num && r.Type == register.Type).ToList().ForEach(r => r.EverUsed = true);
        }

        public bool CheckState() => _pool.All(r => r.Usage == 0);

        public void Reset()
        {
            foreach (Register register in _pool)
            {
                register.Usage = 0;
                register.EverUsed = false;
                register.PartnerReg = null;
            }
        }

        private ArrayList List(RegisterType type)
        {
            if (!_lists.TryGetValue(type, out ArrayList list))
                _lists[type] = list = new ArrayList();
            return list;
        }

        private static Register Take(Register register)
        {
            register.Usage++;
            register.EverUsed = true;
            register.PartnerReg = null;
            return register;
        }

        private sealed class Register : IRegister2
        {
            public Register(uint uiNum, RegisterType type)
            {
                Num = uiNum;
                Type = type;
            }

            public uint Num { get; }

            public RegisterType Type { get; }

            public IRegister PartnerReg { get; set; }

            public int Usage { get; set; }

            public bool EverUsed { get; set; }

            public void Use()
            {
                Usage++;
                EverUsed = true;
            }

            public void Free()
            {
                if (Usage > 0)
                    Usage--;
            }

            public override string ToString() => $"{Type} {Num}";
        }
    }
}
