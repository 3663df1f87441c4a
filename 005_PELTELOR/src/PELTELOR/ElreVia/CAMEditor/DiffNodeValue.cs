/*
 * Wraps one plain value as a leaf of the compare tree. The caller supplies its text, its equality
 * and its write-back as delegates.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia;
using _3S.ElreVia.CAMObject;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.CAMEditor {
	internal class DiffNodeValue : IDiffGenericNode, IDiffGenericNodeWithSimpleValue {
		readonly object m_value;
		readonly Func<object, string> m_toStr;
		readonly IEqualityComparer m_eq;
		readonly Action<ICAMObject3, object> m_assignValue;
		public DiffNodeValue(object value, Func<object, string> toStr, IEqualityComparer eq, Action<ICAMObject3, object> assignValue) {
			m_value = value;
			m_toStr = toStr;
			m_eq = eq;
			m_assignValue = assignValue;
		}
		
		#region IDiffGenericNode Members

		/// <summary>
		/// Returns a new empty array on every call, so the leaf has no children and no shared list
		/// can be changed through it.
		/// </summary>
		public IList<IDiffGenericNode> ChildNodes { get { return new IDiffGenericNode[0]; } }

		public bool EqualsFlat(IDiffGenericNode other) {
			var n = other as DiffNodeValue;
			// Uses this node's comparer on both values. A node of any other class is never equal,
			// even if it wraps the same value.
			return n != null && m_eq.Equals(Value, n.Value);
		}

		public virtual System.Drawing.Icon Icon { get { return null; } }

		#endregion

		#region IDiffGenericNodeWithSimpleValue Members

		public string GetString() { return m_toStr(Value); }
		public object Value { get { return m_value; } }

		public void AssignValue(IObject modifiableObject, object value) {
			// A non-ICAMObject3 argument throws InvalidCastException. The write itself is left to
			// the delegate given to the constructor.
			ICAMObject3 co = (ICAMObject3)modifiableObject;
			m_assignValue(co, value);
		}

		#endregion
	}
}
