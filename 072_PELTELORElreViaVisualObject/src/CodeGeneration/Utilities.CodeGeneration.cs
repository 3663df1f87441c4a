using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>The helpers of the visualization's code generation.</summary>
	internal static partial class Utilities
	{
		/// <summary>
		/// Whether the expression (without blanks) refers to a variable of the visualization's interface: its first name
		/// (before '.', '[' or '^') is one (case-insensitive, as IEC names). bIn tells whether that variable is a copy
		/// held by the visualization (VAR_INPUT, VAR_OUTPUT) rather than a reference to the caller's (VAR_IN_OUT).
		/// </summary>
		internal static bool IsInterfaceVar(VisualizationInterfaceInfo interfaceInfo, string stExpression, out bool bIn)
		{
			bIn = false;
			if (interfaceInfo == null || string.IsNullOrEmpty(stExpression))
				return false;
			string stName = stExpression.Split('.', '[', '^')[0];
			VarInfo variable = interfaceInfo.Variables.FirstOrDefault(v => string.Equals(v.name, stName, System.StringComparison.OrdinalIgnoreCase));
			if (variable == null)
				return false;
			bIn = variable.vartype != Operator.Var_InOut;
			return true;
		}

		/// <summary>The element's input configuration, read from its description tree where the element reads it so (IVisualElem4).</summary>
		internal static IInputConfiguration GetInputConfiguration(IVisualElem elem, DescriptionTreeCache descriptionTrees)
		{
			return elem is IVisualElem4 elem4
				? elem4.GetInputConfiguration(descriptionTrees.GetTypeNodeTree(elem.Identification))
				: elem.InputConfiguration;
		}

		/// <summary>The element's input configuration according to its own description tree.</summary>
		internal static IInputConfiguration GetInputConfiguration(IVisualElem elem)
		{
			return elem is IVisualElem4 elem4 ? elem4.GetInputConfiguration(elem.DescriptionTree) : elem.InputConfiguration;
		}

		/// <summary>
		/// The values of the tab-order array: the index in the list of each element that takes part in the tab order
		/// (IVisualElem22), in the list's order; size is their number.
		/// </summary>
		internal static IList<IExpression> CreateTabOrderInitVals(IEnumerable<IVisualElem> elements, LanguageModelHelper lmHelp, out int size)
		{
			var values = new List<IExpression>();
			int nIndex = 0;
			foreach (IVisualElem elem in elements)
			{
				if (elem is IVisualElem22)
					values.Add(lmHelp.Builder.CreateLiteralExpression(null, (long)nIndex));
				nIndex++;
			}
			size = values.Count;
			return values;
		}

		/// <summary>
		/// The manager of the elements' client objects: an instance of the library's manager, initialized (FB_Init) with
		/// the element array, its size, the client object array and the array of the elements' index offsets.
		/// </summary>
		internal static VarInfo CreateClientObjectMgr(string stVarName, string stElemArray, int nElemCount, string stClientObjectArray,
			string stElemIndexOffsetArray, CodeGenContext context, ILanguageModelBuilder3 builder)
		{
			return VarInfo.Create(stVarName, string.Format("{0}(ADR({1}), {2}, ADR({3}), ADR({4}))",
				context.Identifiers.VisuClientObjectIdentifiers.VisuClientObjectMgr, stElemArray, nElemCount, stClientObjectArray, stElemIndexOffsetArray));
		}

		/// <summary>
		/// Whether the element's center (m_StaticCenter) is used: its description has a rotation (a node whose name names
		/// one). Otherwise the center's coordinates count as default values and are not assigned.
		/// </summary>
		internal static bool NeedsCenter(ITypeNodeTree typeTree)
		{
			return typeTree?.TypeNodes != null && typeTree.TypeNodes.Any(NamesRotation);
		}

		private static bool NamesRotation(ITypeNode node)
		{
			if (node.Name != null && node.Name.IndexOf("Rotation", System.StringComparison.OrdinalIgnoreCase) >= 0)
				return true;
			for (int i = 0; i < node.ChildCount; i++)
			{
				if (NamesRotation(node.GetChild(i)))
					return true;
			}
			return false;
		}
	}
}
