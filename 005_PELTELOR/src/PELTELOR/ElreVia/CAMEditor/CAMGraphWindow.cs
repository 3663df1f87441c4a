   /*
    * Draws a cam as four stacked plots over the master axis: slave position, velocity,
    * acceleration and jerk. It also lets the user select, insert and drag points on them.
    * UpdateObject reads the cam from the editor and sets each plot's axis ranges through Round,
    * SetMasterScale and SetSlaveScale. Graphs_Update then samples the curves and fills each plot's
    * graphs in a fixed index order. Each plot has its own mouse handlers, which hit-test points
    * and segments, set the editor's Selection, and on a drag change the cam through a clone,
    * ModifyPoint and an undo snapshot before calling UpdateObject again. Pane heights live in
    * OptionsHelper and DoLayout applies them, with a flag that keeps the splitter handlers from
    * feeding back into it.
    */
   using System;
   using System.ComponentModel;
   using System.Drawing;
   using System.Windows.Forms;
using _3S.ElreVia.Core;
   using _3S.ElreVia.CAMObject;
   using _3S.ElreVia.ToolBox;
   
   namespace PELTELOR.ElreVia.CAMEditor
   {
   	/// <summary>
   	/// Hosts the four plot controls inside picture boxes held in a chain of nested split
   	/// containers. The CAMEditor passed in supplies the cam, the current selection, the selected
   	/// toolbox item and undo snapshots.
   	/// </summary>
   	public class CAMGraphWindow : UserControl
   	{	
   		#region Variables
   		/// <summary>
   		/// True while DoLayout assigns splitter distances. The SplitterMoved events raised by those
   		/// assignments then return without writing OptionsHelper or calling DoLayout again, which
   		/// would otherwise recurse.
   		/// </summary>
   		bool _bUpdateLayout;
   		/// <summary>
   		/// Number of master samples per curve in Graphs_Update. InitializeComponent also uses it as
   		/// the control's minimum height.
   		/// </summary>
   		internal const int _iNumberOfGridPoints = 200;
   		private _3S.ElreVia._PlotLib.PlotLib _plPosition;
   		private _3S.ElreVia._PlotLib.PlotLib _plVelocity;
   		private _3S.ElreVia._PlotLib.PlotLib _plAcceleration;
   		private _3S.ElreVia._PlotLib.PlotLib _plJerk;
   		/// <summary>
   		/// Source of the cam object, the Selection, the selected toolbox item and undo snapshots.
   		/// It must be set before DoLayout runs, because the Resize_ methods that DoLayout calls ask
   		/// it for the cam.
   		/// </summary>
   		private CAMEditor _editor;
   	
   		public const int SPACEFORLABEL = 10;
   		/// <summary> 
   		/// Required designer variable.
   		/// </summary>
   		private System.ComponentModel.IContainer components = null;
   		
   		/// <summary>
   		/// Set on each left MouseDown with the pointer tool. MouseUp subtracts it from the current
   		/// time to decide whether to apply one last drag update.
   		/// </summary>
   		private DateTime _dtTimeClick;
   		/// <summary>
   		/// 0 when no drag is active. On the position, velocity and acceleration plots, 1 is a
   		/// vertical drag of a point and 2 a Shift horizontal drag, both before the first update;
   		/// the first update saves undo and turns them into 3 and 4. The jerk handlers use 1 before
   		/// and 2 after the undo snapshot. Every MouseUp resets it to 0.
   		/// </summary>
   		private int _iMouseDragState;
   		/// <summary>
   		/// Values of the grabbed point at MouseDown in the units of the plot it was grabbed on. X
   		/// is the master value; Y is the position, velocity or acceleration, depending on the plot.
   		/// </summary>
   		private PointF CAMPoint;
   		/// <summary>
   		/// Cursor position at MouseDown converted to plot units; only used to compute _fdiff.
   		/// </summary>
   		private PointF ClickedPoint;
   		/// <summary>
   		/// Offset between the grab position and the point along the dragged axis, so the point
   		/// keeps its distance to the cursor instead of jumping onto it. Example: a point with Y 10
   		/// clicked at 10.4 gives 0.4, and moving the cursor to 15.4 then sets Y to 15.
   		/// </summary>
   		private float _fdiff;
   		/// <summary>
   		/// Set while a MouseMove drag update runs and cleared after it. Every MouseMove handler
   		/// does nothing while it is set.
   		/// </summary>
   		private bool _bUpdatingGraph;
private System.Windows.Forms.SplitContainer splitContainer1;
private System.Windows.Forms.SplitContainer splitContainer2;
private System.Windows.Forms.SplitContainer splitContainer3;
private System.Windows.Forms.PictureBox _pbPosition;
private System.Windows.Forms.PictureBox _pbVelocity;
private System.Windows.Forms.PictureBox _pbAcceleration;
private System.Windows.Forms.PictureBox _pbJerk;
private System.Windows.Forms.Label _lVelocityInfinite;
private System.Windows.Forms.Label _lAccelerationInfinite;
private System.Windows.Forms.Label _lJerkInfinite;
private System.Windows.Forms.SplitContainer splitContainer4;
private System.Windows.Forms.Panel panel1;
   		/// <summary>
   		/// Hand cursor shown while the pointer tool hovers over something the hit test would
   		/// select.
   		/// </summary>
   		private Cursor _cursorFinger;
   		#endregion
   		
   		#region Constructor
   		
   		/// <summary>
   		/// The order of steps matters. InitializeComponent creates the picture boxes and split
   		/// containers the later steps reference. Each plot gets its axis system before any handler
   		/// can ask for GetAxis(0). DoLayout runs last, when all controls and handlers exist.
   		/// </summary>
   		public CAMGraphWindow(CAMEditor editor)
   		{
   			_editor = editor;
   			// Loads the hand cursor from an embedded resource through the engine's resource
   			// manager.
   			_cursorFinger = ((IEngine)APEnvironment.Engine).ResourceManager.GetCursor(GetType(), "PELTELOR.ElreVia.CAMEditor.Resources.Hand.cur");
   		
   			// This call is required by the Windows.Forms Designer.
   			InitializeComponent();
   			
   			_plPosition = new _3S.ElreVia._PlotLib.PlotLib();
   			_plVelocity = new _3S.ElreVia._PlotLib.PlotLib();
   			_plAcceleration = new _3S.ElreVia._PlotLib.PlotLib();
   			_plJerk = new _3S.ElreVia._PlotLib.PlotLib();
   			
   			// Gives each plot axis system 0 with default settings. Graphs_Update and both scale
   			// methods return early on a plot that lacks it.
   			CreateStandardCAMPlotLibInstance(_plPosition);
   			CreateStandardCAMPlotLibInstance(_plVelocity);
   			CreateStandardCAMPlotLibInstance(_plAcceleration);
   			CreateStandardCAMPlotLibInstance(_plJerk);
   						
   			// Resizing a picture box refits the plot drawn inside it. Moving a splitter stores the
   			// new pane height and rebuilds the layout.
   			_pbPosition.Resize += Resize_Position;
   			_pbVelocity.Resize += Resize_Velocity;
   			_pbAcceleration.Resize += Resize_Acceleration;
   			_pbJerk.Resize += Resize_Jerk;
   			splitContainer1.SplitterMoved += Container1_SplitterMoved;
   			splitContainer2.SplitterMoved += Container2_SplitterMoved;
   			splitContainer3.SplitterMoved += Container3_SplitterMoved;
   			splitContainer4.SplitterMoved += Container4_SplitterMoved;
   			
   			
   			_plPosition.MouseDown +=eh_plPosition_MouseDown;
   			_plVelocity.MouseDown +=eh_plVelocity_MouseDown;
   			_plAcceleration.MouseDown +=eh_plAcceleration_MouseDown;
   			_plJerk.MouseDown +=eh_plJerk_MouseDown;
   			_plPosition.MouseClick +=eh_plPosition_MouseClick;
   			_plVelocity.MouseClick +=eh_plVelocity_MouseClick;
   			_plAcceleration.MouseClick +=eh_plAcceleration_MouseClick;
   			_plJerk.MouseClick +=eh_plJerk_MouseClick;
   			_plPosition.MouseUp +=eh_plPosition_MouseUp;
   			_plVelocity.MouseUp +=eh_plVelocity_MouseUp;
   			_plAcceleration.MouseUp +=eh_plAcceleration_MouseUp;
   			_plJerk.MouseUp +=eh_plJerk_MouseUp;
   			
   			// Each plot becomes a child of its picture box, so the Resize_ methods size it from
   			// that box's Width and Height.
   			_pbPosition.Controls.Add(_plPosition);
   			_pbVelocity.Controls.Add(_plVelocity);
   			_pbAcceleration.Controls.Add(_plAcceleration);
   			_pbJerk.Controls.Add(_plJerk);
   			
   			_plPosition.MouseMove += eh_plPosition_MouseMove;
   			_plVelocity.MouseMove += eh_plVelocity_MouseMove;
   			_plAcceleration.MouseMove += eh_plAcceleration_MouseMove;
   			_plJerk.MouseMove += eh_plJerk_MouseMove;
   			
   			// Entering the control copies the current pane heights into OptionsHelper through
   			// SaveOptions.
   			Resize += CAMGraphWindow_Resize;
   			Enter += CAMGraphWindow_Enter;
   			
   			DoLayout();
   		}
   		
   		#endregion
   		
   		void CAMGraphWindow_Enter(object sender, EventArgs e)
   		{
   			SaveOptions();
   		}
   		
   		// Prevent this UserControl from scrolling when activated.
   		protected override Point ScrollToControl(Control activeControl)
   		{
   			return this.DisplayRectangle.Location;
   		}
   				
   		/// <summary>
   		/// Stores the new splitter distance as the position pane height and rebuilds the layout.
   		/// The other three splitter handlers follow the same pattern for their panes.
   		/// </summary>
   		void Container1_SplitterMoved(object sender, EventArgs e)
   		{
   			if (_bUpdateLayout)
   				return;
   			OptionsHelper.PositionHeight = splitContainer1.SplitterDistance;
   			DoLayout();
   		}
   		
   		void Container2_SplitterMoved(object sender, EventArgs e)
   		{
   			if (_bUpdateLayout)
   				return;
   			OptionsHelper.VelocityHeight = splitContainer2.SplitterDistance;
   			DoLayout();
   		}
   		
   		void Container3_SplitterMoved(object sender, EventArgs e)
   		{
   			if (_bUpdateLayout)
   				return;
   			OptionsHelper.AccelerationHeight = splitContainer3.SplitterDistance;
   			DoLayout();
   		}
   		
   		void Container4_SplitterMoved(object sender, EventArgs e)
   		{
   			if (_bUpdateLayout)
   				return;
   			OptionsHelper.JerkHeight = splitContainer4.SplitterDistance;
   			DoLayout();
   		}
   		
   		/// <summary>
   		/// Applies the stored pane heights. panel1 is made as tall as the four heights plus the
   		/// splitter widths, or as tall as the control if that is more. Then each splitter distance
   		/// is set, the plots are refitted and everything is repainted. Example: heights 150, 120,
   		/// 120 and 120 with 4-pixel splitters add up to 526, so a 400-pixel control gets a
   		/// 526-pixel panel.
   		/// </summary>
   		private void DoLayout()
   		{
   			// Raised before the SplitterDistance assignments so the SplitterMoved events they
   			// trigger are ignored. It is cleared only after the last plot has been refitted.
   			_bUpdateLayout = true;
   			
   			int iNewHeight = OptionsHelper.PositionHeight + splitContainer1.SplitterWidth
   				+ OptionsHelper.VelocityHeight + splitContainer2.SplitterWidth
   				+ OptionsHelper.AccelerationHeight + splitContainer3.SplitterWidth
   				+ OptionsHelper.JerkHeight + splitContainer4.SplitterWidth;
   			if (iNewHeight > Height)
   				panel1.Height = iNewHeight;
   			else
   				panel1.Height = Height;
   			
   			panel1.Width = ClientSize.Width;
   			
   			// Splitters are set from the outermost container inward, in the order the containers
   			// nest. Each takes its height from OptionsHelper.
   			splitContainer1.SplitterDistance = OptionsHelper.PositionHeight;
   			splitContainer1.ResumeLayout();
   			splitContainer2.SplitterDistance = OptionsHelper.VelocityHeight;
   			splitContainer2.ResumeLayout();
   			splitContainer3.SplitterDistance = OptionsHelper.AccelerationHeight;
   			splitContainer3.ResumeLayout();
   			splitContainer4.SplitterDistance = OptionsHelper.JerkHeight;
   			splitContainer4.ResumeLayout();
   			
   			// The Resize_ handlers are called directly with null arguments, which they never read.
   			Resize_Position(null, null);
   			Resize_Velocity(null, null);
   			Resize_Acceleration(null, null);
   			Resize_Jerk(null, null);

   			_bUpdateLayout = false;
   			// Invalidate(true) also repaints the child controls, including the four plots.
   			Invalidate(true);
   		}
   		
   		/// <summary>
   		/// Grows the outer split container to at least the control height. It never shrinks it
   		/// here.
   		/// </summary>
   		void CAMGraphWindow_Resize(object sender, EventArgs e)
   		{
   			splitContainer1.Height = Math.Max(Height, splitContainer1.Height);
   		}

   		/// <summary>
   		/// Reads heights from the picture boxes rather than from the splitters, so each stored
   		/// value is the height that plot's box has in the current layout.
   		/// </summary>
   		public void SaveOptions()
   		{
   			OptionsHelper.PositionHeight = _pbPosition.Height;
   			OptionsHelper.AccelerationHeight = _pbAcceleration.Height;
   		    OptionsHelper.VelocityHeight = _pbVelocity.Height;
   		    OptionsHelper.JerkHeight = _pbJerk.Height;
   		}
   		
   		
   		/// <summary>
   		/// Re-applies the stored pane heights through DoLayout.
   		/// </summary>
   		internal void SetFinalHeight(int iHeight)
   		{
   			DoLayout();
   		}
   		
   		/// <summary>
   		/// Widens [a, b] outward to multiples of the largest power of ten not above its width.
   		/// Example: a = -3 and b = 47 give width 50, n = 1 and m = 10, so dMin = -10 and dMax = 50.
   		/// A zero width returns both bounds as a, because Log10(0) would be negative infinity.
   		/// </summary>
   		internal static void Round(double a, double b, out double dMin, out double dMax)
   		{
   			double i = b - a;
   			if (i == 0) {
   				dMin = dMax = a;
   				return;
   			}
   			double n = Math.Floor(Math.Log10(i));
   			double m = Math.Pow(10, n);
   	   		dMin = Math.Floor(a / m)*m;
   	   		dMax = Math.Ceiling(b / m)*m;
   		}

   		#region Update graph methods
   		/// <summary>
   		/// Rebuilds all four plots from the cam: first the axis ranges, then the graph data through
   		/// Graphs_Update, all between BeginUpdate and EndUpdate on each plot. The mouse handlers
   		/// call it after every insert and drag step.
   		/// </summary>
   		public void UpdateObject()
   		{
   			_plPosition.BeginUpdate();
   			_plVelocity.BeginUpdate();
   			_plAcceleration.BeginUpdate();
   			_plJerk.BeginUpdate();
   			_3S.ElreVia.CAMObject.ICAMObject pCAM = _editor.GetCAMObject(false);
   			// A cam that does not implement ICAMObject2 is not drawn, because the dimension,
   			// extreme values and sampling members used below come from that interface.
   			if(pCAM==null || !(pCAM is _3S.ElreVia.CAMObject.ICAMObject2)) return;
   			
   			_3S.ElreVia.CAMObject.ICAMObject2 pCAMObject = (_3S.ElreVia.CAMObject.ICAMObject2) pCAM;
   			
   			// Update Scale for position graph.
   			SetMasterScale(_plPosition, pCAMObject.Dimension);
   			double d,e;
   			// The position range always includes zero, because Round gets Min(0, start) and Max(0,
   			// end). Example: a slave range of 20 to 80 becomes 0 to 80 before rounding, and Round
   			// keeps 0 to 80 with m = 10.
   			Round(Math.Min(0, pCAMObject.Dimension.dSlaveStart), Math.Max(0, pCAMObject.Dimension.dSlaveEnd), out d, out e);
   			SetSlaveScale(_plPosition, Strings.Graph_SlavePos, d, e);
   			
   			// Update Scale for velocity graph.
   			SetMasterScale(_plVelocity, pCAMObject.Dimension);
   			Round(Math.Min(0, pCAMObject.MinVelocity), Math.Max(0, pCAMObject.MaxVelocity), out d, out e);
   			// The red label appears when rounding yields an infinite or NaN bound, as it does for
   			// an infinite or NaN extreme value from the cam. The scale is still set with those
   			// bounds.
   			_lVelocityInfinite.Visible = double.IsInfinity(d) || double.IsNaN(d) || double.IsInfinity(e) || double.IsNaN(e);
   			SetSlaveScale(_plVelocity, Strings.Graph_SlaveVel, d, e);
   			

   			// Update Scale for acceleration graph.
   			SetMasterScale(_plAcceleration, pCAMObject.Dimension);
   			Round(Math.Min(0, pCAMObject.MinAcceleration), Math.Max(0, pCAMObject.MaxAcceleration), out d, out e);
   			_lAccelerationInfinite.Visible = double.IsInfinity(d) || double.IsNaN(d) || double.IsInfinity(e) || double.IsNaN(e);
   			SetSlaveScale(_plAcceleration, Strings.Graph_SlaveAcc, d, e);
   			

   			// Update Scale for Jerk graph.
   			SetMasterScale(_plJerk, pCAMObject.Dimension);
   			Round(Math.Min(0, pCAMObject.MinJerk), Math.Max(0, pCAMObject.MaxJerk), out d, out e);
   			_lJerkInfinite.Visible = double.IsInfinity(d) || double.IsNaN(d) || double.IsInfinity(e) || double.IsNaN(e);
   			SetSlaveScale(_plJerk, Strings.Graph_SlaveJerk, d, e);

   			// Graph data is filled while updates are still suspended. Each plot then ends its
   			// update and is invalidated so it repaints.
   			Graphs_Update();
   			_plPosition.EndUpdate();
   			_plVelocity.EndUpdate();
   			_plAcceleration.EndUpdate();
   			_plJerk.EndUpdate();
   			_plPosition.Invalidate();
   			_plVelocity.Invalidate();
   			_plAcceleration.Invalidate();
   			_plJerk.Invalidate();
   		}

   		/// <summary>
   		/// Clears the editor selection when the selected point or segment is no longer part of the
   		/// cam, for example after an edit or undo. Returns false only in that case. When the cam
   		/// has zero segments, the loop does not run and a selected segment is kept.
   		/// </summary>
   		bool CheckSelection()
   		{
   			_3S.ElreVia.CAMObject.ICAMObject2 pCAMObject = _editor.GetCAMObject(false) as _3S.ElreVia.CAMObject.ICAMObject2;
   			if(_editor.Selection is ICAMPoint) {
   				if(pCAMObject.NumberOfPoints == 0) {
   					_editor.Selection = null;
   					return false;
   				}
   				// A match breaks out of the loop; reaching the last index without one means the
   				// selection is not in the cam. Example: with three points and no match, the test
   				// at i = 2 clears the selection.
   				for(int i=0; i<pCAMObject.NumberOfPoints; i++) {
   					if(pCAMObject.GetPoint(i).Equals(_editor.Selection)) break;
   					if(i==pCAMObject.NumberOfPoints-1) {
   						_editor.Selection = null;
   						return false;
   					}
   				}
   			}
   			else if(_editor.Selection is ICAMSegment) {
   				for(int i=0; i<pCAMObject.NumberOfSegments; i++) {
   					if(pCAMObject.GetSegment(i).Equals(_editor.Selection)) break;
   					if(i==pCAMObject.NumberOfSegments-1) {
   						_editor.Selection = null;
   						return false;
   					}
   				}
   			}
   			return true;
   		}
   		
   		/// <summary>
   		/// Fills every plot in a fixed order, and each FillData index must match the AddGraph
   		/// order. Index 0 is the sampled curve. On the position plot the tappets come next if there
   		/// are any, then the selection highlight if something is selected, then the cam's points.
   		/// Example: the position plot with tappets and a selected point uses indexes 0 to 3, while
   		/// velocity uses 0 to 2.
   		/// </summary>
   		void Graphs_Update()
   		{
   			// Runs first so that a selection no longer in the cam is cleared. Without it,
   			// iSkippedPoints below would be 1 while the loop skips no point, and the point arrays
   			// would be one slot too short.
   			CheckSelection();
			int iGraphIndexPosition = 0;
			int iGraphIndexVelocity = 0;
			int iGraphIndexAcceleration = 0;
			int iGraphIndexJerk = 0;

   			ICAMObject2 pCAMObject = _editor.GetCAMObject(false) as ICAMObject2;
   			// Stops before any graph is cleared when a plot has no axis system or the cam is not
   			// an ICAMObject2.
   			if (_plPosition.GetAxis(0) == null || _plVelocity.GetAxis(0) == null || _plAcceleration.GetAxis(0) == null || _plJerk.GetAxis(0) == null || pCAMObject == null)
   				return;

   			// Each graph list is rebuilt from scratch, so the base curve is always graph 0. The
   			// RealToVirtual helpers and the hit tests take their axis system from that graph.
   			_plPosition.ClearGraphList();
   			_3S.ElreVia._PlotLib.GraphTypeConfigClass pGraphPos = new _3S.ElreVia._PlotLib.GraphTypeConfigClass(); // Standard graph for the position.
   			pGraphPos.pPen = new System.Drawing.Pen(System.Drawing.Color.Black, 1.0F);
   			_plPosition.AddGraph(_plPosition.GetAxis(0), pGraphPos);
   			
   			_plVelocity.ClearGraphList();
   			_3S.ElreVia._PlotLib.GraphTypeConfigClass pGraphVel = new _3S.ElreVia._PlotLib.GraphTypeConfigClass();  // Standard graph for the velocity.
   			pGraphVel.pPen = new System.Drawing.Pen(System.Drawing.Color.Blue, 1.0F);
   			_plVelocity.AddGraph(_plVelocity.GetAxis(0), pGraphVel);
   			
   			_plAcceleration.ClearGraphList();
   			_3S.ElreVia._PlotLib.GraphTypeConfigClass pGraphAcl = new _3S.ElreVia._PlotLib.GraphTypeConfigClass();  // Standard graph for the acceleration.
   			pGraphAcl.pPen = new System.Drawing.Pen(System.Drawing.Color.Green, 1.0F);
   			_plAcceleration.AddGraph(_plAcceleration.GetAxis(0), pGraphAcl);
   			
   			_plJerk.ClearGraphList();
   			_3S.ElreVia._PlotLib.GraphTypeConfigClass pGraphJerk = new _3S.ElreVia._PlotLib.GraphTypeConfigClass();  // Standard graph for the Jerk.
   			pGraphJerk.pPen = new System.Drawing.Pen(System.Drawing.Color.Orange, 1.0F);
   			_plJerk.AddGraph(_plJerk.GetAxis(0), pGraphJerk);
   			
   			// Display tappets.
   			object[][] pmvTappetsPos2D = new object[1][];
   			object[][] pmvTappetsSlave2D = new object[1][];

   			// Tappets are first counted over all tracks so both arrays can be sized, then filled
   			// in track order. Each tappet gets its master X and the cam's slave value at that X,
   			// so it sits on the position curve.
   			int iNumberTappets = 0;
   			for (int i=0; i<pCAMObject.NumberOfTappetTracks; i++)
   				iNumberTappets += pCAMObject.GetTappetTrack(i).NumberOfTappets;
   			pmvTappetsPos2D[0] = new object[iNumberTappets];
   			pmvTappetsSlave2D[0] = new object[iNumberTappets];
   			int iTapPos = 0;
   			for (int i=0; i<pCAMObject.NumberOfTappetTracks; i++) {
   				ICAMTappetTrack pTappetTrack = pCAMObject.GetTappetTrack(i);
   				for (int j=0; j<pTappetTrack.NumberOfTappets; j++) {
   					ICAMTappet pTappet = pTappetTrack.GetTappet(j);
   					pmvTappetsPos2D[0][iTapPos] = pTappet.X;
   					pmvTappetsSlave2D[0][iTapPos] = pCAMObject.CalcSlaveValue(pTappet.X);
   					iTapPos ++;
   				}
   			}
			// The tappet graph is added only when tappets exist, and the FillData for it is
			// guarded by the same count to keep the indexes aligned.
			if (iNumberTappets > 0) {
				_3S.ElreVia._PlotLib.GraphTypeConfigClass pGraphTapPos = new _3S.ElreVia._PlotLib.GraphTypeConfigClass();
				pGraphTapPos.pPen = new System.Drawing.Pen(System.Drawing.Color.Gray, 1.0F);
				pGraphTapPos.nType = 6; // Force point by point graph.
				_plPosition.AddGraph(_plPosition.GetAxis(0), pGraphTapPos);
			}
   			
   			// Display current selection.
   			object[][] pmvMaster2D = new object[1][];
   			object[][] pmvPos2D = new object[1][];
   			object[][] pmvVel2D = new object[1][];
   			object[][] pmvAcl2D = new object[1][];
   			object[][] pmvJerk2D = new object[1][];
   			// Highlight graphs use each plot's colour at width 4 instead of 1. A selected point
   			// gets two-slot arrays here; a selected segment's arrays are sized later from the grid
   			// samples that fall inside it.
   			if (_editor.Selection != null) {
   				_3S.ElreVia._PlotLib.GraphTypeConfigClass pGraphSelPos = new _3S.ElreVia._PlotLib.GraphTypeConfigClass();
				pGraphSelPos.pPen = new System.Drawing.Pen(System.Drawing.Color.Black, 4.0F);
   				_3S.ElreVia._PlotLib.GraphTypeConfigClass pGraphSelVel = new _3S.ElreVia._PlotLib.GraphTypeConfigClass();
				pGraphSelVel.pPen = new System.Drawing.Pen(System.Drawing.Color.Blue, 4.0F);
				_3S.ElreVia._PlotLib.GraphTypeConfigClass pGraphSelAcl = new _3S.ElreVia._PlotLib.GraphTypeConfigClass();
				pGraphSelAcl.pPen = new System.Drawing.Pen(System.Drawing.Color.Green, 4.0F);
				_3S.ElreVia._PlotLib.GraphTypeConfigClass pGraphSelJerk = new _3S.ElreVia._PlotLib.GraphTypeConfigClass();
				pGraphSelJerk.pPen = new System.Drawing.Pen(System.Drawing.Color.Orange, 4.0F);

   				if (_editor.Selection is ICAMPoint) {
   					pmvMaster2D[0] = new object[2];
   					pmvPos2D[0] = new object[2];
   					pmvVel2D[0] = new object[2];
   					pmvAcl2D[0] = new object[2];
   					pmvJerk2D[0] = new object[2];
   					pGraphSelPos.nType = 6; // bSegment = false
   					pGraphSelVel.nType = 6; // bSegment = false
					pGraphSelAcl.nType = 6; // bSegment = false
					pGraphSelJerk.nType = 6; // bSegment = false
   				}
   				else if (_editor.Selection is ICAMSegment) {
   					pGraphSelPos.nType = 1; // bSegment = true
   					pGraphSelVel.nType = 1; // bSegment = true
					pGraphSelAcl.nType = 1; // bSegment = true
					pGraphSelJerk.nType = 1; // bSegment = true
   				}
   				_plPosition.AddGraph(_plPosition.GetAxis(0), pGraphSelPos);
   				_plVelocity.AddGraph(_plVelocity.GetAxis(0), pGraphSelVel);
   				_plAcceleration.AddGraph(_plAcceleration.GetAxis(0), pGraphSelAcl);
   				_plJerk.AddGraph(_plJerk.GetAxis(0), pGraphSelJerk);
   			}

			object[][] pmvPoints2D = new object[1][];
			object[][] pmvPosPts2D = new object[1][];
   			object[][] pmvVelPts2D = new object[1][];
   			object[][] pmvAclPts2D = new object[1][];
   			object[][] pmvJerkPts2D = new object[1][];
   			int iSkippedPoints;
   			// A selected point is left out of the plain point graph because the highlight graph
   			// draws it, so the arrays shrink by one to match.
   			if (_editor.Selection is ICAMPoint)
   				iSkippedPoints = 1;
   			else
   				iSkippedPoints = 0;
   			pmvPoints2D[0] = new object[pCAMObject.NumberOfPoints - iSkippedPoints];
   			pmvPosPts2D[0] = new object[pCAMObject.NumberOfPoints - iSkippedPoints];
   			pmvVelPts2D[0] = new object[pCAMObject.NumberOfPoints - iSkippedPoints];
   			pmvAclPts2D[0] = new object[pCAMObject.NumberOfPoints - iSkippedPoints];
   			pmvJerkPts2D[0] = new object[pCAMObject.NumberOfPoints - iSkippedPoints];
   			
   			iTapPos = 0;
   			// iTapPos is reused here as the write index into the point arrays.
   			for (int i=0; i<pCAMObject.NumberOfPoints; i++)  {
   				ICAMPoint pWorkingICAMPoint =(ICAMPoint) pCAMObject.GetPoint(i);
   				if (!pWorkingICAMPoint.Equals(_editor.Selection)) {
	   				pmvPoints2D[0][iTapPos] = pWorkingICAMPoint.X;
		   				pmvPosPts2D[0][iTapPos] = pWorkingICAMPoint.Y;
		   				pmvVelPts2D[0][iTapPos] = pWorkingICAMPoint.V;
		   				pmvAclPts2D[0][iTapPos] = pWorkingICAMPoint.A;
		   				pmvJerkPts2D[0][iTapPos] = pWorkingICAMPoint.J;
	   					iTapPos ++;
   				}
   			}
   			
   			
   			
   			object[][] tmvObj = new object[1][];
   			object[][] tmvObj2 = new object[1][];
   			object[][] tmvObj3 = new object[1][];
   			object[][] tmvObj4 = new object[1][];
   			object[][] tmvObj5 = new object[1][];
			// Calculate all points for graph.
   			tmvObj[0] = new object[_iNumberOfGridPoints];
   			tmvObj2[0] = new object[_iNumberOfGridPoints];
   			tmvObj3[0] = new object[_iNumberOfGridPoints];
   			tmvObj4[0] = new object[_iNumberOfGridPoints];
   			tmvObj5[0] = new object[_iNumberOfGridPoints];
   			
   			// Samples start at dMasterStart and advance in 200 equal steps, so the last sample
   			// lies one step before dMasterEnd. Example: a master range of 0 to 360 gives a step of
   			// 1.8 and samples 0, 1.8, ..., 358.2.
   			double dStep = ((pCAMObject.Dimension.dMasterEnd - pCAMObject.Dimension.dMasterStart)/_iNumberOfGridPoints);
   			double dCurrentX = pCAMObject.Dimension.dMasterStart;
   			iTapPos = 0;
   			for(int i=0; i<_iNumberOfGridPoints; i++) {
   				// In this pass iTapPos only counts the samples inside a selected segment, to size
   				// the highlight arrays.
   				if(_editor.Selection is ICAMSegment && ((ICAMSegment)_editor.Selection).IsInside(dCurrentX)) iTapPos++;
	   			tmvObj[0][i] = dCurrentX;
	   			tmvObj2[0][i] = pCAMObject.CalcSlaveValue(dCurrentX);
	   			tmvObj3[0][i] = pCAMObject.CalcVelValue(dCurrentX);
	   			tmvObj4[0][i] = pCAMObject.CalcAccValue(dCurrentX);
	   			tmvObj5[0][i] = pCAMObject.CalcJerkValue(dCurrentX);
	   			dCurrentX += dStep;
	   		}
   			// The second pass walks the same grid again and keeps only the samples inside the
   			// segment, recomputing the four cam values for each.
   			if (iTapPos > 0) {
   				pmvMaster2D[0] = new object[iTapPos];
   				pmvPos2D[0] = new object[iTapPos];
   				pmvVel2D[0] = new object[iTapPos];
	   			pmvAcl2D[0] = new object[iTapPos];
	   			pmvJerk2D[0] = new object[iTapPos];
   				dCurrentX = pCAMObject.Dimension.dMasterStart;
	   			iTapPos = 0;
   				for(int i=0; i<_iNumberOfGridPoints; i++) {
   					if(_editor.Selection is ICAMSegment && ((ICAMSegment)_editor.Selection).IsInside(dCurrentX)) {
		   				pmvMaster2D[0][iTapPos] = dCurrentX;
   						pmvPos2D[0][iTapPos] = pCAMObject.CalcSlaveValue(dCurrentX);
   						pmvVel2D[0][iTapPos] = pCAMObject.CalcVelValue(dCurrentX);
			   			pmvAcl2D[0][iTapPos] = pCAMObject.CalcAccValue(dCurrentX);
			   			pmvJerk2D[0][iTapPos] = pCAMObject.CalcJerkValue(dCurrentX);
   						iTapPos ++;
   					}
   					dCurrentX += dStep;
   				}
   			}
			
			// Point markers use nType 6, as the tappets do, in each plot's colour. These graphs
			// are added after the curve, tappet and highlight graphs, which fixes their index.
			_3S.ElreVia._PlotLib.GraphTypeConfigClass pGraphPosPoints = new _3S.ElreVia._PlotLib.GraphTypeConfigClass(); // Standard graph for the position.
   			pGraphPosPoints.pPen = new System.Drawing.Pen(System.Drawing.Color.Black, 1.0F);
   			pGraphPosPoints.nType = 6;
   			_plPosition.AddGraph(_plPosition.GetAxis(0), pGraphPosPoints);

   			_3S.ElreVia._PlotLib.GraphTypeConfigClass pGraphVelPoints = new _3S.ElreVia._PlotLib.GraphTypeConfigClass(); // Standard graph for the velocity.
   			pGraphVelPoints.pPen = new System.Drawing.Pen(System.Drawing.Color.Blue, 1.0F);
   			pGraphVelPoints.nType = 6;
   			_plVelocity.AddGraph(_plVelocity.GetAxis(0), pGraphVelPoints);

			_3S.ElreVia._PlotLib.GraphTypeConfigClass pGraphAclPoints = new _3S.ElreVia._PlotLib.GraphTypeConfigClass(); // Standard graph for the acceleration.
   			pGraphAclPoints.pPen = new System.Drawing.Pen(System.Drawing.Color.Green, 1.0F);
   			pGraphAclPoints.nType = 6;
   			_plAcceleration.AddGraph(_plAcceleration.GetAxis(0), pGraphAclPoints);

			_3S.ElreVia._PlotLib.GraphTypeConfigClass pGraphJerkPoints = new _3S.ElreVia._PlotLib.GraphTypeConfigClass(); // Standard graph for the jerk.
   			pGraphJerkPoints.pPen = new System.Drawing.Pen(System.Drawing.Color.Orange, 1.0F);
   			pGraphJerkPoints.nType = 6;
   			_plJerk.AddGraph(_plJerk.GetAxis(0), pGraphJerkPoints);

   			// Index 0 of every plot receives the sampled curve. All four share the same master
   			// array and each gets its own value array.
   			_plPosition.FillData(iGraphIndexPosition++, tmvObj, tmvObj2);
   			_plVelocity.FillData(iGraphIndexVelocity++, tmvObj, tmvObj3);
   			_plAcceleration.FillData(iGraphIndexAcceleration++, tmvObj, tmvObj4);
   			_plJerk.FillData(iGraphIndexJerk++, tmvObj, tmvObj5);

			if (iNumberTappets > 0)
   				_plPosition.FillData(iGraphIndexPosition++, pmvTappetsPos2D, pmvTappetsSlave2D);

			if (_editor.Selection != null) {
   				if(_editor.Selection is ICAMPoint) {
   					ICAMPoint pPoint = (ICAMPoint) _editor.Selection;
   					// Both entries of the two-slot highlight arrays hold the selected point's
   					// master value and its value on each plot.
   					pmvMaster2D[0][0] = pmvMaster2D[0][1] = pPoint.X;
   					pmvPos2D[0][0] = pmvPos2D[0][1] = pPoint.Y;
   					pmvVel2D[0][0] = pmvVel2D[0][1] = pPoint.V;
   					pmvAcl2D[0][0] = pmvAcl2D[0][1] = pPoint.A;
   					pmvJerk2D[0][0] = pmvJerk2D[0][1] = pPoint.J;
   				}
   			
   				if(_editor.Selection is ICAMSegment || (_editor.Selection is ICAMPoint && !(_editor.Selection is ICAMPoint2))) {// a point2 is an ICAMPoint but we shouldn't display it in a dark way
	 				// Segments, and points that are not ICAMPoint2, get highlight data and point
	 				// data on all four plots.
	 				_plPosition.FillData(iGraphIndexPosition++, pmvMaster2D, pmvPos2D);
	 				_plVelocity.FillData(iGraphIndexVelocity++, pmvMaster2D, pmvVel2D);
	 				_plAcceleration.FillData(iGraphIndexAcceleration++, pmvMaster2D, pmvAcl2D);
	 				_plJerk.FillData(iGraphIndexJerk++, pmvMaster2D, pmvJerk2D);
	 				_plPosition.FillData(iGraphIndexPosition++, pmvPoints2D, pmvPosPts2D);
	 				_plVelocity.FillData(iGraphIndexVelocity++, pmvPoints2D, pmvVelPts2D);
	 				_plAcceleration.FillData(iGraphIndexAcceleration++, pmvPoints2D, pmvAclPts2D);
	 				_plJerk.FillData(iGraphIndexJerk++, pmvPoints2D, pmvJerkPts2D);
   				}
   				else if (_editor.Selection is ICAMPoint2)
   				{
   					// For an ICAMPoint2, a plot's highlight is filled only when that quantity is
   					// editable. Otherwise the index is still advanced, so the point data lands on
   					// the graph added after the highlight, and the highlight stays without data.
   					ICAMPoint2 pPoint = (ICAMPoint2) _editor.Selection;
   					if (pPoint.IsYEditable)
   						_plPosition.FillData(iGraphIndexPosition++, pmvMaster2D, pmvPos2D);
 					else iGraphIndexPosition++;
 					_plPosition.FillData(iGraphIndexPosition++, pmvPoints2D, pmvPosPts2D);

   					if (pPoint.IsVEditable)
 						_plVelocity.FillData(iGraphIndexVelocity++, pmvMaster2D, pmvVel2D);
 					else iGraphIndexVelocity++;
 					_plVelocity.FillData(iGraphIndexVelocity++, pmvPoints2D, pmvVelPts2D);
 					
 					if (pPoint.IsAEditable)
 						_plAcceleration.FillData(iGraphIndexAcceleration++, pmvMaster2D, pmvAcl2D);
   					else iGraphIndexAcceleration++;
   					_plAcceleration.FillData(iGraphIndexAcceleration++, pmvPoints2D, pmvAclPts2D);

   					if (pPoint.IsJEditable)
 						_plJerk.FillData(iGraphIndexJerk++, pmvMaster2D, pmvJerk2D);
 					else iGraphIndexJerk++;
 					_plJerk.FillData(iGraphIndexJerk++, pmvPoints2D, pmvJerkPts2D);
				}
			}	else {
				_plPosition.FillData(iGraphIndexPosition++, pmvPoints2D, pmvPosPts2D);
				_plVelocity.FillData(iGraphIndexVelocity++, pmvPoints2D, pmvVelPts2D);
				_plAcceleration.FillData(iGraphIndexAcceleration++, pmvPoints2D, pmvAclPts2D);
				_plJerk.FillData(iGraphIndexJerk++, pmvPoints2D, pmvJerkPts2D);
			}
		}
		#endregion
			
   		/// <summary>
   		/// Fits the plot into its picture box, 40 pixels narrower and 5 shorter. When the slave
   		/// range does not cross zero (the product of its ends is at least 0), the plot area ends a
   		/// further 20 pixels above the bottom. Example: a range of 0 to 80 gives a product of 0 and
   		/// the shorter layout; -10 to 80 gives -800 and the full height.
   		/// </summary>
   		void Resize_Position(Object o, EventArgs e) {
   			ICAMObject2 pCAMObject = _editor.GetCAMObject(false) as ICAMObject2;
   			if(pCAMObject != null) {
	   			if(pCAMObject.Dimension.dSlaveStart * pCAMObject.Dimension.dSlaveEnd >= 0)
   					_plPosition.ResizeView(new Point(_pbPosition.Width - 40, _pbPosition.Height - 20 - 5), _pbPosition.Width, _pbPosition.Height - 5, true);
   				else
   					_plPosition.ResizeView(new Point(_pbPosition.Width - 40, _pbPosition.Height - 5), _pbPosition.Width, _pbPosition.Height - 5, true);
	   			_plPosition.MoveView(new Point(30,0), 0, 5); // We must do this because the resize is so bad....
	   			_plPosition.Invalidate();
   			}
   		}
   		
   		/// <summary>
   		/// Same fitting as Resize_Position, with the layout chosen from the sign of MaxVelocity
   		/// times MinVelocity.
   		/// </summary>
   		void Resize_Velocity(Object o, EventArgs e) {
   			ICAMObject2 pCAMObject = _editor.GetCAMObject(false) as ICAMObject2;
   			if(pCAMObject != null) {
	   			if(pCAMObject.MaxVelocity * pCAMObject.MinVelocity >= 0) {
   					_plVelocity.ResizeView(new Point(_pbVelocity.Width - 40, _pbVelocity.Height - 20 - 5), _pbVelocity.Width, _pbVelocity.Height - 5, true);
   				}
   				else {
   					_plVelocity.ResizeView(new Point(_pbVelocity.Width - 40, _pbVelocity.Height - 5), _pbVelocity.Width, _pbVelocity.Height - 5, true);
   				}
   				_plVelocity.MoveView(new Point(30, 0), 0, 5); // We must do this because the resize is so bad....
   				_plVelocity.Invalidate();
   			}
   		}
   		
   		/// <summary>
   		/// Same fitting for acceleration, with the layout chosen from MaxAcceleration times
   		/// MinAcceleration.
   		/// </summary>
   		void Resize_Acceleration(Object o, EventArgs e) {
   			ICAMObject2 pCAMObject = _editor.GetCAMObject(false) as ICAMObject2;
   			if(pCAMObject != null) {
	   			if(pCAMObject.MaxAcceleration * pCAMObject.MinAcceleration >= 0) {
   					_plAcceleration.ResizeView(new Point(_pbAcceleration.Width - 40, _pbAcceleration.Height - 20 - 5), _pbAcceleration.Width, _pbAcceleration.Height - 5, true);
   				}
   				else {
   					_plAcceleration.ResizeView(new Point(_pbAcceleration.Width - 40, _pbAcceleration.Height - 5), _pbAcceleration.Width, _pbAcceleration.Height - 5, true);
   				}
   				_plAcceleration.MoveView(new Point(30, 0), 0, 5); // We must do this because the resize is so bad....
   				_plAcceleration.Invalidate();
   			}
   		}

   		/// <summary>
   		/// Same fitting for jerk, with the layout chosen from MaxJerk times MinJerk.
   		/// </summary>
   		void Resize_Jerk(Object o, EventArgs e) {
   			ICAMObject2 pCAMObject = _editor.GetCAMObject(false) as ICAMObject2;
   			if(pCAMObject != null) {
	   			if(pCAMObject.MaxJerk * pCAMObject.MinJerk >= 0) {
   					_plJerk.ResizeView(new Point(_pbJerk.Width - 40, _pbJerk.Height - 20 - 5), _pbJerk.Width, _pbJerk.Height - 5, true);
   				}
   				else {
   					_plJerk.ResizeView(new Point(_pbJerk.Width - 40, _pbJerk.Height - 5), _pbJerk.Width, _pbJerk.Height - 5, true);
   				}
   				_plJerk.MoveView(new Point(30, 0), 0, 5); // We must do this because the resize is so bad....
   				_plJerk.Invalidate();
   			}
		}
   		
   		
   		#region Plot lib configuration


   		
   		/// <summary>
   		/// Disposes the four plots created in the constructor along with the designer components.
   		/// </summary>
   		protected override void Dispose( bool disposing )
   		{
   			if( disposing )
   			{
   				if (components != null) 
   				{
   					components.Dispose();
   				}
   				_plPosition.Dispose();
   				_plVelocity.Dispose();
   				_plAcceleration.Dispose();
   				_plJerk.Dispose();
   			}
   			base.Dispose( disposing );
   		}

   		#region Component Designer generated code
   		/// <summary> 
   		/// Required method for Designer support - do not modify 
   		/// the contents of this method with the code editor.
   		/// </summary>
   		private void InitializeComponent()
   		{
   			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CAMGraphWindow));
			this.splitContainer4 = new System.Windows.Forms.SplitContainer();
			this._lJerkInfinite = new System.Windows.Forms.Label();
			this._pbJerk = new System.Windows.Forms.PictureBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this._pbPosition = new System.Windows.Forms.PictureBox();
			this.splitContainer2 = new System.Windows.Forms.SplitContainer();
			this._lVelocityInfinite = new System.Windows.Forms.Label();
			this._pbVelocity = new System.Windows.Forms.PictureBox();
			this.splitContainer3 = new System.Windows.Forms.SplitContainer();
			this._lAccelerationInfinite = new System.Windows.Forms.Label();
			this._pbAcceleration = new System.Windows.Forms.PictureBox();
   			
   			((System.ComponentModel.ISupportInitialize)(this.splitContainer4)).BeginInit();
   			this.splitContainer4.Panel1.SuspendLayout();
   			this.splitContainer4.SuspendLayout();
   			((System.ComponentModel.ISupportInitialize)(this._pbJerk)).BeginInit();
   			this.panel1.SuspendLayout();
   			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
   			this.splitContainer1.Panel1.SuspendLayout();
   			this.splitContainer1.Panel2.SuspendLayout();
   			this.splitContainer1.SuspendLayout();
   			((System.ComponentModel.ISupportInitialize)(this._pbPosition)).BeginInit();
   			((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
   			this.splitContainer2.Panel1.SuspendLayout();
   			this.splitContainer2.Panel2.SuspendLayout();
   			this.splitContainer2.SuspendLayout();
   			((System.ComponentModel.ISupportInitialize)(this._pbVelocity)).BeginInit();
   			((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).BeginInit();
   			this.splitContainer3.Panel1.SuspendLayout();
   			this.splitContainer3.Panel2.SuspendLayout();
   			this.splitContainer3.SuspendLayout();
   			((System.ComponentModel.ISupportInitialize)(this._pbAcceleration)).BeginInit();
   			this.SuspendLayout();
   			// 
   			// splitContainer4
   			// 
			resources.ApplyResources(this.splitContainer4, "splitContainer4");
			this.splitContainer4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
   			this.splitContainer4.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
   			this.splitContainer4.Name = "splitContainer4";
			this.splitContainer4.Panel1.Controls.Add(this._lJerkInfinite);
   			this.splitContainer4.Panel1.Controls.Add(this._pbJerk);
			resources.ApplyResources(this.splitContainer4.Panel2, "splitContainer4.Panel2");
			this.splitContainer4.TabStop = false;
			// 
			// _lJerkInfinite
			// 
			resources.ApplyResources(this._lJerkInfinite, "_lJerkInfinite");
			this._lJerkInfinite.ForeColor = System.Drawing.Color.Red;
			this._lJerkInfinite.Name = "_lJerkInfinite";
			// 
			// _pbJerk
			// 
			resources.ApplyResources(this._pbJerk, "_pbJerk");
			this._pbJerk.Name = "_pbJerk";
			this._pbJerk.TabStop = false;
   			// 
   			// panel1
   			// 
   			this.panel1.Controls.Add(this.splitContainer1);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// splitContainer1
			// 
			resources.ApplyResources(this.splitContainer1, "splitContainer1");
			this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Panel1.Controls.Add(this._pbPosition);
			this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
			this.splitContainer1.TabStop = false;
			// 
			// _pbPosition
			// 
			resources.ApplyResources(this._pbPosition, "_pbPosition");
			this._pbPosition.Name = "_pbPosition";
			this._pbPosition.TabStop = false;
			// 
			// splitContainer2
			// 
			resources.ApplyResources(this.splitContainer2, "splitContainer2");
			this.splitContainer2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitContainer2.Name = "splitContainer2";
			this.splitContainer2.Panel1.Controls.Add(this._lVelocityInfinite);
			this.splitContainer2.Panel1.Controls.Add(this._pbVelocity);
			this.splitContainer2.Panel2.Controls.Add(this.splitContainer3);
			this.splitContainer2.TabStop = false;
			// 
			// _lVelocityInfinite
			// 
			resources.ApplyResources(this._lVelocityInfinite, "_lVelocityInfinite");
			this._lVelocityInfinite.ForeColor = System.Drawing.Color.Red;
			this._lVelocityInfinite.Name = "_lVelocityInfinite";
			// 
			// _pbVelocity
			// 
			resources.ApplyResources(this._pbVelocity, "_pbVelocity");
			this._pbVelocity.Name = "_pbVelocity";
			this._pbVelocity.TabStop = false;
			// 
			// splitContainer3
			// 
			resources.ApplyResources(this.splitContainer3, "splitContainer3");
			this.splitContainer3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.splitContainer3.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitContainer3.Name = "splitContainer3";
			this.splitContainer3.Panel1.Controls.Add(this._lAccelerationInfinite);
			this.splitContainer3.Panel1.Controls.Add(this._pbAcceleration);
			this.splitContainer3.Panel2.Controls.Add(this.splitContainer4);
			this.splitContainer3.TabStop = false;
			// 
			// _lAccelerationInfinite
			// 
			resources.ApplyResources(this._lAccelerationInfinite, "_lAccelerationInfinite");
			this._lAccelerationInfinite.ForeColor = System.Drawing.Color.Red;
			this._lAccelerationInfinite.Name = "_lAccelerationInfinite";
			// 
			// _pbAcceleration
			// 
			resources.ApplyResources(this._pbAcceleration, "_pbAcceleration");
			this._pbAcceleration.Name = "_pbAcceleration";
			this._pbAcceleration.TabStop = false;
   			// 
   			// CAMGraphWindow
   			// 
			resources.ApplyResources(this, "$this");
   			this.Controls.Add(this.panel1);
   			this.MinimumSize = new System.Drawing.Size(0, _iNumberOfGridPoints);
   			this.Name = "CAMGraphWindow";
   			this.splitContainer4.Panel1.ResumeLayout(false);
   			this.splitContainer4.Panel1.PerformLayout();
   			((System.ComponentModel.ISupportInitialize)(this.splitContainer4)).EndInit();
   			this.splitContainer4.ResumeLayout(false);
   			((System.ComponentModel.ISupportInitialize)(this._pbJerk)).EndInit();
   			this.panel1.ResumeLayout(false);
   			this.splitContainer1.Panel1.ResumeLayout(false);
   			this.splitContainer1.Panel2.ResumeLayout(false);
   			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
   			this.splitContainer1.ResumeLayout(false);
   			((System.ComponentModel.ISupportInitialize)(this._pbPosition)).EndInit();
   			this.splitContainer2.Panel1.ResumeLayout(false);
   			this.splitContainer2.Panel1.PerformLayout();
   			this.splitContainer2.Panel2.ResumeLayout(false);
   			((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
   			this.splitContainer2.ResumeLayout(false);
   			((System.ComponentModel.ISupportInitialize)(this._pbVelocity)).EndInit();
   			this.splitContainer3.Panel1.ResumeLayout(false);
   			this.splitContainer3.Panel1.PerformLayout();
   			this.splitContainer3.Panel2.ResumeLayout(false);
   			((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).EndInit();
   			this.splitContainer3.ResumeLayout(false);
   			((System.ComponentModel.ISupportInitialize)(this._pbAcceleration)).EndInit();
   			this.ResumeLayout(false);
   		}
   		#endregion
   		
   		/// <summary>
   		/// Sets the master axis of a plot to run from dMasterStart to dMasterEnd, with unlabelled
   		/// detail ticks and labelled main ticks that draw grid lines. For a width w of at least 1,
   		/// detail spacing is 10^(int)(log10 w - 1.5). Label spacing is the larger of twice that and
   		/// 10^((int)log10 w - 1). Example: w = 360 gives detail ticks every 10 and labels every 20.
   		/// </summary>
   		internal static void SetMasterScale(_3S.ElreVia._PlotLib.PlotLib pl, ICAMArea dim)
   		{
   			double dScale = 0;
   			
   			Pen p = new Pen(System.Drawing.Color.Black, 1.0F);
   			Pen p2 = new Pen(System.Drawing.Color.Gray, 1.0F);
   			p2.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
   			
   			System.Drawing.StringFormat sfMasterLabelFormat = new System.Drawing.StringFormat(); // StringFormat for the x labels
   			sfMasterLabelFormat.Alignment = StringAlignment.Center;
   			
   			_3S.ElreVia._PlotLib.AxisSystemInterface pAxis = pl.GetAxis(0);
   			if(pAxis == null)
   				return;
   			
   			object [] mvXFrontiers = new object[2];
   			mvXFrontiers[0] = dim.dMasterStart;
   			mvXFrontiers[1] = dim.dMasterEnd;

   			// The width is floored at 1 so the Log10 calls below stay finite and non-negative,
   			// even for an empty or reversed range.
   			dScale = Math.Max(1, dim.dMasterEnd - dim.dMasterStart);
   			
   			// Scale for the master axis.
   			_3S.ElreVia._PlotLib.SubDivisionConfigClass [] psubX = new _3S.ElreVia._PlotLib.SubDivisionConfigClass[2];
			psubX[0] = new _3S.ElreVia._PlotLib.SubDivisionConfigClass();
   			psubX[0].fDistance = (float) Math.Pow(10, (int)(Math.Log10(dScale) - 1.5)); // detail lines (smallest number, the lower the higher the density)
   			psubX[0].fDivision = 0; // detail lines (10^X)
   			psubX[0].nSize = 2;  // width of detail lines
   			psubX[0].nTypeOfLabel = 0; // don't write details' lines with labels
   			psubX[0].pDirection = new System.Drawing.Point(1,-1);  // direction for point labels: up and to the right
   			psubX[0].pPen = p; // pen itself
   			psubX[0].bGrid = false;  // no lines should be drawn at the detail lines
   			
   			psubX[1] = new _3S.ElreVia._PlotLib.SubDivisionConfigClass();
   			// Labels are always at least two detail steps apart. Example: w = 1 gives a detail
   			// spacing of 0.1, because (int)(-1.5) truncates to -1, and labels every max(0.2, 0.1)
   			// = 0.2.
   			psubX[1].fDistance = Math.Max(psubX[0].fDistance * 2, (float) Math.Pow(10, (int) Math.Log10(dScale) - 1));  // label distance
   			psubX[1].fDivision = 0;
   			psubX[1].nSize = 5;
   			psubX[1].nLabelAlignmentType = 38; // align text to center bottom
   			psubX[1].pDirection = new System.Drawing.Point(1,-1);
   			psubX[1].pPen = p;
   			psubX[1].pGridPen = p2;
   			psubX[1].bGrid = true;
   			psubX[1].fLabelFont = new Font("Arial", 8);
   			psubX[1].nTypeOfLabel = 1;	// write TheValue
   			psubX[1].sfLabelFormat = sfMasterLabelFormat;
   			psubX[1].bLabelColor = (SolidBrush) System.Drawing.Brushes.Black;

   			
   			_3S.ElreVia._PlotLib.AxisSystemConfigClass X = pAxis.GetProperties();
   			
   			X.psubX = psubX;// Set the sub divisions for the x axis
   			X.XFrontiers = mvXFrontiers;// Set Range of x values that should be displayed
   			
   			pAxis.EditProperties(X);// Set these changes to the axis system
   		}
   		
   		/// <summary>
   		/// Sets the y axis of a plot to [dMin, dMax] and writes both axis descriptions. Ticks are
   		/// given as a count of divisions rather than a spacing. The count comes from the leading
   		/// digit of the range width. A digit of 3 becomes 6 and a digit below 3 becomes 4. For
   		/// those digits and for 4 and 5, there are twice as many detail ticks as labelled ones.
   		/// </summary>
   		internal static void SetSlaveScale(_3S.ElreVia._PlotLib.PlotLib pl, string stDescriptionYText, double dMin, double dMax)
   		{
   			Pen pPenNoArrow = new Pen(System.Drawing.Color.Black, 1.0F);
   			Pen p2 = new Pen(System.Drawing.Color.Gray, 1.0F);
   			double dScale = 0;

   			p2.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;

   			System.Drawing.StringFormat sfSlaveLabelFormat = new System.Drawing.StringFormat(); // StringFormat for the y labels
   			sfSlaveLabelFormat.Alignment = StringAlignment.Center;
   			
   			_3S.ElreVia._PlotLib.AxisSystemInterface pAxis = pl.GetAxis(0);
   			if(pAxis == null)
   				return;
   			
   			object [] mvYFrontiers = new object[2];
   			mvYFrontiers[0] = dMin;
   			mvYFrontiers[1] = dMax;
   			dScale = dMax - dMin;
   			
   			// Scale for graph.
   			_3S.ElreVia._PlotLib.SubDivisionConfigClass [] psubY = new _3S.ElreVia._PlotLib.SubDivisionConfigClass[2];
			psubY[0] = new _3S.ElreVia._PlotLib.SubDivisionConfigClass();
   			psubY[0].fDistance = (float) (dScale * Math.Pow(10, (int) (Math.Log10(dScale) - 2))); // label distanceX
   			// Leading digit of the width, rounded. Examples: width 60 gives 6 labelled and 6
   			// detail divisions; 50 gives 5 and 10; 30 gives 6 and 12; 20 gives 4 and 8; 80 gives 8
   			// and 8.
   			int iValue = (int) Math.Round(dScale / Math.Pow(10, Math.Floor(Math.Log10(dScale))));
   			int iCloseNice = 1;
   			if (iValue == 5 || iValue == 4) {
   				iCloseNice = 2;
   			} else if(iValue == 3) {
   				iValue = 6;
   				iCloseNice = 2;
   			} else if (iValue < 3) {
   				iValue = 4;
   				iCloseNice = 2;
   			}
   			psubY[0].fDistance = 0;
   			psubY[0].fDivision = iValue * iCloseNice;
   			psubY[0].nSize = 2;  // width of detail lines
   			psubY[0].nTypeOfLabel = 0; // don't write details' lines with labels
   			psubY[0].pDirection = new System.Drawing.Point(1,-1);  // direction for point labels: up and to the right
   			psubY[0].pPen = pPenNoArrow; // pen itself
   			psubY[0].bGrid = false;  // no lines should be drawn at the detail lines
   			
   			psubY[1] = new _3S.ElreVia._PlotLib.SubDivisionConfigClass();
   			psubY[1].fDistance = 0;  // label distance
			psubY[1].fDivision = iValue;
   			psubY[1].nSize = 5; //width of  lines
   			psubY[1].nLabelAlignmentType = 22; // align text to center
   			psubY[1].pDirection = new System.Drawing.Point(1,-1);
   			psubY[1].pPen = pPenNoArrow;
   			psubY[1].pGridPen = p2; // look above
   			psubY[1].bGrid = true; // grid lines should be drawn
   			psubY[1].fLabelFont = new Font("Arial", 8);
   			psubY[1].nTypeOfLabel = 1;	// write TheValue
   			psubY[1].sfLabelFormat = sfSlaveLabelFormat;
   			psubY[1].bLabelColor = (SolidBrush) System.Drawing.Brushes.Black;
   			
   			_3S.ElreVia._PlotLib.AxisSystemConfigClass X = pAxis.GetProperties();
   			
   			X.psubY = psubY;// Set the sub divisions for the y axis
   			// Every plot gets the same master description; only the y description differs between
   			// calls.
   			X.stDescriptionXText = Strings.Graph_MasterPos;  // Description of the x axis
   			X.nDescriptionXStyle = 1;  // align text to the right
   			
   			X.stDescriptionYText = stDescriptionYText;  // Description of the y axis
   			X.nDescriptionYStyle = 8;  // align text to the bottom
   			X.nForceFrontiers = 0;
   			X.YFrontiers = mvYFrontiers;// Set Range of y values that should be displayed

   			pAxis.EditProperties(X);// Set these changes to the axis system
   		}

   		/// <summary>
   		/// Adds axis system 0 to a plot with arrowed black axes, 8-point Arial descriptions and a
   		/// range of 0 to 360 on both axes. SetMasterScale and SetSlaveScale overwrite those ranges
   		/// in UpdateObject. Graphs_Update and the scale methods do nothing on a plot until this has
   		/// run.
   		/// </summary>
   		internal static void CreateStandardCAMPlotLibInstance(_3S.ElreVia._PlotLib.PlotLib pl)
   		{
   			Pen pPenArrow = new Pen(System.Drawing.Color.Black, 1.0F);
   			object[] mvXFrontiers = new object[2];
   			mvXFrontiers[0] = 0;
   			mvXFrontiers[1] = 360;
   			object[] mvYFrontiers = new object[2];
   			mvYFrontiers[0] = 0;
   			mvYFrontiers[1] = 360;
   			
   			
   			_3S.ElreVia._PlotLib.AxisSystemInterface pAxis = pl.AddAxis();
   			
   			_3S.ElreVia._PlotLib.AxisSystemConfigClass pAxisConfig = new _3S.ElreVia._PlotLib.AxisSystemConfigClass();
   			// set standard axis settings
   			pAxisConfig.nForceFrontiers = 4;
   			pAxisConfig.pDirection = new System.Drawing.Point(1,-1);
   			pAxisConfig.pPen = pPenArrow;
   			pAxisConfig.pPosition  = new System.Drawing.Point(-2,1);
   			pAxisConfig.XFrontiers = mvXFrontiers;
   			pAxisConfig.YFrontiers = mvYFrontiers;
   			pAxisConfig.tcConverterX = new _3S.ElreVia._PlotLib.PlotLibTypeConverter();
   			pAxisConfig.tcConverterY = new _3S.ElreVia._PlotLib.PlotLibTypeConverter();
   			pAxisConfig.nPaintArrow = 1;
   			pAxisConfig.nArrowSize = 3; // size of the arrow in pixel
   			
   			pAxisConfig.fDescriptionXFont = new System.Drawing.Font("Arial",8);
   			pAxisConfig.fDescriptionYFont = new System.Drawing.Font("Arial",8);
   			
   			pAxis.EditProperties(pAxisConfig);
   			
   			pl.BackColor = Color.WhiteSmoke;


   			
   		}
   		#endregion

		#region Mouse methods

		#region Position mouse handlers
		/// <summary>
		/// Only the left button acts. With the pointer tool, the hit test result becomes the
		/// Selection, null on a miss. A hit point starts a drag: without Shift a vertical drag that
		/// changes Y (state 1), with Shift a horizontal drag that changes X (state 2). A hit
		/// segment is only selected. With any other tool the left button clears the selection.
		/// </summary>
		void eh_plPosition_MouseDown(object sender, MouseEventArgs e)
		{
			_3S.ElreVia.ToolBox.IToolBoxItem tbi = _editor.SelectedToolBoxItem;
			if (e.Button == MouseButtons.Left) {
				bool bResetSelection = true;
				if(tbi == CAMEditor.s_pointerToolBoxItem) {
					_dtTimeClick = DateTime.Now;
					ICAMObject pCAMObject = _editor.GetCAMObject(false);
					object selection = ObjectWithPosition(new Point(e.X, e.Y), pCAMObject);
					_editor.Selection = selection;
					// From here this handler no longer clears the selection, because the hit test
					// has already set it, null or not.
					bResetSelection = false;
					ICAMPoint2 point2 = selection as ICAMPoint2;
					if (selection is ICAMSegment) {
						_editor.Selection = selection;
						bResetSelection = false;
					} else if(point2 == null || point2.IsYEditable) {
						ICAMPoint point = selection as ICAMPoint;
						if (point != null && (Control.ModifierKeys & Keys.Shift) != Keys.Shift) {
							_iMouseDragState = 1;
							CAMPoint.X = (float)point.X;
							CAMPoint.Y = (float)point.Y;
							ClickedPoint = RealToVirtualPosition(e.X,e.Y);
							// _fdiff holds the vertical grab offset for state 1 and the horizontal
							// offset for state 2.
							_fdiff = ClickedPoint.Y - CAMPoint.Y;
							Cursor = Cursors.Cross;
							
						} else if(point != null && (Control.ModifierKeys & Keys.Shift) == Keys.Shift) {
							_iMouseDragState = 2;
							CAMPoint.X = (float)point.X;
							CAMPoint.Y = (float)point.Y;
							ClickedPoint = RealToVirtualPosition(e.X,e.Y);
							_fdiff = ClickedPoint.X - CAMPoint.X;
							Cursor = Cursors.Cross;
						}
					}
				} 
				
				if(bResetSelection)
					_editor.Selection = null;
			}
		}
		
		/// <summary>
		/// Converts pixel coordinates to position-plot units through graph 0's axis system. That
		/// graph exists only after Graphs_Update has added it.
		/// </summary>
		PointF RealToVirtualPosition(int PointX, int PointY)
		{
			Point pPoint = new Point(PointX, PointY);
			return _plPosition.GetGraph(0).GetAxisSystem().RealToVirtual((PointF) pPoint, _plPosition);
		}
		/// <summary>
		/// With the point tool, a left click inside both the cam's master and slave range first
		/// saves an undo snapshot. It then inserts a point at the clicked master and position
		/// values, with velocity, acceleration and jerk 0, and resets the toolbox. A click outside
		/// the range only clears the selection and redraws.
		/// </summary>
		void eh_plPosition_MouseClick(object sender, MouseEventArgs e)
		{
			_3S.ElreVia.ToolBox.IToolBoxItem tbi = _editor.SelectedToolBoxItem;
			if (e.Button == MouseButtons.Left && tbi == CAMEditor.s_pointToolBoxItem)
			{	
				_editor.Selection = null;
				
				Point pPoint = new Point(e.X, e.Y);
				PointF VirCAMPoint = _plPosition.GetGraph(0).GetAxisSystem().RealToVirtual((PointF)pPoint, _plPosition);
				// Every path here that changes the cam calls GetCAMObject with true; paths that
				// only read the cam pass false.
				ICAMObject pCAMObject = _editor.GetCAMObject(true);
				if (pCAMObject != null &&
				    pCAMObject.Dimension.dMasterStart <= VirCAMPoint.X && pCAMObject.Dimension.dMasterEnd >= VirCAMPoint.X &&
				    pCAMObject.Dimension.dSlaveStart <= VirCAMPoint.Y && pCAMObject.Dimension.dSlaveEnd >= VirCAMPoint.Y) {
					_editor.SaveCAMForUndo(pCAMObject);
					pCAMObject.InsertPoint(VirCAMPoint.X, VirCAMPoint.Y, 0.0F, 0.0F, 0.0F);
					_editor.ResetToolBox();
				}
				UpdateObject(); // Update the graphs, we need to do that because we came from a mouse event and not from the paint event (here the position graph)		
			}
		}
		
		/// <summary>
		/// When no drag is active and the pointer tool is selected, the hand cursor shows over
		/// anything the hit test would select. With the point tool, the cursor is a cross inside
		/// the cam's range and the default outside it. During a drag, each move applies the cursor
		/// position to the point.
		/// </summary>
		void eh_plPosition_MouseMove(object sender, MouseEventArgs e)
		{
			if(!_bUpdatingGraph)
			{
				// If we are in _iMouseDragState = 0, we want to change the cursor form when it is on a point.
				if (_iMouseDragState == 0) {
					_3S.ElreVia.ToolBox.IToolBoxItem tbi = _editor.SelectedToolBoxItem;
					if (tbi == CAMEditor.s_pointerToolBoxItem) {
						Point ActPoint = new Point(e.X, e.Y);
						ICAMObject pCAMObject = _editor.GetCAMObject(false);
						if(ObjectWithPosition(ActPoint, pCAMObject)!=null) {
							Cursor = _cursorFinger;	// Show hand cursor.
						}	else if(Cursor!=Cursors.Default) {
							Cursor = Cursors.Default;
						}
					} else if (tbi == CAMEditor.s_pointToolBoxItem) {
						Point pPoint = new Point(e.X, e.Y);
						PointF VirCAMPoint = _plPosition.GetGraph(0).GetAxisSystem().RealToVirtual((PointF)pPoint, _plPosition);
						ICAMObject pCAMObject = _editor.GetCAMObject(false);
						if (pCAMObject != null &&
						    pCAMObject.Dimension.dMasterStart <= VirCAMPoint.X && pCAMObject.Dimension.dMasterEnd >= VirCAMPoint.X &&
						    pCAMObject.Dimension.dSlaveStart <= VirCAMPoint.Y && pCAMObject.Dimension.dSlaveEnd >= VirCAMPoint.Y) {
							Cursor = Cursors.Cross;
						}	else {
							Cursor = Cursors.Default;
						}
					}
				}	else if (_iMouseDragState > 0) {	// DragState == 1, in point move, == 2 in segment move.
					// Each drag step changes the cam and redraws all four plots through
					// UpdateObject.
					_bUpdatingGraph = true;
					UpdateGraphWithActualPosition(CAMPoint,e.X,e.Y);
				}
				_bUpdatingGraph = false; // can react to next Mouse event now
			}
		}
		
		/// <summary>
		/// Hit test in pixels. The cam point closest in master value is hit when its pixel position
		/// lies within 10 pixels of the cursor. Otherwise the segment containing the cursor's
		/// master value is hit when its position there lies within 5 pixels vertically. Both tests
		/// run only when the closest point is an ICAMPoint2 with IsYEditable and the axis system
		/// implements AxisSystemInterface2; otherwise the result is null.
		/// </summary>
		object ObjectWithPosition(Point p, ICAMObject co)
		{
			PointF vp = _plPosition.GetGraph(0).GetAxisSystem().RealToVirtual((PointF)p, _plPosition);
			_3S.ElreVia.CAMObject.ICAMPoint2 pp = co.GetClosestPoint(vp.X) as _3S.ElreVia.CAMObject.ICAMPoint2;
			_3S.ElreVia.CAMObject.ICAMSegment ps = co.GetSegmentWithPoint(vp.X);
			
			if (pp != null && pp.IsYEditable) {  // Don't allow modification of non-editable points
				_3S.ElreVia._PlotLib.AxisSystemInterface pInter =  _plPosition.GetGraph(0).GetAxisSystem();
				if (pInter is _3S.ElreVia._PlotLib.AxisSystemInterface2) {
					_3S.ElreVia._PlotLib.AxisSystemInterface2 pInter2 = (_3S.ElreVia._PlotLib.AxisSystemInterface2) pInter;
					PointF ppp = new PointF((float) pp.X, (float) pp.Y);
					PointF p2 = pInter2.VirtualToReal(ppp, _plPosition);
					// Example: a point at pixel (100, 50) and the cursor at (106, 57) give 36 + 49
					// = 85, below 100, so the point is hit.
					if (Math.Pow(p2.X - p.X, 2) + Math.Pow(p2.Y - p.Y, 2) < 10*10)
						return pp;
					else if (ps != null) {
						float dY = (float) ps.GetY(vp.X);
						ppp = new PointF((float) vp.X, dY);
						p2 = pInter2.VirtualToReal(ppp, _plPosition);
						if (Math.Abs(p2.Y - p.Y) < 5)
							return ps;
					}
				}
			}
			return null;
		}
		
		/// <summary>
		/// Applies a last drag update when the left button is released during a drag and the
		/// Milliseconds value of the time since MouseDown exceeds 300. Any release then ends the
		/// drag and restores the default cursor.
		/// </summary>
		void eh_plPosition_MouseUp(object sender, MouseEventArgs e)
		{
			TimeSpan t = DateTime.Now- _dtTimeClick;
			if (e.Button == MouseButtons.Left && t.Milliseconds > 300 && _iMouseDragState!=0) {
				UpdateGraphWithActualPosition(CAMPoint, e.X, e.Y);
			}
			_iMouseDragState = 0;
			Cursor = Cursors.Default;
		}
		
		/// <summary>
		/// Applies the cursor to the selected point while the pointer tool is active. The change is
		/// made on a clone of the selection and written back with ModifyPoint. The first call of a
		/// drag saves an undo snapshot and moves state 1 or 2 to 3 or 4, so one drag makes one
		/// snapshot. States 1 and 3 keep the original X and set Y to the cursor minus _fdiff;
		/// states 2 and 4 keep the original Y and set X the same way. The moved value is clamped to
		/// ±1e10.
		/// </summary>
		void UpdateGraphWithActualPosition(PointF VirCAMPoint, int pointX, int pointY)
		{
			_3S.ElreVia.ToolBox.IToolBoxItem tbi = _editor.SelectedToolBoxItem;
			if (_editor.Selection != null && _editor.Selection is ICAMPoint && tbi == CAMEditor.s_pointerToolBoxItem) {
				Point pPoint = new Point(pointX, pointY);
				PointF VirCAMPoint2 = _plPosition.GetGraph(0).GetAxisSystem().RealToVirtual((PointF)pPoint, _plPosition);
				_3S.ElreVia.CAMObject.ICAMPoint pCAMPoint = (_3S.ElreVia.CAMObject.ICAMPoint)((ICloneable)((_3S.ElreVia.CAMObject.ICAMPoint)_editor.Selection)).Clone();
				_3S.ElreVia.CAMObject.ICAMObject pCAMObject = _editor.GetCAMObject(true);
				if (pCAMPoint != null && pCAMObject!= null) {
					if (_iMouseDragState == 1 || _iMouseDragState == 2) {
						_editor.SaveCAMForUndo(pCAMObject);
						if (_iMouseDragState == 1) _iMouseDragState = 3;	// DragState == 1, in last mouse down in point, == 2 last mouse down in segment.
						else if (_iMouseDragState == 2) _iMouseDragState = 4;
					}
					if(_iMouseDragState == 1 || _iMouseDragState == 3) {
						pCAMPoint.X = VirCAMPoint.X;
						pCAMPoint.Y = Math.Min(1e10, Math.Max(-1e10, VirCAMPoint2.Y - _fdiff));
					} else if(_iMouseDragState == 2 || _iMouseDragState == 4) {
						pCAMPoint.X = Math.Min(1e10, Math.Max(-1e10, VirCAMPoint2.X - _fdiff));
						pCAMPoint.Y = VirCAMPoint.Y;
					}
					// The index is looked up from the old selection before ModifyPoint. Afterwards
					// Selection is set to the object the cam returns for that index, which the
					// later Equals checks in CheckSelection and Graphs_Update compare against.
					int iIndex = pCAMObject.GetIndexOfPoint((_3S.ElreVia.CAMObject.ICAMPoint)_editor.Selection);
					pCAMObject.ModifyPoint(iIndex, pCAMPoint);
					_editor.Selection = pCAMObject.GetPoint(iIndex);
				}
				UpdateObject(); // Update the graphs, we need to do that because we came from a mouse event and not from the paint event (here the position graph)
			}
		}
		#endregion
		
		
		#region Velocity mouse handlers
		/// <summary>
		/// Same as the position handler, applied to velocity. Here the editability test for an
		/// ICAMPoint2 is IsVEditable, as in the hit test.
		/// </summary>
		void eh_plVelocity_MouseDown(object sender, MouseEventArgs e)
		{
			_3S.ElreVia.ToolBox.IToolBoxItem tbi = _editor.SelectedToolBoxItem;
			if (e.Button == MouseButtons.Left) {
				bool bResetSelection = true;
				if(tbi == CAMEditor.s_pointerToolBoxItem) {
					_dtTimeClick = DateTime.Now;
					ICAMObject pCAMObject = _editor.GetCAMObject(false);
					object selection = ObjectWithVelocity(new Point(e.X, e.Y), pCAMObject);
					_editor.Selection = selection;
					bResetSelection = false;
					ICAMPoint2 point2 = selection as ICAMPoint2;
					if (selection is ICAMSegment) {
						_editor.Selection = selection;
						bResetSelection = false;
					} else if(point2 == null || point2.IsVEditable) {
						ICAMPoint point = selection as ICAMPoint;
						if (point != null && (Control.ModifierKeys & Keys.Shift) != Keys.Shift) {
							// Here CAMPoint.Y holds the point's velocity, so the drag update
							// writes V.
							_iMouseDragState = 1;
							CAMPoint.X = (float)point.X;
							CAMPoint.Y = (float)point.V;
							ClickedPoint = RealToVirtualVelocity(e.X, e.Y);
							_fdiff = ClickedPoint.Y - CAMPoint.Y;
							Cursor = Cursors.Cross;
							
						} else if(point != null && (Control.ModifierKeys & Keys.Shift) == Keys.Shift) {
							_iMouseDragState = 2;
							CAMPoint.X = (float)point.X;
							CAMPoint.Y = (float)point.V;
							ClickedPoint = RealToVirtualVelocity(e.X, e.Y);
							_fdiff = ClickedPoint.X - CAMPoint.X;
							Cursor = Cursors.Cross;
						}
					}
				} 
				
				if(bResetSelection)
					_editor.Selection = null;
			}
		}
		
		/// <summary>
		/// Converts pixel coordinates to velocity-plot units through graph 0 of the velocity plot.
		/// </summary>
		PointF RealToVirtualVelocity(int PointX, int PointY)
		{
			Point pPoint = new Point(PointX, PointY);
			return _plVelocity.GetGraph(0).GetAxisSystem().RealToVirtual((PointF) pPoint, _plVelocity);
		}
		/// <summary>
		/// With the point tool, a left click saves an undo snapshot whenever a cam is available. It
		/// then inserts a point at the clicked master value with the clicked velocity and all other
		/// values 0, and resets the toolbox.
		/// </summary>
		void eh_plVelocity_MouseClick(object sender, MouseEventArgs e)
		{
			_3S.ElreVia.ToolBox.IToolBoxItem tbi = _editor.SelectedToolBoxItem;
			if (e.Button == MouseButtons.Left && tbi == CAMEditor.s_pointToolBoxItem)
			{	
				_editor.Selection = null;
				
				Point pPoint = new Point(e.X, e.Y);
				PointF VirCAMPoint = _plVelocity.GetGraph(0).GetAxisSystem().RealToVirtual((PointF)pPoint, _plVelocity);
				ICAMObject pCAMObject = _editor.GetCAMObject(true);
				if (pCAMObject != null) {
					_editor.SaveCAMForUndo(pCAMObject);
					pCAMObject.InsertPoint(VirCAMPoint.X, 0.0F, VirCAMPoint.Y, 0.0F, 0.0F);
					_editor.ResetToolBox();
				}
				UpdateObject(); // Update the graphs, we need to do that because we came from a mouse event and not from the paint event (here the velocity graph)			
			}
		}
		
		/// <summary>
		/// Same as the position MouseMove, except that with the point tool only the master range
		/// decides the cross cursor.
		/// </summary>
		void eh_plVelocity_MouseMove(object sender, MouseEventArgs e)
		{
			if(!_bUpdatingGraph)
			{
				// If we are in _iMouseDragState = 0, we want to change the cursor form when it is on a point.
				if (_iMouseDragState == 0) {
					_3S.ElreVia.ToolBox.IToolBoxItem tbi = _editor.SelectedToolBoxItem;
					if (tbi == CAMEditor.s_pointerToolBoxItem) {
						Point ActPoint = new Point(e.X, e.Y);
						ICAMObject pCAMObject = _editor.GetCAMObject(false);
						if(ObjectWithVelocity(ActPoint, pCAMObject)!=null) {
							Cursor = _cursorFinger;	// Show hand cursor.
						}	else if(Cursor!=Cursors.Default) {
							Cursor = Cursors.Default;
						}
					} else if (tbi == CAMEditor.s_pointToolBoxItem) {
						Point pPoint = new Point(e.X, e.Y);
						PointF VirCAMPoint = _plVelocity.GetGraph(0).GetAxisSystem().RealToVirtual((PointF)pPoint, _plVelocity);
						ICAMObject pCAMObject = _editor.GetCAMObject(false);
						if (pCAMObject != null &&
						    pCAMObject.Dimension.dMasterStart <= VirCAMPoint.X && pCAMObject.Dimension.dMasterEnd >= VirCAMPoint.X) {
							Cursor = Cursors.Cross;
						}	else {
							Cursor = Cursors.Default;
						}
					}
				}	else if (_iMouseDragState > 0) {	// DragState == 1, in point move, == 2 in segment move.
					_bUpdatingGraph = true;
					UpdateGraphWithActualVelocity(CAMPoint,e.X,e.Y);
				}
				_bUpdatingGraph = false; // can react to next Mouse event now
			}
		}
		
		/// <summary>
		/// Velocity counterpart of UpdateGraphWithActualPosition: it takes the same steps and
		/// states, but the vertical drag writes V instead of Y.
		/// </summary>
		void UpdateGraphWithActualVelocity(PointF VirCAMPoint, int pointX, int pointY)
		{
			_3S.ElreVia.ToolBox.IToolBoxItem tbi = _editor.SelectedToolBoxItem;
			if (_editor.Selection != null && _editor.Selection is ICAMPoint && tbi == CAMEditor.s_pointerToolBoxItem) {
				Point pPoint = new Point(pointX, pointY);
				PointF VirCAMPoint2 = _plVelocity.GetGraph(0).GetAxisSystem().RealToVirtual((PointF)pPoint, _plVelocity);
				_3S.ElreVia.CAMObject.ICAMPoint pCAMPoint = (_3S.ElreVia.CAMObject.ICAMPoint)((ICloneable)((_3S.ElreVia.CAMObject.ICAMPoint)_editor.Selection)).Clone();
				_3S.ElreVia.CAMObject.ICAMObject pCAMObject = _editor.GetCAMObject(true);
				if (pCAMPoint != null && pCAMObject!= null) {
					if (_iMouseDragState == 1 || _iMouseDragState == 2) {
						_editor.SaveCAMForUndo(pCAMObject);
						if (_iMouseDragState == 1) _iMouseDragState = 3;	// DragState == 1, in last mouse down in point, == 2 last mouse down in segment.
						else if (_iMouseDragState == 2) _iMouseDragState = 4;
					}
					if(_iMouseDragState == 1 || _iMouseDragState == 3) {
						pCAMPoint.X = VirCAMPoint.X;
						pCAMPoint.V = Math.Min(1e10, Math.Max(-1e10, VirCAMPoint2.Y - _fdiff));
					} else if(_iMouseDragState == 2 || _iMouseDragState == 4) {
						pCAMPoint.X = Math.Min(1e10, Math.Max(-1e10, VirCAMPoint2.X - _fdiff));
						pCAMPoint.V = VirCAMPoint.Y;
					}

					
					int iIndex = pCAMObject.GetIndexOfPoint((_3S.ElreVia.CAMObject.ICAMPoint)_editor.Selection);
					pCAMObject.ModifyPoint(iIndex, pCAMPoint);
					_editor.Selection = pCAMObject.GetPoint(iIndex);
					
				}
				UpdateObject();
			}
		}
		
		/// <summary>
		/// Velocity hit test with the same pixel limits as the position one. It uses V for the
		/// point, GetV for the segment, and IsVEditable to decide whether anything can be hit.
		/// </summary>
		object ObjectWithVelocity(Point p, ICAMObject co)
		{
			PointF vp = _plVelocity.GetGraph(0).GetAxisSystem().RealToVirtual((PointF)p, _plVelocity);
			_3S.ElreVia.CAMObject.ICAMPoint2 pp = co.GetClosestPoint(vp.X) as _3S.ElreVia.CAMObject.ICAMPoint2;
			_3S.ElreVia.CAMObject.ICAMSegment ps = co.GetSegmentWithPoint(vp.X);

			if (pp != null && pp.IsVEditable) {  // Don't allow modification of non-editable points
				_3S.ElreVia._PlotLib.AxisSystemInterface pInter =  _plVelocity.GetGraph(0).GetAxisSystem();
				if (pInter is _3S.ElreVia._PlotLib.AxisSystemInterface2) {
					_3S.ElreVia._PlotLib.AxisSystemInterface2 pInter2 = (_3S.ElreVia._PlotLib.AxisSystemInterface2) pInter;
					PointF ppp = new PointF((float) pp.X, (float) pp.V);
					PointF p2 = pInter2.VirtualToReal(ppp, _plVelocity);
					if (Math.Pow(p2.X - p.X, 2) + Math.Pow(p2.Y - p.Y, 2) < 10*10)
						return pp;
					else if (ps != null) {
						float dV = (float) ps.GetV(vp.X);
						ppp = new PointF((float) vp.X, dV);
						p2 = pInter2.VirtualToReal(ppp, _plVelocity);
						if (Math.Abs(p2.Y - p.Y) < 5)
							return ps;
					}
				}
			}
			return null;
		}
		
		/// <summary>
		/// Ends a velocity drag with the same final update rule as the position plot, but does not
		/// reset the cursor.
		/// </summary>
		void eh_plVelocity_MouseUp(object sender, MouseEventArgs e)
		{
			TimeSpan t = DateTime.Now- _dtTimeClick;
			if (e.Button == MouseButtons.Left && t.Milliseconds > 300 && _iMouseDragState!=0) {
				UpdateGraphWithActualVelocity(CAMPoint, e.X, e.Y);
			}
			_iMouseDragState = 0;
		}
		#endregion
		
		#region Acceleration mouse handlers
		/// <summary>
		/// Acceleration counterpart of the position MouseDown. The hit test is
		/// ObjectWithAcceleration, editability is checked with IsAEditable, and CAMPoint.Y holds
		/// the acceleration.
		/// </summary>
		void eh_plAcceleration_MouseDown(object sender, MouseEventArgs e)
		{
			_3S.ElreVia.ToolBox.IToolBoxItem tbi = _editor.SelectedToolBoxItem;
			if (e.Button == MouseButtons.Left) {
				bool bResetSelection = true;
				if(tbi == CAMEditor.s_pointerToolBoxItem) {
					_dtTimeClick = DateTime.Now;
					ICAMObject pCAMObject = _editor.GetCAMObject(false);
					object selection = ObjectWithAcceleration(new Point(e.X, e.Y), pCAMObject);
					_editor.Selection = selection;
					bResetSelection = false;
					ICAMPoint2 point2 = selection as ICAMPoint2;
					if (selection is ICAMSegment) {
						_editor.Selection = selection;
						bResetSelection = false;
					} else if(point2 == null || point2.IsAEditable) {
						ICAMPoint point = selection as ICAMPoint;
						if (point != null && (Control.ModifierKeys & Keys.Shift) != Keys.Shift) {
							_iMouseDragState = 1;
							CAMPoint.X = (float)point.X;
							CAMPoint.Y = (float)point.A;
							ClickedPoint = RealToVirtualAcceleration(e.X, e.Y);
							_fdiff = ClickedPoint.Y - CAMPoint.Y;
							Cursor = Cursors.Cross;
							
						} else if(point != null && (Control.ModifierKeys & Keys.Shift) == Keys.Shift) {
							_iMouseDragState = 2;
							CAMPoint.X = (float)point.X;
							CAMPoint.Y = (float)point.A;
							ClickedPoint = RealToVirtualAcceleration(e.X, e.Y);
							_fdiff = ClickedPoint.X - CAMPoint.X;
							Cursor = Cursors.Cross;
						}
					}
				} 
				
				if(bResetSelection)
					_editor.Selection = null;
			}
		}
		
		PointF RealToVirtualAcceleration(int PointX, int PointY)
		{
			Point pPoint = new Point(PointX, PointY);
			return _plAcceleration.GetGraph(0).GetAxisSystem().RealToVirtual((PointF) pPoint, _plAcceleration);
		}
		/// <summary>
		/// With the point tool, a left click saves an undo snapshot whenever a cam is available. It
		/// then inserts a point at the clicked master value with the clicked acceleration and all
		/// other values 0.
		/// </summary>
		void eh_plAcceleration_MouseClick(object sender, MouseEventArgs e)
		{
			_3S.ElreVia.ToolBox.IToolBoxItem tbi = _editor.SelectedToolBoxItem;
			if (e.Button == MouseButtons.Left && tbi == CAMEditor.s_pointToolBoxItem)
			{	
				_editor.Selection = null;
				
				Point pPoint = new Point(e.X, e.Y);
				PointF VirCAMPoint = _plAcceleration.GetGraph(0).GetAxisSystem().RealToVirtual((PointF)pPoint, _plAcceleration);
				ICAMObject pCAMObject = _editor.GetCAMObject(true);
				if (pCAMObject != null) {
					_editor.SaveCAMForUndo(pCAMObject);
					pCAMObject.InsertPoint(VirCAMPoint.X, 0.0F, 0.0F, VirCAMPoint.Y, 0.0F);
					_editor.ResetToolBox();
				}
				UpdateObject(); // Update the graphs, we need to do that because we came from a mouse event and not from the paint event (here the acceleration graph)			
			}
		}
		
		/// <summary>
		/// Same cursor and drag logic as the velocity MouseMove, applied to the acceleration plot.
		/// </summary>
		void eh_plAcceleration_MouseMove(object sender, MouseEventArgs e)
		{
			if(!_bUpdatingGraph)
			{
				// If we are in _iMouseDragState = 0, we want to change the cursor form when it is on a point.
				if (_iMouseDragState == 0) {
					_3S.ElreVia.ToolBox.IToolBoxItem tbi = _editor.SelectedToolBoxItem;
					if (tbi == CAMEditor.s_pointerToolBoxItem) {
						Point ActPoint = new Point(e.X, e.Y);
						ICAMObject pCAMObject = _editor.GetCAMObject(false);
						if(ObjectWithAcceleration(ActPoint, pCAMObject)!=null) {
							Cursor = _cursorFinger;	// Show hand cursor.
						}	else if(Cursor!=Cursors.Default) {
							Cursor = Cursors.Default;
						}
					} else if (tbi == CAMEditor.s_pointToolBoxItem) {
						Point pPoint = new Point(e.X, e.Y);
						PointF VirCAMPoint = _plAcceleration.GetGraph(0).GetAxisSystem().RealToVirtual((PointF)pPoint, _plAcceleration);
						ICAMObject pCAMObject = _editor.GetCAMObject(false);
						if (pCAMObject != null &&
						    pCAMObject.Dimension.dMasterStart <= VirCAMPoint.X && pCAMObject.Dimension.dMasterEnd >= VirCAMPoint.X) {
							Cursor = Cursors.Cross;
						}	else {
							Cursor = Cursors.Default;
						}
					}
				}	else if (_iMouseDragState > 0) {	// DragState == 1, in point move, == 2 in segment move.
					_bUpdatingGraph = true;
					UpdateGraphWithActualAcceleration(CAMPoint,e.X,e.Y);
				}
				_bUpdatingGraph = false; // can react to next Mouse event now
			}
		}

		/// <summary>
		/// Writes A instead of Y; otherwise the same steps and states as
		/// UpdateGraphWithActualPosition.
		/// </summary>
		void UpdateGraphWithActualAcceleration(PointF VirCAMPoint, int pointX, int pointY)
		{
			_3S.ElreVia.ToolBox.IToolBoxItem tbi = _editor.SelectedToolBoxItem;
			if (_editor.Selection != null && _editor.Selection is ICAMPoint && tbi == CAMEditor.s_pointerToolBoxItem) {
				Point pPoint = new Point(pointX, pointY);
				PointF VirCAMPoint2 = _plAcceleration.GetGraph(0).GetAxisSystem().RealToVirtual((PointF)pPoint, _plAcceleration);
				_3S.ElreVia.CAMObject.ICAMPoint pCAMPoint = (_3S.ElreVia.CAMObject.ICAMPoint)((ICloneable)((_3S.ElreVia.CAMObject.ICAMPoint)_editor.Selection)).Clone();
				_3S.ElreVia.CAMObject.ICAMObject pCAMObject = _editor.GetCAMObject(true);
				if (pCAMPoint != null && pCAMObject!= null) {
					if (_iMouseDragState == 1 || _iMouseDragState == 2) {
						_editor.SaveCAMForUndo(pCAMObject);
						if (_iMouseDragState == 1) _iMouseDragState = 3;	// DragState == 1, in last mouse down in point, == 2 last mouse down in segment.
						else if (_iMouseDragState == 2) _iMouseDragState = 4;
					}
					if(_iMouseDragState == 1 || _iMouseDragState == 3) {
						pCAMPoint.X = VirCAMPoint.X;
						pCAMPoint.A = Math.Min(1e10, Math.Max(-1e10, VirCAMPoint2.Y - _fdiff));
					} else if(_iMouseDragState == 2 || _iMouseDragState == 4) {
						pCAMPoint.X = Math.Min(1e10, Math.Max(-1e10, VirCAMPoint2.X - _fdiff));
						pCAMPoint.A = VirCAMPoint.Y;
					}
					int iIndex = pCAMObject.GetIndexOfPoint((_3S.ElreVia.CAMObject.ICAMPoint)_editor.Selection);
					pCAMObject.ModifyPoint(iIndex, pCAMPoint);
					_editor.Selection = pCAMObject.GetPoint(iIndex);
				}
				UpdateObject(); // Update the graphs, we need to do that because we came from a mouse event and not from the paint event (here the acceleration graph)
			}
		}
		
		/// <summary>
		/// Acceleration hit test with the same pixel limits as the position one. It uses A for the
		/// point, GetA for the segment, and IsAEditable to decide whether anything can be hit.
		/// </summary>
		object ObjectWithAcceleration(Point p, _3S.ElreVia.CAMObject.ICAMObject co)
		{
			PointF vp = _plAcceleration.GetGraph(0).GetAxisSystem().RealToVirtual((PointF)p, _plAcceleration);
			_3S.ElreVia.CAMObject.ICAMPoint2 pp = co.GetClosestPoint(vp.X) as _3S.ElreVia.CAMObject.ICAMPoint2;
			_3S.ElreVia.CAMObject.ICAMSegment ps = co.GetSegmentWithPoint(vp.X);
			
			if (pp != null && pp.IsAEditable) {  // Don't allow modification of non-editable points
				_3S.ElreVia._PlotLib.AxisSystemInterface pInter =  _plAcceleration.GetGraph(0).GetAxisSystem();
				if (pInter is _3S.ElreVia._PlotLib.AxisSystemInterface2) {
					_3S.ElreVia._PlotLib.AxisSystemInterface2 pInter2 = (_3S.ElreVia._PlotLib.AxisSystemInterface2) pInter;
					PointF ppp = new PointF((float) pp.X, (float) pp.A);
					PointF p2 = pInter2.VirtualToReal(ppp, _plAcceleration);
					if (Math.Pow(p2.X - p.X, 2) + Math.Pow(p2.Y - p.Y, 2) < 10*10)
						return pp;
					else if (ps != null) {
						float dA = (float) ps.GetA(vp.X);
						ppp = new PointF((float) vp.X, dA);
						p2 = pInter2.VirtualToReal(ppp, _plAcceleration);
						if (Math.Abs(p2.Y - p.Y) < 5)
							return ps;
					}
				}
			}
			return null;
		}
		
		/// <summary>
		/// Ends an acceleration drag with the same final update rule, without resetting the cursor.
		/// </summary>
		void eh_plAcceleration_MouseUp(object sender, MouseEventArgs e)
		{
			TimeSpan t = DateTime.Now- _dtTimeClick;
			if (e.Button == MouseButtons.Left && t.Milliseconds > 300 && _iMouseDragState!=0) {
				UpdateGraphWithActualAcceleration(CAMPoint, e.X, e.Y);
			}
			_iMouseDragState = 0;
		}
		#endregion

		#region Jerk mouse handlers
		/// <summary>
		/// Jerk selection differs from the other plots. A hit point that is editable always starts
		/// state 1, with or without Shift, and no grab offset or original values are stored, so the
		/// drag puts the point's X and jerk straight under the cursor. A non-editable ICAMPoint2 is
		/// selected without starting a drag, and a segment is only selected.
		/// </summary>
		void eh_plJerk_MouseDown(object sender, MouseEventArgs e)
		{
			_3S.ElreVia.ToolBox.IToolBoxItem tbi = _editor.SelectedToolBoxItem;
			if (e.Button == MouseButtons.Left) {
				bool bResetSelection = true;
				if(tbi == CAMEditor.s_pointerToolBoxItem) {
					_dtTimeClick = DateTime.Now;
					Point pPoint = new Point(e.X, e.Y);
					PointF VirCAMPoint = _plJerk.GetGraph(0).GetAxisSystem().RealToVirtual((PointF)pPoint, _plJerk);
					ICAMObject pCAMObject = _editor.GetCAMObject(false);
					object obj;
					obj = ObjectWithJerk(new Point(e.X, e.Y), pCAMObject);
					if(obj is ICAMPoint) {
						_editor.Selection = obj;
						bResetSelection = false;
						ICAMPoint2 point = obj as ICAMPoint2;
						if(point == null || point.IsJEditable) {
							_iMouseDragState = 1;
							Cursor = Cursors.Cross;
						}
						
					}	else if (obj is ICAMSegment) {
						_editor.Selection = obj;
						bResetSelection = false;
						
					} 
				}
				if(bResetSelection)
					_editor.Selection = null;
			}
		}
		
		/// <summary>
		/// With the point tool, a left click saves an undo snapshot whenever a cam is available. It
		/// then inserts a point at the clicked master value with the clicked jerk and all other
		/// values 0.
		/// </summary>
		void eh_plJerk_MouseClick(object sender, MouseEventArgs e)
		{
			_3S.ElreVia.ToolBox.IToolBoxItem tbi = _editor.SelectedToolBoxItem;
			if (e.Button == MouseButtons.Left && tbi == CAMEditor.s_pointToolBoxItem)
			{	
				_editor.Selection = null;
				
				Point pPoint = new Point(e.X, e.Y);
				PointF VirCAMPoint = _plJerk.GetGraph(0).GetAxisSystem().RealToVirtual((PointF)pPoint, _plJerk);
				ICAMObject pCAMObject = _editor.GetCAMObject(true);
				if (pCAMObject != null) {
					_editor.SaveCAMForUndo(pCAMObject);
					pCAMObject.InsertPoint(VirCAMPoint.X, 0.0F, 0.0F, 0.0F, VirCAMPoint.Y);
					_editor.ResetToolBox();
				}
				UpdateObject(); // Update the graphs, we need to do that because we came from a mouse event and not from the paint event (here the jerk graph)			
			}
		}
		
		/// <summary>
		/// Same cursor logic as the other derivative plots. The drag branch runs for any nonzero
		/// state.
		/// </summary>
		void eh_plJerk_MouseMove(object sender, MouseEventArgs e)
		{
			if(!_bUpdatingGraph)
			{
				// If we are in _iMouseDragState = 0, we want to change the cursor form when it is on a point.
				if (_iMouseDragState == 0) {
					_3S.ElreVia.ToolBox.IToolBoxItem tbi = _editor.SelectedToolBoxItem;
					if (tbi == CAMEditor.s_pointerToolBoxItem) {
						Point ActPoint = new Point(e.X, e.Y);
						ICAMObject pCAMObject = _editor.GetCAMObject(false);
						if(ObjectWithJerk(ActPoint, pCAMObject)!=null) {
							Cursor = _cursorFinger;	// Show hand cursor.
						}	else if(Cursor!=Cursors.Default) {
							Cursor = Cursors.Default;
						}
					} else if (tbi == CAMEditor.s_pointToolBoxItem) {
						Point pPoint = new Point(e.X, e.Y);
						PointF VirCAMPoint = _plJerk.GetGraph(0).GetAxisSystem().RealToVirtual((PointF)pPoint, _plJerk);
						ICAMObject pCAMObject = _editor.GetCAMObject(false);
						if (pCAMObject != null &&
						    pCAMObject.Dimension.dMasterStart <= VirCAMPoint.X && pCAMObject.Dimension.dMasterEnd >= VirCAMPoint.X) {
							Cursor = Cursors.Cross;
						}	else {
							Cursor = Cursors.Default;
						}
					}
				}	
				if (_iMouseDragState != 0) {	// DragState == 1, in point move, == 2 in segment move.
					_bUpdatingGraph = true;
					UpdateGraphWithActualJerk(e.X,e.Y);
				}
				_bUpdatingGraph = false; // can react to next Mouse event now
			}
		}
		
		/// <summary>
		/// Jerk hit test. It works like the others, but a point counts only within 5 pixels
		/// (squared distance below 25).
		/// </summary>
		object ObjectWithJerk(Point p, ICAMObject co)
		{
			PointF vp = _plJerk.GetGraph(0).GetAxisSystem().RealToVirtual((PointF)p, _plJerk);
			_3S.ElreVia.CAMObject.ICAMPoint2 pp = co.GetClosestPoint(vp.X) as _3S.ElreVia.CAMObject.ICAMPoint2;
			_3S.ElreVia.CAMObject.ICAMSegment ps = co.GetSegmentWithPoint(vp.X);
			
			if (pp != null && pp.IsJEditable) {  // Don't allow modification of non-editable points
				_3S.ElreVia._PlotLib.AxisSystemInterface pInter =  _plJerk.GetGraph(0).GetAxisSystem();
				if (pInter is _3S.ElreVia._PlotLib.AxisSystemInterface2) {
					_3S.ElreVia._PlotLib.AxisSystemInterface2 pInter2 = (_3S.ElreVia._PlotLib.AxisSystemInterface2) pInter;
					PointF ppp = new PointF((float) pp.X, (float) pp.J);
					PointF p2 = pInter2.VirtualToReal(ppp, _plJerk);
					if (Math.Pow(p2.X - p.X, 2) + Math.Pow(p2.Y - p.Y, 2) < 5*5)
						return pp;
					else if (ps != null) {
						float dJ = (float) ps.GetJ(vp.X);
						ppp = new PointF((float) vp.X, dJ);
						p2 = pInter2.VirtualToReal(ppp, _plJerk);
						if (Math.Abs(p2.Y - p.Y) < 5)
							return ps;
					}
				}
			}
			return null;
		}
		
		/// <summary>
		/// Ends a jerk drag with the same final update rule, without resetting the cursor.
		/// </summary>
		void eh_plJerk_MouseUp(object sender, MouseEventArgs e)
		{
			TimeSpan t = DateTime.Now- _dtTimeClick;
			if (e.Button == MouseButtons.Left && t.Milliseconds > 300 && _iMouseDragState!=0) {
				UpdateGraphWithActualJerk(e.X, e.Y);
			}
			_iMouseDragState = 0;
		}
		
		/// <summary>
		/// Moves the selected point to the cursor: X and J both come straight from the cursor, and
		/// only J is clamped to ±1e10. The first call of a drag (state 1) saves the undo snapshot
		/// and sets state 2, so later moves in the same drag add no snapshot.
		/// </summary>
		void UpdateGraphWithActualJerk(int X,int Y)
		{
			_3S.ElreVia.ToolBox.IToolBoxItem tbi = _editor.SelectedToolBoxItem;
			if (_editor.Selection != null && _editor.Selection is _3S.ElreVia.CAMObject.ICAMPoint && tbi == CAMEditor.s_pointerToolBoxItem) {
				Point pPoint = new Point(X, Y);
				PointF VirCAMPoint = _plJerk.GetGraph(0).GetAxisSystem().RealToVirtual((PointF)pPoint, _plJerk);
				_3S.ElreVia.CAMObject.ICAMPoint pCAMPoint = (_3S.ElreVia.CAMObject.ICAMPoint)((ICloneable)((_3S.ElreVia.CAMObject.ICAMPoint)_editor.Selection)).Clone();
				_3S.ElreVia.CAMObject.ICAMObject pCAMObject = _editor.GetCAMObject(true);
				if (pCAMPoint != null && pCAMObject != null) {
					if (_iMouseDragState == 1) {
						_iMouseDragState = 2;
						_editor.SaveCAMForUndo(pCAMObject);
					}
					pCAMPoint.X = VirCAMPoint.X;
					pCAMPoint.J = Math.Min(1e10, Math.Max(-1e10, VirCAMPoint.Y));
					int iIndex = pCAMObject.GetIndexOfPoint((_3S.ElreVia.CAMObject.ICAMPoint) _editor.Selection);
					pCAMObject.ModifyPoint(iIndex, pCAMPoint);
					_editor.Selection = pCAMObject.GetPoint(iIndex);
				}
				UpdateObject(); // Update the graphs, we need to do that because we came from a mouse event and not from the paint event (here the jerk graph)
			}
		}
		#endregion // Jerk mouse handlers
		#endregion // MouseMethods
   	}
}
