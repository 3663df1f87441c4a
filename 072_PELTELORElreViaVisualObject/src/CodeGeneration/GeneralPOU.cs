using System;
using System.Collections.Generic;
using System.Text;
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// A POU the code generation writes: its name, its declared variables and its implementation, which is created
    /// on first use.
    /// </summary>
    internal abstract class GeneralPOU
    {
        private readonly List<VarInfo> _variables = new List<VarInfo>();
        private ISequenceStatement2 _implementation;

        protected GeneralPOU(string stName)
        {
            Name = stName;
        }

        internal string Name { get; }

        /// <summary>The POU's id in the language model.</summary>
        internal Guid LanguageModelGuid { get; set; }

        /// <summary>The object the build's messages of the POU point at.</summary>
        internal Guid MessageGuid { get; set; }

        /// <summary>The POU's keyword in its declaration (FUNCTION_BLOCK, METHOD, ...).</summary>
        protected abstract string Keyword { get; }

        internal void DeclareVariable(VarInfo variable)
        {
            _variables.Add(variable);
        }

        internal ISequenceStatement2 AssureImplementation(ILanguageModelBuilder builder)
        {
            if (_implementation == null)
            {
                _implementation = builder.CreateSequenceStatement(null);
            }
            return _implementation;
        }

        protected IStatement Implementation => _implementation;

        /// <summary>The declaration: keyword and name, then the variables.</summary>
        protected string Interface
        {
            get
            {
                var sb = new StringBuilder();
                sb.AppendLine(Keyword + " " + Name);
                if (_variables.Count > 0)
                {
                    sb.AppendLine("VAR");
                    foreach (VarInfo variable in _variables)
                    {
                        sb.AppendLine(variable.init == null
                            ? string.Format("\t{0} : {1};", variable.name, variable.type)
                            : string.Format("\t{0} : {1} := {2};", variable.name, variable.type, variable.init));
                    }
                    sb.AppendLine("END_VAR");
                }
                return sb.ToString();
            }
        }
    }
}
