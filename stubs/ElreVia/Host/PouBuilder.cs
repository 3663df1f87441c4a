// Stand-in for the host platform: the POU builders' common part. A POU builder initialized with the host's
// language-model builder is kept by it (LanguageModelBuilder.Built); its text is the POU as built: its
// declaration (the variables by their kinds) and its statements.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.Host
{
    public abstract class PouBuilder
    {
        private readonly List<Tuple<VarFlag, string, string>> _variables = new List<Tuple<VarFlag, string, string>>();
        private readonly List<IStatement> _statements = new List<IStatement>();

        public string Name { get; set; }

        public Guid PouGuid { get; private set; }

        /// <summary>The object that generates the POU.</summary>
        public Guid ObjectGuid { get; private set; }

        protected abstract string Keyword { get; }

        public void Initialize(ILanguageModelBuilder builder, Guid pouGuid, Guid objectGuid)
        {
            PouGuid = pouGuid;
            ObjectGuid = objectGuid;
            (builder as LanguageModelBuilder)?.Built.Add(this);
        }

        public void AddVariableDeclaration(IExprementPosition position, VarFlag flags, string stName, string stType) =>
            _variables.Add(Tuple.Create(flags, stName, stType));

        public void AddStatement(IExprementPosition position, IStatement statement) => _statements.Add(statement);

        /// <summary>The section keyword of a variable of the kind.</summary>
        protected virtual string Section(VarFlag flags)
        {
            switch (flags)
            {
                case VarFlag.InputFlag: return "VAR_INPUT";
                case VarFlag.OutputFlag: return "VAR_OUTPUT";
                case VarFlag.InOutFlag: return "VAR_IN_OUT";
                case VarFlag.TempFlag: return "VAR_TEMP";
                case VarFlag.Constant: return "VAR CONSTANT";
                case VarFlag.StaticFlag: return "VAR_STAT";
                default: return "VAR";
            }
        }

        /// <summary>The POU as built: its declaration, then its statements.</summary>
        public string Text
        {
            get
            {
                var sb = new StringBuilder();
                sb.AppendLine(Keyword + (Name == null ? string.Empty : " " + Name));
                foreach (var section in _variables.GroupBy(v => Section(v.Item1)))
                {
                    sb.AppendLine(section.Key);
                    foreach (var variable in section)
                        sb.AppendLine(string.Format("\t{0} : {1};", variable.Item2, variable.Item3));
                    sb.AppendLine("END_VAR");
                }
                foreach (IStatement statement in _statements)
                    sb.AppendLine(statement.ToString());
                return sb.ToString().TrimEnd();
            }
        }

        public override string ToString() => Text;
    }
}
