// Stand-in for the host platform: the scope of the RISC code generator: the signatures of the
// runtime functions the application links (the back end's FunctionsToLinkAlways), each with the
// slot of the function's address in the function area and its place in the list as its id; and
// the compiler defines of the application (none unless added).
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.Host
{
    public class RiscScope : IScope
    {
        public const ushort FunctionArea = 2;

        private readonly ISignature[] _functions;

        public RiscScope(string[] functionsToLink)
        {
            _functions = (functionsToLink ?? new string[0]).Select((name, i) => (ISignature)new Signature(name, new StPou.Location(FunctionArea, 4 * i))).ToArray();
        }

        public ISignature[] FindSignature(string stName) => _functions.Where(s => string.Equals(s.Name, stName, StringComparison.OrdinalIgnoreCase)).ToArray();

        public HashSet<string> Defines { get; } = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public ISignature this[int nSignatureId] => nSignatureId >= 0 && nSignatureId < _functions.Length ? _functions[nSignatureId] : null;

        public bool IsDefined(string stDefine) => Defines.Contains(stDefine);

        private sealed class Signature : ISignature
        {
            public Signature(string stName, IDataLocation location)
            {
                Name = stName;
                FPDataLocation = location;
            }

            public string Name { get; }

            public string OrgName => Name;

            public string LibraryPath => string.Empty;

            public Guid ObjectGuid => Guid.Empty;

            /// <summary>The runtime functions have no id in a compile context.</summary>
            public int Id => -1;

            public Operator POUType => Operator.Function;

            public IDataLocation FPDataLocation { get; }

            public ISignature GetSubSignature(string stName) => null;

            /// <summary>The runtime functions the scope links carry no attributes.</summary>
            public bool HasAttribute(string stAttribute) => false;

            public string GetAttributeValue(string stAttribute) => null;

            public IVariable[] All => new IVariable[0];

            public IVariable this[int nVariableId] => null;

            public IVariable[] Statics => new IVariable[0];
            /// <summary>The stand-in does not know the runtime functions' parameters or flags.</summary>
            public IVariable[] AllInputs => new IVariable[0];

            public IVariable[] Outputs => new IVariable[0];

            public bool GetFlag(SignatureFlag flag) => false;

            /// <summary>The runtime functions are called with no parameters on the stack.</summary>
            public int Size => 0;

            public int CalleeSize => 0;

            public int ParentSignatureId => -1;
        }
    }
}
