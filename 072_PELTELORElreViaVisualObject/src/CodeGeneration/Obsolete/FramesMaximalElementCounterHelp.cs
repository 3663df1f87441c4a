/*
 * Gives each frame element a consecutive slot in a generated INT array and emits the code that
 * fills each slot with that frame's maximal element count. AddElement must see every element
 * before GetDeclaration, GetInitializationCode or GetMaxElementCount is used, because the array
 * size and the indexes come from the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.VisualElem;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	internal class FramesMaximalElementCounterHelp
	{
		string _stVarName;
		Dictionary<IVisualElem, int> _dictCalculatedFrames = new Dictionary<IVisualElem, int>();


		public FramesMaximalElementCounterHelp(string stBaseVarName)
		{
			if (stBaseVarName == null)
			{
				throw new ArgumentNullException("stBaseVarName");
			}
			_stVarName = stBaseVarName;
		}

		public void AddElement(IVisualElem elem)
		{
			if (elem.IsFrame)
			{
				// The slot is the count before insertion. Adding the same frame twice throws,
				// because Dictionary.Add rejects duplicate keys.
				_dictCalculatedFrames.Add(elem, _dictCalculatedFrames.Count);
			}
		}

		public string GetInitializationCode(ILibraryIdentifiers idents, ElementInstanceNameHelper_Textual instanceNames)
		{
			// The map is inverted so that the lines come out in slot order 0 to n-1.
			var nrElems = new Dictionary<int, IVisualElem>();
			foreach (var kvp in _dictCalculatedFrames)
			{
				nrElems.Add(kvp.Value, kvp.Key);
			}
			StringBuilder res = new StringBuilder(30 * _dictCalculatedFrames.Count);

			for (int i = 0; i < _dictCalculatedFrames.Count; i++)
			{
				string instanceName = instanceNames.GetArrayInstanceName(nrElems[i].InstanceName);
				res.AppendLine(string.Format("{0}[{1}] := DWORD_TO_INT({2}({3}));", _stVarName, i, idents.Visu_FctGetMaximalElements, instanceName));
			}

			return res.ToString();
		}

		
		public string GetMaxElementCount(IVisualElem elem)
		{
			int i;
			if (_dictCalculatedFrames.TryGetValue(elem, out i))
			{
				return string.Format("{0}[{1}]", _stVarName, i);
			}
			else
			{
				// Elements that are not frames get the literal 1 instead of an array reference.
				return "1";
			}
		}

		public bool Necessary()
		{
			return _dictCalculatedFrames.Count > 0;
		}

		internal VarInfo GetDeclaration()
		{
			var vi = VarInfo.Create();
			vi.vartype = Operator.Var;
			// For example, 3 frames give ARRAY[0..2] OF INT. With no frames the upper bound would
			// be -1, and Necessary reports that case.
			vi.type = string.Format("ARRAY[0..{0}] OF INT", _dictCalculatedFrames.Count - 1);
			vi.name = _stVarName;
			return vi;
		}

	}
}
