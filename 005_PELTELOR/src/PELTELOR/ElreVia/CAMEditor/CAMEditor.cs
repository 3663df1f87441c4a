/*
 * Edits a CAM object held by the object manager inside a WinForms control. It shows the object on
 * a graph tab and a graph table tab, and on a tappet tab and a tappet table tab unless the OEM
 * customization hides them. The editor caches one meta object, fetched either for reading or for
 * modifying. Save writes that object back and drops it, so the next access fetches it again.
 * Delete, undo, redo and property-view edits change the CAM data content, snapshot it for undo
 * (undo and redo move the snapshot between the two lists), and push the result to every tab
 * window. The Selection is shared by the tab windows and the property view. Toolbox items are
 * rebuilt whenever the active tab changes.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.OnlineHelp;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.Core.Printing;
using _3S.ElreVia.Core;
using _3S.ElreVia.Controls;
using _3S.ElreVia.CAMObject;
using _3S.ElreVia.ToolBox;
using _3S.ElreVia.PropertyView;

using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CAMEditor
{
	[TypeGuid("{CDBA49B3-A64A-44f4-86B5-3F212C82D3CA}")]
	public class CAMEditor : System.Windows.Forms.UserControl, IEditor, IEditorView, IView, IHasToolBoxItems, IPropertyViewModelProvider, IPrintableEx, IHasAssociatedOnlineHelpTopic
	{
		#region private member

		/// <summary>
		/// Together with _nProjectHandle this identifies the edited object and drives Equals and
		/// GetHashCode. While the handle is -1, GetObjectToRead returns null.
		/// </summary>
		private System.Guid _objectGuid = Guid.Empty;
		private int _nProjectHandle = -1;
		/// <summary>
		/// Cached meta object, either a read copy or a modifiable copy. Null means the next
		/// GetObjectToRead or GetObjectToModify fetches it again; SetObject, Reload and Save reset
		/// it to null.
		/// </summary>
		private IMetaObject _metaObject = null;

		private TabPage _graphTab;
		private TabPage _tappetTab;
		private TabPage _graphTableTab;
		private TabPage _tappetTableTab;
		private CAMGraphWindow _graphWindow;
		private CAMTappetWindow _tappetWindow;
		private CAMGraphTableWindow _graphTableWindow;
		private CAMTappetTableWindow _tappetTableWindow;

		private IToolBoxView _toolBoxView = null;
		/// <summary>
		/// This field is static, so every editor instance shares it. Each UpdateToolBoxItems call
		/// replaces the array, and ToolBoxItems of every instance returns whatever was built last.
		/// </summary>
		private static IToolBoxItem[] s_toolBoxItems = null;

		/// <summary>
		/// The pointer item is always offered and ResetToolBox selects it. Picking any other item
		/// clears Selection in OnToolBoxViewSelectedItemChanged.
		/// </summary>
		public static readonly IToolBoxItem s_pointerToolBoxItem = new CAMPointerToolBoxItem();
		public static readonly IToolBoxItem s_pointToolBoxItem = new CAMPointToolBoxItem();
		public static readonly IToolBoxItem s_tappetToolBoxItem = new CAMTappetToolBoxItem();

		private IPropertyView _propertyView = null;
		private Hashtable _htPropertyNodes = new System.Collections.Hashtable();
		private IPropertyViewNodeItemFactory _propertyFactory = null;

		/// <summary>
		/// Stacks of ICAMDataContent snapshots whose last element is the top. SaveCAMDataForUndo
		/// pushes onto undolist and empties redolist. Undo and redo move the current content onto
		/// the opposite list before restoring the top snapshot.
		/// </summary>
		private ArrayList undolist = new ArrayList();
		private ArrayList redolist = new ArrayList();

		/// <summary>
		/// Backing field for Selection. It holds an ICAMPoint, ICAMSegment or ICAMTappet, or null
		/// when nothing is selected.
		/// </summary>
		private Object _Selection = null;

        #endregion

		public CAMEditor()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
			// The hidden tabs are decided before any window is built, so the window of a hidden
			// tab is never created and its field stays null. Later code checks those fields for
			// null.
			bool bHideTappets, bHideTappetTable;
			
			DetermineHiddenTabs(out bHideTappets, out bHideTappetTable);

				// The graph tab and the graph table tab are always created first, so they take
				// indices 0 and 1. The tappet tab and the tappet table tab follow only when they
				// are not hidden.
				_graphWindow = new CAMGraphWindow(this);
				_graphWindow.Dock = DockStyle.Fill;
		
				// add tab "CAM"
				_graphTab = new TabPage(Strings.TabnameCamGraphTab);
				_graphTab.Controls.Add(_graphWindow);
				_tabControl.TabPages.Add(_graphTab);

				// add table
				_graphTableWindow  = new CAMGraphTableWindow(this);
				_graphTableWindow.Dock = DockStyle.Fill;
				_graphTableTab = new TabPage(Strings.TabnameCamGraphTableTab);
				_graphTableTab.Controls.Add(_graphTableWindow);
				_tabControl.TabPages.Add(_graphTableTab);


            
			if(!bHideTappets)
			{
				_tappetWindow = new CAMTappetWindow(this);
				_tappetWindow.Dock = DockStyle.Fill;
		
				// add tab "Tappets"
				_tappetTab = new TabPage(Strings.TabnameCamTappetTab);
				_tappetTab.Controls.Add(_tappetWindow);
				_tabControl.TabPages.Add(_tappetTab);
			}

            
			if(!bHideTappetTable)
			{
				_tappetTableWindow = new CAMTappetTableWindow(this);
				_tappetTableWindow.Dock = DockStyle.Fill;
		
				// add tab "Tappet table"
				_tappetTableTab = new TabPage(Strings.TabnameCamTappetTableTab);
				_tappetTableTab.Controls.Add(_tappetTableWindow);
				_tabControl.TabPages.Add(_tappetTableTab);
			}
			// initial tab: "CAM", must be set before hooking the SelectedIndexChanged-Event
			_tabControl.SelectedTab = _graphTab; 

			_tabControl.Dock = DockStyle.Fill;
			// Selects nothing by itself. The handler clears Selection and rebuilds the toolbox
			// items whenever the user switches tabs.
			_tabControl.SelectedIndexChanged += new EventHandler(this._tabControl_SelectedIndexChanged);

			// Builds the item array for the initial graph tab, which is pointer plus point.
			// _toolBoxView is still null here, so no toolbox is notified.
			UpdateToolBoxItems();

			// Factory for the items and nodes built in GetPropertyRootNode.
			_propertyFactory = APEnvironment.CreatePropertyViewNodeItemFactory();

		}

		/// <summary>
		/// Reads the HideTabs value of the CAMEditor section and treats it as a sequence of
		/// strings. "Tappets" hides the tappet tab and "TappetTable" hides the tappet table tab.
		/// Other entries are ignored, and so is a value of any other type. Example: {"TappetTable"}
		/// gives bHideTappets false and bHideTappetTable true.
		/// </summary>
		private static void DetermineHiddenTabs(out bool bHideTappets, out bool bHideTappetTable)
		{
			bHideTappets = false;
			bHideTappetTable = false;

			IOEMCustomization oCustomization = APEnvironment.Engine.OEMCustomization;
			if(oCustomization.HasValue("CAMEditor", "HideTabs"))
			{
				System.Collections.Generic.IEnumerable<string> oEnumString = oCustomization.GetValue("CAMEditor", "HideTabs") as System.Collections.Generic.IEnumerable<string>;
				if(oEnumString != null)
				{
					foreach(string sEntry in oEnumString)
					{
						if(sEntry == "Tappets")
						{
							bHideTappets = true;
						}
						else if(sEntry == "TappetTable")
						{
							bHideTappetTable = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Two editors are equal when they edit the same object of the same project, whichever
		/// control instances they are.
		/// </summary>
		public override bool Equals(object obj)
		{
			CAMEditor cam = obj as CAMEditor;
			return ((cam != null) && (_nProjectHandle == cam._nProjectHandle)
				&& (_objectGuid.Equals(cam._objectGuid)));
		}

		public override int GetHashCode()
		{
			// Combines the same two fields that Equals compares, so equal editors get equal hash
			// codes.
			return _nProjectHandle.GetHashCode() ^ _objectGuid.GetHashCode();
		}

		// prints always full objects
		public IPrintPainterEx CreatePrintPainter(long nPosition, int nLength)
		{
			// The position and length are ignored; the painter is given the whole editor.
			return new CAMPrintPainter(this);
		}

		public string GetOnlineHelpKeyword()
		{
			return null;
		}
		/// <summary>
		/// Maps the selected tab index to a help topic. The fixed indices assume all four tabs are
		/// present. Index -1, for no selected tab, falls to the layout topic.
		/// </summary>
		public string GetOnlineHelpUrl()
		{
			switch(this._tabControl.SelectedIndex)
			{
				case 0:
					return "elrevia_softmotion.chm::/_sm_obj_cam_table_cam.htm";
				case 1:
					return "elrevia_softmotion.chm::/_sm_obj_cam_table_cam_table.htm";
				case 2:
					return "elrevia_softmotion.chm::/_sm_obj_cam_table_tappets.htm";
				case 3:
					return "elrevia_softmotion.chm::/_sm_obj_cam_table_tappet_table.htm";
				default:
					return "elrevia_softmotion.chm::/_sm_cam_editor_layout.htm";
			}
		}

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region IObjectWindow implementation

		public int ProjectHandle
		{
			get { return _nProjectHandle; }
		}

		public System.Guid ObjectGuid
		{
			get { return _objectGuid; }
		}

		/// <summary>
		/// Stores the new identity and drops the cached object before updating and refreshing all
		/// tab windows. The relationship check runs after that update, so the windows are already
		/// updated when the ArgumentException is thrown.
		/// </summary>
		public void SetObject(int nProjectHandle, System.Guid objectGuid)
		{
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			_metaObject = null;

			UpdateRefreshTabWindows(true);	// refresh is necessary here!

			if (!OpenAllowed()) 
			{
				throw new ArgumentException(Strings.ErrorCheckOpenCamEditor);
			}			
		}

		/// <summary>
		/// Opening is allowed only when the object can be read and CheckRelationships returns 0.
		/// The check runs against the parent object, or against null when the parent GUID is empty.
		/// A parent that cannot be read forbids opening.
		/// </summary>
		private bool OpenAllowed()
		{
			IMetaObject iMeta = GetObjectToRead();
			if(iMeta == null)
			{
				return false;
			}

			System.Guid parentGuid = iMeta.ParentObjectGuid;
			if(parentGuid == System.Guid.Empty)
			{
				return iMeta.Object.CheckRelationships(null, new IObject[0]) == 0;
			}
			else
			{
				IMetaObject parent = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, iMeta.ParentObjectGuid);
				if(parent == null)
				{
					return false;
				}

				return  (iMeta.Object.CheckRelationships(parent.Object, new IObject[0]) == 0);
			}
		}

		/// <summary>
		/// A cached object is only dropped, so the next access fetches it again. With no cache the
		/// object is fetched right away. Either way the windows are updated without a forced
		/// refresh.
		/// </summary>
		public void Reload()
		{
			if(_metaObject != null)
			{
				_metaObject = null;
			}
			else
			{
				GetObjectToRead();
			}
			UpdateTabWindows();
		}

		/// <summary>
		/// Writes back only a cached object that is modifiable, then drops it so later reads fetch
		/// the stored state. A cached read copy is kept and nothing is written.
		/// </summary>
		public void Save(bool bCommit)
		{
			if(_metaObject != null && _metaObject.IsToModify)
			{
				APEnvironment.ObjectMgr.SetObject(_metaObject, bCommit, this.Editor);
				_metaObject = null;
			}
		}

		#endregion

		#region IObjectEditorAccess

		/// <summary>
		/// Fetches lazily and keeps the result in _metaObject. With no object set (handle -1) it
		/// returns null.
		/// </summary>
		public IMetaObject GetObjectToRead()
		{
			if(_metaObject == null && _nProjectHandle != -1)
			{
				_metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
			}

			return _metaObject;
		}

		/// <summary>
		/// Reuses the cache only when it is already modifiable; otherwise it requests a modifiable
		/// copy, which replaces a read copy in the cache. Any exception returns null and leaves the
		/// cache as it was, because the assignment never happens.
		/// </summary>
		public IMetaObject GetObjectToModify()
		{
			try
			{
				if(_metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
				{
					return _metaObject;
				}

				_metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
				return _metaObject;
			}
			catch
			{
				return null;
			}
		}

		public IEditor Editor
		{
			get { return this; }
		}
		#endregion


		#region ITextEditor
		public void Mark(long nPosition, int nLength, object tag)
		{
			// no implementation
		}

		public void UnmarkAll(object tag)
		{
			// no implementation
		}
		#endregion

		#region IEditor interface

		public void Select(long nPosition, int nLength)
		{
			// no implementation
		}

		/// <summary>
		/// The editor has no text positions, so it reports an empty selection at -1.
		/// </summary>
		public void GetSelection(out long nPosition, out int nLength)
		{
			// provide dummies
			nPosition = -1;
			nLength = 0;
		}

		public int ComparePositions(long nPosition1, long nPosition2)
		{
			// always equal
			return 0;
		}

		/// <summary>
		/// Only delete, undo and redo are supported. Each one is enabled by the matching private
		/// property.
		/// </summary>
		public bool CanExecuteStandardCommand(System.Guid commandGuid)
		{
			if(commandGuid == Common.GUID_EDITDELETE)
			{
				return CanDelete;
			}
			else if (commandGuid == Common.GUID_EDITUNDO)
			{
				return CanUndo;
			}
			else if (commandGuid == Common.GUID_EDITREDO)
			{
				return CanRedo;
			}
			else
			{
				return false;
			}
		}

		public void ExecuteStandardCommand(System.Guid commandGuid)
		{ 
			// The content is snapshotted before DeleteObject so that undo can bring the deleted
			// point or tappet back.
			if(commandGuid == Common.GUID_EDITDELETE)
			{
				ICAMObject camObject = GetCAMObject(true);
				if(camObject != null)
				{
					SaveCAMForUndo(camObject);
					camObject.DeleteObject(Selection);
					Selection = null;
					UpdateTabWindows();
				}
			}
			else if (commandGuid == Common.GUID_EDITUNDO)
			{
				// Callers must check CanUndo first, because an empty undolist makes the index -1.
				// The current content goes to redolist before the top undo snapshot replaces it.
				ICAMObject camObject = GetCAMObject(true);
				if(camObject != null)
				{
					redolist.Add(camObject.GetCAMDataContent());
					camObject.SetCAMDataContent((ICAMDataContent)undolist[undolist.Count-1]);
					undolist.RemoveAt(undolist.Count-1);
					// Clears the reference to an item of the content that has just been replaced.
					Selection = null;
					UpdateTabWindows();
				}
			}
			else if (commandGuid == Common.GUID_EDITREDO)
			{
				ICAMObject camObject = GetCAMObject(true);
				if(camObject != null)
				{
					// Mirror of undo: the current content is pushed to undolist before the top
					// redo snapshot is restored.
					undolist.Add(camObject.GetCAMDataContent());
					camObject.SetCAMDataContent((ICAMDataContent)redolist[redolist.Count-1]);
					redolist.RemoveAt(redolist.Count-1);
					Selection = null;
					UpdateTabWindows();
				}
			}
		}

		public Control Control
		{
			get { return this; }
		}

		public Control[] Panes
		{
			get 
			{
				// Only the graph tab page is exposed as a pane.
				return (new Control[] { _graphTab });
			}
		}

		public string Caption
		{
			get
			{
				return APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid).Name;
			}
		}
	
		public string Description
		{
			get
			{
				return APEnvironment.ObjectMgr.GetFullName(_nProjectHandle, _objectGuid);
			}
		}

		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CAMEditor.Resources.CAMObjectSmall.ico"); }
		}

		public Icon LargeIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CAMEditor.Resources.CAMObjectLarge.ico"); }
		}

		public DockingPosition DefaultDockingPosition
		{
			get { return DockingPosition.Floating; }
		}

		public DockingPosition PossibleDockingPositions
		{
			get { return DockingPosition.Floating; }
		}

		#endregion

		#region properties

		private bool CanDelete
		{
			// Only points and tappets can be deleted; a selected segment or no selection disables
			// delete.
			get { return Selection is ICAMPoint || Selection is ICAMTappet; }
		}

		private bool CanUndo
		{
			get { return this.undolist.Count > 0; }
		}

		private bool CanRedo
		{
			get { return this.redolist.Count > 0; }
		}

		private ICAMObject CAMObject
		{
			get { return (ICAMObject)GetObjectToRead().Object; }
		}

		/// <summary>
		/// Returns null when no meta object is available or when the handle or GUID is reported
		/// invalid. Other exceptions from the read path propagate. The modify path already turns
		/// every exception into null.
		/// </summary>
		internal ICAMObject GetCAMObject(bool bToModify)
		{
			IMetaObject meta = null;
			try
			{
				if (bToModify)
				{
					meta = GetObjectToModify();
				}
				else
				{
					meta = GetObjectToRead();
				}
			}
			catch (InvalidProjectHandleException)
			{
			}
			catch (InvalidObjectGuidException)
			{
			}
			if (meta == null)
			{
				return null;
			}
			return (ICAMObject)meta.Object;
		}
		#endregion

		#region updateTabWindows

		/// <summary>
		/// delegates the update request to all activated tabs
		/// </summary>
		public void UpdateTabWindows()
		{
			UpdateRefreshTabWindows(false);
		}


		/// <summary>
		/// Update the object in all the windows, so that the modified object is current in all windows.
		/// If the parameter is set, a complete update is made.
		/// Refresh here is only necessary, if other windows (i.e. table) can modify the object, otherwise the modification is just done on the graphic window
		/// </summary>
		/// <param name="bRefresh"></param>
		private void UpdateRefreshTabWindows(bool bRefresh)
		{
			// The graph windows and graph table windows always exist. The tappet windows are
			// null-checked because DetermineHiddenTabs may have left them out. Refresh forces a
			// repaint on top of UpdateObject.
			_graphWindow.UpdateObject();
			if (bRefresh)
			{
				_graphWindow.Refresh();
			}
			if(_tappetWindow != null)
			{
				_tappetWindow.UpdateObject();
				if (bRefresh)
				{
					_tappetWindow.Refresh();
				}
			}
			_graphTableWindow.UpdateObject();
			if (bRefresh)
			{
				_graphTableWindow.Refresh();
			}
			if(_tappetTableWindow != null)
			{
				_tappetTableWindow.UpdateObject();
				if (bRefresh)
				{
					_tappetTableWindow.Refresh();
				}
			}
		}

		#endregion updateTabWindows

		#region Selection property

		public object Selection
		{
			get
			{
				return _Selection;
			}
			set
			{
				_Selection = value;

				// Only the field is stored while another view is active. The windows and the
				// property model are updated only while this editor is the frame's active view.
				if (APEnvironment.Engine.Frame.ActiveView == this)
				{
					this.UpdateTabWindows();

					if (null != _propertyView)
					{
						_propertyView.UpdateModel();
					}
				}
			}
		}

		#endregion

		#region _tabControl

        private TabControl _tabControl;
        private System.ComponentModel.Container components;

        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager oResource = new System.ComponentModel.ComponentResourceManager(typeof(CAMEditor));
			this._tabControl = new System.Windows.Forms.TabControl();
			this.SuspendLayout();
			// 
			// _tabControl
			// 
			oResource.ApplyResources(this._tabControl, "_tabControl");
			this._tabControl.Name = "_tabControl";
			this._tabControl.SelectedIndex = 0;
			this.Controls.Add(this._tabControl);
			// 
			// CamEditor
			// 
			this.Name = "CamEditor";
			oResource.ApplyResources(this, "$this");
			this.ResumeLayout(false);
		}

		/// <summary>
		/// reacts on change of active tab
		/// - resets selected object
		/// - update toolBox items
		/// </summary>
        private void _tabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Goes through the Selection setter, so the windows and the property view update as
			// well. The toolbox then gets the tools of the new tab.
			this.Selection = null;
			this.UpdateToolBoxItems();

			// AdjustColumns of _tappetTableWindow
			if(_tabControl.SelectedIndex == 3 && _tappetTableWindow != null)
			{
				_tappetTableWindow.AdjustColumns();
			}
		}

		#endregion TabControlHandling



		#region toolBox

		/// <summary>
		/// Resets the toolbox item pointer as toolbox item currentlyselected
		/// </summary>
		public void ResetToolBox()
			{
			// With no toolbox view open, _toolBoxView is null. The resulting exception is
			// swallowed, as the existing comment explains.
			try
				{
				this._toolBoxView.SelectedItem = s_pointerToolBoxItem;
				}
			catch { }		// to avoid error when toolbox no available (i.e. standalone usage)
			}

		/// <summary>
		/// The pointer is always offered. The point tool is added on the graph tab and the tappet
		/// tool on the tappet tab.
		/// </summary>
		private void UpdateToolBoxItems()
		{
			ArrayList itemList = new ArrayList();

			itemList.Add(s_pointerToolBoxItem);
			if(_tabControl.SelectedTab == _graphTab)
			{
				itemList.Add(s_pointToolBoxItem);
			}
			if (_tabControl.SelectedTab == _tappetTab && _tappetTab != null)
			{
				itemList.Add(s_tappetToolBoxItem);
			}

			// Example: on the graph tab the array is [pointer, point], and on the graph table tab
			// it is [pointer].
			s_toolBoxItems = new IToolBoxItem[itemList.Count];
			itemList.CopyTo(s_toolBoxItems);
			if (this._toolBoxView != null)
			{
				// Tells an open toolbox to query ToolBoxItems again for this editor.
				this._toolBoxView.InvalidateItems(this);
			}
		}

		public IToolBoxItem[] ToolBoxItems
		{
			get { return s_toolBoxItems; }
		}

		/// <summary>
		/// Returns the toolbox selection only when it belongs to the current array. For instance, a
		/// point tool that stays selected after switching to a table tab yields null.
		/// </summary>
		public IToolBoxItem SelectedToolBoxItem
		{
			get
			{
				if (this._toolBoxView != null)
				{
					IToolBoxItem item = this._toolBoxView.SelectedItem;
					if (Array.IndexOf(s_toolBoxItems, item) >= 0)
					{
						return item;
					}
				}
				return null;
			}
		}

		#endregion toolbox

		#region FrameEvents

		/// <summary>
		/// Adopts the first toolbox view that opens and follows its selection changes. Any other
		/// view opening passes the current height to the graph window.
		/// </summary>
		private void OnFrameViewOpened(object sender, ViewEventArgs e)
		{
			if (e == null) throw new ArgumentNullException("e");
			if (e.View == null) throw new ArgumentException("e.View is null.");

			if (e.View is IToolBoxView && this._toolBoxView == null)
			{
				this._toolBoxView = (IToolBoxView)e.View;
				this._toolBoxView.SelectedItemChanged +=
					new EventHandler(OnToolBoxViewSelectedItemChanged);
			}
			else
			{
				_graphWindow.SetFinalHeight(this.Height);
			}

		}

		private void OnToolBoxViewSelectedItemChanged(object sender, EventArgs e)
		{
			// Choosing a drawing tool drops the current selection. A null result, meaning the item
			// is not among the current tab's items, also differs from the pointer and clears it.
			if (this.SelectedToolBoxItem != s_pointerToolBoxItem)
			{
				this.Selection = null;
			}
		}

		private void OnFrameViewClosed(object sender, ViewEventArgs e)
		{
			if (e == null) throw new ArgumentNullException("e");
			if (e.View == null) throw new ArgumentException("e.View is null.");

			// Detaches only from the toolbox this editor follows. Views closing for other reasons
			// are ignored.
			if (e.View == this._toolBoxView)
			{
				this._toolBoxView.SelectedItemChanged -=
					new EventHandler(OnToolBoxViewSelectedItemChanged);
				this._toolBoxView = null;
			}
		}
		#endregion FrameEvents

		#region properties

		/// <summary>
		/// Frame events are attached whenever a window handle is created and detached in
		/// OnHandleDestroyed. Removal with a new delegate works because delegates compare by target
		/// and method.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			APEnvironment.Engine.Frame.ViewOpened +=
				new ViewEventHandler(OnFrameViewOpened);
			APEnvironment.Engine.Frame.ViewClosed +=
				new ViewEventHandler(OnFrameViewClosed);
			if (this._toolBoxView != null)
			{
				this._toolBoxView.SelectedItemChanged +=
					new EventHandler(OnToolBoxViewSelectedItemChanged);
			}
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);

			// The property-change handler is detached first. PropertyRootNodes returns an empty
			// array while _propertyView is null, so the final UpdateModel leaves the view with an
			// empty model.
			if (_propertyView != null)
			{
				((IPropertyViewEx2)_propertyView).ChangedViewProperties -= new PropertyViewModelEventHandler(this.OnPropertiesChanged);

				// _propertyView is set to null to avoid accessing a disposed object by Invalidate() from the DocuTabStrip
				IPropertyView _tempPropView   = _propertyView;
				_propertyView = null;
				_tempPropView.UpdateModel();
			}

			APEnvironment.Engine.Frame.ViewOpened -=
				new ViewEventHandler(OnFrameViewOpened);
			APEnvironment.Engine.Frame.ViewClosed -=
				new ViewEventHandler(OnFrameViewClosed);
			if (this._toolBoxView != null)
			{
				this._toolBoxView.SelectedItemChanged -=
					new EventHandler(OnToolBoxViewSelectedItemChanged);
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			/// Tools that are initially open

			//open toolbox auto to make graphbuilder visible
			this._toolBoxView = APEnvironment.Engine.Frame.OpenView(Common.GUID_TOOLBOXVIEWFACTORY, null) as IToolBoxView;
			if (this._toolBoxView != null)
			{
				this._toolBoxView.SelectedItemChanged +=
					new EventHandler(OnToolBoxViewSelectedItemChanged);
			}

			//open property window to make graph values visible
			if (_propertyView == null)
			{
				// The property view is opened once per instance. The direct cast requires the view
				// to implement IPropertyViewEx2 so that edits reach OnPropertiesChanged.
				_propertyView = (IPropertyView)APEnvironment.Engine.Frame.OpenView(Common.GUID_PROPERTYVIEWFACTORY, null);
				((IPropertyViewEx2)_propertyView).ChangedViewProperties += new PropertyViewModelEventHandler(this.OnPropertiesChanged);
			}
		}
		#endregion

		#region undo/redo

		/// <summary>
		/// stores in the list of undo objects the actual objec to provide one undo-object
		/// </summary>
		/// <param name="co">the actual CAM object</param>
		public void SaveCAMForUndo(ICAMObject co)
		{
			// A null object is ignored and nothing is pushed.
			if (co != null)
			{
				ICAMDataContent o = co.GetCAMDataContent();
				SaveCAMDataForUndo(o);
			}
		}
		
		/// <summary>
		/// stores given CAMDataContent into Undolist
		/// </summary>
		/// <param name="cdc">CAMDataContent</param>
		public void SaveCAMDataForUndo(ICAMDataContent cdc)
		{
			// Any new edit invalidates the redo history.
			this.undolist.Add(cdc);
			// make redolist empty after modification that is diverse from undo or redo
			this.redolist.Clear();
		}
	
		#endregion undo/redo

		#region propertyview
		
		public IPropertyViewComparer PropertyComparer 
		{
			get
			{
				return null;
			}
		}

		public IPropertyViewFilter PropertyFilter 
		{
			get
			{
				return null;
			}
		}

		public IPropertyViewNode[] PropertyRootNodes 
		{
			get
			{
				// Rebuilt from scratch on every read; the view calls this after UpdateModel.
				_htPropertyNodes.Clear();

				if(_propertyView == null)
				{
					return new IPropertyViewNode[0];
				}

				try
				{
					ArrayList nodesAL = new ArrayList();
					// At most one root node is returned, built for the current selection.
					if(Selection != null)
					{
						nodesAL.Add(GetPropertyRootNode(Selection));
					}
					IPropertyViewNode[] nodes = new IPropertyViewNode[nodesAL.Count];
					nodesAL.CopyTo(nodes);
					return nodes;
				}
				catch(_3S.ElreVia.Core.Objects.InvalidProjectHandleException)
				{
					return new IPropertyViewNode[0];
				}
			}
		}

		/// <summary>
		/// gets the properties of the selected CAMObject
		/// </summary>
		/// <param name="o">the selected object</param>
		/// <returns>treestructure of properties of the CAM Object</returns>
		IPropertyViewNode GetPropertyRootNode(object o)
		{
			// Builds a root node with an empty item and adds children according to the kind of
			// selection. An ICAMPoint2 gets five REAL nodes X, Y, V, A and J, whose access comes
			// from the Is*Editable flags. A segment gets one ENUM node for its type, and a tappet
			// gets X plus two ENUM pass nodes. A point that is not an ICAMPoint2 yields a root
			// with no children.
			ICAMObject camObject = (ICAMObject)GetObjectToRead().Object;

			// create root node of propertyView
			IPropertyViewItem item = _propertyFactory.CreatePropertyViewItem(); 
			IPropertyViewNode rootNode = _propertyFactory.CreatePropertyViewNode();
			rootNode.Item = item;

			// init ConverterIEC
			IConverterToIEC convTo = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.DisplayText);	// use class to deal with PLC Float as real

			if(o is ICAMPoint)
			{
				ICAMPoint point = (ICAMPoint)o;

				if(point is ICAMPoint2)
				{
					ICAMPoint2 point2 = (ICAMPoint2)point;
					IPropertyViewNode subnode = null;

					// X
					item = _propertyFactory.CreatePropertyViewItem();
					item.Name = "X";
					item.Description = Strings.X_Description;
					// OnPropertiesChanged matches on the item names "X" to "J" set in these
					// blocks, so the two must stay in step.
					item.Access = point2.IsXEditable?PropertyViewAccess.ReadWrite:PropertyViewAccess.ReadOnly;
					item.Type  = PropertyViewType.REAL;
					item.DataObject = convTo.GetReal(((ICAMPoint)point2).X, TypeClass.REAL);
					subnode = _propertyFactory.CreatePropertyViewNode();
					subnode.Item = item;
					rootNode.AppendChild(subnode);

					// Y
					item = _propertyFactory.CreatePropertyViewItem();
					item.Name = "Y";
					item.Description = Strings.Y_Description;
					item.Access = point2.IsYEditable?PropertyViewAccess.ReadWrite:PropertyViewAccess.ReadOnly;
					item.Type  = PropertyViewType.REAL;
					item.DataObject = convTo.GetReal(((ICAMPoint)point2).Y, TypeClass.REAL);
					subnode = _propertyFactory.CreatePropertyViewNode();
					subnode.Item = item;
					rootNode.AppendChild(subnode);

					// V
					item = _propertyFactory.CreatePropertyViewItem();
					item.Name = "V";
					item.Description = Strings.V_Description;
					item.Access = point2.IsVEditable?PropertyViewAccess.ReadWrite:PropertyViewAccess.ReadOnly;
					item.Type  = PropertyViewType.REAL;
					item.DataObject = convTo.GetReal(((ICAMPoint)point2).V, TypeClass.REAL);
					subnode = _propertyFactory.CreatePropertyViewNode();
					subnode.Item = item;
					rootNode.AppendChild(subnode);

					// A
					item = _propertyFactory.CreatePropertyViewItem();
					item.Name = "A";
					item.Description = Strings.A_Description;
					item.Access = point2.IsAEditable?PropertyViewAccess.ReadWrite:PropertyViewAccess.ReadOnly;
					item.Type  = PropertyViewType.REAL;
					item.DataObject = convTo.GetReal(((ICAMPoint)point2).A, TypeClass.REAL);
					subnode = _propertyFactory.CreatePropertyViewNode();
					subnode.Item = item;
					rootNode.AppendChild(subnode);

					// J
					item = _propertyFactory.CreatePropertyViewItem();
					item.Name = "J";
					item.Description = Strings.J_Description;
					item.Access = point2.IsJEditable?PropertyViewAccess.ReadWrite:PropertyViewAccess.ReadOnly;
					item.Type  = PropertyViewType.REAL;
					item.DataObject = convTo.GetReal(((ICAMPoint)point2).J, TypeClass.REAL);
					subnode = _propertyFactory.CreatePropertyViewNode();
					subnode.Item = item;
					rootNode.AppendChild(subnode);
				}
			}
			else if (o is ICAMSegment)
			{
				ICAMSegment seg = (ICAMSegment)o;

				// Segment Type
				item = _propertyFactory.CreatePropertyViewItem();
				item.Name = Strings.SegmentType;
				item.Description = Strings.SegmentType_Description;
				item.Access = PropertyViewAccess.ReadWrite;
				item.Type = PropertyViewType.ENUM;
				item.DataObject = seg.GetType();
				// The choices are the segment manager's SegmentTypes. The current type is wrapped
				// in a one-element list, and OnPropertiesChanged later receives the chosen entry
				// as an index into that same list.
				item.ObjectWrapper = new EnumPropertyWrapper(camObject.CAMSegmentManager.SegmentTypes);
				ArrayList temp = new ArrayList(1);
				temp.Add(seg.SegmentType);
				item.ObjectWrapper.StandardObject =item.ObjectWrapper.ConvertToStandardObject(temp);
				IPropertyViewNode subnode = _propertyFactory.CreatePropertyViewNode();
				subnode.Item = item;
				rootNode.AppendChild(subnode);								
			}


            /* BEGIN CR16.65 Tappet tracks */
			else if (o is ICAMTappet)
			{
				ICAMTappet tappet = (ICAMTappet)o;
				IPropertyViewNode subnode = null;

				// X
				item = _propertyFactory.CreatePropertyViewItem();
				item.Name = "X";
				item.Description = Strings.X_Description;
				item.Access = PropertyViewAccess.ReadWrite;
				item.Type  = PropertyViewType.REAL;
				item.DataObject = convTo.GetReal(tappet.X, TypeClass.REAL);
				subnode = _propertyFactory.CreatePropertyViewNode();
				subnode.Item = item;
				rootNode.AppendChild(subnode);

				
				// PositivePass
				string[] strList = new string[]{Strings.TappetAction_None, Strings.TappetAction_On, Strings.TappetAction_Off, Strings.TappetAction_Inv};
				item = _propertyFactory.CreatePropertyViewItem();
				item.Name = Strings.Tappet_PositivePass;
				item.Description = Strings.PositivePass_Description;
				item.Access = PropertyViewAccess.ReadWrite;
				item.Type = PropertyViewType.ENUM;
				item.DataObject = tappet.GetType();
				item.ObjectWrapper = new EnumPropertyWrapper(strList);
				ArrayList temp = new ArrayList(1);
				temp.Add(strList[(int)tappet.PositivePass.ActionType]);
				item.ObjectWrapper.StandardObject =item.ObjectWrapper.ConvertToStandardObject(temp);
				subnode = _propertyFactory.CreatePropertyViewNode();
				subnode.Item = item;
				rootNode.AppendChild(subnode);								
				
				// NegativePass
				item = _propertyFactory.CreatePropertyViewItem();
				item.Name = Strings.Tappet_NegativePass;
				item.Description = Strings.NegativePass_Description;
				item.Access = PropertyViewAccess.ReadWrite;
				item.Type = PropertyViewType.ENUM;
				item.DataObject = tappet.GetType();
				item.ObjectWrapper = new EnumPropertyWrapper(strList);
				temp = new ArrayList(1);
				temp.Add(strList[(int)tappet.NegativePass.ActionType]);
				item.ObjectWrapper.StandardObject =item.ObjectWrapper.ConvertToStandardObject(temp);
				subnode = _propertyFactory.CreatePropertyViewNode();
				subnode.Item = item;
				rootNode.AppendChild(subnode);								
			}
            /* END CR16.65 Tappet tracks */
            
			return rootNode;
		}


		public string ProviderName 
		{
			// An empty provider name.
			get { return ""; }
		}


		public event PropertyViewModelEventHandler ChangedProperties;


		/// <summary>
		/// Handles values edited in the property view. Without a modifiable object or a selection
		/// it only redraws the view. Otherwise it edits a clone of the selected item and writes it
		/// back only when a value really differs. In that case it pushes the pre-edit snapshot to
		/// undo and re-selects the stored item.
		/// </summary>
		private void OnPropertiesChanged(object sender, PropertyViewModelEventArgs e)
		{
			object iecvalue = null;
			TypeClass convtypeclass = default(TypeClass);
			double inputValue = 0;
			
			ICAMObject co = this.GetCAMObject(true);
			if(co == null)
			{
			this.UpdatePropertyView();
			return;
			}
			// Taken before any change so it can go onto the undo list. It is pushed only when
			// something was actually modified.
			ICAMDataContent ccc = co.GetCAMDataContent();


			if(this.Selection == null)
			{
			this.UpdatePropertyView();
			return;
			}

			if(this.Selection is ICAMPoint)
			{
				// The clone takes the new values, while Selection still points to the original so
				// that its index can be found afterwards.
				ICAMPoint p = (ICAMPoint)((ICAMPoint)this.Selection).Clone();
				bool isOneValueModified = false;

				for(int i=0; i<e.Nodes.Length; i++)
				{
					IPropertyViewNode node = e.Nodes[i];
					IConverterFromIEC convFrom = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
					try
					{
						inputValue = 0.0;
						//Bug with too big values from the integer-part (clipping before 3. position after comma...)
						if (e.Values[i].ToString().IndexOf('.') == -1)
						{
							//input has no factional part
							//->convert(string -> int64)-> convert(int64 -> double)
							inputValue = Int64.Parse(e.Values[i].ToString());
						}
						else
						{
							//IEC-Conversion within a constant literal analogous to "3.14159265"
							convFrom.GetReal(e.Values[i].ToString(), out iecvalue, out convtypeclass);
							inputValue = (double)iecvalue;
						}

						// All nodes are processed here without an early exit, so several point
						// values can change in one event.
						switch(node.Item.Name)
						{
							case "X":
								isOneValueModified = isOneValueModified || !p.X.Equals(inputValue);
								p.X = inputValue;
								break;
							
							case "Y":
								isOneValueModified = isOneValueModified || !p.Y.Equals(inputValue);
								p.Y = inputValue;
								break;

							case "V":
								isOneValueModified = isOneValueModified || !p.V.Equals(inputValue);
								p.V = inputValue;
								break;

							case "A":
								isOneValueModified = isOneValueModified || !p.A.Equals(inputValue);
								p.A = inputValue;
								break;

							case "J":
								isOneValueModified = isOneValueModified || !p.J.Equals(inputValue);
								p.J = inputValue;
								break;
						}
					}
					catch {}
				}
				if(isOneValueModified)
				{
					this.SaveCAMDataForUndo(ccc);
					int i = co.GetIndexOfPoint((ICAMPoint)this.Selection);
					co.ModifyPoint(i, p);
					// Re-reads the point stored at the same index, so the selection refers to the
					// content as it is now. The setter also updates the windows.
					this.Selection = co.GetPoint(i);
					this.UpdateTabWindows();
				}
			}
			if(this.Selection is ICAMSegment)
			{
				ICAMSegment ss = (ICAMSegment)((ICAMSegment)this.Selection).Clone();

				bool isOneValueModified = false;
				// Stops at the first node that changes the type.
				for(int i=0; i<e.Nodes.Length && !isOneValueModified; i++)
				{
					if( e.Nodes[i].Item.Name == Strings.SegmentType)
					{
						isOneValueModified = isOneValueModified || !ss.SegmentType.Equals(
							co.CAMSegmentManager.SegmentTypes[(int)e.Values[i]]);			
						if( isOneValueModified) 
						{						
							// A new segment of the chosen type is created between the same start
							// and end points. The null check below guards the write-back.
							ss = co.CAMSegmentManager.CreateSegment(co.CAMSegmentManager.SegmentTypes[(int)e.Values[i]], ss.StartPoint, ss.EndPoint);
						}

					}
				}
				if(isOneValueModified && ss != null)
				{
					this.SaveCAMDataForUndo(ccc);
					int i = co.GetIndexOfSegment((ICAMSegment)this.Selection);
					co.ModifySegment(i, ss);
					this.Selection = co.GetSegment(i);
					this.UpdateTabWindows();
				}

			}


            /* BEGIN CR16.65 Tappet tracks */
			if(this.Selection is ICAMTappet)
			{
				ICAMTappet t = (ICAMTappet)((ICAMTappet)this.Selection).Clone();
				bool isOneValueModified = false;
				for(int i=0; i<e.Nodes.Length && !isOneValueModified; i++)
				{
					// Node indices follow the order used in GetPropertyRootNode: 0 is X, 1 is
					// PositivePass and 2 is NegativePass.
					switch(e.Nodes[i].Index)
					{
						case 0:
							// x starts at the current value, so input that fails to parse leaves X
							// unchanged and records no modification.
							double x = t.X;
							try
							{
								IConverterFromIEC convFrom = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
								if (e.Values[i].ToString().IndexOf('.') == -1)
								{
									//input has no factional part
									x = Int64.Parse(e.Values[i].ToString());
								}
								else
								{
									//IEC-Conversion within a constant literal analogous to "3.14159265"
									convFrom.GetReal(e.Values[i].ToString(), out iecvalue, out convtypeclass);
									x = (double)iecvalue;
								}
							}
							catch{}
							isOneValueModified = isOneValueModified || !t.X.Equals(x);
							t.X = x;
							break;
						case 1:
							// The returned value is cast directly to the enum, which relies on the
							// display order of strList.
							isOneValueModified = isOneValueModified || t.PositivePass.ActionType != (CAMTappetActionType)e.Values[i];
							t.PositivePass.ActionType = (CAMTappetActionType)e.Values[i];
							break;
						case 2:
							isOneValueModified = isOneValueModified || t.NegativePass.ActionType != (CAMTappetActionType)e.Values[i];
							t.NegativePass.ActionType = (CAMTappetActionType)e.Values[i];
							break;
					}
				}
				if(isOneValueModified && t != null)
				{
					// Tappet tracks are reachable only through ICAMObject2. Without it nothing is
					// stored or pushed to undo, but the windows still update.
					ICAMObject2 co2 = co as ICAMObject2;
					if(co2 != null)
					{
						this.SaveCAMDataForUndo(ccc); // only necessary when tappettrack is modified
						// Finds the first track containing the selected tappet, replaces that
						// tappet with the clone, and selects the clone.
						for(int i=0; i<co2.NumberOfTappetTracks; i++)
						{
							ICAMTappetTrack tt = co2.GetTappetTrack(i);
							if(tt.GetIndexOfTappet((ICAMTappet)this.Selection) != -1)
							{
								tt.ModifyTappet((ICAMTappet)this.Selection, t);
								this.Selection = t;
								break;
							}
						}
					}
					this.UpdateTabWindows();
				}
			}
			/* END CR16.65 Tappet tracks */
		}

		private void UpdatePropertyView()
		{
			// Requires _propertyView to be set; it is null before OnLoad and after
			// OnHandleDestroyed.
			_propertyView.UpdateModel();
		}

#endregion properties
	}
}
