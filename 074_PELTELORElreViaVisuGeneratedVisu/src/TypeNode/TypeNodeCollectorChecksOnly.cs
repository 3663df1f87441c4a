using System.Diagnostics;
using PELTELOR.ElreVia.VisuGenerated.Assignments;
using System;
using _3S.ElreVia.Core.Components;

using _3S.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisualPaintCommands;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisuGenerated.VisualElement.TypeNode
{
	/// <summary>
	/// Traverse type node tree and collect assignments that need an update only.
	/// </summary>
	/// <remarks>
	/// Has to be used to inizalize visualization frame with all (default) values of underlying visual elements.
	/// </remarks>
	[TypeGuid("{CDDC583D-C964-4a83-9F3E-F2367251511C}")]
	public class TypeNodeCollectorChecksOnly : TypeNodeCollectorComplete
	{
		#region TypeNodeCollector member
		/// <summary>
		/// Every value is recorded without checking whether an update is needed.
		/// </summary>
		protected override void AddUpdateAssignmentIfNecessary(ITypeNode typeNode, long lId, string stCompletePath, Object value, long lSourcePosition)
		{
			AddUpdateAssignmentIfNecessaryUnchecked( typeNode, lId, stCompletePath, value, lSourcePosition);
		}

		protected override void AddUpdateAssignmentIfNecessaryUnchecked (ITypeNode typeNode, long lId, string stCompletePath, object value, long lSourcePosition)
		{
			Assignment assignment = new Assignment();
			assignment.Initialize(lId, value, stCompletePath, IsExpressionAllowed(typeNode), lSourcePosition, typeNode.Type.Name);
			_initializeAssignments.Add (assignment);
		}

		/// <summary>
		/// Check whether the node is a relevant complex init provider node 
		/// (a node that has the same color as its parent because it provides for example all data for a trace element set by a trigger, condition&variable set) 
		/// that does need configuration of this node not its complete parent for a correct init
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		private bool IsRelevantComplexInitProviderNode(IBasicTypeNode node)
		{
			// only nodes with the right attribute (can be one bool with this attribute, which has no influence to the algorithm but can be used for information)
			if (!node.Attributes.HasAttribute("visucodeconversion_complexelement_initprovider"))
			{
				return false;
			}
			
			// the node has to be "dynamic" i.e. variable (we have to ignore constants) 
			if (!(node.Attributes.HasAttribute("VariableValueType")
				&& node.Attributes.GetAttributeValue("VariableValueType").Equals("string", StringComparison.OrdinalIgnoreCase)))
			{
				return false;
			}

			if (node.Attributes.HasAttribute("preventassignmentcheck"))
			{
				return false;
			}
			return true;
		}
		#region trace
		/// <summary>
		/// Method is used for adding of an assignment for a certain node to the list of assignments - if the variable to be checked is not empty
		/// </summary>
		/// <param name="node">the property node that contains the variable to be checked</param>
		/// <param name="stVariable">the variable to be checked</param>
		private void AddTraceVariableIfConfigured(IBasicTypeNode node, string stVariable)
		{
			// An Id of -1 and an empty path mark a bare variable expression to be checked.
			if (!string.IsNullOrEmpty(stVariable))
			{
				Assignment assignment = new Assignment();
				assignment.Initialize(-1, stVariable, string.Empty, true, DetermineSourcePosition(node), string.Empty);
				_initializeAssignments.Add(assignment);
			}
		}
		#endregion

		/// <summary>
		/// Handle special cases for basic type nodes.
		/// </summary>
		/// <param name="node">The type node to be specially handled.</param>
		/// <returns>True, when a special case was identified and handled, else otherwise.</returns>
		protected override bool BasicTypeNodeSpecialHandling(IBasicTypeNode node)
		{
			Debug.Assert (node != null);
			if (IsRelevantComplexInitProviderNode(node) || node.Attributes.HasAttribute("ColumnVariable"))
			{
				// just the relevant complex init provider nodes gets initialized like this
				// other complex...InitProvider nodes (like child nodes of a struct) just ignored (no value to save)
				// otherwise handling with colors in complex element end visit correct for types which dont have their own complex init provider

				//property VarName of tracemanager init handling requires special handling to avoid using default path
				if (node.Attributes.HasAttribute("EditorType") && node.Attributes.GetAttributeValue("EditorType").Equals("trace", StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}

				if (node.Attributes.HasAttribute("ComplexElementInitProvider"))
				{
					string stComplexType = node.Attributes.GetAttributeValue("ComplexElementInitProvider");
					// These two provider types hold a trace packet; its trigger, condition and
					// variable names are checked, and the node itself is never assigned. A node
					// whose value is not a packet is still treated as handled.
					if ("12B4033F-6D14-4D79-B133-64FAE9DCF0CA".Equals(stComplexType) || "1A771CC4-865F-472E-B17B-77124793682A".Equals(stComplexType))
					{
						ITraceMgrPacketContainer triggerPacket = node.Value as ITraceMgrPacketContainer;
						if (triggerPacket != null)
						{
							ITraceMgrPacket packet = triggerPacket.Packet;
							AddTraceVariableIfConfigured(node, packet.TriggerVariable);
							AddTraceVariableIfConfigured(node, packet.Condition);
							ITraceMgrVariable[] variables = packet.Variables;
							if (variables != null)
							{
								foreach (ITraceMgrVariable variable in variables)
								{
									AddTraceVariableIfConfigured(node, variable.VariableName);
								}
							}
						}
						return true;
					}
				}
				
				Assignment assignment = new Assignment();
				assignment.Initialize(node.CRCIdNumber, node.Value, node.CompletePath, true, DetermineSourcePosition(node), node.Type.Name);
				_initializeAssignments.Add(assignment);
				return true;
			}
			else if (node.Value != null && node.Attributes.HasAttribute("TypeAssignDest") && node.Value is string)
			{
				//This case occurs, for example, if tables are copied. Descendant "TypeAssignDest" contains the name 
				//of the table which should be copied into the current table. This information is only useful for checking (compile) and must not be used at runtime,
				//therefore the return value is true.
				return true;
			}

			return false;
		}

		/// <summary>
		/// Handle special cases for structured type nodes.
		/// </summary>
		/// <param name="node">The type node to be specially handled.</param>
		/// <returns>True, when a special case was identified and handled, else otherwise.</returns>
		protected override bool StructuredTypeNodeSpecialHandling(IStructuredTypeNode node)
		{
			Debug.Assert (node != null);
			// Only inside a dynamic array is the SubElement attribute treated as handled.
			if (_iTraversingDynamicArray > 0 && node.Attributes.HasAttribute("SubElement"))
			{
				// In dynamic array, Table and Trend element are using nested group with one element only.
				// The vivi page needs to know, whether the sub element group is a 'real' group or a table element
				// (checking the child elements does not help cause of a trend element).
				// So the attribute is evaluated while traversing the graph.
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Handle special cases for dynamic array nodes.
		/// </summary>
		/// <param name="node">The type node to be specially handled.</param>
		/// <returns>True, when a special case was identified and handled, else otherwise.</returns>
		protected override bool DynamicArrayNodeSpecialHandling(IDynamicArrayNode node)
		{
			Debug.Assert (node != null);
			// all dynamic arrays are initialized and have prototypes 
			// however, non of their descendance / instances are part of the visualization and nothing of them can be initialized nor is of any relevance
			// => we do not traverse the prototype and its descendance
			// BUT: traverse childs which my contain a neseted visualisation within a container dynamic array element
			// => in short: we don't need to see/check these, but they need to be found!
			// same loop wired back as in base method, but we don't call TraverseProto
			try
			{
				++_iTraversingDynamicArray;
				TraverseChilds(node);
				return true;
			}
			finally
			{
				--_iTraversingDynamicArray;
			}
		}
		#endregion

		int _iTraversingDynamicArray = 0; // 0, when we're not in a dynamic array, greater than 0, if so.
	}
}
