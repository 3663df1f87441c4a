/*
 * Gives each frame element a slot in a generated INT array and builds the code that fills that
 * array. Callers first pass elements to AddElement, which numbers frames 0, 1, 2… in the order
 * added and keeps them in one dictionary. Every later call reads that dictionary: Necessary and
 * GetDeclaration declare the array, GetInitializationCode fills it, and GetMaxElementCount reads a
 * frame's slot.
 */
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    internal class FramesMaximalElementCounterHelp
    {
        readonly string _stVarName;
        readonly LanguageModelHelper _lmHelp;
        readonly Dictionary<IVisualElem, int> _dictCalculatedFrames = new Dictionary<IVisualElem, int>();

        internal FramesMaximalElementCounterHelp(string stBaseVarName, LanguageModelHelper lmHelp)
        {
            if (stBaseVarName == null)
            {
                throw new ArgumentNullException(nameof(stBaseVarName));
            }
            _stVarName = stBaseVarName;
            _lmHelp = lmHelp;
        }

        internal void AddElement(IVisualElem elem)
        {
            if (elem.IsFrame)
            {
                // Count before the add is the next free slot, so the third frame added gets slot
                // 2; adding the same frame twice makes Dictionary.Add throw.
                _dictCalculatedFrames.Add(elem, _dictCalculatedFrames.Count);
            }
        }

        /// <summary>One statement per frame, in slot order: "arr[0] := DWORD_TO_INT(fct(inst));".</summary>
        internal IStatement GetInitializationCode(ILibraryIdentifiers idents, ElementInstanceNameHelper instanceNames)
        {
            var nrElems = new Dictionary<int, IVisualElem>();
            foreach (var kvp in _dictCalculatedFrames)
            {
                // Reverses the map so the statements come out in slot order 0..n-1.
                nrElems.Add(kvp.Value, kvp.Key);
            }
            ILanguageModelBuilder3 builder = _lmHelp.Builder;
            ISequenceStatement2 result = _lmHelp.CreateSequenceStatement();
            // Slots run from 0 to Count-1 with no gaps, so nrElems[i] finds a frame for every i.
            for (int i = 0; i < _dictCalculatedFrames.Count; i++)
            {
                IExpression call = _lmHelp.CreateFunctionCallExpression(idents.Visu_FctGetMaximalElements,
                    instanceNames.GetArrayInstanceNameExpr(nrElems[i].InstanceName));
                IExpression conversion = _lmHelp.CreateFunctionCallExpression("DWORD_TO_INT", call);
                result.AddStatement(builder.CreateAssignmentStatement(null, _lmHelp.CreateLiteralArrayAccess(_stVarName, i), conversion));
            }
            return result;
        }

        internal IExpression GetMaxElementCount(IVisualElem elem)
        {
            int i;
            if (_dictCalculatedFrames.TryGetValue(elem, out i))
            {
                return _lmHelp.CreateLiteralArrayAccess(_stVarName, i);
            }
            // An element that is not a frame, or was never added, counts as 1 element instead of
            // reading the array.
            return _lmHelp.Value_1_Literal;
        }

        internal bool Necessary()
        {
            return _dictCalculatedFrames.Count > 0;
        }

        internal VarInfo GetDeclaration()
        {
            // Three frames give ARRAY[0..2] OF INT.
            return VarInfo.Create(_stVarName, string.Format("ARRAY[0..{0}] OF INT", _dictCalculatedFrames.Count - 1));
        }
    }
}
