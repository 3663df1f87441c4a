/*
 * Maps a pointer type node to the instance expression behind it: the type entry's name, plus an
 * index when that type has several instances.
 */
using System;

using _3S.ElreVia.Core.Objects;

using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	internal class DynamicInstancesList_Textual : DynamicInstancesList_Base
	{
		internal DynamicInstancesList_Textual(CodeGenContext cgContext, ComplexElementInitialization_Base complexElementInit)
			: base(cgContext, complexElementInit)
		{
		}
		public string GetInstance(IPointerTypeNode node)
		{
			if (node == null)
				return null;

			PointerNodeEntry pne = (PointerNodeEntry) _pointerNodes[node];
			if (pne == null)
				return null;

			TypeEntry te = (TypeEntry) _typeEntries[pne.type];
			if (te == null)
				return null;

			// For example, name inst with count 3 and index 1 gives "inst[1]". A count of 1 gives
			// just "inst".
			if (te.count > 1)
			{
				return string.Format("{0}[{1}]", te.name, pne.index);
			}

			return te.name;
		}

	}
}
