using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// Errors that concern the whole visualization, checked before its code is generated: here elements that share
    /// an element id (the identification each element gets when it is made). Where there are any, the generated code is only their error messages.
    /// </summary>
    internal class GlobalErrorChecks
    {
        /// <summary>The numbers (positions in the element list) of the elements whose id another element has too.</summary>
        protected readonly List<short> _duplicateElementIds = new List<short>();

        internal GlobalErrorChecks(CodeGenContext cgCon)
        {
            Debug.Assert(cgCon != null, "cgCon != null");
            List<IVisualElem> elements = cgCon.VisualObject.VisualElemList.ToList();
            for (short i = 0; i < elements.Count; i++)
            {
                Guid id = elements[i].Identification;
                if (elements.Count(other => other.Identification == id) > 1)
                {
                    _duplicateElementIds.Add(i);
                }
            }
        }

        internal bool NoErrors => _duplicateElementIds.Count == 0;

        /// <summary>One error message for each element with a duplicate id, at that element.</summary>
        internal IStatement ErrorStatements(LanguageModelHelper lmHelp)
        {
            ISequenceStatement2 errors = lmHelp.CreateSequenceStatement();
            foreach (short nElement in _duplicateElementIds)
            {
                var pos = new VisualSourcePosition { CompilePosition = true };
                pos.SetElementNumber(nElement);
                errors.AddStatement(lmHelp.CreateMessageStatement(Strings.DuplicateElementIds_Error, Severity.Error,
                    lmHelp.Builder.CreateExprementPosition(pos.Position), true));
            }
            return errors;
        }
    }
}
