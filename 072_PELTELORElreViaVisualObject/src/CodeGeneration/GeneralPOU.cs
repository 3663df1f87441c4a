using System;
using System.Collections.Generic;
using System.Text;
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// A POU the code generation writes: its name, its attributes, its declared variables and its implementation,
    /// which is created on first use.
    /// </summary>
    internal abstract class GeneralPOU
    {
        private readonly List<VarInfo> _variables = new List<VarInfo>();
        private readonly List<VarInfo> _staticVariables = new List<VarInfo>();
        private readonly List<KeyValuePair<string, string>> _attributes = new List<KeyValuePair<string, string>>();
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

        /// <summary>The declared variables (not the static ones), in order.</summary>
        internal IEnumerable<VarInfo> Variables => _variables;

        internal void DeclareVariable(VarInfo variable)
        {
            _variables.Add(variable);
        }

        internal void DeclareVariables(IEnumerable<VarInfo> variables)
        {
            foreach (VarInfo variable in variables)
            {
                DeclareVariable(variable);
            }
        }

        /// <summary>Declares the variable in VAR_STAT: one for all instances.</summary>
        internal void DeclareStaticVariable(VarInfo variable)
        {
            _staticVariables.Add(variable);
        }

        /// <summary>Adds the attribute ({attribute 'name'}, with a value {attribute 'name' := 'value'}) to the declaration.</summary>
        internal void AddAttribute(string stName, string stValue = null)
        {
            _attributes.Add(new KeyValuePair<string, string>(stName, stValue));
        }

        internal ISequenceStatement2 AssureImplementation(ILanguageModelBuilder builder)
        {
            if (_implementation == null)
            {
                _implementation = builder.CreateSequenceStatement(null);
            }
            return _implementation;
        }

        /// <summary>The implementation; set where the generation builds it whole.</summary>
        internal IStatement Implementation
        {
            get { return _implementation; }
            set { _implementation = (ISequenceStatement2)value; }
        }

        /// <summary>The text after the name in the first line of the declaration (EXTENDS, IMPLEMENTS).</summary>
        protected virtual string Header => string.Empty;

        /// <summary>The declaration: attributes, keyword and name, then the variables by their kind of declaration.</summary>
        protected string Interface
        {
            get
            {
                var sb = new StringBuilder();
                foreach (KeyValuePair<string, string> attribute in _attributes)
                {
                    sb.AppendLine(FormatAttribute(attribute));
                }
                sb.AppendLine(Keyword + " " + Name + Header);
                AppendSection(sb, "VAR_INPUT", _variables.FindAll(v => !v.constant && v.vartype == Operator.Var_Input));
                AppendSection(sb, "VAR_OUTPUT", _variables.FindAll(v => !v.constant && v.vartype == Operator.Var_Output));
                AppendSection(sb, "VAR_IN_OUT", _variables.FindAll(v => !v.constant && v.vartype == Operator.Var_InOut));
                AppendSection(sb, "VAR CONSTANT", _variables.FindAll(v => v.constant || v.vartype == Operator.Const));
                // Var and the generated code's own kinds (INTERNALVAR, PublicAlternative) are plain local variables.
                AppendSection(sb, "VAR", _variables.FindAll(v => !v.constant && v.vartype != Operator.Var_Input && v.vartype != Operator.Var_Output
                    && v.vartype != Operator.Var_InOut && v.vartype != Operator.Const));
                AppendSection(sb, "VAR_STAT", _staticVariables);
                return sb.ToString();
            }
        }

        private static string FormatAttribute(KeyValuePair<string, string> attribute)
        {
            return attribute.Value == null
                ? string.Format("{{attribute '{0}'}}", attribute.Key)
                : string.Format("{{attribute '{0}' := '{1}'}}", attribute.Key, attribute.Value);
        }

        private static void AppendSection(StringBuilder sb, string stSection, List<VarInfo> variables)
        {
            if (variables.Count == 0)
                return;
            sb.AppendLine(stSection);
            foreach (VarInfo variable in variables)
            {
                foreach (KeyValuePair<string, string> attribute in variable.Attributes)
                {
                    sb.AppendLine("\t" + FormatAttribute(attribute));
                }
                object init = variable.init ?? (object)variable.InitValueExpr;
                sb.AppendLine(init == null
                    ? string.Format("\t{0} : {1};", variable.name, variable.type)
                    : string.Format("\t{0} : {1} := {2};", variable.name, variable.type, init));
            }
            sb.AppendLine("END_VAR");
        }
    }
}
