/*
 * A list row that displays one trace watch item: the expression name, application prefix, type and
 * current value appear in a top strip, and numeric values can be expanded into a panel with a
 * scope graph and an optional binary viewer. The item's Changed event calls UpdateValue, which
 * refreshes the value label and feeds the scope. When the runtime type of the returned value data
 * changes, UpdateValue calls UpdateState, which re-derives the labels, icon, detail and number
 * flags, collapse height and scope running state. Mouse and focus events from child controls are
 * re-raised as this control's own, so the hosting list handles the row as a single unit.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Online;
using FenveZa.ElreVia.DralaTia.WinForms;
using FenveZa.Application.TraceWatchlist.Properties;
using FenveZa.Elrevia.Common.CustomControls;
using FenveZa.MachineControlStudio.Common.Helpers;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FenveZa.Application.TraceWatchlist.Controls
{
	public class TraceWatchListViewItem : UserControl
	{
		/// <summary>
		/// Set only for the integer, bit and real type classes, and cleared again when the latest
		/// value is ErrorValueData; it gates toggling and the expander icon.
		/// </summary>
		private bool _hasDetails;
		private bool _ignoreDisplayMode;
		private bool _isCollapsed;
		private bool _isHovering;
		private bool _isNumber;
		private string _originalExpression;
		/// <summary>
		/// Runtime type of the last value data seen; a difference makes UpdateValue re-run
		/// UpdateState.
		/// </summary>
		private Type _previousValueDataType;
		/// <summary>
		/// "#0" for the integer and bit types, "F" for Real and LReal; pushed to the scope in
		/// UpdateState.
		/// </summary>
		private string _scopeStringFormat;
		private bool _selected;
		/// <summary>
		/// Row height when collapsed, matching the 25-pixel top strip; ExpandedHeight is used when
		/// details are shown.
		/// </summary>
		private int CollapsedHeight = 25;

		private TraceWatchItem _traceWatchItem;

		private int ExpandedHeight = 150;
		private bool _showBinaryViewer;
		/// <summary>
		/// Background for a selected row while the parent list does not contain focus.
		/// </summary>
		private static readonly Color LostFocusColor = Color.FromArgb(240, 240, 240);

		private static readonly Color SelectedColor = Color.FromArgb(199, 227, 255);

		public bool ShowBinaryViewer
		{
			get => _showBinaryViewer;
			set
			{
				_showBinaryViewer = value;
				// Sets visibility directly; UpdateState later combines this flag with _isNumber.
				binaryViewer.Visible = value;
			}
		}

		public event EventHandler CollapsedChanged;

		/// <summary>
		/// InitializeComponent must run first, because AddHandlers walks the child controls it
		/// creates. The scope's designer scale mode is then replaced with Latch.
		/// </summary>
		public TraceWatchListViewItem(TraceWatchItem item, string expression)
		{
			InitializeComponent();
			Tag = item;
			_traceWatchItem = item;
			_traceWatchItem.Changed += traceWatchItem_Changed;
			_originalExpression = expression;

			AddHandlers(this);

			performanceScope.ScaleMode = FenveZa.ElreVia.DralaTia.WinForms.ScopeScaleMode.Latch;
			performanceScope.YAxisLabelsInside = true;

			SetPictureBoxImage();

			UpdateState();
		}

		

		internal TraceWatchItem TraceWatchItem => _traceWatchItem;

		public string ApplicationName => labelExApplication.Text;

		public bool AutoScale
		{
			// True maps to ScaleBoth; false maps back to Latch, not to the designer's None.
			get => performanceScope.ScaleMode == FenveZa.ElreVia.DralaTia.WinForms.ScopeScaleMode.ScaleBoth;
			set => performanceScope.ScaleMode = value ? FenveZa.ElreVia.DralaTia.WinForms.ScopeScaleMode.ScaleBoth : FenveZa.ElreVia.DralaTia.WinForms.ScopeScaleMode.Latch;
		}

		public string ExpressionName => labelExName.Text;

		public override Font Font
		{
			get => base.Font;
			set
			{
				base.Font = value;
				labelExName.Font = value;
				labelExApplication.Font = value;
				labelExType.Font = value;
			}
		}

		public override Color ForeColor
		{
			get => base.ForeColor;
			// Propagates through the child tree but leaves the footer line, scope and binary
			// viewer with their own colors.
			set => SetForeColor(this, value);
		}

		public bool IsCollapsed
		{
			get => _isCollapsed;
			set
			{
				// Only a real change resizes the row and raises CollapsedChanged. The setter does
				// not check _hasDetails, but SetCollapsedState still keeps a row without details
				// at collapsed height.
				if (_isCollapsed != value)
				{
					_isCollapsed = value;

					SetCollapsedState(value);

					OnCollapseChanged();
				}
			}
		}

		public bool IsNumber => _isNumber;

		public int SampleInterval
		{
			get => performanceScope.SampleInterval;
			set => performanceScope.SampleInterval = value;
		}

		public Color ScopeForeColor
		{
			get => performanceScope.ForeColor;
			set
			{
				performanceScope.ForeColor = value;
				binaryViewer.ForeColor = value;
			}
		}

		public bool Selected
		{
			get => _selected;
			set
			{
				_selected = value;

				SetBackColor(this, value);
			}
		}

		public bool ShowGrid
		{
			get => performanceScope.ShowGrid;
			set => performanceScope.ShowGrid = value;
		}

		public string TypeName => labelExType.Text;

		public void ChangeExpression(string expression)
		{
			// The expression is written to the item and kept as the label fallback before
			// everything is re-derived.
			_traceWatchItem.Expression = expression;
			_originalExpression = expression;

			UpdateState();
		}

		public void SetLabelWidths(int nameWidth, int applicationNameWidth, int typeWidth, int padding)
		{
			// Example: nameWidth 100 with padding 8 gives a 108-pixel name column.
			labelExName.Width = nameWidth + padding;
			labelExApplication.Width = applicationNameWidth + padding;
			labelExType.Width = typeWidth + padding;
		}

		public void ToggleCollapsed()
		{
			// Rows without details ignore toggling, so their collapsed flag never changes this
			// way.
			if (_hasDetails)
				IsCollapsed = !IsCollapsed;
		}

		public void UpdateBackColor()
		{
			SetBackColor(this, _selected);
		}

		private void control_GotFocus(object sender, EventArgs e)
		{
			OnGotFocus(e);
		}

		private void control_LostFocus(object sender, EventArgs e)
		{
			// Focus moving between child controls of this row does not count as losing focus.
			if (!ContainsFocus)
				OnLostFocus(e);
		}

		private void control_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			OnMouseDoubleClick(e);
		}

		private void control_MouseDown(object sender, MouseEventArgs e)
		{
			// Mouse down and up are passed through WinFormsHelper.TranslateMouseEventArgs with
			// this control and the sender; move and double-click are forwarded unchanged.
			OnMouseDown(WinFormsHelper.TranslateMouseEventArgs(this, sender, e));
		}

		private void control_MouseMove(object sender, MouseEventArgs e)
		{
			OnMouseMove(e);
		}

		private void control_MouseUp(object sender, MouseEventArgs e)
		{
			OnMouseUp(WinFormsHelper.TranslateMouseEventArgs(this, sender, e));
		}

		private void pictureBoxCollapse_Click(object sender, EventArgs e)
		{
			ToggleCollapsed();
		}

		private void pictureBoxCollapse_MouseEnter(object sender, EventArgs e)
		{
			_isHovering = true;

			SetPictureBoxImage();
		}

		private void pictureBoxCollapse_MouseLeave(object sender, EventArgs e)
		{
			_isHovering = false;

			SetPictureBoxImage();
		}

		private void traceWatchItem_Changed(object sender, EventArgs e)
		{
			UpdateValue();
		}

		private void TraceWatchListViewItem_EnabledChanged(object sender, EventArgs e)
		{
			// The value label is only written while enabled, so re-enabling refreshes it.
			if (Enabled)
				UpdateValue();
		}

		private void TraceWatchListViewItem_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			ToggleCollapsed();
		}

		private void TraceWatchListViewItem_SizeChanged(object sender, EventArgs e)
		{
			// Labels are hidden right to left as the strip narrows: type first, then application,
			// then name. Example: with the designer widths 25+25+124+124+124+34 = 456 and a
			// 400-pixel strip, type hides. The sum without type is 332, so application and name
			// stay visible.
			labelExType.Visible = panelTop.Width > pictureBoxCollapse.Width + pictureBoxIcon.Width + labelExName.Width + labelExApplication.Width + labelExType.Width + labelExValue.Width;
			labelExApplication.Visible = panelTop.Width > pictureBoxCollapse.Width + pictureBoxIcon.Width + labelExName.Width + labelExApplication.Width + labelExValue.Width;
			labelExName.Visible = panelTop.Width > pictureBoxCollapse.Width + pictureBoxIcon.Width + labelExName.Width + labelExValue.Width;
		}

		private void AddHandlers(Control control)
		{
			// Skips this control, whose events are already its own, and the collapse picture box,
			// which toggles through its own Click handler.
			if (control != this && control != pictureBoxCollapse)
			{
				control.MouseDoubleClick += control_MouseDoubleClick;
				control.MouseDown += control_MouseDown;
				control.MouseMove += control_MouseMove;
				control.MouseUp += control_MouseUp;
				control.LostFocus += control_LostFocus;
				control.GotFocus += control_GotFocus;
			}

			foreach (Control childControl in control.Controls)
				AddHandlers(childControl);
		}

		private void OnCollapseChanged()
		{
			// Raised with null event args.
			CollapsedChanged?.Invoke(this, null);
		}

		private void SetBackColor(Control control, bool selected)
		{
			// The footer line keeps its gray divider color. A selected row uses SelectedColor only
			// while the parent contains focus. This reads Parent, so it needs the row to be
			// parented.
			if (control != panelFooterLine)
				control.BackColor = selected ? Parent.ContainsFocus ? SelectedColor : LostFocusColor : SystemColors.Window;

			foreach (Control childControl in control.Controls)
				SetBackColor(childControl, selected);
		}

		private void SetCollapsedState(bool isCollapsed)
		{
			// A row without details is always shown collapsed, whatever the requested state.
			bool setCollapsed = (!_hasDetails || isCollapsed);

			SuspendLayout();

			panelMain.Visible = !setCollapsed;

			Height = setCollapsed ? CollapsedHeight : ExpandedHeight;

			SetPictureBoxImage();

			ResumeLayout();
		}

		private void SetForeColor(Control control, Color color)
		{
			if (control == this)
				base.ForeColor = color;
			else if (control != panelFooterLine && control != performanceScope && control != binaryViewer)
				control.ForeColor = color;

			foreach (Control childControl in control.Controls)
				SetForeColor(childControl, color);
		}

		private void SetPictureBoxImage()
		{
			// Shows the collapsed arrow only when details exist and the row is collapsed, with a
			// hover variant of each image.
			if (_hasDetails && IsCollapsed)
				pictureBoxCollapse.Image = _isHovering ? Resources.CollapsedHover : Resources.Collapsed;
			else
				pictureBoxCollapse.Image = _isHovering ? Resources.ExpandedHover : Resources.Expanded;
		}

		private void UpdateApplicationNameLabel()
		{
			labelExApplication.Text = _traceWatchItem == null ? Resources.DefaultApplicationPrefix : _traceWatchItem.PrefixItem.ToString();
		}

		private void UpdateIcon()
		{
			// Errors from the variable lookup are swallowed and a null variable is passed to
			// GetIcon. An invalid item keeps its previous icon.
			if (_traceWatchItem != null && _traceWatchItem.IsValid)
			{
				IVariable ivar = null;
				try
				{
					ivar = SystemInstances.LanguageModelMgr.GetVariable(_traceWatchItem.Expression, true);
				}
				catch
				{ }

				pictureBoxIcon.Image = ProjectHelper.GetIcon(ivar, true);
			}
		}

		private void UpdateNameLabel()
		{
			try
			{
				// Falls back to the expression as typed when there is no variable reference or
				// formatting it throws.
				if (_traceWatchItem == null || _traceWatchItem.VarRef == null)
					labelExName.Text = _originalExpression;
				else
					labelExName.Text = ((IExprement)_traceWatchItem.VarRef.WatchExpression).ToString();
			}
			catch
			{
				labelExName.Text = _originalExpression;
			}
		}

		private void UpdateState()
		{
			UpdateNameLabel();
			UpdateTypeLabel();
			UpdateApplicationNameLabel();
			UpdateIcon();

			// Defaults are reset on every call, so a change of type class does not keep the old
			// format.
			_scopeStringFormat = "#0";
			_ignoreDisplayMode = false;

			switch (_traceWatchItem.Type)
			{
				case TypeClass.Bool:
				case TypeClass.Bit:
				case TypeClass.Byte:
				case TypeClass.Word:
				case TypeClass.DWord:
				case TypeClass.LWord:
				case TypeClass.SInt:
				case TypeClass.Int:
				case TypeClass.DInt:
				case TypeClass.LInt:
				case TypeClass.USInt:
				case TypeClass.UInt:
				case TypeClass.UDInt:
				case TypeClass.ULInt:
					_hasDetails = true;
					_isNumber = true;
					break;
				case TypeClass.Real:
				case TypeClass.LReal:
					_hasDetails = true;
					_isNumber = true;
					_scopeStringFormat = "F";
					_ignoreDisplayMode = true;
					break;
				// Arrays are treated exactly like unlisted types: no details and no scope.
				case TypeClass.Array:
					_hasDetails = false;
					_isNumber = false;
					break;
				default:
					_hasDetails = false;
					_isNumber = false;
					break;
			}

			// An error value removes the details even for numeric types.
			if (UpdateValue() == false)
				_hasDetails = false;

			// Re-applied so the height follows the newly computed _hasDetails.
			SetCollapsedState(_isCollapsed);

			pictureBoxCollapse.Visible = _hasDetails;

			panelScope.Visible = _isNumber;

			binaryViewer.Visible = _showBinaryViewer && _isNumber;

			// The scope is cleared and restarted on each state refresh, discarding the plotted
			// history.
			if (_hasDetails && _isNumber)
			{
				performanceScope.ValueStringFormat = _scopeStringFormat;

				performanceScope.Clear();
				performanceScope.Start();
			}
			else
				performanceScope.Stop();
		}

		private void UpdateTypeLabel()
		{
			try
			{
				IVarRef varRef = _traceWatchItem.VarRef;

				// Any missing link in the reference chain leaves the type blank; the Bit class is
				// shown as "BIT".
				if (varRef == null)
					labelExType.Text = string.Empty;
				else if (varRef.WatchExpression == null)
					labelExType.Text = string.Empty;
				else if (varRef.WatchExpression.Type == null)
					labelExType.Text = string.Empty;
				else if (varRef.WatchExpression.Type.Class == TypeClass.Bit)
					labelExType.Text = "BIT";
				else
					labelExType.Text = varRef.WatchExpression.Type.ToString();
			}
			catch (InvalidVarRefException ex)
			{
				// A failed reference shows its exception message in angle brackets in place of the
				// type.
				labelExType.Text = string.Empty;
				labelExType.Text = $"<{ex.Message}>";
			}
			catch (Exception ex)
			{
				labelExType.Text = $"<{ex.Message}>";
			}
		}

		private bool UpdateValue()
		{
			// Runs both from the item's Changed event and from UpdateState.
			ValueDataBase valueData = _traceWatchItem.GetValue();

			// _previousValueDataType is stored before UpdateState runs, so its nested UpdateValue
			// call sees a matching type and does not recurse again. The first call after
			// construction therefore runs UpdateState a second time.
			if (valueData.GetType() != _previousValueDataType)
			{
				_previousValueDataType = valueData.GetType();

				UpdateState();
			}

			if (Enabled)
			{
				labelExValue.Text = valueData.ToString();
			}

			// Only raw values of numeric rows reach the scope and binary viewer. Values that
			// cannot be converted to double are skipped silently.
			if (_isNumber && valueData is RawValueData)
			{
				if(valueData.Value != null)
				{
					try
					{
						double value = Convert.ToDouble(valueData.Value);

						performanceScope.Value = value;

						binaryViewer.SetValue(valueData.Value);
					}
					catch
					{ }
				}				
			}

			// False for ErrorValueData, which UpdateState uses to drop the details.
			return (valueData is ErrorValueData) == false;
		}

		protected override void Dispose(bool disposing)
		{
			// Only the designer component container is disposed here.
			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private IContainer components;
		private Panel panelTop;
		private LabelEx labelExValue;
		private LabelEx labelExName;
		private Panel panelMain;
		private Panel panelScope;
		private System.Windows.Forms.PictureBox pictureBoxCollapse;
		private FenveZa.ElreVia.DralaTia.WinForms.Scope performanceScope;
		private Panel panelFooterLine;
		private Panel panelCollapse;
		private LabelEx labelExType;
		private LabelEx labelExApplication;
		private System.Windows.Forms.PictureBox pictureBoxIcon;
		private BinaryViewer binaryViewer;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panelTop = new Panel();
			this.labelExValue = new LabelEx();
			this.labelExType = new LabelEx();
			this.labelExApplication = new LabelEx();
			this.labelExName = new LabelEx();
			this.pictureBoxIcon = new System.Windows.Forms.PictureBox();
			this.panelCollapse = new Panel();
			this.pictureBoxCollapse = new System.Windows.Forms.PictureBox();
			this.panelMain = new Panel();
			this.panelScope = new Panel();
			this.performanceScope = new FenveZa.ElreVia.DralaTia.WinForms.Scope();
			this.binaryViewer = new BinaryViewer();
			this.panelFooterLine = new Panel();
			this.panelTop.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxIcon)).BeginInit();
			this.panelCollapse.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxCollapse)).BeginInit();
			this.panelMain.SuspendLayout();
			this.panelScope.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelTop
			// 
			this.panelTop.BackColor = System.Drawing.SystemColors.Window;
			this.panelTop.Controls.Add(this.labelExValue);
			this.panelTop.Controls.Add(this.labelExType);
			this.panelTop.Controls.Add(this.labelExApplication);
			this.panelTop.Controls.Add(this.labelExName);
			this.panelTop.Controls.Add(this.pictureBoxIcon);
			this.panelTop.Controls.Add(this.panelCollapse);
			this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelTop.Location = new System.Drawing.Point(0, 0);
			this.panelTop.Name = "panelTop";
			this.panelTop.Size = new System.Drawing.Size(817, 25);
			this.panelTop.TabIndex = 7;
			// 
			// labelExValue
			// 
			this.labelExValue.AutoEllipsis = true;
			this.labelExValue.AutoSize = true;
			this.labelExValue.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelExValue.Location = new System.Drawing.Point(422, 0);
			this.labelExValue.MinimumSize = new System.Drawing.Size(0, 25);
			this.labelExValue.Name = "labelExValue";
			this.labelExValue.Size = new System.Drawing.Size(34, 25);
			this.labelExValue.TabIndex = 5;
			this.labelExValue.Text = "Value";
			this.labelExValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelExType
			// 
			this.labelExType.Dock = System.Windows.Forms.DockStyle.Left;
			this.labelExType.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.labelExType.Location = new System.Drawing.Point(298, 0);
			this.labelExType.Name = "labelExType";
			this.labelExType.Size = new System.Drawing.Size(124, 25);
			this.labelExType.TabIndex = 11;
			this.labelExType.Text = "Type";
			this.labelExType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelExApplication
			// 
			this.labelExApplication.Dock = System.Windows.Forms.DockStyle.Left;
			this.labelExApplication.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.labelExApplication.Location = new System.Drawing.Point(174, 0);
			this.labelExApplication.Name = "labelExApplication";
			this.labelExApplication.Size = new System.Drawing.Size(124, 25);
			this.labelExApplication.TabIndex = 10;
			this.labelExApplication.Text = "Application";
			this.labelExApplication.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelExName
			// 
			this.labelExName.Dock = System.Windows.Forms.DockStyle.Left;
			this.labelExName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.labelExName.Location = new System.Drawing.Point(50, 0);
			this.labelExName.Name = "labelExName";
			this.labelExName.Size = new System.Drawing.Size(124, 25);
			this.labelExName.TabIndex = 4;
			this.labelExName.Text = "Name";
			this.labelExName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pictureBoxIcon
			// 
			this.pictureBoxIcon.Dock = System.Windows.Forms.DockStyle.Left;
			this.pictureBoxIcon.Location = new System.Drawing.Point(25, 0);
			this.pictureBoxIcon.Name = "pictureBoxIcon";
			this.pictureBoxIcon.Size = new System.Drawing.Size(25, 25);
			this.pictureBoxIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBoxIcon.TabIndex = 13;
			this.pictureBoxIcon.TabStop = false;
			// 
			// panelCollapse
			// 
			this.panelCollapse.Controls.Add(this.pictureBoxCollapse);
			this.panelCollapse.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelCollapse.Location = new System.Drawing.Point(0, 0);
			this.panelCollapse.Name = "panelCollapse";
			this.panelCollapse.Size = new System.Drawing.Size(25, 25);
			this.panelCollapse.TabIndex = 9;
			// 
			// pictureBoxCollapse
			// 
			this.pictureBoxCollapse.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBoxCollapse.Location = new System.Drawing.Point(0, 0);
			this.pictureBoxCollapse.Name = "pictureBoxCollapse";
			this.pictureBoxCollapse.Size = new System.Drawing.Size(25, 25);
			this.pictureBoxCollapse.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBoxCollapse.TabIndex = 9;
			this.pictureBoxCollapse.TabStop = false;
			this.pictureBoxCollapse.Click += new System.EventHandler(this.pictureBoxCollapse_Click);
			this.pictureBoxCollapse.MouseEnter += new System.EventHandler(this.pictureBoxCollapse_MouseEnter);
			this.pictureBoxCollapse.MouseLeave += new System.EventHandler(this.pictureBoxCollapse_MouseLeave);
			// 
			// panelMain
			// 
			this.panelMain.Controls.Add(this.panelScope);
			this.panelMain.Controls.Add(this.binaryViewer);
			this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelMain.Location = new System.Drawing.Point(0, 25);
			this.panelMain.Name = "panelMain";
			this.panelMain.Padding = new System.Windows.Forms.Padding(5, 0, 5, 0);
			this.panelMain.Size = new System.Drawing.Size(817, 357);
			this.panelMain.TabIndex = 8;
			// 
			// panelScope
			// 
			this.panelScope.Controls.Add(this.performanceScope);
			this.panelScope.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelScope.Location = new System.Drawing.Point(5, 16);
			this.panelScope.Name = "panelScope";
			this.panelScope.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			this.panelScope.Size = new System.Drawing.Size(807, 341);
			this.panelScope.TabIndex = 6;
			// 
			// performanceScope
			// 
			this.performanceScope.DataPlotInterval = 1;
			this.performanceScope.Dock = System.Windows.Forms.DockStyle.Fill;
			this.performanceScope.Filled = true;
			this.performanceScope.GraphBackColor = System.Drawing.Color.White;
			this.performanceScope.GridSpacing = 20;
			this.performanceScope.Location = new System.Drawing.Point(0, 5);
			this.performanceScope.MaximumValue = 0D;
			this.performanceScope.MinimumValue = 0D;
			this.performanceScope.Name = "performanceScope";
			this.performanceScope.SampleInterval = 200;
			this.performanceScope.ScaleMode = FenveZa.ElreVia.DralaTia.WinForms.ScopeScaleMode.None;
			this.performanceScope.ShowBorder = true;
			this.performanceScope.ShowGrid = false;
			this.performanceScope.ShowXAxisLabels = true;
			this.performanceScope.Size = new System.Drawing.Size(807, 331);
			this.performanceScope.SubText = null;
			this.performanceScope.SubTextFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.performanceScope.TabIndex = 0;
			this.performanceScope.Units = null;
			this.performanceScope.Value = 0D;
			this.performanceScope.ValueStringFormat = "N";
			this.performanceScope.YAxisLabelsInside = true;
			// 
			// binaryViewer
			// 
			this.binaryViewer.Dock = System.Windows.Forms.DockStyle.Top;
			this.binaryViewer.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.binaryViewer.Location = new System.Drawing.Point(5, 0);
			this.binaryViewer.Name = "binaryViewer";
			this.binaryViewer.Size = new System.Drawing.Size(807, 16);
			this.binaryViewer.TabIndex = 9;
			// 
			// panelFooterLine
			// 
			this.panelFooterLine.BackColor = System.Drawing.Color.FromArgb(222, 222, 222);
			this.panelFooterLine.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelFooterLine.Location = new System.Drawing.Point(0, 382);
			this.panelFooterLine.Name = "panelFooterLine";
			this.panelFooterLine.Size = new System.Drawing.Size(817, 1);
			this.panelFooterLine.TabIndex = 9;
			// 
			// TraceWatchListViewItem
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panelMain);
			this.Controls.Add(this.panelFooterLine);
			this.Controls.Add(this.panelTop);
			this.DoubleBuffered = true;
			this.Name = "TraceWatchListViewItem";
			this.Size = new System.Drawing.Size(817, 383);
			this.EnabledChanged += new System.EventHandler(this.TraceWatchListViewItem_EnabledChanged);
			this.SizeChanged += new System.EventHandler(this.TraceWatchListViewItem_SizeChanged);
			this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.TraceWatchListViewItem_MouseDoubleClick);
			this.panelTop.ResumeLayout(false);
			this.panelTop.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxIcon)).EndInit();
			this.panelCollapse.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxCollapse)).EndInit();
			this.panelMain.ResumeLayout(false);
			this.panelScope.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion Windows Form Designer generated code
	}
}
