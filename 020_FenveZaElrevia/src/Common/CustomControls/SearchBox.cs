/*
 * A search field built from a borderless text box and an image button, painted with its own
 * background and border. It switches between an inactive state, where the text box shows
 * DefaultText and Text reads as empty, and an active state entered through BeginSearch and left
 * through EndSearch. Focus, key, mouse and drag handlers all route into these two methods, which
 * own the IsActive flag and raise the control's own Enter and Leave events. Colors follow three
 * states (disabled, active or hovered, normal), and Refresh copies the matching colors onto the
 * text box before repainting.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using FenveZa.ElreVia.DralaTia.Properties;

namespace FenveZa.Elrevia.Common.CustomControls
{
    public partial class SearchBox : UserControl
    {
        /// <summary>
        /// Placeholder written into the text box by EndSearch while the control is enabled.
        /// </summary>
        private string _defaultText;
        /// <summary>
        /// Gets focus when EndSearch(true) runs, which happens when Escape is pressed on an empty
        /// box.
        /// </summary>
        private Control _escapeControl;
        /// <summary>
        /// True between BeginSearch and EndSearch; it gates the Text getter and the forwarding of
        /// TextChanged.
        /// </summary>
        private bool _isActive;
        private bool _isHovered;
        /// <summary>
        /// Holds the one pending delayed refresh; a new one starts only after this one has
        /// finished.
        /// </summary>
        private Thread _refreshThread;
        private bool _resetOnLeave;

        /// <summary>
        /// Border colors are read only by OnPaintForeground, and the active ones apply while the
        /// control is either active or hovered.
        /// </summary>
        private Color _borderColor = SystemColors.ActiveBorder;

        private Color _activeBackColor = SystemColors.Window;
        private Color _activeBorderColor = SystemColors.MenuHighlight;
        private Color _activeForeColor = SystemColors.WindowText;

        private Color _disabledBackColor = SystemColors.Control;
        private Color _disabledBorderColor = SystemColors.ActiveBorder;
        private Color _disabledForeColor = SystemColors.GrayText;

        private Color _disabledButtonBackColor = SystemColors.Control;
        private Color _disabledButtonForeColor = SystemColors.GrayText;

        #region Events

        /// <summary>
        /// These events hide the UserControl events of the same names and are raised only by this
        /// class's own code, always with the SearchBox as sender.
        /// </summary>
        public event EventHandler Enter;
        public event KeyEventHandler KeyDown;
        public event EventHandler Leave;
        public event MouseEventHandler MouseWheel;
        public event EventHandler TextChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Converts the screen cursor position to client coordinates so it can be tested against
        /// the button's bounds.
        /// </summary>
        private bool IsMouseOverPictureBox => pictureBoxSearchButton.Bounds.Contains(PointToClient(Control.MousePosition));

        /// <summary>
        /// The clear icon is shown only while searching with some text typed.
        /// </summary>
        private bool ShowClearIcon => (IsActive && textBoxSearch.Text.Length > 0) ? true : false;

        public Color ActiveBackColor { get => _activeBackColor; set { _activeBackColor = value; } }

        public Color ActiveBorderColor { get => _activeBorderColor; set { _activeBorderColor = value; } }

        public Color ActiveForeColor { get => _activeForeColor; set { _activeForeColor = value; } }

        public Color BorderColor { get => _borderColor; set { _borderColor = value; } }

        public Color DisabledBackColor { get => _disabledBackColor; set { _disabledBackColor = value; } }

        public Color DisabledBorderColor { get => _disabledBorderColor; set { _disabledBorderColor = value; } }

        public Color DisabledForeColor { get => _disabledForeColor; set { _disabledForeColor = value; } }

        /// <summary>
        /// Setting the placeholder ends any search at once, so the new text appears and Leave is
        /// raised.
        /// </summary>
        public string DefaultText { get => _defaultText; set { _defaultText = value; EndSearch(false); } }

        public Control EscapeControl { get => _escapeControl; set { _escapeControl = value; } }

        /// <summary>
        /// Repaints only when the value actually changes.
        /// </summary>
        public bool IsActive { get => _isActive; private set { if (value != _isActive) { _isActive = value; Refresh(); } } }

        /// <summary>
        /// Hover changes repaint through a short delay on a background thread rather than directly.
        /// </summary>
        public bool IsHovering { get => _isHovered; private set { if (value != _isHovered) { _isHovered = value; ThreadedRefresh(); } } }

        public bool ResetOnLeave { get => _resetOnLeave; set { _resetOnLeave = value; } }

        /// <summary>
        /// Reads as empty while inactive so the placeholder is never returned as a search term.
        /// </summary>
        public override string Text
        {
            get
            {
                if (IsActive)
                {
                    return textBoxSearch.Text;
                }

                return string.Empty;
            }

            set
            {
                // BeginSearch activates and clears first, so the assignment below is forwarded as
                // TextChanged.
                BeginSearch();
                textBoxSearch.Text = value;
            }
        }

        #region Button Specific

        public Color ButtonBackColor { get => pictureBoxSearchButton.BackColor; set { pictureBoxSearchButton.BackColor = value; } }

        public Color ButtonForeColor { get => pictureBoxSearchButton.ForeColor; set { pictureBoxSearchButton.ForeColor = value; } }

        /// <summary>
        /// The active button colors are the button's hover colors.
        /// </summary>
        public Color ActiveButtonBackColor { get => pictureBoxSearchButton.HoverBackColor; set { pictureBoxSearchButton.HoverBackColor = value; } }

        public Color ActiveButtonForeColor { get => pictureBoxSearchButton.HoverForeColor; set { pictureBoxSearchButton.HoverForeColor = value; } }

        public Color DisabledButtonBackColor { get => _disabledButtonBackColor; set { _disabledButtonBackColor = value; } }

        public Color DisabledButtonForeColor { get => _disabledButtonForeColor; set { _disabledButtonForeColor = value; } }


        public Color PressedButtonBackColor { get => pictureBoxSearchButton.ClickBackColor; set { pictureBoxSearchButton.ClickBackColor = value; } }

        public Color PressedButtonForeColor { get => pictureBoxSearchButton.ClickForeColor; set { pictureBoxSearchButton.ClickForeColor = value; } }

        #endregion

        #endregion

        /// <summary>
        /// Sets the control to paint itself with double buffering and to repaint on resize, then
        /// adds wiring the designer does not: mouse wheel forwarding, and hover tracking while the
        /// cursor is over the button.
        /// </summary>
        public SearchBox()
        {
            InitializeComponent();

            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);

            textBoxSearch.MouseWheel += SearchBox_MouseWheel;

            pictureBoxSearchButton.MouseEnter += SearchBox_MouseEnter;
            pictureBoxSearchButton.MouseLeave += SearchBox_MouseLeave;

            EnabledChanged += SearchBox_EnabledChanged;

            // Overrides the designer's hover color with the click color lightened twice.
            pictureBoxSearchButton.HoverBackColor = ControlPaint.LightLight(ControlPaint.LightLight(pictureBoxSearchButton.ClickBackColor));
        }

        /// <summary>
        /// Ending the search puts the placeholder back when enabled, or blanks the box when
        /// disabled.
        /// </summary>
        private void SearchBox_EnabledChanged(object sender, EventArgs e)
        {
            EndSearch(false);
        }

        private void pictureBoxSearchButton_MouseDown(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Picks the icon from ShowClearIcon.
        /// </summary>
        private void pictureBoxSearchButton_MouseEnter(object sender, EventArgs e)
        {
            if (ShowClearIcon)
            {
                pictureBoxSearchButton.Image = Resources.Clear;
            }
            else
            {
                pictureBoxSearchButton.Image = Resources.Search;
            }
        }

        private void pictureBoxSearchButton_MouseLeave(object sender, EventArgs e)
        {
            if (ShowClearIcon)
            {
                pictureBoxSearchButton.Image = Resources.Clear;
            }
            else
            {
                pictureBoxSearchButton.Image = Resources.Search;
            }
        }

        /// <summary>
        /// Acts only if the release happens over the button; BeginSearch clears any text, so the
        /// clear icon clears and the search icon starts a search.
        /// </summary>
        private void pictureBoxSearchButton_MouseUp(object sender, MouseEventArgs e)
        {
            if (IsMouseOverPictureBox)
            {
                BeginSearch();
            }
        }

        /// <summary>
        /// Assigning Text starts a search and fills in the dropped string.
        /// </summary>
        private void SearchBox_DragDrop(object sender, DragEventArgs e)
        {
            if (ParseDragDropData(e.Data) is string data)
            {
                Text = data;
            }
        }

        /// <summary>
        /// Offers a copy only when the data holds a non-empty string.
        /// </summary>
        private void SearchBox_DragEnter(object sender, DragEventArgs e)
        {
            if (ParseDragDropData(e.Data) is string)
            {
                e.Effect = DragDropEffects.Copy;
            }
        }

        private void SearchBox_DragOver(object sender, DragEventArgs e)
        {
            if (ParseDragDropData(e.Data) is string)
            {
                e.Effect = DragDropEffects.Copy;
            }
        }

        /// <summary>
        /// The IsHovering setter already schedules a delayed refresh; an inactive box is also
        /// repainted here at once.
        /// </summary>
        private void SearchBox_MouseEnter(object sender, EventArgs e)
        {
            IsHovering = true;
            if (!IsActive)
            {
                Refresh();
            }
        }

        /// <summary>
        /// Puts the text box back to the normal colors right away when no search is active.
        /// </summary>
        private void SearchBox_MouseLeave(object sender, EventArgs e)
        {
            IsHovering = false;
            if (!IsActive)
            {
                textBoxSearch.ForeColor = ForeColor;
                textBoxSearch.BackColor = BackColor;
                Refresh();
            }
        }

        private void SearchBox_MouseWheel(object sender, MouseEventArgs e)
        {
            MouseWheel?.Invoke(this, e);
        }

        private void textBoxSearch_Enter(object sender, EventArgs e)
        {
            if (!IsActive)
            {
                BeginSearch();
            }
        }

        /// <summary>
        /// Navigation keys and Return are swallowed and passed to the KeyDown subscribers with the
        /// SearchBox as sender. Escape works in two steps: with text present BeginSearch empties
        /// the box and keeps it active; on an empty box EndSearch(true) ends the search and moves
        /// focus to EscapeControl.
        /// </summary>
        private void textBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                case Keys.Up:
                case Keys.Down:
                case Keys.PageUp:
                case Keys.PageDown:
                    {
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                        KeyDown?.Invoke(this, e);
                        break;
                    }

                case Keys.Escape:
                    {
                        e.Handled = true;
                        e.SuppressKeyPress = true;

                        if (textBoxSearch.Text.Length > 0)
                        {
                            BeginSearch();
                        }
                        else
                        {
                            EndSearch(true);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Text is empty here unless there is search text. The cursor check keeps an empty search
        /// active while the pointer is over the button, so its MouseUp can still act.
        /// </summary>
        private void textBoxSearch_Leave(object sender, EventArgs e)
        {
            if (ResetOnLeave || (Text.Length == 0 && !IsMouseOverPictureBox))
            {
                EndSearch(false);
            }
        }

        /// <summary>
        /// Changes made while inactive, such as EndSearch writing the placeholder, are not passed
        /// on.
        /// </summary>
        private void textBoxSearch_TextChanged(object sender, EventArgs e)
        {
            if (IsActive)
            {
                UpdateUI();

                if (TextChanged != null)
                {
                    TextChanged(this, e);
                }
            }
        }

        #region Helpers

        /// <summary>
        /// Returns null for missing data, data without a string format, or an empty string, so
        /// every drag handler can test the result with "is string".
        /// </summary>
        private string ParseDragDropData(IDataObject e)
        {
            if (e == null)
            {
                return null;
            }

            if (!e.GetDataPresent(DataFormats.StringFormat))
            {
                return null;
            }

            if (e.GetData(DataFormats.StringFormat) is string data && !string.IsNullOrEmpty(data))
            {
                return data;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The thread waits 10 ms and then runs Refresh on the UI thread through Invoke. An
        /// InvalidOperationException, as Invoke throws when the text box has no window handle, is
        /// ignored. Requests that arrive while a thread is alive are dropped, and the pending
        /// refresh reads the state when it runs.
        /// </summary>
        private void ThreadedRefresh()
        {
            if (_refreshThread == null || !_refreshThread.IsAlive)
            {
                _refreshThread = new Thread(delegate ()
                {
                    System.Threading.Thread.Sleep(10);

                    try
                    {
                        textBoxSearch.Invoke(new Action(Refresh));
                    }
                    catch (InvalidOperationException) { }
                });
                _refreshThread.Start();
            }
        }

        /// <summary>
        /// Sets the button's tooltip and image to match ShowClearIcon, then repaints only the
        /// button.
        /// </summary>
        private void UpdateUI()
        {
            if (ShowClearIcon)
            {
                toolTip.SetToolTip(pictureBoxSearchButton, "Clear Search");
                pictureBoxSearchButton.Image = Resources.Clear;
            }
            else
            {
                toolTip.SetToolTip(pictureBoxSearchButton, "Search");
                pictureBoxSearchButton.Image = Resources.Search;
            }

            pictureBoxSearchButton.Refresh();
        }

        #endregion

        #region Overrides

        /// <summary>
        /// With AllPaintingInWmPaint set, the background is painted here; if painting throws, the
        /// control is invalidated so it paints again later.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                if (GetStyle(ControlStyles.AllPaintingInWmPaint))
                {
                    OnPaintBackground(e);
                }

                OnPaintForeground(e);
            }
            catch
            {
                Invalidate();
            }
        }

        /// <summary>
        /// The checks run in order: background image, disabled, active or hovered, then normal.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            try
            {
                if (BackgroundImage != null)
                {
                    base.OnPaintBackground(e);
                }
                else
                {
                    if (!Enabled)
                    {
                        e.Graphics.Clear(DisabledBackColor);
                    }
                    else if (IsActive || IsHovering)
                    {
                        e.Graphics.Clear(ActiveBackColor);
                    }
                    else
                    {
                        e.Graphics.Clear(BackColor);
                    }
                }
            }
            catch
            {
                Invalidate();
            }
        }

        /// <summary>
        /// base.OnPaint raises the Paint event before the border is drawn. The rectangle is one
        /// pixel smaller than the control because DrawRectangle also covers the right and bottom
        /// edge; at 75 by 22 it spans x 0 to 74 and y 0 to 21.
        /// </summary>
        protected virtual void OnPaintForeground(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (!Enabled)
            {
                e.Graphics.DrawRectangle(new Pen(DisabledBorderColor), new System.Drawing.Rectangle(0, 0, (Width - 1), (Height - 1)));
            }
            else
            {
                if (IsActive || IsHovering)
                {
                    e.Graphics.DrawRectangle(new Pen(ActiveBorderColor), new System.Drawing.Rectangle(0, 0, (Width - 1), (Height - 1)));
                }
                else
                {
                    e.Graphics.DrawRectangle(new Pen(BorderColor), new System.Drawing.Rectangle(0, 0, (Width - 1), (Height - 1)));
                }
            }
        }

        #endregion
        #region Functionality

        /// <summary>
        /// Focus comes first, and the text is cleared before IsActive is set. From the inactive
        /// state the clearing is therefore not passed on as TextChanged, while an active box does
        /// report it. Enter is raised on every call, even when already active.
        /// </summary>
        public void BeginSearch()
        {
            textBoxSearch.Focus();
            textBoxSearch.Text = string.Empty;

            IsActive = true;
            UpdateUI();
            Refresh();

            if (Enter != null)
            {
                Enter(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// IsActive is cleared first so writing the placeholder does not raise TextChanged. Leave
        /// is raised on every call.
        /// </summary>
        public void EndSearch(bool focus)
        {
            IsActive = false;
            if (Enabled)
            {
                textBoxSearch.Text = DefaultText;
            }
            else
            {
                textBoxSearch.Text = string.Empty;
            }
            textBoxSearch.ForeColor = ForeColor;
            textBoxSearch.BackColor = BackColor;
            UpdateUI();
            Refresh();

            if (focus && _escapeControl != null)
            {
                _escapeControl.Focus();
            }

            if (Leave != null)
            {
                Leave(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Lets a containing control pass on a drop that it received itself.
        /// </summary>
        public void ExternalDragDrop(DragEventArgs e)
        {
            SearchBox_DragDrop(null, e);
        }

        /// <summary>
        /// Hides Control.Focus and sends focus to the text box, whose Enter handler starts a search
        /// if none is active.
        /// </summary>
        public new void Focus()
        {
            Focus(false);
        }

        /// <summary>
        /// SelectAll runs after Focus, so any text already typed is selected.
        /// </summary>
        public void Focus(bool selectAll)
        {
            textBoxSearch.Focus();

            if (selectAll)
            {
                textBoxSearch.SelectAll();
            }
        }

        /// <summary>
        /// The text box colors are set before the base repaint so both parts paint in the same
        /// state.
        /// </summary>
        public override void Refresh()
        {
            if (IsActive || IsHovering)
            {
                textBoxSearch.ForeColor = ActiveForeColor;
                textBoxSearch.BackColor = ActiveBackColor;
            }
            else
            {
                textBoxSearch.ForeColor = ForeColor;
                textBoxSearch.BackColor = BackColor;
            }

            base.Refresh();
        }

        #endregion
    }
}
