using System;
using System.Collections.Generic;
using System.Diagnostics;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// The instances of the visualization's elements in the visu FB: each element (but a native one, which
    /// <see cref="NativeElementVisitor"/> declares) is an instance of its type under its instance name. An
    /// instance name that more than one element uses is an error at each of these elements.
    /// </summary>
    internal class ElementInstanceNameHelper
    {
        private readonly LanguageModelHelper _lmHelp;
        // IEC identifiers are case-insensitive.
        private readonly Dictionary<string, FlatVisualElementEntry> _instances = new Dictionary<string, FlatVisualElementEntry>(StringComparer.OrdinalIgnoreCase);
        private readonly List<FlatVisualElementEntry> _declared = new List<FlatVisualElementEntry>();
        private readonly List<IStatement> _errors = new List<IStatement>();

        internal ElementInstanceNameHelper(LanguageModelHelper lmHelp, FlatVisualElementList allElementsFlat)
        {
            Debug.Assert(lmHelp != null, "lmHelp != null");
            Debug.Assert(allElementsFlat != null, "allElementsFlat != null");
            _lmHelp = lmHelp;
            foreach (FlatVisualElementEntry entry in allElementsFlat)
            {
                string stInstance = entry.Element.InstanceName;
                if (_instances.ContainsKey(stInstance))
                {
                    _errors.Add(CreateDuplicateError(entry));
                    continue;
                }
                _instances.Add(stInstance, entry);
                if (!Utilities.IsNativeElement(entry.Element))
                {
                    _declared.Add(entry);
                }
            }
        }

        internal bool HasErrors => _errors.Count > 0;

        /// <summary>One error per element whose instance name an element before it already uses.</summary>
        internal IEnumerable<IStatement> ErrorMessages => _errors;

        /// <summary>Declares the instance of each element (native elements excepted) in the visu FB.</summary>
        internal void AddDeclarations(FunctionBlock visuFb)
        {
            foreach (FlatVisualElementEntry entry in _declared)
            {
                visuFb.DeclareVariable(VarInfo.Create(entry.Element.InstanceName, entry.Element.TypeName));
            }
        }

        /// <summary>The name under which the generated code reaches the element's instance.</summary>
        internal string GetArrayInstanceName(string stInstanceName)
        {
            return stInstanceName;
        }

        internal IExpression GetArrayInstanceNameExpr(string stInstanceName)
        {
            return _lmHelp.CreateVarExpr(GetArrayInstanceName(stInstanceName));
        }

        private IStatement CreateDuplicateError(FlatVisualElementEntry entry)
        {
            VisualSourcePosition pos = VisualSourcePosition.GetCompilePositionForElement(entry.ElementIndexOrID);
            return _lmHelp.CreateMessageStatement(string.Format(Strings.DuplicateInstanceName_Error_Pattern, entry.Element.InstanceName),
                Severity.Error, _lmHelp.Builder.CreateExprementPosition(pos.Position), true);
        }
    }
}
