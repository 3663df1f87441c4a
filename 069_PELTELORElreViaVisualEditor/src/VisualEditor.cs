/*
 * Implements a WinForms user control for editing and showing a visualization built from visual
 * elements. It holds the state that its painting, editing and online code share: zoom factor,
 * scroll position, canvas size, transformation matrices and hosted child controls. Both
 * constructors run Initialize, which checks the painter assembly version, turns on double-buffered
 * user painting, fills the zoom presets and builds the matrices and helper objects. In-place text
 * editing runs OpenEdit, then the hidden TextBox, then OnKeyPressed or FinishEnterInput, then
 * ChangeElementText, which records an undoable action and refreshes the views. UpdateAutoScroll
 * sets _sizeExtensionTopLeft so elements at negative coordinates fall inside the scroll range, and
 * UpdateMatrices folds that offset into the canvas-to-control mapping.
 */
using _3S.ElreVia.VisualEditor;
namespace PELTELOR.ElreVia.VisualEditor
{
	#region Using declarations
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.ComponentModel;
	using System.Windows.Forms;

	using _3S.ElreVia.Core;
	using _3S.ElreVia.Core.Components;
	using _3S.ElreVia.Core.Commands;
	using _3S.ElreVia.Core.Objects;
	using _3S.ElreVia.Core.Views;
	// using _3S.ElreVia.Core.Messaging; // host namespace that nothing here uses (the stand-in has no type in it)
	using _3S.ElreVia.Core.OnlineHelp;

	// using _3S.ElreVia.Engine; // host namespace that nothing here uses (the stand-in has no type in it)
	using PELTELOR.ElreVia.VisualElemRepository;
	using _3S.ElreVia.VisualElem;
	using _3S.ElreVia.VisualObject;
	using _3S.ElreVia.LanguageModelUtilities;
	using _3S.ElreVia.VisualStyles;

	using _3S.ElreVia.PropertyView;
	using _3S.ElreVia.PropertyView2;

	using _3S.ElreVia.OnlineUI;

	using _3S.ElreVia.OnlineExpressionInterpreter;

	// using _3S.ElreVia.TargetSettings; // host namespace that nothing here uses (the stand-in has no type in it)

	using _3S.ElreVia.DeviceObject;

	// using _3S.ElreVia.OptionStorage; // host namespace that nothing here uses (the stand-in has no type in it)

	using _3S.ElreVia.ToolBox;

	using _3S.ElreVia.ControlsContrib.CommandBar;


#endregion

	#region Attributes
	[TypeGuid("{C37424E6-427E-4ac9-B51F-3F2E74B54CA3}")]
	[AssociatedOnlineHelpTopicAttribute("core_visualization.chm::/_visu_editor.htm")]
	[AssociatedOnlineHelpTopicAttribute("core_Visualization.chm::/f_visualization_editor.htm")]
	[AssociatedOnlineHelpTopicAttribute("ELREVIA.chm::/core_visualeditor_editor_home.htm")]
	#endregion

	public partial class VisualEditor : UserControl, IVisualEditor3, IVisualEditor2, IVisualEditor, IEditorView, IView, IEditor,
		IPropertyViewModelProvider4, IPropertyViewModelProvider3, IPropertyViewModelProvider2, IPropertyViewModelProvider,
		IHasOnlineMode2, IHasOnlineMode, IHasTagToolBoxItems, IHasToolBoxItems2, IHasToolBoxItems,
		IGenericInterfaceExtensionProvider, IKeyHandlingView, IVisualElemListProvider,
		IHasAssociatedOnlineHelpTopic2, IHasAssociatedOnlineHelpTopic, INotifyOnVisibilityChanged,
		IPropertyViewModelProviderSaveWhenFocusedConditionally, IVisualEditorCopyPasteCounter, IPropertyView2Support
	{
		#region Visualizer Element propertie names

		/// <summary>
		/// Member identifiers passed to GetVisualElemMember in OpenEdit to read an element's font
		/// and its horizontal and vertical text alignment.
		/// </summary>
		public const string FONT = "m_pStaticTextProperties..Font";
		public const string HORIZONTAL_ALIGNMENT = "m_pStaticTextProperties..HorizontalAlignment";
		public const string VERTICAL_ALIGNMENT = "m_pStaticTextProperties..VerticalAlignment";
		public const string ISOTROPIC_TYPE = "m_nIsotropicType";

		#endregion

		#region const Number

		// Monitoring-Timer intervall in millisec
		public const int MONITORING_UPDATE_TIME_MS = 200;

		/// <summary>
		/// Limit in canvas units for how far negative element coordinates may stretch the scroll
		/// area. UpdateAutoScroll scales it by the zoom, so at zoom 2 the bounds are clamped at
		/// -10000.
		/// </summary>
		public const int SCREEN_LIMIT = 5000;
		private const int DRAGGING_SYMBOL_WIDTH_AND_HIGHT = 17;
		private const int DRAGGING_SYMBOL_OFFSET_X = 10;
		private const int DRAGGING_SYMBOL_OFFSET_Y = -8;

		/// <summary>
		/// One-pixel correction that OpenEdit uses to inset the edit box horizontally and from the
		/// top or bottom edge of the element.
		/// </summary>
		public const int BACKIMG_CORRECTION = 1;

		public const int IDM_EXTRASALIGNLEFT = 0;
		public const int IDM_EXTRASALIGNRIGHT = 1;
		public const int IDM_EXTRASALIGNTOP = 2;
		public const int IDM_EXTRASALIGNBOTTOM = 3;
		public const int IDM_EXTRASALIGNHCENTER = 4;
		public const int IDM_EXTRASALIGNVCENTER = 5;

		/// <summary>
		/// Standard Win32 message numbers for vertical scroll, horizontal scroll and mouse wheel;
		/// WndProc watches for them.
		/// </summary>
		private const int WM_VSCROLL = 277;
		private const int WM_HSCROLL = 276;
		private const int WM_MOUSEWHEEL = 522;

		#endregion 

		#region const string

		private const int PASTE_OFFSET = 10;


		#endregion

		#region Fields

		#region Edit

		/// <summary>
		/// Single hidden TextBox created in Initialize and added to Controls. OpenEdit places and
		/// shows it over _veEdit, and FinishInput hides it again.
		/// </summary>
		private TextBox m_tbEdit;

		#endregion

		//------------------------------------------------------------+
		//    Main Window variables                                   |
		//------------------------------------------------------------+
		private IPropertyView _propertyView;
		private IToolBoxView _toolBoxView;

		// Zoom für einzelnes Visualisierungsobjekt
		private float _fZoomFactor = 1.0f;
		// Hashtable contains all UI-controls shown within the editor
		// Must be managed here due to the fact, that our editor panel "CompoundVisualEditorWnd" (in this project contains:
		// a) our editor and b) its scrollbars...
		// ALSO: A child control can only be painted within the current parent control !!!
		private Hashtable _htCurrentOpenControls = new Hashtable();
		// Stores all currently open controls that show web pages
		// Value flag: true:  User has clicked into the control (focus is on the control)
		//             false: User has not clicked into the control yet; messages are forwarded (focus is on the visualization tool)
		// Usage: Delete browser control if focus lost and flag is false
		//      : Update browser control on BrowserControlTextChanged if flag is false
		private Dictionary<Control, bool> _currentOpenBrowserControls = new Dictionary<Control, bool>();

		private ToolboxItems _toolBoxItems;

		private int _iPasteOffset;

		private OnlineRenderer _onlineRenderer;
		private bool _bPreventModifications;

		private OfflineRenderer _offlineRenderer;

		/// <summary>
		/// _canvasToControl maps canvas coordinates to control pixels, and _controlToCanvas is its
		/// inverse. UpdateMatrices rebuilds both.
		/// </summary>
		private Matrix _controlToCanvas = new Matrix();
		private Matrix _canvasToControl = new Matrix();

		/// <summary>
		/// Element whose text is being edited in place; OpenEdit refuses to open while this is
		/// null.
		/// </summary>
		private IVisualElem _veEdit;

		private IVisualElem _veModify;

		// Enum to create an element by mouse click
		private VisualEditor.CreateElementByMouse _createElemByMouse;

		private NotInstalledElementsReporting _missingElementsReporting = new NotInstalledElementsReporting();

		// ProjectHandle of current edited object
		private int _nProjectHandle;

		private IMetaObject _metaObject;

		private IVisualObject _objectCopy;

		private Hashtable _htAvailableTargetVisualElements = new Hashtable();
		private Hashtable _htAdditionalAvailableTargetVisualElements = new Hashtable();
		private Hashtable _htNotAvailableTargetVisualElements = new Hashtable();
		private Hashtable _htInverseAvailableTargetVisualElements = new Hashtable();

		private bool _bDuringSave;

		private int _nModifyPoint;

		// Flag ob momentan durch MouseClick etwas modifiziert(zb.: Position, Size, ptRefPointPosition etc.) wird.
		private System.Drawing.Point _pElemPoint;

		// Store the names of the categories that have been loaded for the current visualization
		private List<string> _lstCategories = new List<string>();

		// last selected ids in the property view
		private Guid[] _lastPropertyViewSelectedIds;

		// Guid of last pasted Visu
		private Guid _gdLastPastedVisu = Guid.Empty;

		private bool _bFirstInvalidation = true;

		private uint _lastAutoScrollTime;

		private OnlineStateHelper _onlineStateInfo;

		private bool _bLogoutOnNextMonitoringTick;
		private uint _lLogoutOnNextMonitoringTickStartTime;

		private OnlineState _onlineState;
		private bool _bDuringReload = false;

		private IUndoManager _undoMgr;

		/// <summary>
		/// Zoomcontrol which can be set additional to visualizationeditor. 
		/// If zoomcontrol is set, no zoomcontrolcontextmenu will be shown, when rightclicking on visualizationeditor.
		/// </summary>
		private ZoomControl _zoomControl = null;

		private CommandBarContextMenu _zoomContextMenu = new CommandBarContextMenu();

		/// <summary>
		/// Maps menu labels such as "150%" to zoom factors, added largest first in Initialize.
		/// InitZoomContextMenu walks the entries in that order to place a custom entry ahead of the
		/// first smaller preset, and OnDefaultZoomClick looks up the clicked label here.
		/// </summary>
		private readonly Dictionary<string, float> DefaultZoomValues = new Dictionary<string, float>();

		private Guid _objectGuid = System.Guid.Empty;

		int _nProjectHandleForDiff = -1;
		Guid _objectGuidForDiff = Guid.Empty;

		/// <summary>
		/// Canvas extent computed by UpdateAutoScroll, including a 32-pixel margin on each axis.
		/// </summary>
		private System.Drawing.Size _canvasSize = new System.Drawing.Size();

		TextBox m_tbLastOnlineEdit;

		private bool _bZoomFactorChanged = false;

		/// <summary>
		/// Negated top-left corner of the clamped element bounds. It is added to the scroll
		/// translation and to the edit box location so elements left of or above the origin are
		/// reachable by scrolling.
		/// </summary>
		private System.Drawing.Size _sizeExtensionTopLeft = new System.Drawing.Size(0, 0);

		/// <summary>
		/// Last AutoScrollPosition seen by UpdateMatrices. It is used to detect scrolling and is
		/// copied into _ptInputControlScrollPosition when the edit box opens or closes.
		/// </summary>
		private System.Drawing.Point _ptOldAutoScrollPosition = new System.Drawing.Point(0, 0);

		// AutoScrollPosition needed for the input control
		// Mouse Click -> AutoScrollPostion == Mouse-Position -> StackOverflowException
		private System.Drawing.Point _ptInputControlScrollPosition = new System.Drawing.Point(0, 0);
		/// <summary>
		/// While true, UpdateMatrices forces AutoScrollPosition back to
		/// _ptInputControlScrollPosition. WndProc clears it on scroll and wheel messages so user
		/// scrolling is not undone.
		/// </summary>
		private bool _bUseInputControlScrollPosition = false;

		private bool _bUseNonCompactElementId = false;
		private int _nNextElementId = 0;

		private DragInformation _dragInfo = new DragInformation();

		// This list contains the rectangles for the visual elements to move 
		// prior to the move, e.g. during cut&paste from one VISU to another.
		// It is required for undo to restore the old elements at the original position.
		private readonly List<Rectangle> _elemsBeforeMove = new List<Rectangle>();

		// Is in add visual element
		private bool _bInAddVisualElement;

		private int _iLastMouseX;
		private int _iLastMouseY;

		// Temporary field for BackwardCompatibility
		private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;

		/// <summary>
		/// As long as this field is true the visualizationform is not repainted enymore due to any update events.
		/// This should be used when editing elementary objects like the source for plctasks.
		/// </summary>
		private bool _bPreventUpdateDuringMouseEvents;

		private string _stMousePosition = string.Empty;

		private VisualObjectAccess _objectAccess;
		private IAvailableHotkeysProvider _hotkeysProvider;

		private IAvailableTargetConstraintsProvider _targetConstraintsProvider;
		private IVisualElemTargetConstraint[] _targetConstraints;

		private VisualElemEditorContext _editorCtx;


		private IVisualInformationService2 _visualInformationService2;

		private CompoundVisualEditor _compoundEditor = null;


		private VisualEditorEventQueue _eventQueue = new VisualEditorEventQueue();
		private object _eventLock = new object();

		private static bool? s_bAsyncEventOnlineHandling;

		private volatile int _omitPainting = 0;

		ITableElementDataArrayUpdater _tableElementDataArrayUpdater;

		private bool _duringSelectOnlineState;

		private VisibilityInfoForOnlineHandling _onlineVisiblityInfo;

		private object _lastPositionInfo;

		#endregion Fields

		#region Designer Components

		private System.ComponentModel.Container components;

		#endregion Designer Components

		#region Constructors

		/// <summary>
		/// Keeps the owning compound editor, then runs the same setup as the parameterless
		/// constructor.
		/// </summary>
		public VisualEditor(CompoundVisualEditor compoundEditor)
		{
			this._compoundEditor = compoundEditor;

			this.Initialize();
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public VisualEditor()
		{
			this.Initialize();
		}

		/// <summary>
		/// AssureCorrectRepositoryVersion runs first, so an outdated painter assembly throws before
		/// any controls are built.
		/// </summary>
		private void Initialize()
		{
			AssureCorrectRepositoryVersion();
			InitializeComponent();

			_penSelectionWhite.DashStyle = DashStyle.Dot;

			this.BackColor = Color.White;
			// UserPaint, AllPaintingInWmPaint and OptimizedDoubleBuffer together make all drawing
			// go through double-buffered painting, with no separate background erase.
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

			DefaultZoomValues.Add("400%", 4f);
			DefaultZoomValues.Add("200%", 2f);
			DefaultZoomValues.Add("150%", 1.5f);
			DefaultZoomValues.Add("100%", 1f);
			DefaultZoomValues.Add("50%", 0.5f);
			DefaultZoomValues.Add("25%", 0.25f);

			// At this point _metaObject is null, so UpdateAutoScroll works from an empty bounds
			// rectangle. At zoom 1 it yields a 1600x1200 AutoScrollMinSize and a 1632x1232
			// _canvasSize.
			bool bHasScrolled;
			UpdateMatrices(out bHasScrolled);
			UpdateAutoScroll(System.Drawing.Rectangle.Empty);

			_undoMgr = APEnvironment.CreateUndoMgr();

			this.Leave += new EventHandler(this.OnLeaveVisualEditor);

			_baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();

			m_tbEdit = new TextBox();
			m_tbEdit.Visible = false;
			this.Controls.Add(m_tbEdit);

			_visualInformationService2 = APEnvironment.CreateVisualizationInformationService();
			// Each helper receives this editor and works on its state.
			_onlineVisiblityInfo = new VisibilityInfoForOnlineHandling(this);
			_onlineStateInfo = new OnlineStateHelper(this);
			_offlineRenderer = new OfflineRenderer(this);
			_tabOrderManager = new TabOrderManager(this);
		}

		#endregion Constructors

		#region Dispose BeforeClose

		/// <summary>
		/// Walks all child controls depth first, parent before children, and calls BeforeClose on
		/// each one that implements INotifyBeforeClose.
		/// </summary>
		internal void BeforeClose()
		{
			foreach (Control control in this.Controls)
			{
				this.TraverseChildControlsBeforeClose(control);
			}
		}

		void TraverseChildControlsBeforeClose(Control control)
		{
			if (control is INotifyBeforeClose)
			{
				(control as INotifyBeforeClose).BeforeClose();
			}

			foreach (Control childControl in control.Controls)
			{
				this.TraverseChildControlsBeforeClose(childControl);
			}
		}

		#endregion Dispose BeforeClose

		#region Properties

		/// <summary>
		/// Zoomcontrol which can be set additional to visualizationeditor. 
		/// If zoomcontrol is set, no zoomcontrolcontextmenu will be shown, when rightclicking on visualizationeditor.
		/// </summary>
		internal ZoomControl ZoomControl
		{
			get { return _zoomControl; }
			set { _zoomControl = value; }
		}

		private ITableElementDataArrayUpdater TableElementDataArrayUpdater
		{
			get
			{
				// The updater is created on first access and reused afterwards.
				if (_tableElementDataArrayUpdater == null)
					_tableElementDataArrayUpdater = APEnvironment.CreateTwoDimensionalArrayComplexPropertyChangeListener();
				return _tableElementDataArrayUpdater;
			}
		}

		#endregion

		#region Zoom context menu

		/// <summary>
		/// Rebuilds the zoom menu from scratch. With a custom factor of 1.2, presets 400%, 200% and
		/// 150% are added unchecked. Before "100%", a checked entry labelled from ZoomFactor, for
		/// example "120%", is inserted. A custom factor equal to a preset checks that preset
		/// instead.
		/// </summary>
		private void InitZoomContextMenu(float? customZoomFactor)
		{
			float? roundedZoomFactor = null;
			if (customZoomFactor.HasValue)
				roundedZoomFactor = (float)Math.Round(customZoomFactor.Value, 2);

			_zoomContextMenu.Items.Clear();

			bool bChecked = false;

			foreach (KeyValuePair<string, float> zoomValue in DefaultZoomValues)
			{
				if (roundedZoomFactor.HasValue && roundedZoomFactor.Value > zoomValue.Value && !bChecked)
				{
					int nCustomPercent = (int)Math.Round(ZoomFactor * 100f);
					CommandBarCheckBox customItem = _zoomContextMenu.Items.AddCheckBox(string.Format("{0:d}%", nCustomPercent));
					customItem.IsChecked = true;
					((CommandBarControl)customItem).Click += new EventHandler(this.OnCustomZoomClick);
					bChecked = true;
				}

				CommandBarCheckBox item = _zoomContextMenu.Items.AddCheckBox(zoomValue.Key);
				((CommandBarControl)item).Click += new EventHandler(this.OnDefaultZoomClick);

				// Without a custom factor, the preset whose label equals ZoomFactor rounded to a
				// whole percent is checked.
				if (!roundedZoomFactor.HasValue)
				{
					int nPercent = (int)Math.Round(ZoomFactor * 100f);
					string stPercent = string.Format("{0:d}%", nPercent);
					if (((CommandBarItem)item).Text == stPercent)
						item.IsChecked = true;
				}

				if (roundedZoomFactor.HasValue && roundedZoomFactor.Value == zoomValue.Value && !bChecked)
				{
					bChecked = true;
					item.IsChecked = true;
				}
			}

			// A custom factor below every preset, for example 0.1, never triggers the insert in
			// the loop, so its checked entry is appended after "25%".
			if (roundedZoomFactor.HasValue && !bChecked)
			{
				int nPercent = (int)Math.Round(ZoomFactor * 100f);
				_zoomContextMenu.Items.AddCheckBox(string.Format("{0:d}%", nPercent)).IsChecked = true;
			}

			_zoomContextMenu.Items.AddSeparator();
			// The "..." button comes last, after a separator, and opens arbitrary zoom entry.
			_zoomContextMenu.Items.AddButton("...", new EventHandler(this.OnZoomArbitrary));
		}

		/// <summary>
		/// Only re-checks the custom entry; the zoom factor stays as it is.
		/// </summary>
		private void OnCustomZoomClick(object sender, EventArgs e)
		{
			(sender as CommandBarCheckBox).IsChecked = true;
		}

		private void OnDefaultZoomClick(object sender, EventArgs e)
		{
			CommandBarCheckBox item = sender as CommandBarCheckBox;
			item.IsChecked = true;

			float fZoomFactor;
			// Labels come from DefaultZoomValues itself, so the lookup finds the factor that
			// ZoomFactor is then set to.
			DefaultZoomValues.TryGetValue(((CommandBarItem)item).Text, out fZoomFactor);
			ZoomFactor = fZoomFactor;
		}

		#endregion Zoom context menu

		#region OfflineRenderer / OnlineRenderer

		/// <summary>
		/// Throws InvalidOperationException when the generated painter assembly is older than
		/// 3.0.8.0. A missing type or missing version constraint is swallowed, so the editor still
		/// constructs.
		/// </summary>
		private void AssureCorrectRepositoryVersion()
		{
			try
			{
				var type = APEnvironment.GeneratedAssemblyBasedOfflinePainterTypeOrNull;
				if (type != null && type.Assembly.GetName(false).Version < new Version(3, 0, 8, 0))
				{
					throw new InvalidOperationException(string.Format(Strings.InvalidVisuElemReposVersion_Pattern, "3.0.8.0"));
				}
			}
			catch (MissingVersionConstraintException)
			{

			}
			catch (TypeNotFoundException)
			{

			}
		}

		#endregion

		#region Actions / Commands / UndoRedo

		TabOrderManager _tabOrderManager;

		internal IUndoManager UndoManager
		{
			get { return _undoMgr; }
		}

		#endregion Actions / Commands / UndoRedo

		#region Methods

		/// <summary>
		/// Update all member visual elements which support target constraints corresponding to the available elements.
		/// </summary>
		public void RemoveNotSupportedTargetVisuLightProperties()
		{
			// Does nothing when there is no visual object to modify.
			if (GetObjectToModify() == null)
				return;

			ITargetVisuLight targetVisuLight = APEnvironment.CreateTargetVisuLight();
			// The target light object is initialised only when a meta object is loaded.
			if (_metaObject != null)
				targetVisuLight.Initialize(_metaObject.ProjectHandle, _metaObject.ObjectGuid);

			IVisualElemList visulist = CurrentVisualElemList;

			for (int i = 0; i < visulist.Count; i++)
			{
				IVisualElem ve = visulist.GetVisualElem(i);

				if (ve is IVisualElem5)
				{
					IVisualElemMemberList vemList = (ve as IVisualElem5).MemberList;

					// Iterates backwards so removing a member does not shift entries that are
					// still to be checked.
					for (int j = vemList.Count - 1; j >= 0; j--)
					{
						IVisualElemMember vem = vemList[j];

						if (!targetVisuLight.IsSupportedElementMember(ve, vem.Id, false))
							vemList.Remove(vem);
					}
				}
			}
		}

		/// <summary>
		/// Overwrites all four fields of the caller's rectangle in place.
		/// </summary>
		public static void SetRect(ref System.Drawing.Rectangle rect, int x, int y, int width, int height)
		{
			rect.X = x;
			rect.Y = y;
			rect.Width = width;
			rect.Height = height;
		}

		#endregion Methods

		#region Equals and GetHashCode

		/// <summary>
		/// Two editors are equal when they show the same project handle, object GUID and online
		/// state. GetHashCode XORs the same three values, so equal editors hash alike.
		/// </summary>
		public override bool Equals(object obj)
		{
			VisualEditor ve = obj as VisualEditor;
			return (ve != null &&
				 this._nProjectHandle == ve._nProjectHandle &&
				 this._objectGuid == ve._objectGuid &&
				 this._onlineState.Equals(ve._onlineState));
		}

		public override int GetHashCode()
		{
			return _nProjectHandle.GetHashCode() ^ _objectGuid.GetHashCode() ^ _onlineState.GetHashCode();
		}

		#endregion Equals and GetHashCode

		#region IVisualEditor2

		public IVisualObjectManager ObjectManager
		{
			// Every editor returns the same shared manager instance.
			get { return VisualObjectManager.Singleton; }
		}

		#endregion IVisualEditor2

		#region Edit

		/// <summary>
		/// Commits any pending edit-box text, then closes the box; always reports success.
		/// </summary>
		private bool CloseEdit()
		{
			FinishEnterInput();
			return true;
		}

		protected override void WndProc(ref Message m)
		{
			// A scroll or wheel message means the user is scrolling, so the pinned input-control
			// position is released before UpdateMatrices next runs.
			if (m.Msg == WM_VSCROLL || m.Msg == WM_HSCROLL || m.Msg == WM_MOUSEWHEEL)
				_bUseInputControlScrollPosition = false;

			base.WndProc(ref m);
		}

		private bool OpenEdit()
		{
			// Returns false when there is no text box, no element to edit, or the box is already
			// open.
			if (m_tbEdit == null)
				return false;

			if (_veEdit == null)
				return false;

			if (m_tbEdit.Visible == true)
				return false;

			// Pins the current scroll position so later UpdateMatrices calls keep the view still
			// while the box is open.
			_ptInputControlScrollPosition = this._ptOldAutoScrollPosition;
			_bUseInputControlScrollPosition = true;

			this.SuspendLayout();

			System.Drawing.Rectangle rect = new System.Drawing.Rectangle();

			if (_veEdit is IVisualElem13)
				((IVisualElem13)_veEdit).GetRect(ref rect, true, true, true);
			else
				_veEdit.GetRect(ref rect, true, true);

			// Shifts the element rectangle by the renderer's offset for the current zoom and
			// online mode.
			if (_offlineRenderer != null)
				_offlineRenderer.OffsetRect(ref rect, this._fZoomFactor, this.IsOnline());

			IVisualElemMember fontMember = _veEdit.GetVisualElemMember(FONT);
			IVisualElemMember halignMember = _veEdit.GetVisualElemMember(HORIZONTAL_ALIGNMENT);
			IVisualElemMember valignMember = _veEdit.GetVisualElemMember(VERTICAL_ALIGNMENT);

			// Default size used when there is no font member or reading it fails; the catch keeps
			// that default.
			int fontSize = 14;

			if (fontMember != null)
			{
				try
				{
					ArrayList ar = fontMember.Value as ArrayList;
					if (ar != null)
					{
						// The font value is either a list whose first entry is a font description,
						// or a list whose second entry holds the size as text.
						if (ar.Count > 0 && ar[0] is IFontDescription)
						{
							// 3.5.8.0: IFontDescription can get the size of the font from a named font.
							// if a named font is set (type: IFontDescription then resolve the  entry from the
							// name to be able to also support a referenced visualization style here.
							INamedFontDescription fontDesc = ar[0] as INamedFontDescription;
							// A named font is resolved through the active style when that style
							// has a font entry with the same identifier. Otherwise the
							// description's own size is used.
							if (fontDesc != null && this.EditorContext.CurrentlyActiveStyle != null)
							{
								IVisualizationStyleEntry entry;
								if (this.EditorContext.CurrentlyActiveStyle.TryGetEntry(fontDesc.Identifier, out entry) && entry.Type == VisualizationStyleEntryType.Font)
								{
									fontSize = ((IVisualizationStyleFont)entry.Value).Size;
								}
								else
								{
									fontSize = ((IFontDescription)fontDesc).Size;
								}
							}
							else
							{
								fontSize = ((IFontDescription)ar[0]).Size;
							}
						}
						else
						{
							fontSize = int.Parse(ar[1].ToString());
						}
					}
				}
				catch
				{
				}
			}

			int originalSize = fontSize;

			String[] parts = _veEdit.Text.Split('\n');
			// The box height covers every line: size 14 with the text "a\nb" gives 28.
			fontSize *= parts.Length;

			String vAlign = "VCENTER";

			if (valignMember != null)
				vAlign = valignMember.Value.ToString();

			double heightFactor = (double)1.25;
			// Half of the extra 25% height: for 28, (int)(35 - 28) / 2 = 3 pixels, which later
			// raises the box so the text stays centred.
			int nRectYOffset = (int)((double)fontSize * heightFactor - (double)fontSize) / 2;

			rect.X += BACKIMG_CORRECTION;

			int yPos = rect.Top;

			// Bottom alignment puts the box at the lower edge, and VCENTER (the default) centres
			// it. For example, top 100, height 60 and size 28 give 116. Any other value aligns to
			// the top with no offset.
			if (String.Compare(vAlign, "BOTTOM", true) == 0)
				yPos = rect.Top + rect.Height - fontSize - BACKIMG_CORRECTION;
			else if (String.Compare(vAlign, "VCENTER", true) == 0)
				yPos = rect.Top + (rect.Height - fontSize) / 2;
			else
			{
				yPos = rect.Top + BACKIMG_CORRECTION;
				nRectYOffset = 0;
			}

			rect.Y = yPos;

			// Narrows the box by one correction on each side and sets its height to the text
			// height plus five corrections.
			rect.Width -= 2 * BACKIMG_CORRECTION;
			rect.Height = fontSize + 5 * BACKIMG_CORRECTION;

			// Text is centred unless the element's horizontal alignment is LEFT or RIGHT.
			m_tbEdit.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;

			if (halignMember != null)
			{
				if (halignMember.Value.Equals("LEFT"))
					m_tbEdit.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
				else if (halignMember.Value.Equals("RIGHT"))
					m_tbEdit.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			}

			m_tbEdit.Multiline = true;
			m_tbEdit.Height = fontSize;

			// Converts pixel size to points (72/96) and scales by the zoom; at zoom 2, size 14
			// gives 21 points. At zoom 1 the integer arithmetic truncates: 14 * 72 / 96 = 10.
			if (_fZoomFactor != 1.0)
			{
				m_tbEdit.Font = new System.Drawing.Font("Arial", ((float)_fZoomFactor * (float)originalSize * (float)72 / (float)96));

				// The rectangle is scaled only after the renderer offset was applied.
				rect.X = (int)(rect.X * this._fZoomFactor);
				rect.Y = (int)(rect.Y * this._fZoomFactor);

				rect.Width = (int)(rect.Width * this._fZoomFactor);
				rect.Height = (int)(rect.Height * this._fZoomFactor);
			}
			else
				m_tbEdit.Font = new System.Drawing.Font("Arial", (float)(originalSize * 72 / 96));

			// The AutoScrollPosition getter returns negative values while the setter takes
			// positive ones, so the stored position is negated to restore it.
			this.AutoScrollPosition = new Point(_ptInputControlScrollPosition.X * -1, _ptInputControlScrollPosition.Y * -1);
			IVisualElemTransformation veTransformation = (_veEdit as IVisualElem20)?.Transformation;

			// Rotated elements place the box around the rotated centre. Otherwise the box goes at
			// the element position plus scroll position and top-left extension, raised by
			// nRectYOffset.
			if (veTransformation != null && veTransformation.IsRotation)
			{
				m_tbEdit.Location = this.CalculateRotatedEditRectLocation(rect, veTransformation, -nRectYOffset);
			}
			else
			{
				m_tbEdit.Location = new Point(rect.Location.X + this._ptInputControlScrollPosition.X + _sizeExtensionTopLeft.Width,
									rect.Location.Y + this._ptInputControlScrollPosition.Y - nRectYOffset + _sizeExtensionTopLeft.Height);
			}

			m_tbEdit.Size = rect.Size;
			// Grows the box by the same 1.25 factor used for nRectYOffset.
			m_tbEdit.Height = (int)(m_tbEdit.Height * heightFactor);

			// The handler is attached on each open and detached in FinishInput, so it is
			// subscribed only once while the box is visible.
			m_tbEdit.KeyPress += new KeyPressEventHandler(this.OnKeyPressed);
			m_tbEdit.Tag = this;
			m_tbEdit.Text = _veEdit.Text;

			m_tbEdit.SelectAll();
			// Auto scrolling stays off while the box is open and is turned back on by FinishInput.
			this.AutoScroll = false;

			m_tbEdit.Visible = true;
			m_tbEdit.Focus();

			this.ResumeLayout(false);

			m_tbEdit.Invalidate();

			return true;
		}

		/// <summary>
		/// Calculates the location of the edit rectangle when the corresponding visual element is rotated.
		/// </summary>
		/// <param name="editRect">Rectangle of the TextBox.</param>
		/// <param name="veTransformation">Transformation of the corresponding visual element.</param>
		/// <param name="yOffset">Calculated offset of the visual element.</param>
		/// <remarks>The TextBox must be placed before the visual element is rotated.</remarks>
		private Point CalculateRotatedEditRectLocation(Rectangle editRect, IVisualElemTransformation veTransformation, int yOffset)
		{
			// Rotates the box centre with the element's transformation, then subtracts half the
			// size, so the unrotated box keeps its size around the rotated centre. For example, a
			// 100x20 box at 0,0 is centred on the rotated point 50,10.
			Point location = editRect.Location + new Size(editRect.Width / 2, editRect.Height / 2);
			veTransformation.RotatePoint(ref location);

			Point editRectLocation = location - new Size(editRect.Width / 2, editRect.Height / 2) + (Size)this._ptInputControlScrollPosition + _sizeExtensionTopLeft + new Size(0, yOffset);
			return editRectLocation;
		}

		private void ChangeElementText(int nElemId, string stOldText, string stNewText)
		{
			// Does nothing when there is no visual object to modify.
			if (GetObjectToModify() == null)
				return;

			ModifyVisualElemTextAction action = new ModifyVisualElemTextAction(this, nElemId, stOldText, stNewText);

			// The text change goes through the undo manager, so it can be undone; views refresh
			// afterwards.
			this.PerformUndoActions(new IUndoableAction[] { action }, true);

			IVisualElem ve = FindElementById(nElemId);
			OnVisualElementChanged(ve, null);
			UpdatePropertyView();
			this.Invalidate();
		}

		private void OnKeyPressed(System.Object sender,
									System.Windows.Forms.KeyPressEventArgs e)
		{
			// Return commits the text only if it changed, and Escape closes without committing.
			// Both mark the key handled so the TextBox does not process it.
			if (IsFinishInputKey(e.KeyChar) && sender is TextBox && _veEdit is IVisualElem6)
			{
				if (IsReturn(e.KeyChar))
				{
					TextBox tb = (TextBox)sender;
					if (!_veEdit.Text.Equals(tb.Text))
					{
						this.ChangeElementText(((IVisualElem6)_veEdit).Id, _veEdit.Text, tb.Text);
					}
				}

				FinishInput();

				e.Handled = true;
			}
		}

		private void FinishEnterInput()
		{
			// Commits changed text when the box is open for an element that has an Id, then closes
			// the box; used when editing ends without Return or Escape.
			if (m_tbEdit != null && m_tbEdit.Visible && _veEdit != null && _veEdit is IVisualElem6)
			{
				if (!_veEdit.Text.Equals(m_tbEdit.Text))
				{
					this.ChangeElementText(((IVisualElem6)_veEdit).Id, _veEdit.Text, m_tbEdit.Text);
				}
			}

			FinishInput();
		}

		private void FinishInput()
		{
			if (m_tbEdit != null && m_tbEdit.Visible == true)
			{
				// Re-pins the scroll position at the current value so hiding the box and
				// refocusing do not scroll the view.
				_ptInputControlScrollPosition = _ptOldAutoScrollPosition;

				m_tbEdit.KeyPress -= new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPressed);
				m_tbEdit.Hide();
				m_tbEdit.Visible = false;

				_bUseInputControlScrollPosition = true;

				this.Focus();
				this.AutoScroll = true;
			}
		}

		private bool IsFinishInputKey(char c)
		{
			return IsEscape(c) || IsReturn(c);
		}


		private bool IsReturn(char c)
		{
			// Character 13 is the ASCII carriage return sent by the Enter key.
			return c == 13;
		}

		private bool IsEscape(char c)
		{
			// Character 27 is the ASCII escape character.
			return c == 27;
		}

		#endregion Edit

		#region Properties Overrides

		public string MousePositionString
		{
			get { return _stMousePosition; }
		}

		public override Point AutoScrollOffset
		{
			get
			{
				return base.AutoScrollOffset;
			}
			set
			{
				base.AutoScrollOffset = value;
			}
		}

		private void UpdateMatrices(out bool bHasScrolled)
		{
			// While the edit box has pinned the scroll position, it is reapplied before anything
			// else is computed.
			if (this._bUseInputControlScrollPosition == true)
				this.AutoScrollPosition = new Point(this._ptInputControlScrollPosition.X * -1, this._ptInputControlScrollPosition.Y * -1);

			bHasScrolled =
				(this.AutoScrollPosition != this._ptOldAutoScrollPosition);

			this._ptOldAutoScrollPosition = this.AutoScrollPosition;

			// Translate then Scale in the default prepend order scales points first and translates
			// them second. With scroll (-50,-30), extension (100,0) and zoom 2, canvas point
			// (10,10) maps to (70,-10).
			_canvasToControl.Reset();
			_canvasToControl.Translate(this.AutoScrollPosition.X + this._sizeExtensionTopLeft.Width, this.AutoScrollPosition.Y + this._sizeExtensionTopLeft.Height);
			_canvasToControl.Scale(_fZoomFactor, _fZoomFactor);

			// The inverse is derived from a copy so both matrices stay consistent after each
			// update.
			_controlToCanvas = _canvasToControl.Clone();
			_controlToCanvas.Invert();
		}

		/// <summary>
		/// Unions all element rectangles, starting from a 1x1 rectangle at the origin, so the
		/// result always contains (0,0).
		/// </summary>
		private void GetSurroundingRect(ref System.Drawing.Rectangle rect)
		{
			int i = 0;
			System.Drawing.Rectangle pos = System.Drawing.Rectangle.Empty;
			rect = System.Drawing.Rectangle.Empty;
			rect.Width = 1;
			rect.Height = 1;

			for (i = 0; i < CurrentVisualElemList.Count; i++)
			{
				(CurrentVisualElemList.GetVisualElem(i)).GetRect(ref pos, true, true);
				rect = System.Drawing.Rectangle.Union(rect, pos);
			}
		}

		public void UpdateAutoScroll(System.Drawing.Rectangle optCurrentlyVisible)
		{
			System.Drawing.Rectangle rectAll = System.Drawing.Rectangle.Empty;

			if (_metaObject != null && CurrentVisualElemList != null)
				GetSurroundingRect(ref rectAll);

			// Online, the bounds are stretched to begin at the origin, which leaves no negative
			// extension.
			if (_onlineRenderer != null && _onlineRenderer.Online)
			{
				rectAll.Width = rectAll.Width + rectAll.X;
				rectAll.Height = rectAll.Height + rectAll.Y;
				rectAll.X = 0;
				rectAll.Y = 0;
			}

			// Bounds reaching past -nMaxCoord are cut back. At zoom 1, X = -7000 with width 8000
			// becomes X = -5000 with width 6000.
			int nMaxCoord = (int)(SCREEN_LIMIT * _fZoomFactor);

			if (rectAll.X < -nMaxCoord)
			{
				rectAll.Width = rectAll.Width - (-nMaxCoord - rectAll.X);
				rectAll.X = -nMaxCoord;
			}

			if (rectAll.Y < -nMaxCoord)
			{
				rectAll.Height = rectAll.Height - (-nMaxCoord - rectAll.Y);
				rectAll.Y = -nMaxCoord;
			}

			_sizeExtensionTopLeft.Width = -rectAll.X;
			_sizeExtensionTopLeft.Height = -rectAll.Y;

			System.Drawing.Rectangle rectAutoScrollVisible = System.Drawing.Rectangle.Empty;

			// A given visible rectangle overlapping the bounds sets the canvas size. Otherwise a
			// minimum of 1600x1200 canvas units, scaled by the zoom, applies.
			if (optCurrentlyVisible != System.Drawing.Rectangle.Empty)
				rectAutoScrollVisible = System.Drawing.Rectangle.Intersect(rectAll, optCurrentlyVisible);

			if (rectAutoScrollVisible != System.Drawing.Rectangle.Empty)
			{
				_canvasSize.Width = Math.Max(optCurrentlyVisible.Right, rectAll.Width);
				_canvasSize.Height = Math.Max(optCurrentlyVisible.Bottom, rectAll.Height);
			}
			else
			{
				_canvasSize.Width = Math.Max((int)(1600 * _fZoomFactor), rectAll.Width);
				_canvasSize.Height = Math.Max((int)(1200 * _fZoomFactor), rectAll.Height);

			}

			int iWidth = _canvasSize.Width;
			int iHeight = _canvasSize.Height;

			// Online, the scroll size never exceeds the visual object's own size.
			if (_onlineRenderer != null && _onlineRenderer.Online == true)
			{
				if (iWidth > CurrentVisualObject.Size.Width)
					iWidth = CurrentVisualObject.Size.Width;

				if (iHeight > CurrentVisualObject.Size.Height)
					iHeight = CurrentVisualObject.Size.Height;
			}

			_canvasSize = _canvasSize + new System.Drawing.Size(32, 32);

			// The scroll minimum is the unmargined size scaled by the zoom and rounded up, while
			// _canvasSize keeps the 32-pixel margin.
			this.AutoScrollMinSize = new System.Drawing.Size((int)Math.Ceiling(iWidth * _fZoomFactor), (int)Math.Ceiling(iHeight * _fZoomFactor));
		}

		public System.Drawing.Size CanvasSize
		{
			get { return _canvasSize; }
		}

		#endregion Properties Overrides

		#region Controls

		/// <summary>
		/// Method to add different UI controls within the visualization editor
		/// </summary>
		/// <param name="control">Control inside the visualization editor</param>
		/// <param name="stControlName">Name of the Control</param>
		public void AddControl(Control control, string stControlName)
		{
			// So far, we can only add unique controls (like the comboboxes and comboboxes inside tableelements)
			if (_htCurrentOpenControls.Contains(control) == false)
			{
				// A control is registered only once. Browser controls are also tracked with false,
				// meaning the user has not clicked into them yet.
				_htCurrentOpenControls.Add(control, null);
				this.Controls.Add(control);

				// If it is a browser control, add it to the additional hashtable to handle it seperately
				if (stControlName == "Shell.Explorer.2")
				{
					_currentOpenBrowserControls.Add(control, false);
				}
			}
		}

		/// <summary>
		/// Method to remove different UI controls within the visualization editor
		/// </summary>
		/// <param name="control">Control inside the visualization editor</param>
		public void RemoveControl(Control control)
		{
			// Unknown controls are ignored; a browser control is also dropped from the browser
			// table.
			if (_htCurrentOpenControls.Contains(control) == true)
			{
				_htCurrentOpenControls.Remove(control);
				this.Controls.Remove(control);
			}

			bool bHasUserFocus;

			if (_currentOpenBrowserControls.TryGetValue(control, out bHasUserFocus) == true)
			{
				_currentOpenBrowserControls.Remove(control);
			}
		}

		/// <summary>
		/// Remove all UI Controls
		/// </summary>
		public void ClearControls()
		{
			// Only registered controls still parented here are removed, then both registries are
			// emptied.
			foreach (Control control in _htCurrentOpenControls.Keys)
			{
				if (this.Controls.Contains(control))
				{
					this.Controls.Remove(control);
				}
			}

			_htCurrentOpenControls.Clear();
			_currentOpenBrowserControls.Clear();
		}

		#endregion Controls
	}
}
