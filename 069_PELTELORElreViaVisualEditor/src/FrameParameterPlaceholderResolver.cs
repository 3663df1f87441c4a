/*
 * Builds, for a frame element being drawn, a map from interface variable names to the values the
 * frame passes in, so that frame content can be painted with those values. Resolve first stores
 * the current visualization's interface defaults, then collects the frame call's parameter
 * assignments with FrameParametersCollectorVisitor. It then renames each assignment key through
 * the referenced visualization's interface and replaces string values that name a variable already
 * known at the current or previous stack level. Mappings are kept per element stack string and
 * also under the empty key, so GetPlaceholders returns the latest result for the current stack or,
 * failing that, the last one stored.
 */
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisualElem;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.VisualEditor
{
	public class FrameParameterPlaceholderResolver
	{
		/// <summary>
		/// Keyed by element stack string; the empty key holds the mapping most recently stored
		/// through CurrentMapping.
		/// </summary>
		private readonly Dictionary<string, FramePlaceholdersMapping> placeholderMapping = new Dictionary<string, FramePlaceholdersMapping>();
		private ElementStack _currentElemStack;
		/// <summary>
		/// Set by each Resolve from the visitor; it chooses whether interface entries are matched
		/// by node Id or by Name.
		/// </summary>
		private bool _usesHierarchicalNodeId;

		/// <summary>
		/// One variable-to-value map; the constructor overloads fill it empty, from interface
		/// defaults, or as a copy of a given dictionary.
		/// </summary>
		private sealed class FramePlaceholdersMapping
		{
			private readonly Dictionary<string, object> _mapping;

			public FramePlaceholdersMapping()
			{
				_mapping = new Dictionary<string, object>();
			}

			public FramePlaceholdersMapping(IEnumerable<IHierarchicalPropertyNode> propertyNodes)
			{
				_mapping = InitializeDictWithFlatEntries(propertyNodes);
			}

			public FramePlaceholdersMapping(Dictionary<string, object> variableToValueMapping)
			{
				// ToDictionary makes a new dictionary, so later changes to the caller's dictionary
				// don't reach this mapping.
				_mapping = variableToValueMapping.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
			}

			private Dictionary<string, object> InitializeDictWithFlatEntries(IEnumerable<IHierarchicalPropertyNode> propertyNodes)
			{
				var ret = new Dictionary<string, object>();
				foreach (var node in propertyNodes.Select(node => node.DataEntry))
				{
					// Entries without both a name and a variable are dropped; a later entry with
					// the same variable overwrites an earlier one.
					if (!string.IsNullOrWhiteSpace(node.Name) && !string.IsNullOrWhiteSpace(node.Variable))
					{
						// Fonts become FontParameterStructure, colours and named colours become
						// ARGB as uint, strings pass through, and values of any other type are
						// left out of the map.
						var value = node.GenericValue.Value;
						if (value is IFontDescription fontDescription)
						{
							ret[node.Variable] = new VisuUtilities.FontParameterStructure(fontDescription, false);
						}
						else if (value is System.Drawing.Color color)
						{
							ret[node.Variable] = (uint)color.ToArgb();
						}
						else if (_3S.ElreVia.Controls.Controls.NamedColorHelper.IsNamedColor(value))
						{
							ret[node.Variable] = (uint)_3S.ElreVia.Controls.Controls.NamedColorHelper.GetColor((object[])value).ToArgb();
						}
						else if (value is string conststring)
						{
							ret[node.Variable] = conststring;
						}
					}
				}

				return ret;
			}

			public bool ContainsKey(string key)
			{
				return _mapping?.ContainsKey(key) ?? false;
			}

			public Dictionary<string, object> Mappings => _mapping;
		}

		public void Resolve(ElementStack elementStack, IVisualElem frameElemToDraw, IVisualObject referencedVisuObject, IVisualObject currentVisuObject)
		{
			// The stack must be set first, because CurrentMapping's getter and setter key on its
			// string form.
			_currentElemStack = elementStack;

			// Defaults are stored as CurrentMapping before the assignments are resolved, because
			// FindVarInPreviousStack looks values up there; the final result then replaces them
			// under the same keys.
			InitializeDictWithDefaultValues(currentVisuObject);

			Dictionary<string, object> frameAssignments = GetAssignments(frameElemToDraw, out _usesHierarchicalNodeId);

			CurrentMapping = UpdateFrameAssignmentsKeys(referencedVisuObject, frameAssignments);
		}

		public Dictionary<string, object> GetPlaceholders()
		{
			// Before any Resolve, or with no matching key, this returns a fresh empty dictionary;
			// otherwise it returns the stored dictionary itself, not a copy.
			return CurrentMapping?.Mappings ?? new Dictionary<string, object>();
		}

		private void InitializeDictWithDefaultValues(IVisualObject currentVisuObject)
		{
			IEnumerable<IHierarchicalPropertyNode> entriesFlat = GetHierarchicalPropertyNodesFlat(currentVisuObject);
			CurrentMapping = new FramePlaceholdersMapping(entriesFlat);
		}

		/// <summary>
		/// Assignments refers to all parameters on the right side of an := operator in a frame call statement in the IEC code, for example:
		/// VisuElems.ElementChange.Visualization := '$\$39495319.Visualization1$\$'; <--- in this example, the "Assignment" is ('$\$39495319.Visualization1$\$')
		/// VisuElems.ElementChange.Visualization is the "variable" key
		/// </summary>
		private Dictionary<string, object> GetAssignments(IVisualElem visualElem, out bool usesHierarchicalNodeId)
		{
			var visitor = new FrameParametersCollectorVisitor();
			// The visitor walks the element's description tree depth first and records each
			// parameter it recognises.
			visualElem.DescriptionTree.Accept(visitor);
			usesHierarchicalNodeId = visitor.HasHierarchicalIdAttribute;
			return visitor.Parameters;
		}

		private FramePlaceholdersMapping CurrentMapping
		{
			// Looks up the current stack's entry first and falls back to the empty key, which
			// holds whatever was stored last for any stack; the result is null only before the
			// first store.
			get
			{
				if (placeholderMapping != null)
				{
					if (_currentElemStack != null && placeholderMapping.ContainsKey(_currentElemStack.ToString()))
					{
						return placeholderMapping[_currentElemStack.ToString()];
					}
					if (placeholderMapping.ContainsKey(""))
					{
						return placeholderMapping[""];
					}
				}
				return null;
			}
			set
			{
				// Without a stack, the value is stored only under the empty key.
				if (_currentElemStack != null)
				{
					placeholderMapping[_currentElemStack.ToString()] = value;
				}
				placeholderMapping[""] = value;
			}
		}

		private FramePlaceholdersMapping GetPreviousMapping()
		{
			if (_currentElemStack != null && placeholderMapping != null)
			{
				// The previous level's key comes from the stack; a missing entry yields null, as
				// does a null stack.
				var previousKey = _currentElemStack.GetPreviousToString();
				if (placeholderMapping.ContainsKey(previousKey))
				{
					return placeholderMapping[previousKey];
				}
			}
			return null;
		}

		/// <summary>
		/// It turns out that we need to resolve the variable names in the assignments to the hierarchical names.
		/// For example, here the assignment of the variable Visualization1 in the parameter Visualization is not the literal variable but rather the exact same as the parameter, i.e. Visualization
		/// VisuElems.ElementChange.Visualization := Visualization; (inside the VC we are calling have the sequence 'VisuElems.ElementChange', since VisuElems is a singleton unit)
		/// This method resolves the variable names to the hierarchical names.
		/// This is important because target and editor side have two distinct names for the variables, which is not normal for other, non-nested variables
		/// </summary>
		private FramePlaceholdersMapping UpdateFrameAssignmentsKeys(IVisualObject referencedVisuObject, Dictionary<string, object> frameAssignments)
		{
			Dictionary<string, string> hierarchicalInterfaceDic = null;
			// The referenced interface is read only when there is something to rename.
			if (frameAssignments.Count > 0)
			{
				hierarchicalInterfaceDic = GetHierarchicalInterfaceAsDictionary(referencedVisuObject);
			}

			// No assignments, or a referenced visualization without frame interface entries, gives
			// an empty mapping, which replaces the defaults stored earlier in Resolve.
			if (hierarchicalInterfaceDic == null || hierarchicalInterfaceDic.Count == 0)
			{
				return new FramePlaceholdersMapping();
			}

			var completedFrameAssignments = new Dictionary<string, object>();
			foreach (var frameAssignment in frameAssignments)
			{
				var processedAssignment = ResolveNestedPlaceholders(frameAssignment, hierarchicalInterfaceDic);
				// Two assignments that resolve to the same variable leave only the later one.
				completedFrameAssignments[processedAssignment.Key] = processedAssignment.Value;
			}

			return new FramePlaceholdersMapping(completedFrameAssignments);
		}

		private Dictionary<string, string> GetHierarchicalInterfaceAsDictionary(IVisualObject referencedVisuObject)
		{
			var entriesFlat = GetHierarchicalPropertyNodesFlat(referencedVisuObject);
			if (_usesHierarchicalNodeId)
			{
				// Keys are the node Id strings or the entry names; ToDictionary throws
				// ArgumentException if two entries share a key.
				return entriesFlat.ToDictionary(item => item.Id.ToString(), item => item.DataEntry.Variable);
			}
			else
			{
				return entriesFlat.ToDictionary(item => item.DataEntry.Name, item => item.DataEntry.Variable);
			}
		}

		private static IEnumerable<IHierarchicalPropertyNode> GetHierarchicalPropertyNodesFlat(IVisualObject visualObject)
		{
			// Only an IVisualObject9 with a frame interface configuration has entries; every other
			// object yields an empty sequence, and entries that aren't hierarchical property nodes
			// are filtered out.
			if (visualObject is IVisualObject9 visualObject9 && visualObject9.FrameInterfaceConfiguration != null)
			{
				return visualObject9.FrameInterfaceConfiguration.EntriesFlat.OfType<IHierarchicalPropertyNode>();
			}
			else
			{
				return Array.Empty<IHierarchicalPropertyNode>();
			}
		}

		private KeyValuePair<string, object> ResolveNestedPlaceholders(KeyValuePair<string, object> frameAssignment, Dictionary<string, string> frameConfigurationVariableMapping)
		{
			string replacedVariableName = ReplaceVariablePlaceholder(frameAssignment.Key, frameConfigurationVariableMapping);
			// An assignment whose key isn't in the interface, or any assignment when no stack is
			// set, is returned unchanged with its original key.
			if (string.IsNullOrWhiteSpace(replacedVariableName) || _currentElemStack == null)
			{
				return frameAssignment;
			}

			var replacedAssignment = frameAssignment.Value;
			// Example: assignment (K, "x"), where the interface maps K to variable V and the
			// current mapping holds x = 5, yields (V, 5); if x is found nowhere, the value stays
			// "x". Non-string values are never replaced.
			var value = FindVarInPreviousStack(frameAssignment.Value as string);
			if (value != null)
			{
				replacedAssignment = value;
			}

			return new KeyValuePair<string, object>(replacedVariableName, replacedAssignment);
		}

		private object FindVarInPreviousStack(string newVariableName)
		{
			if (string.IsNullOrEmpty(newVariableName))
			{
				return null;
			}

			// CurrentMapping is non-null here only because Resolve stored defaults first; the
			// previous stack level is tried only when the current one lacks the name.
			var keyCurrentMapping = CurrentMapping;
			if (!keyCurrentMapping.ContainsKey(newVariableName))
			{
				keyCurrentMapping = GetPreviousMapping();
			}
			if (keyCurrentMapping?.ContainsKey(newVariableName) == true)
			{
				return keyCurrentMapping.Mappings[newVariableName];
			}

			return null;
		}

		private string ReplaceVariablePlaceholder(string originalAssignmentLeftSide, Dictionary<string, string> hierarchicalMapping)
		{
			// An empty result tells ResolveNestedPlaceholders that the key is unknown.
			if (hierarchicalMapping.ContainsKey(originalAssignmentLeftSide))
			{
				return hierarchicalMapping[originalAssignmentLeftSide];
			}
			return string.Empty;
		}
	}

	/// <summary>
	/// Collects frame call parameters from a type node tree into a key-to-value dictionary, noting
	/// whether any recorded key came from a HierarchicalNodeId attribute.
	/// </summary>
	internal class FrameParametersCollectorVisitor : ITypeNodeVisitor
	{
		private readonly Dictionary<string, object> _assignments;
		private bool _hasHierarchicalIdAttribute;

		public FrameParametersCollectorVisitor()
		{
			_assignments = new Dictionary<string, object>();
		}

		public Dictionary<string, object> Parameters => _assignments;

		/// <summary>
		/// Set once to true if there is a Hierarchical Id in this visitor
		/// </summary>
		public bool HasHierarchicalIdAttribute
		{
			get => _hasHierarchicalIdAttribute;
			// The setter latches: once true, later false values are ignored, so the flag reports
			// whether any visited node carried the attribute.
			private set
			{
				if (_hasHierarchicalIdAttribute == false)
				{
					_hasHierarchicalIdAttribute = value;
				}
			}
		}

		private void TraverseChilds(ITypeNode typeNode)
		{
			var count = typeNode.ChildCount;
			// Children are visited in index order, so for basic nodes the first occurrence of a
			// key wins.
			for (int i = 0; i < count; ++i)
			{
				var block = typeNode.GetChild(i);
				block.Accept(this);
			}
		}

		public void visit(IArrayTypeNode node)
		{
			TraverseChilds(node);
		}

		public void visit(IPointerTypeNode node)
		{
			TraverseChilds(node);
		}

		public void visit(IStructuredTypeNode node)
		{
			// Font structures from the hierarchical interface are handled as a whole, and their
			// children aren't visited.
			if (node.Attributes.HasAttribute("IsHierarchicalCategoryNode") && node.Attributes.HasAttribute("DefinedInHierarchicalInterface") && node.Type.Name == "VisuStructFont")
			{
				// Without a HierarchicalNodeId, the key is the parent's name.
				string key = GetHierarchicalNodeIdAttribute(node, node.Parent.Name);
				if (node.Parent is IStructuredTypeNodeHasValue structValue)
				{
					if (structValue.Value is IConstantWithOptionalExpression2 constVal)
					{
						// A non-blank expression on the parent's value is stored as the expression
						// text instead of a font.
						if (constVal.UsingType == ConstantWithOptionalExpressionType.Expression && !string.IsNullOrWhiteSpace(constVal.Expression))
						{
							_assignments[key] = constVal.Expression;
							return;
						}
					}
				}

				// Unlike basic nodes, font entries use the indexer, so a later font with the same
				// key overwrites an earlier one.
				_assignments[key] = new VisuUtilities.FontParameterStructure(node, APEnvironment.CreateFontDescription, false);
				return;
			}
			TraverseChilds(node);
		}
		public void visit(IBasicTypeNode node)
		{
			if (node is IBasicTypeNode2 rNode)
			{
				// Only colours, text lists, image pools and nodes defined in the hierarchical
				// interface are recorded; other basic nodes add nothing.
				if (rNode.HasFlag(BasicTypeNodeFlags.PaintableColor) 
					|| rNode.HasFlag(BasicTypeNodeFlags.TextList) 
					|| rNode.HasFlag(BasicTypeNodeFlags.ImagePool) 
					|| rNode.Attributes.HasAttribute("DefinedInHierarchicalInterface"))
				{
					var key = GetHierarchicalNodeIdAttribute(node, node.Name);


					// Null values and empty strings are skipped, and a key already present keeps
					// its first value.
					if (rNode.Value != null
						&& !(rNode.Value is string str && string.IsNullOrEmpty(str))
						&& _assignments.ContainsKey(key) == false)
					{
						if (rNode.Value is INamedStyleColor namedColor)
						{
							//namedColor.Color ... automatically applies the current named color
							var rs = namedColor.OriginalColor.ToArgb();
							_assignments.Add(key, (uint)rs);
						}
						else if (rNode.Value.ToString()?.StartsWith("16#") ?? false)
						{
							var newStr = rNode.Value.ToString().Substring(3); // here we strip away the 16#
							// Example: "16#FF" stores 255 as a long; any text after the prefix
							// that isn't plain hex makes long.Parse throw FormatException.
							_assignments.Add(key, long.Parse(newStr, System.Globalization.NumberStyles.HexNumber));
						}
						else if (rNode.Value is IConstantWithOptionalExpression2 constValue && constValue.UsingType == ConstantWithOptionalExpressionType.Expression)
						{
							_assignments.Add(key, constValue.Expression);
						}
						else if (rNode.Attributes.HasAttribute("EditorType") && rNode.Attributes.GetAttributeValue("EditorType") == "ImageConstantOrVariable")
						{
							// The value is handed over as a string; a non-string becomes null and
							// so an empty string.
							_assignments.Add(key, DetermineValueOfImageConstantOrVariable(rNode.Value as string));
						}
						else
						{
							_assignments.Add(key, rNode.Value);
						}
					}
				}
			}
		}

		private object DetermineValueOfImageConstantOrVariable(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return string.Empty;
			}
			// A quoted literal such as 'logo' gives logo, and Trim strips every leading and
			// trailing quote; an unquoted value gives an empty string.
			if (value.StartsWith("'") && value.EndsWith("'"))
			{
				return value.Trim('\'');
			}
			return string.Empty;
		}

		public void visit(IDynamicArrayNode node)
		{
			TraverseChilds(node);
		}

		public void visit(IVisualizationNode node)
		{
			TraverseChilds(node);
		}

		/// <summary>
		/// Get the hierarchical Id from the attribute if present; if not present, return the fallback value
		/// </summary>
		private string GetHierarchicalNodeIdAttribute(ITypeNode typeNode, string fallbackValue)
		{
			// Every call feeds the latching flag, so one node with the attribute makes
			// HasHierarchicalIdAttribute true for the whole walk.
			HasHierarchicalIdAttribute = typeNode.Attributes.HasAttribute("HierarchicalNodeId");
			if (HasHierarchicalIdAttribute)
			{
				return typeNode.Attributes.GetAttributeValue("HierarchicalNodeId");
			}

			return fallbackValue;
		}
	}
}
