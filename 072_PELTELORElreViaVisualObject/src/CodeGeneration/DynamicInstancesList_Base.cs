using _3S.ElreVia.VisualElem;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	/// <summary>
	/// The instances that the generated visu FB declares beside its elements: the structures that animation
	/// pointers point to (one array per pointed type, an entry per pointer), the arrays behind dynamic arrays,
	/// the instances of the visualizations that frames reference, and the init FBs of complex elements. Also
	/// keeps the nested elements (groups) with their children.
	/// </summary>
	internal abstract class DynamicInstancesList_Base : IUniqueNameProvider
	{
		/// <summary>The pointed type and the pointer's index in that type's instance array.</summary>
		protected class PointerNodeEntry
		{
			public string type;
			public int index;
		}

		/// <summary>The name of the instance (array) of one pointed type and how many pointers use it.</summary>
		protected class TypeEntry
		{
			public string name;
			public string type;
			public int count;
		}

		protected readonly CodeGenContext _context;
		protected readonly ComplexElementInitialization_Base _complexElementInit;

		/// <summary>Pointer node to its <see cref="PointerNodeEntry"/>.</summary>
		protected readonly Hashtable _pointerNodes = new Hashtable();
		/// <summary>Pointed type name to its <see cref="TypeEntry"/>; IEC type names are case-insensitive.</summary>
		protected readonly Hashtable _typeEntries = new Hashtable(StringComparer.OrdinalIgnoreCase);

		private readonly List<TypeEntry> _typeEntriesInOrder = new List<TypeEntry>();
		private readonly Dictionary<IVisualizationNode, string> _visuInstances = new Dictionary<IVisualizationNode, string>();
		private readonly Dictionary<IDynamicArrayNode, string> _dynamicArrays = new Dictionary<IDynamicArrayNode, string>();
		private readonly Dictionary<Guid, string[]> _complexInitInstances = new Dictionary<Guid, string[]>();
		private readonly List<VarInfo> _declarations = new List<VarInfo>();
		private readonly List<NestedElementChildInfo> _nestedElements = new List<NestedElementChildInfo>();
		private readonly Dictionary<NestedElementChildInfo, IVisualElem[]> _nestedChildren = new Dictionary<NestedElementChildInfo, IVisualElem[]>();
		private readonly UniqueVarNameHelper _names = new UniqueVarNameHelper();
		private readonly MultipleUsageInstances_Base _multipleUsages;

		protected DynamicInstancesList_Base(CodeGenContext context, ComplexElementInitialization_Base complexElementInit)
		{
			Debug.Assert(context != null, "context != null");
			Debug.Assert(complexElementInit != null, "complexElementInit != null");
			_context = context;
			_complexElementInit = complexElementInit;
			_multipleUsages = context.ObjectFactory.CreateMultipleUsageInstances(this);

			// The complex element init has been filled before the list is made: each init FB of an element
			// gets its instance here.
			foreach (FlatVisualElementEntry entry in context.AllElementsFlat)
			{
				IEnumerable<string> fbNames = complexElementInit.GetInitFbNames(entry.Element);
				if (fbNames == null)
					continue;
				List<string> instances = new List<string>();
				foreach (string stFb in fbNames)
				{
					string stInstance = GetUniqueName("_visu_complexinit_" + stFb);
					_declarations.Add(VarInfo.Create(stInstance, stFb));
					instances.Add(stInstance);
				}
				if (instances.Count > 0)
					_complexInitInstances[entry.Element.Identification] = instances.ToArray();
			}
		}

		/// <summary>The structure instances used by several elements.</summary>
		internal MultipleUsageInstances_Base MultipleUsages
		{
			get { return _multipleUsages; }
		}

		/// <summary>The nested elements (groups), in the order they were added.</summary>
		internal IEnumerable<NestedElementChildInfo> NestedElements
		{
			get { return _nestedElements; }
		}

		public string GetUniqueName(string stBaseName)
		{
			return _names.GetUniqueVarName(ToIdentifier(stBaseName));
		}

		/// <summary>An animation pointer to a structure of the given type gets the next entry of that type's instances.</summary>
		internal void AddPointerInstance(IPointerTypeNode node, string stType)
		{
			Debug.Assert(node != null, "node != null");
			Debug.Assert(!string.IsNullOrEmpty(stType), "!string.IsNullOrEmpty(stType)");
			if (_pointerNodes.ContainsKey(node))
				return;

			TypeEntry te = (TypeEntry)_typeEntries[stType];
			if (te == null)
			{
				te = new TypeEntry { name = GetUniqueName("_visu_dyn_" + stType), type = stType };
				_typeEntries[stType] = te;
				_typeEntriesInOrder.Add(te);
			}
			_pointerNodes[node] = new PointerNodeEntry { type = stType, index = te.count };
			te.count++;
		}

		/// <summary>A frame's reference gets an instance of the referenced visualization's FB.</summary>
		internal void AddVisualizationInstance(IVisualizationNode node)
		{
			Debug.Assert(node != null, "node != null");
			if (_visuInstances.ContainsKey(node) || string.IsNullOrEmpty(node.ReferencedVisualization))
				return;

			string stInstance = GetUniqueName("_visu_frame_" + node.ReferencedVisualization);
			_declarations.Add(VarInfo.Create(stInstance, Common.GetVisuTypename(node.ReferencedVisualization)));
			_visuInstances[node] = stInstance;
		}

		/// <summary>A dynamic array gets an array of its items' type, as long as the node has items (at least one).</summary>
		internal void AddDynamicArrayInstance(IDynamicArrayNode node, string stItemType)
		{
			Debug.Assert(node != null, "node != null");
			if (_dynamicArrays.ContainsKey(node) || string.IsNullOrEmpty(stItemType))
				return;

			string stInstance = GetUniqueName("_visu_dynarr_" + node.Name);
			int nUpper = Math.Max(node.ChildCount, 1) - 1;
			_declarations.Add(VarInfo.Create(stInstance, string.Format("ARRAY[0..{0}] OF {1}", nUpper, stItemType)));
			_dynamicArrays[node] = stInstance;
		}

		/// <summary>The array that the dynamic array points to, or null where the node has none.</summary>
		public string GetInstance(IDynamicArrayNode node)
		{
			string stInstance;
			return node != null && _dynamicArrays.TryGetValue(node, out stInstance) ? stInstance : null;
		}

		/// <summary>The instance of the frame's referenced visualization, or null where the node has none.</summary>
		public string GetInstance(IVisualizationNode node)
		{
			string stInstance;
			return node != null && _visuInstances.TryGetValue(node, out stInstance) ? stInstance : null;
		}

		/// <summary>The instances of the element's complex init FBs, or null where it has none.</summary>
		internal string[] GetComplexInitInstances(IVisualElem elem)
		{
			string[] instances;
			return elem != null && _complexInitInstances.TryGetValue(elem.Identification, out instances) ? instances : null;
		}

		internal bool HasComplexInitInstances()
		{
			return _complexInitInstances.Count > 0;
		}

		/// <summary>A group with its children; the children's instance names are added by <see cref="AssignChildInstanceNames"/>.</summary>
		internal void AddNestedElement(IVisualElem5 parent, IVisualElem[] children)
		{
			Debug.Assert(parent != null, "parent != null");
			// A group is kept once, however often its children are visited.
			if (_nestedElements.Any(n => n.NestedElement.Identification == parent.Identification))
				return;

			NestedElementChildInfo info = new NestedElementChildInfo(parent);
			_nestedElements.Add(info);
			_nestedChildren[info] = children ?? new IVisualElem[0];
		}

		/// <summary>Gives each group that has none yet the array instance names of its children, in their order.</summary>
		internal void AssignChildInstanceNames(ElementInstanceNameHelper instanceNameHelp)
		{
			Debug.Assert(instanceNameHelp != null, "instanceNameHelp != null");
			foreach (NestedElementChildInfo info in _nestedElements)
			{
				if (info.ChildInstanceNames.Count > 0)
					continue;
				foreach (IVisualElem child in _nestedChildren[info])
					info.ChildInstanceNames.Add(instanceNameHelp.GetArrayInstanceName(child.InstanceName));
			}
		}

		/// <summary>
		/// The declarations of all instances: one variable per pointed type (an array where several pointers
		/// use the type), then the frames', dynamic arrays' and complex init FBs' instances.
		/// </summary>
		internal IEnumerable<VarInfo> GetDeclarations()
		{
			List<VarInfo> result = new List<VarInfo>();
			foreach (TypeEntry te in _typeEntriesInOrder)
			{
				if (te.count > 1)
					result.Add(VarInfo.Create(te.name, string.Format("ARRAY[0..{0}] OF {1}", te.count - 1, te.type)));
				else
					result.Add(VarInfo.Create(te.name, te.type));
			}
			result.AddRange(_declarations);
			return result;
		}

		/// <summary>The name with each character that an IEC identifier cannot hold replaced by an underscore.</summary>
		private static string ToIdentifier(string stName)
		{
			StringBuilder sb = new StringBuilder(stName.Length);
			foreach (char c in stName)
				sb.Append(char.IsLetterOrDigit(c) && c < 128 ? c : '_');
			return sb.ToString();
		}
	}
}
