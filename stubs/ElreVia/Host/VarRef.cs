// Stand-in for the host platform: a reference to a variable of an application, by its expression
// ("PLC_PRG.x", "__MainTask.dwCycleCount"), with the type the compile information gives it.
using System;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.Host
{
    public class VarRef : IVarRef
    {
        public VarRef(Guid applicationGuid, string stExpression, TypeClass type)
        {
            ApplicationGuid = applicationGuid;
            Expression = stExpression;
            WatchExpression = new Watched(type, stExpression);
        }

        public Guid ApplicationGuid { get; }

        public string Expression { get; }

        public IAddressInfo AddressInfo => null;

        public IExpression WatchExpression { get; }

        public bool GetFlag(VarRefFlag flag) => false;

        /// <summary>The stand-in watches variables only.</summary>
        public object ConstantValue => null;

        private sealed class Watched : IExpression
        {
            private readonly string _text;

            public Watched(TypeClass type, string stExpression)
            {
                Type = new StPou.CompiledType(type);
                _text = stExpression;
            }

            /// <summary>The expression as written.</summary>
            public override string ToString() => _text;

            public ICompiledType Type { get; }

            public IExprementPosition Position => null;

            public IDataLocation DataLocation(IScope scope) => null;

            public bool IsLiteral => false;

            public ILiteralValue Literal(IScope scope) => null;

            public int ScratchOffset => 0;

            public void AddError(string stError) => StPou.AddError(stError);
        }
    }
}
