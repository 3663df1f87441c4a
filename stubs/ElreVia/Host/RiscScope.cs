// Stand-in for the host platform: the scope of the RISC code generator: the signatures of the
// runtime functions the application links (the back end's FunctionsToLinkAlways), each with the
// slot of the function's address in the function area.
using System;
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

        /// <summary>A runtime function's id is its slot in the function area.</summary>
        public ISignature this[int nSignatureId] => nSignatureId >= 0 && nSignatureId < _functions.Length ? _functions[nSignatureId] : null;

        private sealed class Signature : ISignature
        {
            public Signature(string stName, IDataLocation location)
            {
                Name = stName;
                FPDataLocation = location;
            }

            public string Name { get; }

            public Guid ObjectGuid => Guid.Empty;

            public Operator POUType => Operator.Function;

            public IDataLocation FPDataLocation { get; }

            public ISignature GetSubSignature(string stName) => null;

            /// <summary>The runtime functions the scope links carry no attributes.</summary>
            public bool HasAttribute(string stAttribute) => false;

            public string GetAttributeValue(string stAttribute) => null;

            /// <summary>The stand-in knows the runtime functions by name only: no outputs, no flags.</summary>
            public IVariable[] Outputs => new IVariable[0];

            public bool GetFlag(SignatureFlag flag) => false;
        }
    }
}
