/*
 * Turns a visualization's visual elements into runtime IEC element instances and keeps the group
 * structure between them. HierarchicalVisualElementHelper creates one instance per element,
 * recursing into groups, and falls back to DummyVisualElementIec when the element factory returns
 * null for a type name. SetNestedElements then passes each group's child instances and IDs to the
 * parent instance. RetrieveFlatVisualElementArray flattens the tree into shallow copies. Both of
 * these need the tree from CreateHierarchicalVisualElementArray. InitializeAssignmentsCollector
 * wraps an init-only type node collector and caches its result. VisualElement loads its input
 * configuration and description tree on first use.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.ConvertedIECCode;
using _3S.ElreVia.ObjectManagerUtilities;
using _3S.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualPaintCommands;
using _3S.ElreVia.OnlineExpressionInterpreter;
using _3S.ElreVia.LanguageModel.OnlineValues;
using _3S.ElreVia.ExpressionEvaluation;
using _3S.ElreVia.TextList;
using _3S.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisuGenerated.Visualisation;
using VisualElem = _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisuGenerated.VisualElement
{
	/// <summary>
	/// DummyVisualElementIec will be used, if no element was found for the type name
	/// </summary>
	sealed class DummyVisualElementIec : IVisualElementIECGenericAccess
	{
		/// <summary>
		/// Built once in the constructor and used only as the area passed to the not-available
		/// drawing in Paint.
		/// </summary>
		IVisuStructSimpleRectangle _surroundingRect;
		private IVisuStructClientData _pClientData;

		/// <summary>
		/// Converts the rectangle into an upper-left and a lower-right point, casting each
		/// coordinate to short. For example X=10, Y=20, Width=30, Height=5 gives the points (10,20)
		/// and (40,25).
		/// </summary>
		internal DummyVisualElementIec (Rectangle surroundingRect, IVisuGeneratedAssemblyObjectFactory objectFactory, IGlobalContext globalContext)
		{
			short left = (short)surroundingRect.X;
			short top = (short)surroundingRect.Y;
			IVisuStructPoint upperLeft  = objectFactory.CreateIVisuStructPoint (left, top, globalContext);
		
			left = (short)(surroundingRect.X + surroundingRect.Width);
			top = (short)(surroundingRect.Y + surroundingRect.Height);
			IVisuStructPoint lowerRight = objectFactory.CreateIVisuStructPoint (left, top, globalContext);

			_surroundingRect = objectFactory.CreateIVisuStructSimpleRectangle (upperLeft, lowerRight, globalContext);
		}
		#region IElement2 Members
	
		public IVisuStructClientData GetClientData (IGlobalContext globalContext)
		{
			return _pClientData;
		}

		/// <summary>
		/// Stores the client data that Paint needs, yet reports false to the caller.
		/// </summary>
		public bool SetClientData (IVisuStructClientData pClientData, IGlobalContext globalContext)
		{
			_pClientData = pClientData;
			return false;
		}

		#endregion

		#region IHierarchicalElementGroup2 Members

		public bool ContainsPoint(IVisuStructPoint pt, IGlobalContext globalContext)
		{
			return false;
		}

		#endregion

		#region IElement4 Members

		/// <summary>
		/// Draws the element-not-available marker only when the context is an
		/// IVisuGlobalContextProxy and client data was set beforehand through SetClientData; in
		/// every case it returns false.
		/// </summary>
		public bool Paint(long dwFlags, IGlobalContext globalContext)
		{
			if(globalContext is IVisuGlobalContextProxy)
				if (_pClientData != null)
					((IVisuGlobalContextProxy)globalContext).VisuFctDrawElementNotAvailable(_pClientData, _surroundingRect, globalContext);

			return false;
		}

		#endregion

		#region IElement5 Members

		/// <summary>
		/// This member and the remaining interface members report false, null or zero or do
		/// nothing, so the placeholder takes no part in text, update, input or tooltip handling.
		/// </summary>
		public bool GetTextProperties(IVisuStructFont font, LongWrapper dwOptAlignment, LongWrapper dwFlags, IGlobalContext globalContext)
		{
			return false;
		}

		#endregion

		#region IElement6 Members

		public IVisuStructSimpleRectangle GetSurroundingRect(IGlobalContext globalContext)
		{
			return null;
		}

		#endregion

		#region IElement7 Members

		public short ElementInfo(IVisu_StructElementInfo pData, IGlobalContext globalContext)
		{
			return 0;
		}

		#endregion

		#region IVisualElement Members

		public bool Destruct(IGlobalContext globalContext)
		{
			return false;
		}

		public bool Update(IGlobalContext globalContext)
		{
			return false;
		}

		public bool Initialize(IVisualisationIEC parentVisu, IGlobalContext globalContext)
		{
			return false;
		}

		#endregion

		#region IVisualisationElement2 Members

		public char[] GetText(IGlobalContext globalContext)
		{
			return null;
		}

		public bool SetStaticState(IGlobalContext globalContext)
		{
			return false;
		}

		#endregion

		#region IVisualElement2 Members

		public bool GetUpdateRects(short elemIndex, IGlobalContext globalContext)
		{
			return false;
		}

		#endregion

		#region IVisualElement3 Members

		public char[] GetTooltip(IGlobalContext globalContext)
		{
			return null;
		}

		#endregion

		#region IVisualElement4 Members

		public bool HandleInput(IVisuStructEvent pEvent, IGlobalContext globalContext)
		{
			return false;
		}

		#endregion
	
		public void CreateAnimationInstances(System.Collections.Hashtable values, IGlobalContext globalContext)
		{
		}

		#region IVisualElementIECGenericAccess Member

		public void CreateMultipleUsageInstances(System.Collections.Hashtable values, IGlobalContext globalContext)
		{
		}

		#endregion

		#region IVisualElementIEC Member

		public void SetErrorState(long dwErrorCode)
		{
		}

		#endregion

		#region IGenericAccess Member
		/// <summary>
		/// The values are ignored, so sub-element arrays sent by
		/// HierarchicalVisualElementHelper.SetNestedElements have no effect on a placeholder.
		/// </summary>
		public void SetValuesGeneric(System.Collections.Hashtable values)
		{
			
		}

		#endregion

		#region IGenericAccessErrorReport Member

		public void SetErrorText(string stError)
		{
		}

		#endregion
	}

	/// <summary>
	/// Represents a collection of initialization assignments, with check only if update is necessary,
	/// based on a complete visual element instance.
	/// </summary>
	/// <remarks>
	/// The visual element instance is defined in form of a type node tree.
	/// </remarks>
	[TypeGuid("{26E9EA20-C60C-48e2-911D-9D80F5490348}")]
	public class InitializeAssignmentsCollector : IInitializeAssignmentsCollector
	{
		#region IInitializeAssignmentsCollector Member

		/// <summary>
		/// Both arguments are required, and each call creates a new init-only collector for the
		/// given tree.
		/// </summary>
		public void Initialize(IVisualisationFactoryCreateArguments createArguments, VisualElem.ITypeNodeTree typeNodes)
		{
			if (createArguments == null)
				throw new ArgumentNullException("createArguments");
			if (typeNodes == null)
				throw new ArgumentNullException("typeNodes");
			_collector = new TypeNode.TypeNodeCollectorInitOnly(createArguments);
			_treeToCheck = typeNodes;
		}

		public IAssignment[] InitializeAssignments
		{
			get
			{
				// The tree is traversed only on the first read, and later reads return the cached
				// array. The update assignments the collector also produces are discarded.
				if (_assignments == null)
				{
					IUpdateAssignment[] updateAssignments;
					_collector.CollectAssignments(_treeToCheck, 0/* not supported*/, out _assignments, out updateAssignments);
					Debug.Assert(_assignments != null);
				}
				return _assignments;
			}
		}
		#endregion

		#region Fields
		VisuGenerated.VisualElement.TypeNode.TypeNodeCollector _collector;
		VisualElem.ITypeNodeTree _treeToCheck;
		IAssignment[] _assignments;
		#endregion
	}

	/// <summary>
	/// Encapsulates the visual element as resolved of <see cref="IVisualElem"/>.
	/// </summary>
	internal class VisualElement : IVisualisationElement
	{
		internal VisualElement(VisualElem.IVisualElem visualElem)
		{
			_visualElem = visualElem;
		}

		private VisualElement()
		{
		}

		/// <summary>
		/// Creates a shallow copy.
		/// </summary>
		/// <returns>The copy</returns>
		internal VisualElement CreateCopy()
		{
			// Copies only the wrapped element, its IEC instance and the position. The cached input
			// configuration and description tree are not copied, so the copy loads them again on
			// first access. Called on a HierarchicalVisualElement, this returns a plain
			// VisualElement without nested elements.
			return new VisualElement()
			{
				_visualElem = this._visualElem,
				_visualElementIEC = this._visualElementIEC,
				_iTopLevelPositionOrID = this._iTopLevelPositionOrID
			};
		}
		#region IVisualisationElement Member

		public IVisualElementIEC VisualElementIEC
		{
			get
			{
				return _visualElementIEC;
			}
			set
			{
				_visualElementIEC = value;
			}
		}

		public VisualElem.IVisualElem VisualElem
		{
			get
			{
				return _visualElem;
			}
		}

        public int TopLevelPosition
		{
			get
			{
				return _iTopLevelPositionOrID;
			}
			set
			{
				_iTopLevelPositionOrID = value;
			}
		}
		
		public VisualElem.IInputConfiguration InputConfiguration
		{
			get
			{
				// The result is cached after the first read, but a null result is computed again
				// on the next read. Elements implementing IVisualElem4 build the configuration
				// from DescriptionTree, and all others supply their own InputConfiguration.
				if (_inputConfiguration == null)
				{
					VisualElem.IVisualElem4 ver = _visualElem as VisualElem.IVisualElem4;
					if (ver != null)
					{
						_inputConfiguration = ver.GetInputConfiguration(DescriptionTree);
					}
					else
					{
						_inputConfiguration = _visualElem.InputConfiguration;
					}
				}
				return _inputConfiguration;
			}
		}

		internal VisualElem.ITypeNodeTree DescriptionTree
		{
			get
			{
				// Fetched from the wrapped element on first use; as with InputConfiguration, a
				// null result is fetched again next time.
				if (_descriptionTree == null)
				{
					_descriptionTree = _visualElem.DescriptionTree;
				}
				return _descriptionTree;
			}
		}
		#endregion

		/// <summary>
		/// The original visual element from visu object manager.
		/// </summary>
		private VisualElem.IVisualElem _visualElem;

		private IVisualElementIEC _visualElementIEC;
		private VisualElem.IInputConfiguration _inputConfiguration;
		private VisualElem.ITypeNodeTree _descriptionTree;

		/// <summary>
		/// The top level position (for visual element) or the elm id (for elm element).
		/// </summary>
		private int _iTopLevelPositionOrID;
	}

	/// <summary>
	/// Helper class to get / create the hierarchical visu structure.
	/// </summary>
	internal sealed class HierarchicalVisualElementHelper
	{
		#region Construction

		internal HierarchicalVisualElementHelper(
			VisualisationIec visualisationIec,
			VisualisationFactoryCreateArguments createArguments,
			VisualizationData visualizationData
			)
		{
			_visualisationIec = visualisationIec;
			_createArguments = createArguments;
			_visualizationData = visualizationData;
		}
		#endregion

		#region Public Members
		/// <summary>
		///Creates an array of HierarchicalVisualElement. 
		/// </summary>
		/// <param name="visualElemList"></param>
		/// <returns></returns>
		/// <remarks>The method will always return the complete live element structure.</remarks>
		internal HierarchicalVisualElement[] CreateHierarchicalVisualElementArray (VisualElem.IVisualElemList visualElemList)
		{
			int length = visualElemList.Count;
			HierarchicalVisualElement[] e = new HierarchicalVisualElement[length];

			VisualElem.IVisualElem ve = null;
			// Elements implementing IVisualElem6 take their own Id; every other element takes the
			// previous value plus one. For example, elements A (Id 5), B (no IVisualElem6) and C
			// (Id 2) get 5, 6 and 2, and a first element without IVisualElem6 gets 0.
			int iVicAvailableId = 0;
			for (int i = 0; i < length; i++)
			{
				ve = visualElemList.GetVisualElem(i);
				if (ve is VisualElem.IVisualElem6)
				{
					iVicAvailableId = ((VisualElem.IVisualElem6) ve).Id;
				}
                // Builds the whole subtree of each top-level element, groups included, before
                // moving to the next.
                e[i] = CreateHierarchicalVisualElementInstance(ve, iVicAvailableId);
                iVicAvailableId++;
			}
			return e;
		}

		/// <summary>
		/// Sets complete element structure.
		/// </summary>
		/// <param name="hierarchicalVisualElement"></param>
		private void SetNestedElements(HierarchicalVisualElement hierarchicalVisualElement)
		{
			if (hierarchicalVisualElement.NestedElements != null && hierarchicalVisualElement.NestedElements.Length != 0)
			{
				int length = hierarchicalVisualElement.NestedElements.Length;
				// Parallel arrays by child index: the IEC instances and their IDs, passed together
				// to the parent.
				IVisualElementIEC[] ttsSubelems = new IVisualElementIEC[length];
				// Stays 0 for nested elements that do not implement IVisualElem6.
				short[] wIds = new short[length];
				VisualElem.IVisualElem6 ve = null;
				for (int i = 0; i < length; i++)
				{
					ttsSubelems[i] = hierarchicalVisualElement.NestedElements[i].VisualElementIEC;
					if (hierarchicalVisualElement.NestedElements[i].VisualElem is VisualElem.IVisualElem6)
					{
						ve = (VisualElem.IVisualElem6) hierarchicalVisualElement.NestedElements[i].VisualElem;
						// In the default unchecked context the cast keeps the low 16 bits, so an
						// Id of 40000 is stored as -25536, the same bit pattern as the WORD 40000.
						wIds[i] = (short) ve.Id; // ID is a WORD = unsigned short (16 bit)
					}
					// Each child's own subtree is wired as well, even when this parent cannot take
					// sub-elements itself.
					SetNestedElements(hierarchicalVisualElement.NestedElements[i]);
				}
				// Only parent instances with generic access receive the arrays, and each gets
				// exactly three entries keyed by the spec parameter values cast to long, with the
				// count passed as short.
				if (hierarchicalVisualElement.VisualElementIEC is IVisualElementIECGenericAccess)
				{
					IVisualElementIECGenericAccess mainVisualElem = (IVisualElementIECGenericAccess) hierarchicalVisualElement.VisualElementIEC;
					System.Collections.Hashtable dict = new System.Collections.Hashtable();
					dict.Add ((long) IVisualElementIECGenericAccessSpecParams.IN_ppSubElements, ttsSubelems);
					dict.Add ((long) IVisualElementIECGenericAccessSpecParams.IN_pnSubElementIDs, wIds);
					dict.Add ((long) IVisualElementIECGenericAccessSpecParams.IN_nSubElementCount, (short) length);
					mainVisualElem.SetValuesGeneric(dict);
				}
			}
		}

		/// <summary>
		/// Sets complete element structures for all hierarchical_visElement.
		/// </summary>
		/// <param name="hierarchicalVisualElements"></param>
		internal void SetNestedElements (HierarchicalVisualElement[] hierarchicalVisualElements)
		{
			// Run after CreateHierarchicalVisualElementArray so NestedElements is filled; null or
			// empty input does nothing.
			if (hierarchicalVisualElements != null && hierarchicalVisualElements.Length != 0)
			{
				for (int i = 0; i < hierarchicalVisualElements.Length; i++)
				{
					SetNestedElements(hierarchicalVisualElements[i]);
				}
			}
		}

		/// <summary>
		/// Flat array of visu-elements.
		/// </summary>
		/// <param name="hierarchicalVisualElements"></param>
		/// <returns></returns>
		/// <remarks>
		/// The method will always return the complete visu element structure.
		/// Also see InputConfiguration.GetVisualElements (includeDeactivatedElements..)
		/// </remarks>
		internal VisualElement[] RetrieveFlatVisualElementArray(HierarchicalVisualElement[] hierarchicalVisualElements)
		{
			VisualElement[] visuElements = null;
			System.Collections.Generic.List<VisualElement> visElemList = new System.Collections.Generic.List<VisualElement>();
			if (hierarchicalVisualElements != null && hierarchicalVisualElements.Length != 0)
			{
				for (int i = 0; i < hierarchicalVisualElements.Length; i++)
				{
					// Children are added before their parent, so a group G with children a and b
					// yields a, b, G in the flat list.
					CollectVisualElementInstances(visElemList, hierarchicalVisualElements[i]);
				}

				visuElements = visElemList.ToArray();
			}
			// Null or empty input gives a zero-length array rather than null.
			if (visuElements == null)
				visuElements = new VisualElement[0];
			return visuElements;
		}

		#endregion
		#region Non-Public Members

		/// <summary>
		/// Collects shallow copies of hierarchicalVisualElement and all its nested elements.
		/// </summary>
		/// <param name="visualElements"></param>
		/// <param name="hierarchicalVisualElement"></param>
		private void CollectVisualElementInstances(System.Collections.Generic.List<VisualElement> visualElements, HierarchicalVisualElement hierarchicalVisualElement)
		{
			if (hierarchicalVisualElement.NestedElements != null && hierarchicalVisualElement.NestedElements.Length != 0)
			{
				for (int i = 0; i < hierarchicalVisualElement.NestedElements.Length; i++)
				{
					CollectVisualElementInstances(visualElements, hierarchicalVisualElement.NestedElements[i]);
				}
			}
			VisualElement ve = hierarchicalVisualElement.CreateCopy();
			visualElements.Add(ve);
		}
		/// <summary>
		/// Create iec visual element instance and wrap as HierarchicalVisualElement.
		/// </summary>
		/// <param name="visualElem"></param>
		/// <param name="iTopLevelPositionOrID"></param>
		/// <returns></returns>
		/// <remarks>The method will be invoked recursively, if element is a group</remarks>
		private HierarchicalVisualElement CreateHierarchicalVisualElementInstance(VisualElem.IVisualElem visualElem, int iTopLevelPositionOrID)
		{
			HierarchicalVisualElement hierarchicalVisualElement = new HierarchicalVisualElement(visualElem);
			IVisualElementIEC visualElementIEC = null;

			// The runtime instance is chosen by the element's type name.
			visualElementIEC = _createArguments.ElementObjectFactory.CreateElement(visualElem.TypeName, _createArguments.GlobalContext);

			// fallback
			if (visualElementIEC == null)
			{
				VisualElemRepository.IVisualElementIdentification visEleId = APEnvironment.VisualElementRepository.FindInstalledElement(visualElem.TypeName);
				VisualElemRepository.IVisualElementIdentification5 visElemId5 = visEleId as VisualElemRepository.IVisualElementIdentification5;

				// The warning is raised only for installed elements that carry the omit-conversion
				// attribute; for any other unknown type the placeholder is used without a message.
				if(visElemId5 != null && visElemId5.HasAttribute("ieccodeconversion_omit_conversion"))
				{
					// The source position points at the element number, cast to short, and is
					// marked as a compile position without configured input.
					IVisualSourcePosition2 pos = APEnvironment.CreateVisualSourcePosition();
                    pos.SetElementNumber((short) iTopLevelPositionOrID);
					pos.SetCompilePosition(true);
					pos.SetConfiguredInput(false);

					long lSourcePosition = pos.Position;

					_createArguments.VisuMessageManager.AddWarning(string.Format (VisuGenerated.StringsVisuGenerated.ElementNotSupported_Warning, visualElem.ElementName), lSourcePosition);
				}

				// A placeholder is created in every fallback case, so the IEC instance assigned
				// below is never null.
				Rectangle rect = Rectangle.Empty;
				visualElem.GetRect(ref rect, true, true);
				visualElementIEC = new DummyVisualElementIec(rect, _createArguments.VisuAssemblyObjectFactory, _createArguments.GlobalContext);
			}

			hierarchicalVisualElement.VisualElementIEC = visualElementIEC;
			hierarchicalVisualElement.TopLevelPosition = iTopLevelPositionOrID;

			// Registers each instance, placeholders included, with the owning visualisation in the
			// visualization data.
			_visualizationData.AddMapping(visualElementIEC, _visualisationIec);

			// Only elements implementing IVisualElem6 are treated as possible groups; their
			// children are read through IVisualElem5.
			if (visualElem is VisualElem.IVisualElem6)
			{
				VisualElem.IVisualElem5 visuGroupIF = (VisualElem.IVisualElem5) visualElem;

				if (visuGroupIF.NestedElements != null && visuGroupIF.NestedElements.Length != 0)
				{
					int length = visuGroupIF.NestedElements.Length;
					HierarchicalVisualElement[] subElements = new HierarchicalVisualElement[length];

                    // Unlike the top level, the ID is not incremented here: a child without
                    // IVisualElem6 reuses the last ID. With parent position 4 and children x (no
                    // IVisualElem6), y (Id 9) and z (no IVisualElem6), the children get 4, 9 and
                    // 9.
                    int iVicAvailableId = iTopLevelPositionOrID;
					for (int i = 0; i < length; i++)
					{
						if (visuGroupIF.NestedElements[i] is VisualElem.IVisualElem6)
						{
                            iVicAvailableId = ((VisualElem.IVisualElem6)visuGroupIF.NestedElements[i]).Id;
						}
                        subElements[i] = CreateHierarchicalVisualElementInstance(visuGroupIF.NestedElements[i], iVicAvailableId);
					}
					hierarchicalVisualElement.NestedElements = subElements;
				}
			}

			return hierarchicalVisualElement;
		}

		private VisualisationIec _visualisationIec;
		private VisualisationFactoryCreateArguments _createArguments;
		private VisualizationData _visualizationData;
		#endregion
	}

	sealed class HierarchicalVisualElement : VisualElement
	{
		internal HierarchicalVisualElement(VisualElem.IVisualElem visualElem) : base(visualElem)
		{
		}

		/// <summary>
		/// Sub element count  -> number of visual elements in current subelement
		/// </summary>
		internal short SubElementCount
		{
			get
			{
				return _iSubElementCount;
			}
			set
			{
				_iSubElementCount = value;
			}
		}

		/// <summary>
		/// All sub elements. This list presents the element structure.
		/// </summary>
		internal HierarchicalVisualElement[] NestedElements
		{
			get
			{
				return _nestedElements;
			}
			set
			{
				_nestedElements = value;
			}
		}

		/// <summary>
		/// Stays null for elements that are not groups and for groups without children.
		/// </summary>
		HierarchicalVisualElement[] _nestedElements;
		/// <summary>
		/// Defaults to 1 until a caller sets it.
		/// </summary>
		short _iSubElementCount = 1;
	}
}
