/*
 * Keyboard input, selection movement, the element list, online help, property-view expansion state
 * and the tag toolbox of the visual editor are handled here, mostly on state kept elsewhere in the
 * class, such as the offline and online renderers, the current element list and the tab order
 * manager. Keyboard moves of the selection pass through the clamping helpers while device image
 * limiting is on, so the selection stays inside the device image rectangle. The element list panel
 * reads tree nodes and icons from these members and reports the user's picks back through
 * ChangeSelection. Online help and the online visualization name are taken from the selected
 * elements and the open object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.ToolBox;

using _3S.ElreVia.VisualEditor;
namespace PELTELOR.ElreVia.VisualEditor
{
	#region VisualEditor

	public partial class VisualEditor : System.Windows.Forms.UserControl, IVisualEditor3,
		_3S.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic, _3S.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic2,
		_3S.ElreVia.Core.Views.INotifyOnVisibilityChanged, _3S.ElreVia.PropertyView.IPropertyViewModelProviderSaveWhenFocusedConditionally,
		_3S.ElreVia.PropertyView2.IPropertyView2Support, IVisualEditorCopyPasteCounter
	{
		#region Abstract constants classes

		public abstract class VisualXmlConstants
		{
			public const string TAG_INPUT = "Input";
			public const string TAG_VALUE = "Value";
			public const string TAG_STRINGLIST = "StringList";
			public const string TAG_STRING = "String";
			public const string TAG_PERSISTENCEGUID = "PersistenceGuid";
			public const string TAG_EXPANDEDNODES = "ExpandedNodes";
			internal const string TAG_TOPMOSTNODE = "TopmostNode";
		}

		#endregion

		/// <summary>
		/// Returned as PersistenceGuid, so the property view stores expansion state for every
		/// visual editor under this one option key.
		/// </summary>
		static readonly System.Guid GUID_EXPANSION_PERSISTENCE = new System.Guid("{880D2E43-0162-4daf-8EC3-68A805AECD5A}");

		#region class VisualEditorEventQueue

		private partial class VisualEditorEventQueue
		{
			private int _nExecuting;
			private QueueElem _lastQueueElem;
		}

		#endregion

		/// <summary>
		/// Static, so one scheduler is shared by every editor instance.
		/// </summary>
		private static VisualScheduler s_scheduler = new VisualScheduler();

		#region Structures for ElementlistView

		private static int DRAG_OFFSET = 2;
		private static int KEYOFFSET_BIGSTEP = 10;

		#endregion
		#region Selection pens

		/// <summary>
		/// Static 1-pixel selection pens, shared by all instances.
		/// </summary>
		private static System.Drawing.Pen _penSelectionBlack = new System.Drawing.Pen(
			new System.Drawing.SolidBrush(System.Drawing.Color.Black), 1);

		private static System.Drawing.Pen _penSelectionWhite = new System.Drawing.Pen(
			new System.Drawing.SolidBrush(System.Drawing.Color.White), 1);

		#endregion

		#region IKeyHandlingView

		public bool HandleKeyDown(KeyEventArgs key)
		{
			// Keys are only queued while an online renderer exists; otherwise false is returned
			// and the key counts as not handled.
			return _onlineRenderer != null && this.HandleKeyQueued(true, key.KeyCode, key.Modifiers);
		}

		public bool HandleKeyUp(KeyEventArgs key)
		{
			return _onlineRenderer != null && this.HandleKeyQueued(false, key.KeyCode, key.Modifiers);
		}

		#endregion

		#region ElementlistView Event

		public event System.EventHandler VisualElemListUpdate;

		internal void RaiseVisualElemListUpdate()
		{
			if (this.VisualElemListUpdate != null)
			{
				this.VisualElemListUpdate(this, System.EventArgs.Empty);
			}
		}

		#endregion

		#region OnlineMode DataChanged event
		internal event System.EventHandler<System.EventArgs> OnlineModeChanged;

		/// <summary>
		/// ClearControls runs after the handlers, and also when there are no subscribers.
		/// </summary>
		internal void RaiseOnlineModeChanged()
		{
			if (this.OnlineModeChanged != null)
			{
				this.OnlineModeChanged(this, System.EventArgs.Empty);
			}
			ClearControls();
		}

		#endregion

		/// <summary>
		/// moves selected elements
		/// </summary>
		/// <param name="xOff">x offset</param>
		/// <param name="yOff">y offset</param>
		/// <param name="shiftPressed">shift pressed</param>
		private void OffsetSelectionInElementList(int xOff, int yOff, bool shiftPressed, _3S.ElreVia.VisualElem.MessageType mtType)
		{
			//
			// in limit mode the device image can't moved beyond its widths
			//
			if (_offlineRenderer != null && _offlineRenderer.IsDeviceImageLimit && !IsOnline())
			{
				// Union of the selected elements' rectangles; it stays Empty when nothing is
				// selected.
				System.Drawing.Rectangle rect = System.Drawing.Rectangle.Empty;
				System.Drawing.Rectangle rectOne = System.Drawing.Rectangle.Empty;
				System.Drawing.Rectangle rectContent = System.Drawing.Rectangle.Empty;

				// get the whole rectangle of selected elements

				bool firstRun = true;
				foreach (_3S.ElreVia.VisualElem.IVisualElem elem in this.CurrentVisualElemList.SelectedElements)
				{
					elem.GetRect(ref rectOne, true, true);

					if (firstRun)
					{
						rect = rectOne;
					}
					else
					{
						rect = System.Drawing.Rectangle.Union(rect, rectOne);
					}

					firstRun = false;
				}

				// if the moving rect is greater that the elem then no need for a check
				rectContent.Size = _offlineRenderer.DeviceImageSize;

				// Clamping applies when several elements are selected, or when a single selection
				// fits inside the device in both dimensions; a lone element as large as the device
				// moves freely.
				if ((this.CurrentVisualElemList.SelectedElements.Length > 1) ||
					((rect.Width < rectContent.Width) && (rect.Height < rectContent.Height)))
				{
					// calculate maximal moving
					xOff = this.CheckHorizontalMoving(xOff, rect, rectContent);
					yOff = this.CheckVerticalMoving(yOff, rect, rectContent);
				}
			}

			// change position
			this.CurrentVisualElemList.OffsetSelection(xOff, yOff);

			// group/ungroup, if necessary
			if (mtType == _3S.ElreVia.VisualElem.MessageType.End)
			{
				// Grouping is only re-evaluated on the End message, so intermediate move steps do
				// not group or ungroup.
				this.GroupOrUngroupIfNecessary(shiftPressed);
			}

			foreach (_3S.ElreVia.VisualElem.IVisualElem elem in this.CurrentVisualElemList.SelectedElements)
			{
				_offlineRenderer.InvalidatePaintCache(elem, true);
			}
		} // void OffsetSelectionInElementList(int xOff, int yOff, bool shiftPressed, _3S.ElreVia.VisualElem.MessageType mtType)

		/// <summary>
		/// Shortens xOff so the moved rect stays inside rectContent, using the same rules as
		/// CheckVerticalMoving. rect is a struct copy, so Offset here never moves the caller's
		/// rectangle. Left example: content Left 0, rect Left 5, xOff -10 gives a new Left of -5,
		/// move -5, xOff -5, which lands on 0. Right example: content Right 100, rect Right 95,
		/// xOff 10 gives a new Right of 105, move 5, xOff 4, which stops at Right 99. A rect
		/// already outside the border it is moving toward gets 0.
		/// </summary>
		private int CheckHorizontalMoving(int xOff, System.Drawing.Rectangle rect, System.Drawing.Rectangle rectContent)
		{
			int move = 0;

			// left border
			if (xOff < 0)
			{
				// Begins with the left border inside the device
				if (rect.Left >= rectContent.Left)
				{
					rect.Offset(xOff, 0);

					move = rect.Left - rectContent.Left;

					if (move < 0)
					{
						// Subtracting the negative overshoot leaves an xOff of zero or less, so
						// the right-border branch below is not entered afterwards.
						xOff -= move;
					}
				}
				else
				{
					// not allowed
					xOff = 0;
				}
			}

			// right border
			if (xOff > 0)
			{
				// Begins with the right border inside the device
				if (rect.Right < rectContent.Right)
				{
					rect.Offset(xOff, 0);

					move = rect.Right - rectContent.Right;

					if (move >= 0)
					{
						// The extra 1 keeps Right one pixel short of rectContent.Right.
						xOff -= move + 1;
					}
				}
				else
				{
					// not allowed
					xOff = 0;
				}
			}

			return xOff;
		}

		/// <summary>
		/// Size overload that turns the size into a rectangle at the origin.
		/// </summary>
		private int CheckHorizontalMoving(int xOff, System.Drawing.Rectangle rect, System.Drawing.Size rectContent)
		{
			System.Drawing.Rectangle rectTemp = System.Drawing.Rectangle.Empty;
			rectTemp.Size = rectContent;

			return this.CheckHorizontalMoving(xOff, rect, rectTemp);
		}

		/// <summary>
		/// Vertical counterpart of CheckHorizontalMoving. Top: content Top 0, rect Top 3, yOff -8
		/// gives yOff -3. Bottom: content Bottom 50, rect Bottom 48, yOff 5 gives yOff 1, ending at
		/// Bottom 49.
		/// </summary>
		private int CheckVerticalMoving(int yOff, System.Drawing.Rectangle rect, System.Drawing.Rectangle rectContent)
		{
			int move = 0;

			// top border
			if (yOff < 0)
			{
				// Begins with the top border inside the device
				if (rect.Top >= rectContent.Top)
				{
					rect.Offset(0, yOff);

					move = rect.Top - rectContent.Top;

					if (move < 0)
					{
						yOff -= move;
					}
				}
				else
				{
					// not allowed
					yOff = 0;
				}
			}

			// bottom border
			if (yOff > 0)
			{
				// Begins with the bottom border inside the device
				if (rect.Bottom < rectContent.Bottom)
				{
					rect.Offset(0, yOff);

					move = rect.Bottom - rectContent.Bottom;

					if (move >= 0)
					{
						yOff -= move + 1;
					}
				}
				else
				{
					// not allowed
					yOff = 0;
				}
			}

			return yOff;
		}

		private int CheckVerticalMoving(int yOff, System.Drawing.Rectangle rect, System.Drawing.Size rectContent)
		{
			System.Drawing.Rectangle rectTemp = System.Drawing.Rectangle.Empty;
			rectTemp.Size = rectContent;

			return this.CheckVerticalMoving(yOff, rect, rectTemp);
		}

		internal void InvalidateCachedPaintCommands(_3S.ElreVia.VisualElem.IVisualElem elemToAdd)
		{
			_offlineRenderer.InvalidatePaintCache(elemToAdd, false);
		}

		#region IVisualEditor

		/// <summary>
		/// Does nothing when the name equals the current object's name, ignoring case. Otherwise it
		/// looks the name up in the primary project for appGuid. FindVisualization may rewrite
		/// projectHandle and objectGuid, and on success the compound editor is pointed at that
		/// object and reloaded.
		/// </summary>
		internal void SetOnlineVisualizationName(string name, System.Guid appGuid)
		{
			if (_metaObject != null && !string.Equals(_metaObject.Name, name, StringComparison.OrdinalIgnoreCase))
			{
				_3S.ElreVia.VisualObject.IVisualObjectSearchAlgorithms4 helper = APEnvironment.CreateVisualizationAlgorithmHelper();
				Guid objectGuid = System.Guid.Empty;
				int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				if (helper.FindVisualization(name, APEnvironment.Engine.Projects.PrimaryProject.Handle, appGuid, ref projectHandle, ref objectGuid))
				{
					// close other editor with the same name
					foreach (_3S.ElreVia.Core.Views.IEditorView editor in APEnvironment.Engine.Frame.GetEditorViews())
					{
						// Every other editor view whose caption matches the name is closed, so the
						// same visualization is not open twice.
						if (string.Equals(editor.Caption, name, StringComparison.OrdinalIgnoreCase))
						{
							APEnvironment.Engine.Frame.CloseView(editor);
						}
					}
					this._compoundEditor.SetObject(projectHandle, objectGuid);
					this._compoundEditor.Reload();
					APEnvironment.Engine.Frame.UpdateCaption(this._compoundEditor);

					// The active-view notification is only raised when the frame implements
					// IFrame8.
					if (APEnvironment.Engine.Frame is _3S.ElreVia.Core.Views.IFrame8)
					{
						((_3S.ElreVia.Core.Views.IFrame8)APEnvironment.Engine.Frame).RaiseActiveViewChanged();
					}
				}

			}
		}

		public string VisualizationName
		{
			get
			{
				// Empty unless an object is loaded and the online renderer is online.
				if (_metaObject != null && _onlineRenderer != null && _onlineRenderer.Online)
				{
					string visuName = _metaObject.Name;

					// Objects with a parent, or from a project other than the primary one, are
					// named by a path with context instead of their plain name.
					if (_metaObject.ParentObjectGuid != System.Guid.Empty ||
						_metaObject.ProjectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle)
					{ visuName = APEnvironment.CreateVisualizationAlgorithmHelper().GetVisualizationPathWithContext(_metaObject.ProjectHandle, _metaObject.ObjectGuid, APEnvironment.Engine.Projects.PrimaryProject.Handle, _onlineRenderer.ApplicationGuid); }

					return visuName;
				}

				return string.Empty;
			}
			set
			{
				// Setting the name only has an effect while online; offline assignments are
				// ignored.
				if (_metaObject != null && _onlineRenderer != null && _onlineRenderer.Online)
				{
					this.SetOnlineVisualizationName(value, _onlineRenderer.ApplicationGuid);
				}
			}
		}
		/// <summary>
		/// Returns the first non-empty keyword among the help providers of the selected element
		/// types, or null.
		/// </summary>
		public string GetOnlineHelpKeyword()
		{
			foreach (_3S.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic helpProvider in GetCurrentlySelectedElementIdentsWithOnlineHelp())
			{
				string keyword = helpProvider.GetOnlineHelpKeyword();
				if (!string.IsNullOrEmpty(keyword))
				{
					return keyword;
				}
			}

			return null;
		}

		public string GetOnlineHelpUrl()
		{
			// First non-null URL from GetOnlineHelpUrls, in selection order.
			return this.GetOnlineHelpUrls().FirstOrDefault(url => url != null);
		}
		public IEnumerable<string> GetOnlineHelpUrls()
		{
			// IHasAssociatedOnlineHelpTopic2 providers give all their URLs, while older providers
			// give a one-item array that can hold null.
			return this.GetCurrentlySelectedElementIdentsWithOnlineHelp()
				.SelectMany(onlineHelp => (onlineHelp is _3S.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic2)
					? ((_3S.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic2)onlineHelp).GetOnlineHelpUrls()
					: new[] { onlineHelp.GetOnlineHelpUrl() });
		}

		/// <summary>
		/// Lazily yields installed element identifications of the selection that have at least a
		/// keyword or URL data. The Topic2 check comes first because Topic2 providers report their
		/// URLs through GetOnlineHelpUrls.
		/// </summary>
		private IEnumerable<_3S.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic> GetCurrentlySelectedElementIdentsWithOnlineHelp()
		{
			foreach (VisualElemRepository.IVisualElementIdentification elementIdent in this.GetCurrentlySelectedElementIdents())
			{
				if (elementIdent is _3S.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic2)
				{
					_3S.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic2 helpProvider = elementIdent as _3S.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic2;
					if (helpProvider != null && (helpProvider.GetOnlineHelpKeyword() != null || helpProvider.GetOnlineHelpUrls() != null))
					{
						yield return helpProvider;
					}
				}
				else
				{
					_3S.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic helpProvider = elementIdent as _3S.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic;
					if (helpProvider != null && (helpProvider.GetOnlineHelpKeyword() != null || helpProvider.GetOnlineHelpUrl() != null))
					{
						yield return helpProvider;
					}
				}
			}
		}

		/// <summary>
		/// Each type name is looked up once, ignoring case, so three selected buttons of one type
		/// yield one identification. Types not found in the repository are skipped. Evaluation is
		/// lazy, so the selection is read during enumeration.
		/// </summary>
		private IEnumerable<VisualElemRepository.IVisualElementIdentification> GetCurrentlySelectedElementIdents()
		{
			HashSet<string> alreadyReturnedIdents = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			foreach (_3S.ElreVia.VisualElem.IVisualElem elem in this.CurrentVisualElemList.SelectedElements)
			{
				if (!alreadyReturnedIdents.Contains(elem.TypeName))
				{
					alreadyReturnedIdents.Add(elem.TypeName);

					VisualElemRepository.IVisualElementIdentification elementIdent = APEnvironment.VisualElementRepository.FindInstalledElement(elem.TypeName);
					if (elementIdent != null)
					{
						yield return elementIdent;
					}
				}
			}
		}
		#endregion

		#region IPropertyViewModelProvider implementation
		public bool UseProviderOnlineHelp
		{
			get { return true; }
		}

		#region IPropertyViewExpansionStateProvider implementation
		public System.Guid PersistenceGuid
		{
			get { return GUID_EXPANSION_PERSISTENCE; }
		}
		public _3S.ElreVia.PropertyView.PropertyViewNodeExpansionType ExpansionType
		{
			get { return _3S.ElreVia.PropertyView.PropertyViewNodeExpansionType.GlobalPersistent; }
		}
		public string[] GetExpandedNodes(System.Guid persistenceGuid)
		{
			// Expanded node ids are stored as an ArrayList under "ExpandedObjects". A missing
			// value, or one of another type, gives an empty array, and the result is a fresh copy.
			if (OptionHelper.GetOptionKey(persistenceGuid).HasValue("ExpandedObjects", typeof(System.Collections.ArrayList)))
			{
				System.Collections.ArrayList expandedNodes = (System.Collections.ArrayList)(OptionHelper.GetOptionKey(persistenceGuid)["ExpandedObjects"]);
				string[] arExpandedObjects = new string[expandedNodes.Count];
				expandedNodes.CopyTo(arExpandedObjects);
				return arExpandedObjects;
			}
			return new string[0];
		}
		public void SetExpandedNodes(System.Guid persistenceGuid, string[] expandedNodes)
		{
			// Overwrites the whole stored list.
			OptionHelper.GetOptionKey(persistenceGuid)["ExpandedObjects"] = new System.Collections.ArrayList(expandedNodes);
		}
		private void SetTopmostNode(System.Guid persistenceGuid, string stTopmostNode)
		{
			OptionHelper.GetOptionKey(persistenceGuid)[VisualXmlConstants.TAG_TOPMOSTNODE] = stTopmostNode;
		}
		public string GetTopmostNode(System.Guid persistenceGuid)
		{
			// Returns an empty string when no topmost node string is stored.
			if (OptionHelper.GetOptionKey(persistenceGuid).HasValue(VisualXmlConstants.TAG_TOPMOSTNODE, typeof(String)))
			{
				return (string)OptionHelper.GetOptionKey(persistenceGuid)[VisualXmlConstants.TAG_TOPMOSTNODE];
			}
			return System.String.Empty;
		}

		#endregion
		#endregion // IPropertyViewModelProvider implementation

		#region AsyncEvents

		/// <summary>
		/// Read once from the OEM customization and cached in the static
		/// s_bAsyncEventOnlineHandling; it stays false when the key is absent. Later customization
		/// changes are not seen.
		/// </summary>
		private static bool AsyncEventOnlineHandling
		{
			get
			{
				if (!s_bAsyncEventOnlineHandling.HasValue)
				{
					if (APEnvironment.Engine.OEMCustomization.HasValue("VisualEditor", "WPFOnlineAccessDuringEventsWorkaround"))
					{ s_bAsyncEventOnlineHandling = APEnvironment.Engine.OEMCustomization.GetBoolValue("VisualEditor", "WPFOnlineAccessDuringEventsWorkaround"); }
					else
					{ s_bAsyncEventOnlineHandling = false; }
				}
				return s_bAsyncEventOnlineHandling.Value;
			}
		}

		#endregion

		#region Move elements within rectangle

		/// <summary>
		/// Deselects all elements, then moves each element of the object being modified into
		/// rectContent as an undoable step. Each move is applied at once through Redo and then
		/// handed to PerformUndoActions. The action array has one slot per element, but only moved
		/// elements fill a slot. Elements not smaller than rectContent in both dimensions stay
		/// where they are.
		/// </summary>
		public void MoveElemsWithinRectangle(Rectangle rectContent)
		{
			IVisualObject visualObject = this.GetObjectToModify().Object as IVisualObject;
			if (visualObject != null)
			{
				IVisualElemList list = visualObject.VisualElemList;
				list.SelectAll(false);

				IUndoableAction[] actions = new IUndoableAction[list.Count];
				int iAction = 0;

				foreach (IVisualElem elem in list)
				{
					Rectangle rect = Rectangle.Empty;
					elem.GetRect(ref rect, true, true);

					// elements larger than the content can't be moved inside
					if (rect.Width < rectContent.Width && rect.Height < rectContent.Height)
					{
						int xOff = this.CheckHorizontalPosition(rect, rectContent);
						int yOff = this.CheckVerticalPosition(rect, rectContent);

						if (xOff != 0 || yOff != 0)
						{
							Point ptOld = new Point(rect.X, rect.Y);
							Point ptNew = ptOld;
							ptNew.Offset(xOff, yOff);

							MoveVisualElemAction action = new MoveVisualElemAction(this, this.FindElementId(elem), ptOld, ptNew);
							actions[iAction++] = action;
							action.Redo();
						}
					}
				}

				this.PerformUndoActions(actions, false);
				list.Update(VisualUpdateFlags.None);
			}

			this.UpdateAutoScroll(Rectangle.Empty);
			this.Invalidate();
		}

		/// <summary>
		/// Distance to move rect horizontally into rectContent, or 0 if it already fits. With
		/// content 0..100 and rect X 90, Width 20 (Right 110), the result is 100 - 110 - 1 = -11,
		/// giving X 79 and Right 99, the same one-pixel margin as CheckHorizontalMoving. From
		/// MoveElemsWithinRectangle the width branch is not reached, because wider elements are
		/// filtered out first.
		/// </summary>
		private int CheckHorizontalPosition(Rectangle rect, Rectangle rectContent)
		{
			int move = 0;

			if (rect.Left < rectContent.Left)
			{
				move = rectContent.Left - rect.Left;
			}
			else if (rect.Width >= rectContent.Width)
			{
				move = rectContent.Left - rect.Left;
			}
			else if (rect.Right >= rectContent.Right)
			{
				move = rectContent.Right - rect.Right - 1;
			}

			return move;
		}

		/// <summary>
		/// Vertical counterpart of CheckHorizontalPosition: a rect above the content moves down to
		/// its Top, and one crossing Bottom moves up to Bottom - 1.
		/// </summary>
		private int CheckVerticalPosition(Rectangle rect, Rectangle rectContent)
		{
			int move = 0;

			if (rect.Top < rectContent.Top)
			{
				move = rectContent.Top - rect.Top;
			}
			else if (rect.Height >= rectContent.Height)
			{
				move = rectContent.Top - rect.Top;
			}
			else if (rect.Bottom >= rectContent.Bottom)
			{
				move = rectContent.Bottom - rect.Bottom - 1;
			}

			return move;
		}

		#endregion

		#region members of IVisualElemListSource

		/// <summary>
		/// Builds a list node for elem, recursing into grouped children first. As a result,
		/// children are added to alNodes before their parent. iIndex numbers siblings: it is saved
		/// and reset to 0 for the children, then restored, so group members count 0, 1, ... and the
		/// group takes the next index at its own level.
		/// </summary>
		private void CreateElemNode(ref int iIndex, IVisualElem elem, IVisualElemListNodeItemFactory factory, Hashtable htImages, ArrayList alNodes, IVisualElemListNode parent)
		{
			IVisualElemListNode node = factory.CreateVisualElemListNode();
			IVisualElemListItem2 item = (IVisualElemListItem2)factory.CreateVisualElemListItem();

			IVisualElem6 elem6 = elem as IVisualElem6;

			// is selected?
			if (elem.Selected)
			{
				// Only set, never cleared, so the factory's default applies to unselected
				// elements.
				node.Selected = true;
			}

			if (elem is IVisualElem17 && item is IVisualElemListItem3)
			{
				((IVisualElemListItem3)item).RectangleType = ((IVisualElem17)elem).RectangleType;
			}

			if (elem6 != null)
			{
				item.Id = elem6.Id;
				// check for groups
				if (elem6.NestedElements != null && elem6.NestedElements.Length > 0)
				{
					int iIndexBackup = iIndex;
					iIndex = 0;

					foreach (IVisualElem childElem in elem6.NestedElements)
					{
						this.CreateElemNode(ref iIndex, childElem, factory, htImages, alNodes, node);
					}

					iIndex = iIndexBackup;
				}
			}

			// update fields
			string stType = Utilities.FindTranslatedElementType(elem);

			Rectangle p = new Rectangle();
			elem.GetRect(ref p, true, true);

			item.Position = p;
			item.Name = elem.InstanceName;
			item.Type = stType;
			item.Index = iIndex++;
			item.Image = this.GetElementItemImage(elem, htImages, stType);

			if (elem6 is IVisualElem14)
			{
				IVisuAccessRightGrid6 grid = (elem6 as IVisualElem14).UserMgmtAccesRights;

				// One access right other than Unrestricted is enough to mark the item as limited.
				foreach (IVisuAccessRightInfo info in grid)
				{
					if (info.AccessRight != VisuAccessRightType.Unrestricted)
					{
						item.LimitedAccessRights = true;
						break;
					}
				}
			}

			if (elem6 is IVisualElem22 && item is IVisualElemListItem4)
			{
				((IVisualElemListItem4)item).TabOrder = _tabOrderManager.GetTabOrder(elem as IVisualElem6).GetExistingIndex(elem6 as IVisualElem22, false);
			}

			node.Item = item;
			node.ParentNode = parent;

			// append node to parent node
			if (parent != null)
			{
				parent.AppendChild(node);
			}

			// append node to node list
			alNodes.Add(node);
		}

		/// <summary>
		/// Icons are keyed by the translated type name, but HTML5 controls by their TypeName, to
		/// match the keys built in VisualElemListNodes. Each call makes a new bitmap, and a missing
		/// key gives null.
		/// </summary>
		private Image GetElementItemImage(IVisualElem elem, Hashtable htImages, string stKey)
		{
			if (Utilities.IsHtml5Control(elem))
			{
				// Images of html5 controls are stored under the html5 element TypeName as key
				stKey = elem.TypeName;
			}

			if (htImages.ContainsKey(stKey))
			{
				return ((Icon)htImages[stKey]).ToBitmap();
			}

			return null;
		}

		/// <summary>
		/// returns an array with all nodes
		/// </summary>
		/// <returns>array of ElementList.Window.Node</returns>
		public IVisualElemListNode[] VisualElemListNodes
		{
			// Rebuilds the icon table, the tab order and the whole node tree on every get. Only
			// top-level elements are passed with a null parent; nested ones are added by
			// CreateElemNode.
			get
			{
				// new an arraylist for nodes
				ArrayList alNodes = new ArrayList();

				try
				{
					ToolboxItems toolBoxItems = VisualObjectManager.Singleton.GetAvailableToolBoxItems(this
						, true
						, _htAvailableTargetVisualElements
						, _htAdditionalAvailableTargetVisualElements
						, _htNotAvailableTargetVisualElements
						, _htInverseAvailableTargetVisualElements
						, _visualInformationService2
						, 100
						, true);
					Hashtable htImages = new Hashtable();

					int iIndex = 0;

					foreach (IToolBoxItem item in toolBoxItems)
					{
						VisualElemToolBoxItem visuElemToolBoxItem = item as VisualElemToolBoxItem;
						string stImageKey = item.Name;
						// Images of html5 controls are stored under the html5 element TypeName as key
						if (Utilities.IsHtml5ToolboxItem(visuElemToolBoxItem))
						{
							stImageKey = visuElemToolBoxItem.ElementIdentification.TypeName;
						}
						// When names collide, the first toolbox icon is kept.
						if (!htImages.ContainsKey(stImageKey))
						{
							htImages.Add(stImageKey, item.SmallIcon);
						}
					}

					IVisualElemList list = this.CurrentVisualElemList;

					IVisualElemListNodeItemFactory factory = APEnvironment.CreateVisualElemListNodeItemFactory();

					_tabOrderManager.BuildTabOrder();

					for (int i = 0; i < list.Count; i++)
					{
						this.CreateElemNode(ref iIndex, list.GetVisualElem(i), factory, htImages, alNodes, null);
					}
				}
				catch (Exception) { }

				IVisualElemListNode[] nodeArray = new IVisualElemListNode[alNodes.Count];
				alNodes.CopyTo(nodeArray);

				return nodeArray;
			}
		}

		/// <summary>
		/// returns a hashtable with the element images
		/// </summary>
		/// <returns>hashtable with element images</returns>
		public Hashtable ImageHashtable
		{
			// Unlike VisualElemListNodes, icons here are keyed only by toolbox item name, with no
			// HTML5 remapping. Errors give an empty or partial table.
			get
			{
				Hashtable htImages = new Hashtable();

				try
				{
					ToolboxItems toolBoxItems = VisualObjectManager.Singleton.GetAvailableToolBoxItems(this
						, true
						, _htAvailableTargetVisualElements
						, _htAdditionalAvailableTargetVisualElements
						, _htNotAvailableTargetVisualElements
						, _htInverseAvailableTargetVisualElements
						, _visualInformationService2
						, 100
						, true);

					foreach (IToolBoxItem item in toolBoxItems)
					{
						if (!htImages.ContainsKey(item.Name))
						{
							htImages.Add(item.Name, item.SmallIcon);
						}
					}
				}
				catch (Exception) { }

				return htImages;
			}
		}

		/// <summary>
		/// sets the selection to <paramref name="selectedNodes"/>
		/// the not selected elements are deselected
		/// </summary>
		/// <param name="selectedNodes"></param>
		public void ChangeSelection(IVisualElemListNode[] selectedNodes)
		{
			// A null array leaves the selection unchanged, while an empty array deselects
			// everything.
			if (selectedNodes != null)
			{
				IVisualElemList list = this.CurrentVisualElemList;

				list.SelectAll(false);

				int iSelected = 0;

				// Each node is searched through the whole element tree, so the cost grows with
				// nodes times elements.
				foreach (IVisualElemListNode node in selectedNodes)
				{
					for (int i = 0; i < list.Count; i++)
					{
						SelectElementFromNodeId(list.GetVisualElem(i), node, ref iSelected);
					}
				}

				this.UpdatePropertyView();

				this.Invalidate();
			}
		}

		/// <summary>
		/// Selects the element or nested element whose Id matches the node. A match stops
		/// descending into that element's children. Elements that are not IVisualElem6 are skipped
		/// together with their subtrees. iSel only grows when FirstSelected is set, so the first
		/// matching IVisualElem15 in node order becomes the first selection.
		/// </summary>
		private void SelectElementFromNodeId(IVisualElem elem, IVisualElemListNode node, ref int iSel)
		{
			if (!(elem is IVisualElem6))
				return;

			IVisualElem6 elem6 = (IVisualElem6)elem;

			if (elem6.Id == node.Item.Id)
			{
				elem6.Selected = true;

				if (iSel == 0 && elem6 is IVisualElem15)
				{
					((IVisualElem15)elem6).FirstSelected = true;
					iSel++;
				}

				return;
			}

			if (elem6.NestedElements != null && elem6.NestedElements.Length > 0)
			{
				foreach (IVisualElem6 childElem in ((IVisualElem5)elem).NestedElements)
				{
					this.SelectElementFromNodeId(childElem, node, ref iSel);
				}
			}
		}
		#endregion

		#region ITagToolBoxProvider

		public IEnumerable<ITagToolBoxItem> GetTagToolBoxItemsWithPreferedImageSize(int iPreferedImageSize)
		{
			// Replaces the cached _toolBoxItems with items for the requested image size as a side
			// effect.
			_toolBoxItems = VisualObjectManager.Singleton.GetAvailableToolBoxItems(this
				, false
				, _htAvailableTargetVisualElements
				, _htAdditionalAvailableTargetVisualElements
				, _htNotAvailableTargetVisualElements
				, _htInverseAvailableTargetVisualElements
				, _visualInformationService2
				, iPreferedImageSize
				, false);

			var tagToolBoxItems = new List<ITagToolBoxItem>();
			foreach (IToolBoxItem item in _toolBoxItems)
			{
				if (item is ITagToolBoxItem)
				{
					tagToolBoxItems.Add((ITagToolBoxItem)item);
				}
			}

			return tagToolBoxItems;
		}

		public bool HasTagToolBoxItems
		{
			// Depends on the toolbox view type, not on whether any tag items exist.
			get { return _toolBoxView is ITagToolBoxView; }
		}

		/// <summary>
		/// visu & control specific layout which is determined by the active tags in the
		/// active target configuration
		/// </summary>
		public string TagConfiguration
		{
			get
			{
				// Kept in OptionHelper rather than in this instance.
				return OptionHelper.TagToolBoxTagConfiguration;
			}
			set
			{
				OptionHelper.TagToolBoxTagConfiguration = value;
			}
		}

		/// <summary>
		/// zoom-value (tag-toolbox only)
		/// value given in percent; 0 <= n <= 100
		/// - (0): listview is used to display tag toolbox
		/// - (1..100): treeview is used to display tag toolbox
		/// </summary>
		public int ZoomValue
		{
			get
			{
				return OptionHelper.TagToolBoxZoomValue;
			}
			set
			{
				OptionHelper.TagToolBoxZoomValue = value;
			}
		}
		#endregion

		internal TabOrderManager TabOrderManager
		{
			get { return _tabOrderManager; }
		}

		#region IVisualEditor2
		/// <summary>
		/// The renderer is only told while online, but the visibility info is always notified.
		/// </summary>
		public void OnVisibilityChanged(bool bVisible)
		{
			if (_onlineStateInfo.Online)
			{
				_onlineRenderer.OnVisibilityChanged(bVisible, this._nProjectHandle, this._objectGuid);
			}
			_onlineVisiblityInfo.NotifyVisibilityChanged(bVisible);
		}

		public void EnableVisibilityChangeNotification()
		{
			this._onlineVisiblityInfo.Enable();
		}
		#endregion
		#region IPropertyViewModelProviderSaveWhenFocusedConditionally
		public bool SaveEditor(_3S.ElreVia.PropertyView.IPropertyView propertyView)
		{
			// Always reports false for every property view.
			return false;
		}
		#endregion

		public void ResetPasteOffset()
		{
			// Also forgets the last pasted visualization, so the next paste starts at offset 0.
			_iPasteOffset = 0;
			_gdLastPastedVisu = Guid.Empty;
		}

		#region Position helpers

		internal class PositionAndElement
		{
			public int _iPosition;
			public IVisualElem _element;

			public PositionAndElement(int iPosition, IVisualElem element)
			{
				_iPosition = iPosition;
				_element = element;
			}

			public int Position
			{
				get { return _iPosition; }
			}

			public IVisualElem Element
			{
				get { return _element; }
			}
		}

		internal class PositionComparer : IComparer<PositionAndElement>
		{
			/// <summary>
			/// Orders ascending by Position; the Element is not compared.
			/// </summary>
			public int Compare(PositionAndElement x, PositionAndElement y)
			{
				return x.Position.CompareTo(y.Position);
			}
		}

		#endregion
	}
	#endregion
}
