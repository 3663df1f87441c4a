/*
 * Keeps two pieces of paint-time state. ElementStack is a list of "InstanceName_Id" strings, one
 * per nested element being painted; FrameContentPainter pushes a frame before painting its
 * contents and pops it in a finally block, and the stack is joined with dots to build a path.
 * TemporaryUngroupingInfo holds one group Guid and a set of element Guids and answers membership
 * checks until Reset or the next Set replaces them.
 */
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Online;
using _3S.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using _3S.ElreVia.VisualObject;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Tracks the path of nested elements that are currently painted.
	/// </summary>
	public class ElementStack
	{
		private readonly List<string> _elemStack = new List<string>();

		public void Push(IVisualElem elem)
		{
			// Elements that are not IVisualElem6 get id 0, so an element named Lamp with Id 7 is
			// stored as "Lamp_7", and one without an Id becomes "Lamp_0".
			int id = 0;
			IVisualElem6 elem6 = elem as IVisualElem6;
			if (elem6 != null)
				id = elem6.Id;
			_elemStack.Add(elem.InstanceName + "_" + id.ToString());
		}
		/// <summary>
		/// Must be balanced with an earlier Push, because RemoveAt(-1) on an empty list throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public void Pop()
		{
			_elemStack.RemoveAt(_elemStack.Count - 1);
		}
		
		/// <summary>
		/// Joins every entry except the innermost. For the stack [A_1, B_2, C_3] this returns
		/// "A_1.B_2"; with one entry the array is empty and the result is "".
		/// </summary>
		public string GetPreviousToString()
		{
			if( _elemStack.Count >= 1 )
			{
				string[] arpre = new string[_elemStack.Count-1];
				for( int i = 0; i < _elemStack.Count-1; i++)
				{
					arpre[i] = _elemStack[i];
				}
				return string.Join(".", arpre );
			}
			else
			{
				return ""; 
			}
		}
		public override string ToString()
		{
			return string.Join(".", _elemStack);
		}
	}

	class TemporaryUngroupingInfo
	{
		private Guid? _ungroupingGroup = null;
		private HashSet<Guid> _ungroupingElems = null;

		internal void Reset()
		{
			_ungroupingGroup = null;
			_ungroupingElems = null;
		}

		/// <summary>
		/// Replaces both the group and the element set; duplicate Guids in elems collapse in the
		/// HashSet.
		/// </summary>
		internal void Set(Guid group, IEnumerable<Guid> elems)
		{
			_ungroupingGroup = group;
			_ungroupingElems = new HashSet<Guid>(elems);
		}

		internal bool IsUngroupingGroup(IVisualElem elem)
		{
			Debug.Assert(elem != null, "elem != null");
			// While no group is set, this is false for every element.
			return _ungroupingGroup != null && _ungroupingGroup.Value == elem.Identification;
		}

		internal bool IsUngroupingElem(IVisualElem elem)
		{
			Debug.Assert(elem != null, "elem != null");
			return _ungroupingElems != null && _ungroupingElems.Contains(elem.Identification);
		}
	}
}
