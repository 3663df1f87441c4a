/*
 * A WinForms card control that switches between an expanded layout (title, image, a drop zone for
 * child controls, an optional Remove button) and a narrow collapsed strip (icon, rotated title,
 * Add button). The Hidden setter drives the switch: it toggles which panels are visible, resizes
 * the card and rebuilds the rounded-corner regions through ApplyEdges. The Add and Remove labels
 * only flip Hidden. Hover handlers recolour the visible panels and swap the picture between its
 * colour original and a grayscale copy. Setup must be called after controls are placed in DropZone
 * so that hovering over them also triggers the highlight.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.EditorPages.Cards
{
	using FenveZa.ElreVia.DralaTia.WinForms;
	using FenveZa.Elrevia.Common.CustomControls;


    /// <summary>
    /// The designer's Content serialization on DropZone lets controls dropped into the sub-panel be
    /// persisted as part of the card.
    /// </summary>
    [Designer(typeof(CardDesigner))]
    public class Card : UserControl
    {
        private readonly Color _backColor = Color.White;

        private readonly Color _backColorHover = Color.WhiteSmoke;

        private readonly Color _removeBackColorHover = Color.FromArgb(0xFF, 230, 230, 230);

        private readonly Color _textColor = Color.FromArgb(0xFF, 64, 64, 64);

        private readonly Color _textColorFade = Color.DarkGray;

        private readonly Color _textColorHover = Color.DodgerBlue;

        private bool _hasSetup;

        private bool _hidden;

        /// <summary>
        /// Re-entrancy counter for the Hidden setter, changed only through Interlocked.
        /// </summary>
        private int _hiding;

        /// <summary>
        /// Grayscale copy of _imageColour, shown while the pointer is not over the card.
        /// </summary>
        private Bitmap _imageBw;

        private Bitmap _imageColour;

        private bool _showRemovePanel;

        private IContainer components;

        private Panel panelRemove;

        private LabelEx labelExRemove;

        private Panel panelContent;

        private Panel panelLeft;

        private PictureBox pictureBoxImage;

        private Panel panelTitle;

        private LabelEx labelExTitle;

        private Panel panelBorder;

        private LabelEx labelExSymbol;

        private Panel panelHidden;

        private Panel panelPictureBoxHidden;

        private PictureBox pictureBoxIconHidden;

        private CardPanel panelSubContent;

        private LabelEx labelExAdd;

        private RotatableLabel rotatableLabelTitle;

        private LabelEx labelExSymbol2;

        private Panel panelSymbol;

        private LabelEx labelExSymbol3;

        private PictureBox pictureBoxLine3;

        public event EventHandler HiddenChanged;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Panel DropZone { get { return panelSubContent; } }

        public bool Hidden
        {
            get { return _hidden; }
            set
            {
                try
                {
                    // Only the outermost call applies the change. A nested assignment made while
                    // the layout is being updated sees a count above 1 and returns, and the
                    // finally block still decrements it.
                    if (Interlocked.Increment(ref _hiding) != 1) return;
                    _hidden = value;
                    panelHidden.Visible = value;
                    panelContent.Visible = !value;
                    // The side symbol needs the left panel, and it is shown when the card is
                    // expanded or when ShowSymbolWhenCollapsed is set.
                    labelExSymbol.Visible = (ShowLeftPanel && (ShowSymbolWhenCollapsed || !value));
                    panelSymbol.Visible = (ShowSymbolWhenCollapsed & value);
                    panelLeft.Visible = (ShowLeftPanel && (!value || !HideConnectorWhenHidden));
                    // With the left panel shown (Padding.Left 60), collapsed gives 68 + 60 = 128
                    // and expanded gives 185 + 60 = 245, matching MinimumSize and MaximumSize.
                    // Without it the widths are 69 and 186.
                    Width = (value ? 68 : 185) + Padding.Left;
                    ApplyEdges();
                    // HiddenChanged is raised only when the Remove panel is enabled, so cards
                    // without Add/Remove buttons never report changes.
                    if (_showRemovePanel)
                        HiddenChanged?.Invoke(this, null);
                }
                finally
                {
                    Interlocked.Decrement(ref _hiding);
                }
            }
        }

        public bool HideConnectorWhenHidden { get; set; }

        public Image Icon
        {
            get { return pictureBoxIconHidden.Image; }
            set { pictureBoxIconHidden.Image = value; }
        }

        public Bitmap Image
        {
            get { return _imageColour; }
            set
            {
                _imageColour = value;
                // The grayscale copy is displayed by default. panel_MouseEnter swaps in the colour
                // original and panel_MouseLeave swaps it back.
                _imageBw = HelperMethods.MakeGrayscale(value);
                pictureBoxImage.Image = _imageBw;
            }
        }

        public bool ShowLeftConnector
        {
            get { return panelLeft.Visible; }
            set { panelLeft.Visible = value; }
        }

        public bool ShowLeftPanel
        {
            // The left panel counts as shown when the left padding is above 1. The setter uses 60
            // for shown and 1 for not shown.
            get { return Padding.Left > 1; }
            set
            {
                Padding = new Padding(value ? 60 : 1, Padding.Top, Padding.Right, Padding.Bottom);
                // Reassigning Hidden reruns its layout code, so width and visibility are
                // recomputed with the new padding.
                Hidden = Hidden;
            }
        }

        
        public bool ShowRemovePanel
        {
            get { return _showRemovePanel; }
            set
            {
                panelRemove.Visible = _showRemovePanel = value;
                // With the designer layout, Remove at top 422 and DropZone at top 115 give a
                // drop-zone height of 307. Without Remove, it reaches the content bottom: 469 −
                // 115 = 354.
                DropZone.MaximumSize = new Size(DropZone.MaximumSize.Width, panelRemove.Visible ? panelRemove.Top - DropZone.Top : panelContent.Height - DropZone.Top);
                DropZone.Size = DropZone.MaximumSize;
            }
        }

        public bool ShowSymbolWhenCollapsed { get; set; }

        public string Symbol
                {
            get { return labelExSymbol.Text; }
            set
                    {
                // The symbol is visible only when it has non-blank text and the card is expanded.
                labelExSymbol.Visible = !string.IsNullOrWhiteSpace(value) && !_hidden;
                labelExSymbol.Text = value;
            }
        }

        public string Title
        {
            get { return labelExTitle.Text; }
            set
            {
                labelExTitle.Text = value;
                rotatableLabelTitle.Text = value;
            }
        }

        public Card()
        {
            InitializeComponent();
            labelExAdd.MouseEnter += labelExAddRemove_MouseEnter;
            labelExAdd.MouseLeave += labelExAddRemove_MouseLeave;
            labelExRemove.MouseEnter += labelExAddRemove_MouseEnter;
            labelExRemove.MouseLeave += labelExAddRemove_MouseLeave;
            // Sets the initial rounded regions before any Hidden change.
            ApplyEdges();
        }

        private void labelExAdd_Click(object sender, EventArgs e)
        {
            Hidden = false;
        }

        private void labelExAddRemove_MouseEnter(object sender, EventArgs e)
        {
            // Shared by both the Add and Remove labels, so the handler recolours whichever control
            // raised the event.
            if (!(sender is Control control))
                return;
            control.BackColor = _textColorHover;
            control.ForeColor = _backColor;
        }

        private void labelExAddRemove_MouseLeave(object sender, EventArgs e)
        {
            if (!(sender is Control control))
                return;
            control.BackColor = _backColor;
            control.ForeColor = _textColor;
        }

        private void labelExRemove_Click(object sender, EventArgs e)
        {
            Hidden = true;
        }

        private void panel_MouseEnter(object sender, EventArgs e)
        {
            panelHidden.BackColor = _backColorHover;
            panelContent.BackColor = _backColorHover;
            labelExTitle.ForeColor = _textColorHover;
            rotatableLabelTitle.ForeColor = _textColorHover;
            labelExRemove.BackColor = _removeBackColorHover;
            labelExRemove.ForeColor = _textColorHover;
            labelExAdd.BackColor = _removeBackColorHover;
            labelExAdd.ForeColor = _textColorHover;
			pictureBoxImage.Image = _imageColour;
            pictureBoxImage.BackColor = _backColorHover;
        }

        private void panel_MouseLeave(object sender, EventArgs e)
        {
            panelHidden.BackColor = _backColor;
            panelContent.BackColor = _backColor;
            labelExTitle.ForeColor = _textColor;
            rotatableLabelTitle.ForeColor = _textColor;
            labelExRemove.BackColor = _backColor;
            labelExRemove.ForeColor = _textColor;
            labelExAdd.BackColor = _backColor;
            labelExAdd.ForeColor = _textColor;
			pictureBoxImage.Image = _imageBw;
            pictureBoxImage.BackColor = _backColor;
        }

        /// <summary>
        /// Walks the whole control subtree recursively, so nested children of the drop zone also
        /// trigger the card-wide hover colouring.
        /// </summary>
        private void AddHandlers(Control control)
        {
            control.MouseEnter += panel_MouseEnter;
            control.MouseLeave += panel_MouseLeave;
            if (!control.HasChildren) return;
            foreach (Control c in control.Controls)
                AddHandlers(c);
        }

        private void ApplyEdges()
        {
            // All three regions use 8-pixel corner curves. The border gets one extra pixel of
            // height when collapsed, and the hidden panel's region uses the border's height rather
            // than its own.
            IntPtr borderRgn = NativeMethods.CreateRoundRectRgn(0, 0, panelBorder.Width, _hidden ? panelBorder.Height + 1 : panelBorder.Height, 8, 8);
            IntPtr contentRgn = NativeMethods.CreateRoundRectRgn(0, 0, panelContent.Width, panelContent.Height, 8, 8);
            IntPtr hiddenRgn = NativeMethods.CreateRoundRectRgn(0, 0, panelHidden.Width, panelBorder.Height, 8, 8);
            try
            {
                // Regions are assigned only when every handle was created, so the card never mixes
                // new and old shapes.
                if (borderRgn != IntPtr.Zero && contentRgn != IntPtr.Zero && hiddenRgn != IntPtr.Zero)
                {
                    panelBorder.Region = Region.FromHrgn(borderRgn);
                    panelContent.Region = Region.FromHrgn(contentRgn);
                    panelHidden.Region = Region.FromHrgn(hiddenRgn);
                }
            }
            finally
            {
                // This solves all the GDI leaks.
                NativeMethods.DeleteObject(borderRgn);
                NativeMethods.DeleteObject(contentRgn);
                NativeMethods.DeleteObject(hiddenRgn);
            }
        }

        public void Setup()
        {
            // Guarded so that repeated calls do not subscribe the hover handlers twice.
            if (_hasSetup) return;
            DoubleBuffered = true;
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            // Only the drop-zone subtree is wired here, because InitializeComponent already
            // attaches the hover handlers to the card's own labels and panels.
            AddHandlers(panelSubContent);
            _hasSetup = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed geometry that Hidden and ShowRemovePanel depend on. Content and hidden
        /// panels share the origin (60, 1) with widths 185 and 68. The drop zone starts at y 115,
        /// below the 50-pixel title and the 65-pixel image.
        /// </summary>
        private void InitializeComponent()
        {
            panelRemove = new Panel();
            labelExRemove = new LabelEx();
            panelContent = new Panel();
            pictureBoxImage = new PictureBox();
            panelTitle = new Panel();
            labelExTitle = new LabelEx();
            panelLeft = new Panel();
            panelBorder = new Panel();
            panelHidden = new Panel();
            panelSymbol = new Panel();
            pictureBoxLine3 = new PictureBox();
            labelExSymbol3 = new LabelEx();
            labelExSymbol2 = new LabelEx();
            rotatableLabelTitle = new RotatableLabel();
            labelExAdd = new LabelEx();
            panelPictureBoxHidden = new Panel();
            pictureBoxIconHidden = new PictureBox();
            labelExSymbol = new LabelEx();
            panelSubContent = new CardPanel();
            panelRemove.SuspendLayout();
            panelContent.SuspendLayout();
            ((ISupportInitialize)pictureBoxImage).BeginInit();
            panelTitle.SuspendLayout();
            panelHidden.SuspendLayout();
            panelSymbol.SuspendLayout();
            ((ISupportInitialize)pictureBoxLine3).BeginInit();
            panelPictureBoxHidden.SuspendLayout();
            ((ISupportInitialize)pictureBoxIconHidden).BeginInit();
            SuspendLayout();
            // 
            // panelRemove
            // 
            panelRemove.Controls.Add(labelExRemove);
            panelRemove.Dock = DockStyle.Bottom;
            panelRemove.Location = new Point(0, 422);
            panelRemove.Name = "panelRemove";
            panelRemove.Size = new Size(185, 47);
            panelRemove.TabIndex = 0;
            panelRemove.Visible = false;
            // 
            // labelExRemove
            // 
            labelExRemove.BackColor = Color.Transparent;
            labelExRemove.Cursor = Cursors.Hand;
            labelExRemove.Dock = DockStyle.Fill;
            labelExRemove.Font = new Font("Calibri", 15.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelExRemove.ForeColor = Color.FromArgb(64, 64, 64);
            labelExRemove.Location = new Point(0, 0);
            labelExRemove.Name = "labelExRemove";
            labelExRemove.Size = new Size(185, 47);
            labelExRemove.TabIndex = 0;
            labelExRemove.Text = "Remove";
            labelExRemove.TextAlign = ContentAlignment.MiddleCenter;
            labelExRemove.Click += labelExRemove_Click;
            labelExRemove.MouseEnter += panel_MouseEnter;
            labelExRemove.MouseLeave += panel_MouseLeave;
            // 
            // panelContent
            // 
            panelContent.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right;
            panelContent.BackColor = Color.White;
            panelContent.Controls.Add(panelSubContent);
            panelContent.Controls.Add(pictureBoxImage);
            panelContent.Controls.Add(panelRemove);
            panelContent.Controls.Add(panelTitle);
            panelContent.Location = new Point(60, 1);
            panelContent.Name = "panelContent";
            panelContent.Size = new Size(185, 469);
            panelContent.TabIndex = 1;
            panelContent.MouseEnter += panel_MouseEnter;
            panelContent.MouseLeave += panel_MouseLeave;
            // 
            // pictureBoxImage
            // 
            pictureBoxImage.Dock = DockStyle.Top;
            pictureBoxImage.Location = new Point(0, 50);
            pictureBoxImage.Name = "pictureBoxImage";
            pictureBoxImage.Size = new Size(185, 65);
            pictureBoxImage.SizeMode = PictureBoxSizeMode.CenterImage;
            pictureBoxImage.TabIndex = 0;
            pictureBoxImage.TabStop = false;
            pictureBoxImage.MouseEnter += panel_MouseEnter;
            pictureBoxImage.MouseLeave += panel_MouseLeave;
            // 
            // panelTitle
            // 
            panelTitle.Controls.Add(labelExTitle);
            panelTitle.Dock = DockStyle.Top;
            panelTitle.Location = new Point(0, 0);
            panelTitle.Name = "panelTitle";
            panelTitle.Size = new Size(185, 50);
            panelTitle.TabIndex = 3;
            panelTitle.MouseEnter += panel_MouseEnter;
            panelTitle.MouseLeave += panel_MouseLeave;
            // 
            // labelExTitle
            // 
            labelExTitle.Dock = DockStyle.Fill;
            labelExTitle.Font = new Font("Calibri", 15.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelExTitle.ForeColor = Color.FromArgb(64, 64, 64);
            labelExTitle.Location = new Point(0, 0);
            labelExTitle.Name = "labelExTitle";
            labelExTitle.Padding = new Padding(0, 10, 0, 0);
            labelExTitle.Size = new Size(185, 50);
            labelExTitle.TabIndex = 3;
            labelExTitle.Text = "Card Title";
            labelExTitle.TextAlign = ContentAlignment.MiddleCenter;
            labelExTitle.MouseEnter += panel_MouseEnter;
            labelExTitle.MouseLeave += panel_MouseLeave;
            // 
            // panelLeft
            // 
            panelLeft.BackColor = Color.FromArgb(119, 119, 119);
            panelLeft.Location = new Point(0, 79);
            panelLeft.Name = "panelLeft";
            panelLeft.Size = new Size(59, 9);
            panelLeft.TabIndex = 3;
            panelLeft.Visible = false;
            // 
            // panelBorder
            // 
            panelBorder.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right;
            panelBorder.BackColor = Color.Gainsboro;
            panelBorder.Location = new Point(59, 0);
            panelBorder.Name = "panelBorder";
            panelBorder.Size = new Size(187, 471);
            panelBorder.TabIndex = 4;
            // 
            // panelHidden
            // 
            panelHidden.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left);
            panelHidden.BackColor = Color.White;
            panelHidden.Controls.Add(panelSymbol);
            panelHidden.Controls.Add(rotatableLabelTitle);
            panelHidden.Controls.Add(labelExAdd);
            panelHidden.Controls.Add(panelPictureBoxHidden);
            panelHidden.Location = new Point(60, 1);
            panelHidden.MaximumSize = new Size(68, 469);
            panelHidden.MinimumSize = new Size(68, 469);
            panelHidden.Name = "panelHidden";
            panelHidden.Size = new Size(68, 469);
            panelHidden.TabIndex = 6;
            panelHidden.Visible = false;
            panelHidden.MouseEnter += panel_MouseEnter;
            panelHidden.MouseLeave += panel_MouseLeave;
            // 
            // panelSymbol
            // 
            panelSymbol.Controls.Add(pictureBoxLine3);
            panelSymbol.Controls.Add(labelExSymbol3);
            panelSymbol.Controls.Add(labelExSymbol2);
            panelSymbol.Location = new Point(0, 255);
            panelSymbol.Name = "panelSymbol";
            panelSymbol.Size = new Size(69, 74);
            panelSymbol.TabIndex = 10;
            panelSymbol.Visible = false;
            // 
            // pictureBoxLine3
            // 
            pictureBoxLine3.BackColor = Color.Gray;
            pictureBoxLine3.Location = new Point(12, 42);
            pictureBoxLine3.Name = "pictureBoxLine3";
            pictureBoxLine3.Size = new Size(45, 1);
            pictureBoxLine3.TabIndex = 36;
            pictureBoxLine3.TabStop = false;
            pictureBoxLine3.MouseEnter += panel_MouseEnter;
            pictureBoxLine3.MouseLeave += panel_MouseLeave;
            // 
            // labelExSymbol3
            // 
            labelExSymbol3.Dock = DockStyle.Bottom;
            labelExSymbol3.Font = new Font("Calibri", 24F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelExSymbol3.ForeColor = Color.FromArgb(64, 64, 64);
            labelExSymbol3.Location = new Point(0, 43);
            labelExSymbol3.Name = "labelExSymbol3";
            labelExSymbol3.Size = new Size(69, 31);
            labelExSymbol3.TabIndex = 37;
            labelExSymbol3.Text = "1";
            labelExSymbol3.TextAlign = ContentAlignment.MiddleCenter;
            labelExSymbol3.MouseEnter += panel_MouseEnter;
            labelExSymbol3.MouseLeave += panel_MouseLeave;
            // 
            // labelExSymbol2
            // 
            labelExSymbol2.Dock = DockStyle.Top;
            labelExSymbol2.Font = new Font("Calibri", 24F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelExSymbol2.ForeColor = Color.FromArgb(64, 64, 64);
            labelExSymbol2.Location = new Point(0, 0);
            labelExSymbol2.Name = "labelExSymbol2";
            labelExSymbol2.Size = new Size(69, 50);
            labelExSymbol2.TabIndex = 9;
            labelExSymbol2.Text = "1";
            labelExSymbol2.TextAlign = ContentAlignment.BottomCenter;
            labelExSymbol2.MouseEnter += panel_MouseEnter;
            labelExSymbol2.MouseLeave += panel_MouseLeave;
            // 
            // rotatableLabelTitle
            // 
            rotatableLabelTitle.BackColor = Color.Transparent;
            rotatableLabelTitle.Font = new Font("Calibri", 20F, FontStyle.Bold);
            rotatableLabelTitle.ForeColor = Color.FromArgb(64, 64, 64);
            rotatableLabelTitle.Location = new Point(16, 70);
            rotatableLabelTitle.Name = "rotatableLabelTitle";
            rotatableLabelTitle.RotateAngle = -90;
            rotatableLabelTitle.Size = new Size(35, 118);
            rotatableLabelTitle.TabIndex = 8;
            rotatableLabelTitle.Text = "Card Title";
            rotatableLabelTitle.TextAlign = ContentAlignment.MiddleCenter;
            rotatableLabelTitle.MouseEnter += panel_MouseEnter;
            rotatableLabelTitle.MouseLeave += panel_MouseLeave;
            // 
            // labelExAdd
            // 
            labelExAdd.BackColor = Color.Transparent;
            labelExAdd.Cursor = Cursors.Hand;
            labelExAdd.Dock = DockStyle.Bottom;
            labelExAdd.Font = new Font("Calibri", 15.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelExAdd.ForeColor = Color.FromArgb(64, 64, 64);
            labelExAdd.Location = new Point(0, 422);
            labelExAdd.Name = "labelExAdd";
            labelExAdd.Size = new Size(68, 47);
            labelExAdd.TabIndex = 7;
            labelExAdd.Text = "Add";
            labelExAdd.TextAlign = ContentAlignment.MiddleCenter;
            labelExAdd.Click += labelExAdd_Click;
            labelExAdd.MouseEnter += panel_MouseEnter;
            labelExAdd.MouseLeave += panel_MouseLeave;
            // 
            // panelPictureBoxHidden
            // 
            panelPictureBoxHidden.Controls.Add(pictureBoxIconHidden);
            panelPictureBoxHidden.Dock = DockStyle.Top;
            panelPictureBoxHidden.Location = new Point(0, 0);
            panelPictureBoxHidden.Name = "panelPictureBoxHidden";
            panelPictureBoxHidden.Padding = new Padding(10, 0, 10, 0);
            panelPictureBoxHidden.Size = new Size(68, 67);
            panelPictureBoxHidden.TabIndex = 6;
            panelPictureBoxHidden.MouseEnter += panel_MouseEnter;
            panelPictureBoxHidden.MouseLeave += panel_MouseLeave;
            // 
            // pictureBoxIconHidden
            // 
            pictureBoxIconHidden.Dock = DockStyle.Fill;
            pictureBoxIconHidden.Location = new Point(10, 0);
            pictureBoxIconHidden.Name = "pictureBoxIconHidden";
            pictureBoxIconHidden.Padding = new Padding(10, 0, 0, 0);
            pictureBoxIconHidden.Size = new Size(48, 67);
            pictureBoxIconHidden.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBoxIconHidden.TabIndex = 1;
            pictureBoxIconHidden.TabStop = false;
            pictureBoxIconHidden.MouseEnter += panel_MouseEnter;
            pictureBoxIconHidden.MouseLeave += panel_MouseLeave;
            // 
            // labelExSymbol
            // 
            labelExSymbol.Font = new Font("Calibri", 24F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelExSymbol.ForeColor = Color.FromArgb(64, 64, 64);
            labelExSymbol.Location = new Point(0, 280);
            labelExSymbol.Name = "labelExSymbol";
            labelExSymbol.Size = new Size(60, 36);
            labelExSymbol.TabIndex = 5;
            labelExSymbol.Text = "X";
            labelExSymbol.TextAlign = ContentAlignment.MiddleCenter;
            labelExSymbol.Visible = false;
            // 
            // panelSubContent
            // 
            panelSubContent.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right;
            panelSubContent.Dock = DockStyle.Fill;
            panelSubContent.Location = new Point(0, 115);
            panelSubContent.MaximumSize = new Size(185, 307);
            panelSubContent.MinimumSize = new Size(185, 307);
            panelSubContent.Name = "panelSubContent";
            panelSubContent.Size = new Size(185, 307);
            panelSubContent.TabIndex = 4;
            // 
            // Card
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Transparent;
            Controls.Add(panelHidden);
            Controls.Add(panelLeft);
            Controls.Add(panelContent);
            Controls.Add(panelBorder);
            Controls.Add(labelExSymbol);
            MaximumSize = new Size(245, 500);
            MinimumSize = new Size(128, 500);
            Name = "Card";
            Padding = new Padding(60, 1, 0, 30);
            Size = new Size(245, 500);
            panelRemove.ResumeLayout(false);
            panelContent.ResumeLayout(false);
            ((ISupportInitialize)pictureBoxImage).EndInit();
            panelTitle.ResumeLayout(false);
            panelHidden.ResumeLayout(false);
            panelSymbol.ResumeLayout(false);
            ((ISupportInitialize)pictureBoxLine3).EndInit();
            panelPictureBoxHidden.ResumeLayout(false);
            ((ISupportInitialize)pictureBoxIconHidden).EndInit();
            ResumeLayout(false);
        }
    }
}
