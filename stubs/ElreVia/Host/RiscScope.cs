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

            /// <summary>The runtime functions are called with no parameters on the stack and give no outputs.</summary>
            public int Size => 0;

            public int CalleeSize => 0;

            public int ParentSignatureId => -1;

            public IVariable[] Outputs => new IVariable[0];

            public bool GetFlag(SignatureFlag flag) => false;
        }
    }
}
