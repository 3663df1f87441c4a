/*
 * Shows one I/O module as a tile with its name and a scaled image, and lets tiles be reordered by
 * dragging them inside a grandparent IoWizard. Pressing the mouse focuses the tile, which
 * highlights it, stores its index as the wizard's SelectedModuleIndex, and then starts a Move
 * drag. On the tile under the cursor, DragEnter records the entry X. DragOver then shows a red
 * left or right marker based on how far the cursor has moved since entry. DragDrop turns the
 * visible marker into an index offset and passes it to MoveModule. The "touchPanel" overlay is
 * added only by the three-argument constructor and receives these mouse and drag events in front
 * of the child controls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenveZa.ElreVia.DralaTia.WinForms;

namespace FenveZa.MachineControlStudio.ProjectWizards.Controls
{
    public class IoModuleItem : UserControl
    {
        private readonly Color _selectedColour = SystemColors.Highlight;
        private readonly Color _unselectedColour = SystemColors.Window;
        private readonly Color _selectedTextColour = SystemColors.HighlightText;
        private readonly Color _unselectedTextColour = Color.Black;

        /// <summary>
        /// X coordinate captured in DragEnter; DragOver and DragDrop subtract it from the current
        /// X, so its sign gives the direction moved since entry.
        /// </summary>
        private int _dragEnterPosition;

        private string _moduleDescription;

        private IContainer components;
        private Label moduleName;
        private PictureBox moduleImageBox;
        private Panel leftDropPanel;
        private Panel rightDropPanel;

        #region Properties

        public string ModuleName
        {
            get => moduleName.Text;
            set => moduleName.Text = value;
        }

        public Image ModuleImage
        {
            get => moduleImageBox.Image;
            // The getter returns this scaled copy, not the image that was assigned.
            set => moduleImageBox.Image = ScaledImage(value);
        }

        public string ModuleDescription
        {
            get => _moduleDescription;
            set
            {
                // A null description is ignored, so the previous text and tooltip stay.
                if (value == null)
                {
                    return;
                }

                _moduleDescription = value;

                // The tip goes on the overlay when it exists, because the overlay sits in front of
                // the whole tile.
                var buttonToolTip = new ToolTip();

                if (Controls["touchPanel"] == null)
                {
                    buttonToolTip.SetToolTip(this, _moduleDescription);
                }
                else
                {
                    buttonToolTip.SetToolTip(Controls["touchPanel"], _moduleDescription);
                }
            }
        }

        public int ModuleIndex { get; set; }

        /// <summary>
        /// False when there is no overlay (parameterless constructor) or while DragEnter has
        /// disabled drops on the tile being dragged.
        /// </summary>
        private bool DropAllowed => Controls["touchPanel"]?.AllowDrop == true;

        #endregion

        #region Control Initialisation

        /// <summary>
        /// Needed for inheritance.
        /// Do not use.
        /// </summary>
        public IoModuleItem()
        {
            InitializeComponent();
            // Parent is always null inside a constructor, so this yields -1 until Load, a key
            // press or focus sets the real index.
            ModuleIndex = Parent?.Controls.IndexOf(this) ?? -1;
        }

        public IoModuleItem(string moduleName, Image moduleImage, string description)
        {
            InitializeComponent();

            ModuleName = moduleName;
            ModuleImage = moduleImage;
            // The overlay is added after the designer controls and brought to front so it covers
            // the label, image and markers; its handlers route to the tile's own methods.
            Controls.Add(CreateDragDropPanel());
            Controls["touchPanel"].Location = new Point(0, 0);
            Controls["touchPanel"].BringToFront();
            AddEventHandlersToChildCtrl(Controls["touchPanel"]);
            // Set after the overlay exists so the tooltip attaches to it.
            ModuleDescription = description;
        }

        /// <summary>
        /// Used by other classes to focus this IO module item without having to create the event object
        /// </summary>
        public void ExternalSetFocus(object sender)
        {
            IoModuleItem_FocusEnter(sender, null);
        }

        public void UnHighlightModule()
        {
            BackColor = moduleName.BackColor = moduleImageBox.BackColor = _unselectedColour;
            moduleName.ForeColor = _unselectedTextColour;
        }

        #endregion

        #region Methods

        private Image ScaledImage(Image original)
        {
            if (original != null)
            {
                // Uses the smaller of the two ratios so the image fits both dimensions. For
                // example, a 108x100 image in the 54x157 box gives ratios 1.57 and 0.5, so it is
                // resized to 54x50; smaller images are enlarged.
                var sourceAspectRatio = (float) moduleImageBox.Height / original.Height;
                var sourceAspectRatio2 = (float) moduleImageBox.Width / original.Width;
                var sourceAspectRatio3 = Math.Min(sourceAspectRatio, sourceAspectRatio2);

                return new Bitmap(original, (int)(original.Width * sourceAspectRatio3), (int)(original.Height * sourceAspectRatio3));
            }

            return null;
        }

        private int? GetDropPosition(int dropXLocation, bool leftSide)
        {
            var position = dropXLocation - _dragEnterPosition;

            // No horizontal movement since entry means no drop position.
            if (position == 0)
            {
                return null;
            }

            // Returns an offset added to ModuleIndex: after moving right, a left marker gives -1
            // and a right marker gives 0; after moving left, a left marker gives 0 and a right
            // marker gives 1.
            return position > 0
                ? leftSide ? -1 : 0
                : leftSide ? 0 : 1;
        }

        private bool? OverLeftOrRight(int currentLocation)
        {
            var position = currentLocation - _dragEnterPosition;

            if (position == 0)
            {
                return null;
            }

            // True means the left marker. With Width 54, moving +10 gives 10<27 (left) and +30
            // gives right; moving -10 gives 44<27, false (right), and -30 gives 24<27 (left).
            return position > 0
                ? position < Width / 2
                : Width + position < Width / 2;
        }

        private TransparentPanel CreateDragDropPanel()
        {
            // Sized to the tile's size at the time of the call.
            var returnPanel = new TransparentPanel
            {
                Width = Width,
                Height = Height,
                Name = "touchPanel",
                AllowDrop = true
            };

            return returnPanel;
        }

        private void AddEventHandlersToChildCtrl(Control child)
        {
            child.MouseDown += IoModuleItem_MouseDown;
            child.DragEnter += IoModuleItem_DragEnter;
            child.DragDrop += IoModuleItem_DragDrop;
            child.DragOver += IoModuleItem_DragOver;
            child.DragLeave += IoModuleItem_DragLeave;
        }

        #endregion

        #region Event Handling

        private void IoModuleItem_Load(object sender, EventArgs e)
        {
            // Assumes Parent is set when Load fires.
            ModuleIndex = Parent.Controls.IndexOf(this);
        }

        private void IoModuleItem_FocusLost(object sender, EventArgs e)
        {
            UnHighlightModule();
        }

        private void IoModuleItem_KeyDown(object sender, KeyEventArgs e)
        {
            ModuleIndex = Parent.Controls.IndexOf(this);

            if (e.KeyCode == Keys.Delete)
            {
                Parent.Controls.Remove(this);
            }
        }

        private void IoModuleItem_FocusEnter(object sender, EventArgs e)
        {
            ((IoWizard)Parent?.Parent)?.UnHighlightAllModules();

            // The wizard clears every tile first, so only this tile stays highlighted.
            BackColor = moduleName.BackColor = moduleImageBox.BackColor = _selectedColour;
            moduleName.ForeColor = _selectedTextColour;

            // Exceptions are swallowed, so a tile without an IoWizard grandparent still highlights
            // but publishes no index.
            try
            {
                ModuleIndex = Parent.Controls.IndexOf(this);
                ((IoWizard)Parent.Parent).SelectedModuleIndex = ModuleIndex;
            }
            catch (Exception)
            {
            }
        }

        private void IoModuleItem_MouseDown(object sender, MouseEventArgs e)
        {
            // Focusing first makes the wizard's SelectedModuleIndex name this tile, which
            // DragEnter and DragDrop treat as the drag source.
            Focus();
            DoDragDrop(this, DragDropEffects.Move);
        }

        private void IoModuleItem_DragEnter(object sender, DragEventArgs e)
        {
            // Acts only on events from an IoModuleItem's overlay; events raised on the tile itself
            // leave Effect unchanged.
            if (sender is TransparentPanel s &&
                s.Parent is IoModuleItem)
            {
                if (((IoWizard)Parent?.Parent)?.SelectedModuleIndex != ModuleIndex)
                {
                    e.Effect = DragDropEffects.Move;
                    _dragEnterPosition = e.X;
                }
                else
                {
                    // Entering the source tile turns off drops on its overlay, so DropAllowed is
                    // false and no markers appear; DragLeave or DragDrop turns them back on.
                    s.AllowDrop = false;
                }
            }
        }

        private void IoModuleItem_DragDrop(object sender, DragEventArgs e)
        {
            if (leftDropPanel.Visible || rightDropPanel.Visible)
            {
                var position = GetDropPosition(e.X, leftDropPanel.Visible);

                if (position != null)
                {
                    // Effect is set to None even for a real move, because the reorder is done
                    // through MoveModule.
                    leftDropPanel.Visible = rightDropPanel.Visible = false;
                    e.Effect = DragDropEffects.None;

                    if (!DropAllowed)
                    {
                        Controls["touchPanel"].AllowDrop = true;
                    }

                    var srcModuleIndex = ((IoWizard)Parent?.Parent)?.SelectedModuleIndex;
                    var dstModuleIndex = ModuleIndex + (int)position;

                    // Example: source 2, this tile 4, left marker after moving right gives dst 3,
                    // so MoveModule(3) is called. The move is skipped when this tile is the
                    // source, or when dst equals the source (source 3, same drop → dst 3).
                    if (ModuleIndex != srcModuleIndex && dstModuleIndex != srcModuleIndex)
                    {
                        ((IoWizard) Parent?.Parent)?.MoveModule(dstModuleIndex);
                        return;
                    }
                }
            }
        }

        private void IoModuleItem_DragOver(object sender, DragEventArgs e)
        {
            if (OverLeftOrRight(e.X) is bool leftOrRight && DropAllowed)
            {
                leftDropPanel.Visible = leftOrRight;
                // The two markers are never shown at the same time.
                rightDropPanel.Visible = !leftDropPanel.Visible;
            }
        }

        private void IoModuleItem_DragLeave(object sender, EventArgs e)
        {
            // Also undoes the drop block that DragEnter set on the source tile.
            leftDropPanel.Visible = rightDropPanel.Visible = false;

            if (!DropAllowed)
            {
                Controls["touchPanel"].AllowDrop = true;
            }
        }

        #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a 54x172 tile: the image fills the top 157 pixels, the name is docked at the
        /// bottom, and hidden 5-pixel red markers sit on the left and right edges. The tile's own
        /// events are wired to the same handlers as the overlay's.
        /// </summary>
        private void InitializeComponent()
        {
            moduleName = new Label();
            moduleImageBox = new PictureBox();
            leftDropPanel = new Panel();
            rightDropPanel = new Panel();
            ((ISupportInitialize)moduleImageBox).BeginInit();
            SuspendLayout();
            //
            // moduleName
            //
            moduleName.AllowDrop = true;
            moduleName.Dock = DockStyle.Bottom;
            moduleName.Font = new Font("Microsoft Sans Serif", 7.5F, FontStyle.Regular, GraphicsUnit.Point, 0);
            moduleName.Location = new Point(0, 159);
            moduleName.Name = "moduleName";
            moduleName.Size = new Size(54, 13);
            moduleName.TabIndex = 0;
            moduleName.Text = "RT-XXXX";
            moduleName.TextAlign = ContentAlignment.BottomCenter;
            //
            // moduleImageBox
            //
            moduleImageBox.Location = new Point(0, 0);
            moduleImageBox.Name = "moduleImageBox";
            moduleImageBox.Size = new Size(54, 157);
            moduleImageBox.SizeMode = PictureBoxSizeMode.CenterImage;
            moduleImageBox.TabIndex = 1;
            moduleImageBox.TabStop = false;
            //
            // leftDropPanel
            //
            leftDropPanel.BackColor = Color.Red;
            leftDropPanel.Location = new Point(0, 0);
            leftDropPanel.Name = "leftDropPanel";
            leftDropPanel.Size = new Size(5, 172);
            leftDropPanel.TabIndex = 2;
            leftDropPanel.Visible = false;
            //
            // rightDropPanel
            //
            rightDropPanel.BackColor = Color.Red;
            rightDropPanel.Location = new Point(49, 0);
            rightDropPanel.Name = "rightDropPanel";
            rightDropPanel.Size = new Size(5, 172);
            rightDropPanel.TabIndex = 3;
            rightDropPanel.Visible = false;
            //
            // IoModuleItem
            //
            AllowDrop = true;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(rightDropPanel);
            Controls.Add(leftDropPanel);
            Controls.Add(moduleImageBox);
            Controls.Add(moduleName);
            Margin = new Padding(2);
            Name = "IoModuleItem";
            Size = new Size(54, 172);
            Load += IoModuleItem_Load;
            DragDrop += IoModuleItem_DragDrop;
            DragEnter += IoModuleItem_DragEnter;
            DragOver += IoModuleItem_DragOver;
            DragLeave += IoModuleItem_DragLeave;
            Enter += IoModuleItem_FocusEnter;
            KeyDown += IoModuleItem_KeyDown;
            Leave += IoModuleItem_FocusLost;
            MouseDown += IoModuleItem_MouseDown;
            ((ISupportInitialize)moduleImageBox).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
