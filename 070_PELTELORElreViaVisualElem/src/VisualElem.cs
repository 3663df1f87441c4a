using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
// using _3S.ElreVia.Core.StatusBarItems; (host namespace that nothing here uses; the stand-in has no type in it)
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.Controls;
using _3S.ElreVia.VisuGenerated;
using _3S.ElreVia.PropertyView;
using _3S.ElreVia.Utilities;
// using _3S.ElreVia.Core.Navigation; (host namespace that nothing here uses; the stand-in has no type in it)
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.ComponentModel;
using System.Diagnostics;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	using _3S.ElreVia.Core.Objects;
	using _3S.ElreVia.Core.Storage;
	using _3S.ElreVia.Core.TargetSettings;
	using PELTELOR.ElreVia.VisualElemRepository;
	using _3S.ElreVia.ObjectManagerUtilities;
	// using _3S.ElreVia.VisualObject.Operators; (host namespace that nothing here uses; the stand-in has no type in it)
    using VisualElem;

    /// <summary>
    /// Implementiert <see cref="IVisualElem2"/> als VisualElemDispatcher
    /// </summary>
	public partial class GenericVisualElem : GenericObject2, IVisualElem24
	{
		#region internal types
		/// <summary>
		/// Basistyp für alle rechteckigen visualisierbaren Elemente
		/// </summary>
		internal partial class VisualRectElem : RotatableVisualElem
		{
			#region internal types
			/// <summary>
			/// Help struct for projection transformation
			/// </summary>
			private partial struct VisuPoint
			{
				#region operators
				/// <summary>
				/// Inequality is defined through the == operator of this struct, so both always
				/// agree; changing one without the other breaks that.
				/// </summary>
				public static bool operator !=(VisuPoint left, VisuPoint right)
				{
					return !(left == right);
				}
				#endregion

				#region overrides
				/// <summary>
				/// <see cref="System.ValueType.Equals"/>
				/// </summary>
				public override bool Equals(object obj)
				{
					// Only a boxed VisuPoint can be equal; any other type, including null, yields
					// false instead of throwing on the cast.
					return (obj is VisuPoint && this == (VisuPoint)obj);
				}
				/// <summary>
				/// <see cref="System.Object.GetHashCode"/>
				/// </summary>
				public override int GetHashCode()
				{
					// Points with swapped coordinates, e.g. (3,5) and (5,3), get the same hash;
					// that is allowed because Equals still tells them apart.
					return X.GetHashCode() ^ Y.GetHashCode();
				}
				#endregion
			}
			/// <summary>
			/// Help struct for projection transformation
			/// </summary>
			private struct VisuPaintRect
			{
				#region fields
				/// <summary>
				/// Upper left corner
				/// </summary>
				public VisuPoint ptTopLeft;
				/// <summary>
				/// Upper right corner
				/// </summary>
				public VisuPoint ptTopRight;
				/// <summary>
				/// Bottom right corner
				/// </summary>
				public VisuPoint ptBottomRight;
				/// <summary>
				/// Bottom left corner
				/// </summary>
				public VisuPoint ptBottomLeft;
				#endregion

				/// <summary>
				/// Create rectangle from corners
				/// </summary>
				/// <param name="ptTopLeft">Upper left corner</param>
				/// <param name="ptBottomRight">Bottom right corner</param>
				public VisuPaintRect(VisuPoint ptTopLeft, VisuPoint ptBottomRight)
				{
					this.ptTopLeft = ptTopLeft;
					// The other two corners are derived from the given ones: top right takes X
					// from the bottom right and Y from the top left, e.g. (10,20) and (50,80) give
					// (50,20) and (10,80).
					this.ptTopRight = new VisuPoint(
						ptBottomRight.X,
						ptTopLeft.Y
					);
					this.ptBottomRight = ptBottomRight;
					this.ptBottomLeft = new VisuPoint(
						ptTopLeft.X,
						ptBottomRight.Y
					);
				}

				#region operators
				/// <summary>
				/// Conversion from rectangle to VisuPaintRect : transformation methods are called
				/// </summary>
				public static explicit operator VisuPaintRect(Rectangle r)
				{
					// The bottom right corner is Location plus Size, so a rectangle at (10,20)
					// sized 40x60 ends at (50,80); each corner goes through the VisuPoint
					// conversion separately.
					return new VisuPaintRect(
						(VisuPoint)r.Location,
						(VisuPoint)(r.Location + r.Size)
					);
				}

				/// <summary>
				/// Conversion from PaintRectangle to VisuPaintRect : transformation methods are called
				/// </summary>
				public static explicit operator VisuPaintRect(PaintRectangle r)
				{
					// Only two opposite corners are converted; the other two are rebuilt from them
					// by the constructor, so the stored ptTopRight and ptBottomLeft of the source
					// are not used.
					return new VisuPaintRect(
						(VisuPoint)r.ptTopLeft,
						(VisuPoint)r.ptBottomRight
					);
				}
				#endregion
			}

			/// <summary>
			/// Help struct for projection transformations
			/// </summary>
			private struct PaintRectangle
			{
				#region public fields - cleanup to member properties, but how to avoid unwanted changes to data (helper type should be correct and simple)
				/// <summary>
				/// Upper left corner
				/// </summary>
				public Point ptTopLeft;
				/// <summary>
				/// Upper right corner
				/// </summary>
				public Point ptTopRight;
				/// <summary>
				/// Bottom right corner
				/// </summary>
				public Point ptBottomRight;
				/// <summary>
				/// Bottom left corner
				/// </summary>
				public Point ptBottomLeft;
				#endregion

				/// <summary>
				/// Create PaintRectangle from two opposite rectangle corners
				/// </summary>
				/// <param name="ptTopLeft">Upper left corner</param>
				/// <param name="ptBottomRight">Bottom right corner</param>
				public PaintRectangle(Point ptTopLeft, Point ptBottomRight)
				{
					this.ptTopLeft = ptTopLeft;
					this.ptTopRight = new Point(
						ptBottomRight.X,
						ptTopLeft.Y
					);
					this.ptBottomRight = ptBottomRight;
					this.ptBottomLeft = new Point(
						ptTopLeft.X,
						ptBottomRight.Y
					);
				}

				#region operators
				/// <summary>
				/// Conversion from rectangle to PaintRectangle
				/// </summary>
				public static explicit operator PaintRectangle(Rectangle r)
				{
					// Same corner rule as VisuPaintRect but without any conversion: a rectangle at
					// (0,0) sized 100x50 gives corners (0,0), (100,0), (100,50) and (0,50).
					return new PaintRectangle(r.Location, r.Location + r.Size);
				}
				#endregion
			}

			/// <summary>
			/// Positioninfo for rectangles
			/// </summary>
			private class PositionInfoRect : PositionInfoRotatable
			{
				#region properties
				/// <summary>
				/// separate rectangle
				/// </summary>
				internal System.Drawing.Rectangle Rectangle { get; set; }
				#endregion
			} // end of PositionInfoRect

			/// <summary>
			/// Shape of rectangle element
			/// </summary>
			public enum VisualRectShape { RECTANGLE, ROUNDRECT, CIRCLE, LINE };
			#endregion

		} // end of VisualRectElem

		/// <summary>
		/// Basistyp für alle Elemente der Tabfolge
		/// </summary>
		internal sealed class VisualTableElem : VisualRectElem, IVisualElemSpecialPainting // CR_SleistenIntern nur table sollte das können!
		{
			/// <summary>
			/// Created once in the constructor with the owner and this element; all mouse,
			/// keyboard, cursor and extra painting work of the table goes through it.
			/// </summary>
			private _3S.ElreVia.VisualElem.VisualEditActions.IVisualElemEditHandler _tableEditHandlerDispatcher;
			private string _stPathRowHeaderWidth;
			private string _stPathShowRowHeader ;
			private string _stPathRowHeight;

			#region constructor
			public VisualTableElem(GenericVisualElem owner, IVisualElemMemberList memberList, bool bInit, string stPathRowHeaderWidth, string stPathShowRowHeader, string stPathRowHeight)
				: base(owner, memberList, bInit)
			{
				// The dispatcher is built after the base constructor has run, so base construction
				// cannot reach table handling through it.
				_tableEditHandlerDispatcher = new Table.VisualEditActions.TableEditHandlerDispatcher(
					owner /* GenericVisualElem */,
					this  /* visual element */
				);
				_stPathRowHeaderWidth = stPathRowHeaderWidth;
				_stPathShowRowHeader = stPathShowRowHeader;
				_stPathRowHeight = stPathRowHeight;
			}
			#endregion

			#region overrides
			public override System.Windows.Forms.Cursor GetCursor(
				int x,
				int y,
				ref CursorState csState
			)
			{
				// The table handler is asked first only while the element is selected; whenever it
				// yields no cursor, the base cursor is used.
				Cursor c = null;
				if (this.Selected)
				{
					c = _tableEditHandlerDispatcher.GetCursor(
						x,
						y,
						ref csState
					);
				}

				if (null == c)
				{
					c = base.GetCursor(x, y, ref csState);
				}

				return c;
			}

			public override bool IsClickedToModify(int x, int y)
			{
				// The base hit test takes precedence; the table handler is asked only when the
				// base reports no modify click.
				bool b = base.IsClickedToModify(x, y);
				if (!b)
				{
					b = _tableEditHandlerDispatcher.IsClickedToModify(
						x,
						y
					);
				}
				return b;
			}

			internal override Guid OwningObjectGuid
			{
				// Only a setter is overridden; the value is handed to every sub element of the
				// owner that implements IVisualElem, other sub elements are skipped.
				set
				{
					foreach (var element in this._owner._subElements.Values)
					{
						if (element is IVisualElem)
						{
							((IVisualElem)element).OwningObjectGuid = value;
						}
					}
				}
			}

			public override _3S.ElreVia.Core.Objects.IUndoableAction[] HandleMouse(
				System.Windows.Forms.Control control,
				MessageType mtType,
				int x,
				int y,
				ref bool bProcessed
			)
			{
				_3S.ElreVia.Core.Objects.IUndoableAction[] ut = null;
				// bProcessed starts false so any message other than MouseDown, MouseMove or
				// MouseUp is reported as unprocessed with a null result.
				bProcessed = false;

				switch (mtType)
				{
					case MessageType.MouseDown:
						ut = _tableEditHandlerDispatcher.HandleMouseDown(
							x,
							y,
							ref bProcessed
						);
						break;
					case MessageType.MouseMove:
						ut = _tableEditHandlerDispatcher.HandleMouseMove(
							x,
							y,
							ref bProcessed
						);
						break;
					case MessageType.MouseUp:
						ut = _tableEditHandlerDispatcher.HandleMouseUp(
							x,
							y,
							ref bProcessed
						);
						break;
				}

				return ut;
			}

			internal override void HandleKeyboardEvent(bool bDown, Keys key, Keys modifiers, int iMouseX, int iMouseY)
			{
				// Key down and key up go to separate handler methods; both receive the mouse
				// position as passed in.
				if (bDown)
				{
					_tableEditHandlerDispatcher.HandleKeyDown(
						key,
						modifiers,
						iMouseX,
						iMouseY
					);
				}
				else
				{
					_tableEditHandlerDispatcher.HandleKeyUp(
						key,
						modifiers,
						iMouseX,
						iMouseY
					);
				}
			}

			/// <summary>
			/// Paints to form's graphics (e.g. selection rectangle). Graphics object have to released.
			/// </summary>
			public override void DoAdditionalPainting(
				System.Drawing.Graphics graphics
			)
			{
				// Extra painting is left entirely to the table handler.
				_tableEditHandlerDispatcher.DoAdditionalPainting(
					graphics
				);
			}

			/// <summary>
			/// A table's position keeps its row header's width too: the editor's undo step of an edit (the header's
			/// edge dragged, as a resize) is made from the position before and after.
			/// </summary>
			internal override PositionInfoRotatable CreatePositionInfo()
			{
				PositionInfoRotatable position = base.CreatePositionInfo();
				return new PositionInfoTable { Bounds = position.Bounds, Angle = position.Angle, RowHeaderWidth = GetInt(_stPathRowHeaderWidth) };
			}

			internal override void SetPositionInfo(PositionInfoRotatable position)
			{
				base.SetPositionInfo(position);
				if (position is PositionInfoTable table)
					SetInt(_stPathRowHeaderWidth, table.RowHeaderWidth);
			}

			private class PositionInfoTable : PositionInfoRotatable
			{
				internal int RowHeaderWidth { get; set; }
			}
			#endregion

			#region properties
			internal string PathRowHeaderWidth
			{
				get { return _stPathRowHeaderWidth; }
			}
			internal string PathShowRowHeader
			{
				get { return _stPathShowRowHeader; }
			}
			internal string PathRowHeight
			{
				get { return _stPathRowHeight; }
			}

			protected override bool RepaintDuringRectangleEdit
			{
				// A table is not repainted while its rectangle is being edited.
				get { return false; }
			}
			#endregion

			#region IVisualElemSpecialPainting -- to show resizing corners in background
			/// <summary>
			/// <see cref="ElreVia.IVisualElemSpecialPainting.PaintMode"/>
			/// </summary>
			public SpecialPaintMode PaintMode
			{
				get
				{
					// Edit mode is reported whenever a drag state other than notresizingelment is
					// set, so the dotted frame shows only while resizing or dragging.
					if (_dsDragState != DragState.notresizingelment)
						return SpecialPaintMode.IsEditMode;

					return SpecialPaintMode.None;
				}
			}

			/// <summary>
			/// <see cref="ElreVia.IVisualElemSpecialPainting.Paint"/>
			/// </summary>
			public void Paint(SpecialPaintMode paintInfo, System.Drawing.Graphics g)
			{
				// Paint draws nothing unless the mode is IsEditMode; a null graphics throws even
				// then.
				if (g == null)
					throw new ArgumentNullException("g");

				if (paintInfo != SpecialPaintMode.IsEditMode)
					return;

				// The pen is disposed by the using block; the graphics object belongs to the
				// caller.
				using (System.Drawing.Pen p = new System.Drawing.Pen(System.Drawing.Color.Black))
				{
					p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;

					g.DrawRectangle(p, this.GetRect());
				}
			}
			#endregion
		}
		#endregion
	} // end of GenericVisualElem

	#region ElementEditState
	partial class GenericVisualElem
	{
		/// <summary>
		/// Snapshot of an element's selection, modify point, property view tables and complex input
		/// tables, taken recursively for all sub elements, so it can be put onto a newly created
		/// element.
		/// </summary>
		private class ElementEditState : IVisualElemEditState
		{
			bool _bSelected;
			bool _bFirstSelected;
			Dictionary<string, Hashtable> _dictComplexInputName2HashtablePropertyToNode = new Dictionary<string,Hashtable>();
			Dictionary<string, Hashtable> _dictComplexInputName2HashtableObjectToProperty = new Dictionary<string, Hashtable>();

			Hashtable _htPropertyViewItem2TypeNodeId, _htObject2PropertyViewNode;
			bool _bDelayedAfterSerialize;

			int _nModifyPoint; 

			Dictionary<string, ElementEditState> _dictSubElementEditState = new Dictionary<string,ElementEditState>();


			public ElementEditState(GenericVisualElem baseElem)
			{
				_bSelected = baseElem.Selected;
				_bFirstSelected = baseElem.FirstSelected;

				// The modify point is kept so editing continues at the same point on the new
				// element.
				_nModifyPoint = baseElem._veVisualElem.TheModifyPoint;

				// The hashtables are stored by reference, not copied, so old and new element share
				// them afterwards.
				_htPropertyViewItem2TypeNodeId = baseElem.m_htPropertyViewItem2TypeNodeId;
				_htObject2PropertyViewNode = baseElem.m_htObject2PropertyViewNode;
				_bDelayedAfterSerialize = baseElem._bDelayedAfterSerialize;

				// Complex inputs are keyed by name; if two have the same name, the later one wins.
				foreach(ComplexInput ci in baseElem._htConfiguredComplexInputs.Values)
				{
					_dictComplexInputName2HashtablePropertyToNode[ci.Name] = ci.PropertyItem2TypeNodeIdTable;
					_dictComplexInputName2HashtableObjectToProperty[ci.Name] = ci.Object2PropertyNodeTable;
				}

				// Each sub element gets its own snapshot under the same key; a key that occurs
				// twice would make Add throw.
				foreach (DictionaryEntry de in baseElem._subElements)
					_dictSubElementEditState.Add((string)de.Key, new ElementEditState((GenericVisualElem)de.Value));
			}

			/// <summary>
			/// Weist dem übergebenen Element Informationen zum Editierungszustand zum
			/// </summary>
			public void AssignToElem(GenericVisualElem newElem)
			{
				newElem.Selected = _bSelected;
				newElem.FirstSelected = _bFirstSelected;
				newElem._veVisualElem.TheModifyPoint = _nModifyPoint; //CR60356 #1640
				
				newElem.m_htObject2PropertyViewNode = _htObject2PropertyViewNode;
				newElem.m_htPropertyViewItem2TypeNodeId = _htPropertyViewItem2TypeNodeId;
				newElem._bDelayedAfterSerialize = _bDelayedAfterSerialize;

				// Complex inputs must exist on the new element before their tables can be
				// restored; names not present in the snapshot keep their tables.
				newElem.CreateComplexInputsIfNeeded();

				foreach (ComplexInput ci in newElem._htConfiguredComplexInputs.Values)
				{
					Hashtable hashtable;
					if (_dictComplexInputName2HashtablePropertyToNode.TryGetValue(ci.Name, out hashtable))
					{
						ci.PropertyItem2TypeNodeIdTable = hashtable;
					}
					if (_dictComplexInputName2HashtableObjectToProperty.TryGetValue(ci.Name, out hashtable))
					{
						ci.Object2PropertyNodeTable = hashtable;
					}
				}

				// Sub element states are restored only for keys that still exist in the new
				// element; removed sub elements are skipped silently.
				foreach (KeyValuePair<string, ElementEditState> kvp in _dictSubElementEditState)
				{
					if (newElem._subElements.ContainsKey(kvp.Key))
						kvp.Value.AssignToElem((GenericVisualElem)newElem._subElements[kvp.Key]);
				}
			}
		}
	}
	#endregion
	#region IVisualElem2 Members

	/// <summary>
	/// Implementiert das Interface <see>ElreVia.ElreViaEditor.IVisualElemEditiorContext</see>
	/// Wird in der Factory verwendet.
	/// </summary>
	partial class GenericVisualElem
	{
		/// <summary>
		/// Holds project handle, object guid, style, hotkey objects and a per element copy of the
		/// target constraints.
		/// </summary>
		internal class EditorContext : IVisualElemEditiorContext
		{
			IVisualElemTargetConstraint[] _targetConstraints;
			int _nProjectHandle;
			Guid _gdObject;
			_3S.ElreVia.VisualStyles.IVisualizationStyle _style;
			IAvailableHotkeysProvider _availableHotkeys;
			IHotkeysConfiguration _hotkeysConfig;

			internal EditorContext()
			{
				_targetConstraints = null;
				// Before anything is assigned the context has no project (-1), an empty guid and
				// no constraints.
				_nProjectHandle = -1;
				_gdObject = Guid.Empty;
				_style = null;
				_availableHotkeys = null;
				_hotkeysConfig = null;
			}

			/// <summary>
			/// Copy-Konstruktor
			/// </summary>
			internal EditorContext(IVisualElemEditiorContext editorCtx, GenericVisualElem elem)
			{
				System.Diagnostics.Debug.Assert(editorCtx != null, "editorCtx != null");
				System.Diagnostics.Debug.Assert(elem != null, "elem != null");

				_nProjectHandle = editorCtx.ProjectHandle;
				_gdObject = editorCtx.ObjectGuid;
				_style = editorCtx.CurrentlyActiveStyle;
				// The hotkey objects arrive as object and are cast to their typed interfaces; an
				// object of another type makes the cast throw.
				_availableHotkeys = (_3S.ElreVia.VisualObject.IAvailableHotkeysProvider)editorCtx.AvailableHotkeysProvider;
				_hotkeysConfig = (_3S.ElreVia.VisualObject.IHotkeysConfiguration)editorCtx.HotkeysConfiguration;

				SetTargetConstrains(
					editorCtx.TargetConstraints,
					elem
				);
			}

			/// <summary>
			/// Returns the currently active target profile.
			/// </summary>
			/// <remarks>May return null.</remarks>
			public IVisualElemTargetConstraint[] TargetConstraints
			{
				get { return _targetConstraints; }
			}

			/// <summary>
			/// The graphical editor's project handle
			/// </summary>
			public int ProjectHandle
			{
				get { return _nProjectHandle; }
			}

			/// <summary>
			/// The graphical editor's project relative object guid
			/// </summary>
			public Guid ObjectGuid
			{
				get { return _gdObject; }
			}

			/// <summary>
			/// The currently active visualization profile
			/// </summary>
			public _3S.ElreVia.VisualStyles.IVisualizationStyle CurrentlyActiveStyle
			{
				get { return _style; }
			}

			/// <summary>
			/// An object providing the hotkeys that are currently available for an operation
			/// </summary>
			public _3S.ElreVia.VisualObject.IAvailableHotkeysProvider AvailableHotkeysProvider
			{
				get { return _availableHotkeys; }
			}

			/// <summary>
			/// An object providing configurable hotkeys for a single action
			/// </summary>
			public _3S.ElreVia.VisualObject.IHotkeysConfiguration HotkeysConfiguration
			{
				get { return _hotkeysConfig; }
			}

			object IVisualElemEditiorContext.AvailableHotkeysProvider
			{
				get { return _availableHotkeys; }
			}

			object IVisualElemEditiorContext.HotkeysConfiguration
			{
				get { return _hotkeysConfig; }
			}

			internal void SetHoteysInfo(_3S.ElreVia.VisualObject.IAvailableHotkeysProvider availableHotkeysProvider,
										_3S.ElreVia.VisualObject.IHotkeysConfiguration hotkeysConfiguration)
			{
				_availableHotkeys = availableHotkeysProvider;
				_hotkeysConfig = hotkeysConfiguration;
			}

			/// <summary>
			/// Sets the constrain flags and the active flag.
			/// </summary>
			internal void SetTargetConstrains(IVisualElemTargetConstraint[] targetConstraints, GenericVisualElem elem)
			{
				System.Diagnostics.Debug.Assert(elem != null, "elem != null");

				if (targetConstraints != null)
				{
					// The new array keeps the same length and order as the input.
					_targetConstraints = new IVisualElemTargetConstraint[targetConstraints.Length];

					int idx = 0;

					foreach (IVisualElemTargetConstraint tc in targetConstraints)
					{
						// A List constraint is active for this element when the pipe separated
						// list holds its exact name or "all" in any casing, e.g. "Button|Frame"
						// activates only those two names.
						if (tc.Flag == VisualElemTargetContraintFlags.List)
						{
							bool active = false;
							foreach (string element in tc.ElementList.Split('|'))
							{
								if (element.Equals(elem._stName) || element.ToLowerInvariant().Equals("all"))
									active = true;
							}

							// List constraints are cloned before Active is set, so the shared
							// input constraint is never changed; other constraints are shared by
							// reference.
							_targetConstraints[idx] = (IVisualElemTargetConstraint)tc.Clone();
							_targetConstraints[idx].Active = active;
						}
						else
							_targetConstraints[idx] = targetConstraints[idx];

						++idx;
					}

					// A sentinel with children is dropped so the target profile change causes no
					// graphics update.
					if (elem._sentinel != null && elem._sentinel.ChildCount != 0)
						elem._sentinel = null;	// No graphics update when changing target profile
				}
			}
		}

		internal class VisualElemClientObjectConfiguration : IClientObjectConfiguration2
		{
			public VisualElemClientObjectConfiguration(string animationDuration, string bringToForeground)
			{
				this.AnimationDuration = animationDuration;
				this.BringToForeground = bringToForeground;
			}
			#region IClientObjectConfiguration2 Members

			public bool AnimationConfigured
			{
				// Animation counts as configured only when BringToForeground has text beyond white
				// space; AnimationDuration is not consulted.
				get { return !string.IsNullOrWhiteSpace(this.BringToForeground); }
			}

			public string AnimationDuration { get; set; }
			public string BringToForeground { get; set; }
			#endregion
		}
	}
	#endregion
}


namespace PELTELOR.ElreVia.VisualElem
{
	using _3S.ElreVia.Core.TargetSettings;

	[TypeGuid("{7646CA5C-E744-4E11-A9F1-F5A1FCC66897}")]
	internal class LocalTargetSettings : ITargetSettingsUser
	{
		/// <summary>
		/// Each property reads the setting again on every access; nothing is cached.
		/// </summary>
		internal static IRegisteredTargetSetting TraceManager
		{
			get	{ return APEnvironment.TargetSettingsProvider.GetSetting("trace\\tracemanager"); }
		}

		internal static IRegisteredTargetSetting TargetvisualizationAntialiasingPerSingleElement
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\targetvisualization_antialiasing_per_single_element"); }
		}
		internal static IRegisteredTargetSetting HideNoLimit
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting(HIDENOLIMIT); }
		}

		internal static IRegisteredTargetSetting MaxValueNumberOfRecords
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting(MAXVALUE_NUMBEROFRECORDS); }
		}

		internal static IRegisteredTargetSetting MaxValueStorageSize
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting(MAXVALUE_STORAGESIZE); }
		}

		internal static IRegisteredTargetSetting MaxUnitStorageSize
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting(MAXUNIT_STORAGESIZE); }
		}

		public const string HIDENOLIMIT = "trendrecording\\HideNoLimit";
		public const string MAXVALUE_NUMBEROFRECORDS = "trendrecording\\MaxValueNumberOfRecords";
		public const string MAXVALUE_STORAGESIZE = "trendrecording\\MaxValueStorageSize";
		public const string MAXUNIT_STORAGESIZE = "trendrecording\\MaxUnitStorageSize";
    }
}

namespace PELTELOR.ElreVia.VisualElem
{
	using _3S.ElreVia.VisualElem.VisualEditActions;

    /// <summary>
    /// CR#24512: Hilfsklasse zur Bestimmung der nächsten freien ID für einen angegebenen Kindknoten 
    /// des VisualElem-Objektbaums
    /// </summary>
    /// <remarks>Instanz-Lebensdauer sollte nur so lange sein, wie der Inhalt des visuellen Elements
    /// nicht verändert wird.</remarks>
    public sealed class TypeNodeIDManager
    {
        private System.Collections.Hashtable _htAlreadyUsedIDs = new System.Collections.Hashtable();

		internal static string ATTRIBTE_USE_INVALID_TYPE_NODE_ID = "UseInvalidTypeNodeIDrecursively";

		/// <summary>
		/// Walks up the parents; true when any ancestor up to the root carries the attribute, so it
		/// applies to the whole subtree below that node.
		/// </summary>
		private bool HasToUseInvalidTypeNodeID(ITypeNode parent)
		{
			if (parent == null)
				return false;
			
			if (parent.Attributes.HasAttribute(TypeNodeIDManager.ATTRIBTE_USE_INVALID_TYPE_NODE_ID))
				return true;

			return HasToUseInvalidTypeNodeID(parent.Parent);
		}

		/// <summary>
        /// Ermittelt die nächste freie ID innerhalb des angegebenen Kindknotens
        /// </summary>
        internal short GetNextFreeID(TypeNode parent)
        {
            // Under such a subtree the result is always 0 and nothing is marked used; otherwise
            // the lowest unused id from 0 up is taken and marked used, e.g. with 0, 1 and 3 used
            // it returns 2.
            short id = 0;
			if (!HasToUseInvalidTypeNodeID(parent))
			{
				while (this._htAlreadyUsedIDs.ContainsKey(id))
					id++;

				this.SetIDAlreadyUsed(id);
			}
            return id;
        }

        /// <summary>
        /// Markiert die angegebene ID als bereits verwendet
        /// </summary>
        internal void SetIDAlreadyUsed(short sId)
        {
            // Marking an id twice is harmless because the indexer overwrites.
            this._htAlreadyUsedIDs[sId] = sId;
        }
    }
}
 
namespace PELTELOR.ElreVia.VisualElem
{
	using _3S.ElreVia.Core.Objects;

    /// <summary>
    /// Implements <see cref="IApplicationConfigurationEvaluator"/>
    /// </summary>
    [TypeGuid("{A5C89243-982C-48A0-A732-871B6E664B87}")]
    public sealed class ApplicationConfigurationEvaluator : IApplicationConfigurationEvaluator
    {
        /// <summary>
        /// <see cref="IApplicationConfigurationEvaluator.GetDataContainingApplication(IVisualElem)"/>
        /// </summary>
        public string GetDataContainingApplication(IVisualElem visuElem)
        {
            string strApp = string.Empty;
            IVisualElemMember memApp = visuElem.GetVisualElemMember("m_sApplication");
            // Only a NameGuidObject value gives a name; a missing member or any other value type
            // leaves the empty string.
            if (memApp != null && memApp.Value != null && memApp.Value is NameGuidObject)
            {
				strApp = ((NameGuidObject)memApp.Value).Name;
            }
            
            // A null name on the object is turned into an empty string, so callers never get null.
            if (strApp == null)
                strApp = string.Empty;
 
            return strApp;
        }

        /// <summary>
        /// <see cref="IApplicationConfigurationEvaluator.GetDataContainingApplication(IVisualElem)"/>
        /// </summary>
        public IMetaObjectStub GetDataContainingApplication(IMetaObject moVisu, IVisualElem visuElem)
        {
            IMetaObjectStub moApp = null;

            string strApp = GetDataContainingApplication(visuElem);
            // Without a configured application, the application that owns the visualization object
            // is searched.
            if (string.IsNullOrEmpty(strApp)) // Keine Anwendung konfiguriert, das Element besitzende Anwendung ist zu bestimmen
            {
				moApp = APEnvironment.ObjectMgrUtilities.FindOwningObject(
					moVisu.ProjectHandle,
					moVisu.ObjectGuid,
					typeof(_3S.ElreVia.ApplicationObject.IApplicationObject)
				);
			}
            else // Eine Anwendung ist konfiguriert,  die konfigurierte Anwendung muss nur da sein.
            {
                List<Type> exceptTypes = new List<Type>();
                exceptTypes.Add(typeof(_3S.ElreVia.DeviceObject.IDeviceObject));  // In Anwendungen auch nach Gerätepool suchen
                exceptTypes.Add(typeof(_3S.ElreVia.ApplicationObject.IApplicationObject)); // auch ausserhalb der besitzenden Anwendung

				// With a configured application, it is searched by name in the whole project, also
				// inside devices and other applications.
				moApp = APEnvironment.ObjectMgrUtilities.FindObject(
					moVisu.ProjectHandle,
					typeof(_3S.ElreVia.ApplicationObject.IApplicationObject),
					strApp,
					exceptTypes
				);
            }

            return moApp;
        }
    }
}

namespace PELTELOR.ElreVia.VisualElem
{
	using _3S.ElreVia.ProjectCompare;
	using _3S.ElreVia.Core.Objects;

	/// <summary>
	/// Comparing an input action from a project with an input action from the code repository
	/// </summary>
	class InputExecuteCommandDiffNodeList : InputActionModifiableDiffNodeBase, IDiffGenericNodeWithReplacableChildren
	{
		#region constructors

		internal InputExecuteCommandDiffNodeList(InputActionsDiffSnippetProviderBase provider, IDiffGenericSnippetContext ctx)
			: base(provider, ctx)
		{
		}

		#endregion

		#region IDiffGenericNode overrides

		public override bool EqualsFlat(IDiffGenericNode other)
		{
			// Any two command list nodes match on the flat level; their contents are compared by
			// the child nodes.
			return other is InputExecuteCommandDiffNodeList;
		}

		public override string GetString()
		{
			return Strings.CommandList;
		}

		#endregion

		#region IDiffGenericNodeWithReplacableChildren members

		public void AssignChildReplacements(IObject modifiableObject, IEnumerable<IDiffGenericChildReplacement> replacements)
		{
			System.Diagnostics.Debug.Assert(modifiableObject != null, "modifiableObject != null");
			System.Diagnostics.Debug.Assert(replacements != null, "replacements != null");

			ExecuteCommandInputAction action = GetInputAction(modifiableObject) as ExecuteCommandInputAction;
			System.Diagnostics.Debug.Assert(action != null, "action != null");

			// The highest replacement index must be valid after appending
			// to the list as many new items as necessary
			int highestIdx = Fun.Foldl(
				replacements,
				(int left, IDiffGenericChildReplacement right) => Math.Max(left, right.ChildIndex),
				0
			);
			if (highestIdx >= action.CommandList.Count)
			{
				// Example: highest index 5 with 3 commands appends 3 nulls so indexes 0 to 5
				// exist.
				int appendedItems = highestIdx - action.CommandList.Count + 1;
				for (int i = 0; i < appendedItems; ++i)
				{
					action.CommandList.Add(null);
				}
			}

			// Now set the changed items
			foreach (IDiffGenericChildReplacement repl in replacements)
			{
				// A null replacement marks an item for deletion; deleting only after all
				// assignments keeps the replacement indexes pointing at the original positions.
				if (repl.Replacement == null)
				{
					action.CommandList[repl.ChildIndex] = null;
				}
				else
				{
					InputExecuteCommandDiffNode itemNode = repl.Replacement as InputExecuteCommandDiffNode;
					System.Diagnostics.Debug.Assert(itemNode != null, "itemNode != null");

					action.CommandList[repl.ChildIndex] = itemNode.CommandItem;
				}
			}

			// Delete nulls
			for (int i = action.CommandList.Count - 1; i >= 0; --i)
			{
				if (action.CommandList[i] == null)
				{
					action.CommandList.RemoveItem(i);
				}
			}
		}

		#endregion
	}
}

namespace PELTELOR.ElreVia.VisualElem
{
	using _3S.ElreVia.ProjectCompare;
	using _3S.ElreVia.Core.Objects;

	/// <summary>
	/// Diff node comparing a single IEC command
	/// </summary>
	class InputExecuteCommandDiffNode : InputActionSimpleValueAssignmentNodeBase, IInputActionDiffBehaviourOverrideNode
	{
		#region constructors

		internal InputExecuteCommandDiffNode(InputActionsDiffSnippetProviderBase provider, IDiffGenericSnippetContext ctx, ExecuteCommandItem item, int index)
			: base(provider, ctx)
		{
			Debug.Assert(item != null, "item != null");

			_index = index;
			_item = item;
		}

		#endregion

		#region properties

		internal ExecuteCommandItem CommandItem
		{
			get { return _item; }
		}

		internal int Index
		{
			get { return _index; }
		}

		#endregion

		#region IDiffGenericNode overrides

		public override bool EqualsFlat(IDiffGenericNode other_)
		{
			InputExecuteCommandDiffNode other = other_ as InputExecuteCommandDiffNode;

			// Note that indexes and commands must match, 
			// otherwise the children will be replaces completely (i.e. treated as new nodes)!
			return other != null
				&& other._index == _index
				&& other._item.Command == _item.Command;
		}

		public override string GetString()
		{
			// A null command is shown as an empty string.
			return _item.Command != null ? _item.Command : string.Empty;
		}

		public override void AssignValue(IObject modifiableObject, object value)
		{
			ExecuteCommandInputAction action = GetInputAction(modifiableObject) as ExecuteCommandInputAction;

			System.Diagnostics.Debug.Assert(action != null, "action != null");
			System.Diagnostics.Debug.Assert(action.CommandList.Count > _index, "action.CommandList.Count > _index");

			// The value is written into the item at this node's index in the modifiable object,
			// not into the item held by this node.
			action.CommandList[_index].Command = (string)value;
		}

		public override object Value
		{
			get { return _item.Command; }
		}

		#endregion

		#region fields

		private readonly int _index;

		private readonly ExecuteCommandItem _item;
		#endregion

		#region IInputActionDiffBehaviourOverrideNode Members

		public IInputActionDiffBehaviourOverride BehaviourOverride
		{
			// Command and parameter nodes share the same behaviour override instance.
			get { return InputExecuteCommandBehaviourOverride.Singleton; }
		}
		#endregion
	}

	/// <summary>
	/// Diff node comparing an IEC command parameter
	/// </summary>
	class InputExecuteCommandDiffParamNode : InputActionSimpleValueAssignmentNode, IInputActionDiffBehaviourOverrideNode
	{
		#region constructors

		internal InputExecuteCommandDiffParamNode(InputActionsDiffSnippetProviderBase provider, IDiffGenericSnippetContext ctx, object value, InputActionValueAssignment assignment)
			: base(provider, ctx, value, assignment)
		{
		}

		#endregion

		#region IInputActionDiffBehaviourOverrideNode Members

		public IInputActionDiffBehaviourOverride BehaviourOverride
		{
			get { return InputExecuteCommandBehaviourOverride.Singleton; }
		}
		#endregion
	}
}
