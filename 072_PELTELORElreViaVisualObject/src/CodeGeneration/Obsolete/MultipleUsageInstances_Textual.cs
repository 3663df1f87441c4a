/*
 * Keeps, for each complex type name matched case-insensitively, a list of structures describing
 * dynamically created instances, and turns their stored values into assignment text. DoAddInstance
 * registers each structure both in _htTypeInstanceMap and through the base indexer. GetAssignments
 * walks the types and gathers each structure's assignments. The nested structure stores values by
 * instance path and formats them, while AssignmentValue wraps the text produced for basic type
 * nodes.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	internal class MultipleUsageInstances_Textual : MultipleUsageInstances_Base
	{
		/// <summary>
		/// mapping from complex type name to MultipleUsageStructures instance
		/// </summary>
		protected CaseInsensitiveHashtable _htTypeInstanceMap = new CaseInsensitiveHashtable();

		internal MultipleUsageInstances_Textual(IUniqueNameProvider namesprov, CodeGenContext context) : base(namesprov, context) { }

		public IEnumerable<string> GetAssignments()
		{
			var strCol = new List<string>();

			// foreach casts each item to MultipleUsageStructure_Textual, which is the type
			// CreateMultipleUsageStructure returns here.
			foreach (string types in _htTypeInstanceMap.Keys)
				foreach (MultipleUsageStructure_Textual stu in this[types])
					strCol.AddRange(stu.GetAssignments());

			return strCol;
		}


		protected override MultipleUsageStructure_Base CreateMultipleUsageStructure(ITypeNode tnBase, string stInstanceName)
		{
			return new MultipleUsageStructure_Textual(tnBase, stInstanceName, _context);
		}

		protected override void DoAddInstance(string stType, MultipleUsageStructure_Base mus)
		{
			ArrayList al;
			// The first instance of a type creates its list, and later instances are appended in
			// the order they are added.
			if (_htTypeInstanceMap.ContainsKey(stType))
				al = (ArrayList)_htTypeInstanceMap[stType];
			else
			{
				al = new ArrayList();
				_htTypeInstanceMap[stType] = al;
			}

			al.Add(mus);
			// The structure is also registered in the base indexer under its type and its Key.
			this[stType, mus.Key] = mus;
		}

		protected override IEnumerable<string> Types
		{
			get 
			{
				var l = new List<string>(_htTypeInstanceMap.Count);
				foreach (string types in _htTypeInstanceMap.Keys)
					l.Add(types);
				return l;
			}
		}

		protected override IEnumerable<MultipleUsageStructure_Base> GetByType(string type)
		{
			// An unknown type gives an empty array rather than null.
			if (!_htTypeInstanceMap.ContainsKey(type))
				return new MultipleUsageStructure_Base[0];

			ArrayList al = (ArrayList)_htTypeInstanceMap[type];
			var toRet = new MultipleUsageStructure_Base[al.Count];
			// Returns a copy, so callers cannot change the stored list.
			al.CopyTo(toRet);
			return toRet;
		}
		
		
		/// <summary>
		/// Represents dynamically created instances of one and the same type.
		/// Additionally holds the instance name of the unique base instance.
		/// </summary>
		protected class MultipleUsageStructure_Textual : MultipleUsageStructure_Base
		{
			protected readonly CaseInsensitiveHashtable _htVarValueMap = new CaseInsensitiveHashtable();

			public MultipleUsageStructure_Textual(ITypeNode tnBase, string stInstanceName, CodeGenContext context)
				: base(tnBase, stInstanceName, context)
			{
				Init(tnBase);
			}

			public IEnumerable<string> GetAssignments()
			{
				// Entries whose value is null are skipped. For other entries, for example instance
				// inst, path a.b and value 5 give "inst.a.b := 5", with no semicolon added.
				List<string> varValueAssignments = new List<string>(this._htVarValueMap.Count);
				foreach (DictionaryEntry kvp in this._htVarValueMap)
				{
					if (kvp.Value != null)
					{
						// Initialization statements are detected first and formatted against the
						// instance name by ReplacedStmt. Any other entry is treated as a plain
						// IAssignmentValue.
						InitializationStatement initStatement = kvp.Value as InitializationStatement;
						if (initStatement != null)
							varValueAssignments.Add(initStatement.ReplacedStmt(_stInstance));
						else
						{
							string stPath = (string)kvp.Key;
							string stValue = ((IAssignmentValue)kvp.Value).StringRepresentation;
							varValueAssignments.Add(string.Format("{0}.{1} := {2}", _stInstance, stPath, stValue));
						}
					}
				}

				return varValueAssignments;
			}

			protected override void AssignVariableValue(string instancePath, IAssignmentValue value)
			{
				// A later value for the same path replaces the earlier one, and paths match
				// without regard to case.
				_htVarValueMap[instancePath] = value;
			}
			protected override bool TryGetVariableValue(string instancePath, out IAssignmentValue value)
			{
				// A path stored with a null value still returns true, with value set to null.
				if (_htVarValueMap.ContainsKey(instancePath))
				{
					value = (IAssignmentValue)_htVarValueMap[instancePath];
					return true;
				}
				value = null;
				return false;
			}
			protected override int VariableValueCount { get { return _htVarValueMap.Count; } }

			protected override IAssignmentValue GetAssignmentValue(IBasicTypeNode tn)
			{
				var strVal = VarAssignGeneratorVisitor_Textual.GenerateBasicNodeAssignmentValue(tn,
					_context.OptionalTypesMap);
				// When no text is produced, null is returned, because the AssignmentValue
				// constructor asserts that its value is not null.
				if (strVal == null)
					return null;

				return new AssignmentValue(strVal);
			}


			private class AssignmentValue : IAssignmentValue
			{
				private string _value;

				public AssignmentValue(string value)
				{
					System.Diagnostics.Debug.Assert(value != null, "value != null");
					_value = value;
				}

				#region IAssignmentValue Members

				public string StringRepresentation
				{
				    get { return _value; }
				}

				public void InsertAnyToStringCast()
				{
					// Replaces the stored text in place, so StringRepresentation returns the cast
					// form afterwards.
					_value = Utilities.DoAnyStringCast(_value);
				}

				public bool Animation { get; set; }

				#endregion
			}
		}
	}
}
