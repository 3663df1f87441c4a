/*
 * Runs an interactive command console inside a WinForms user control by hosting an AvalonEdit text
 * editor in an ElementHost, where the editor's last line is always the " > " prompt followed by
 * the user's input. Key handlers confine editing to the text after that prompt, and Enter, on
 * key-up, passes the input and the application chosen in the toolbar combo box to the command
 * processor, whose output goes through the shared output writer into the same editor. Typing after
 * a dot or pressing Ctrl+Space builds a completion list from project devices, their applications
 * and the identifiers of an application's precompile context. Object manager and project events
 * rebuild the application list, and editor content and command history are restored in the
 * constructor and stored when the window handle is destroyed.
 */
namespace FenveZa.MachineControlStudio.ImmediateWindow
{
    #region Namespace Imports
    // Default namespaces
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;

    // AvalonEdit
    using ICSharpCode.AvalonEdit;
    using ICSharpCode.AvalonEdit.CodeCompletion;
    using ICSharpCode.AvalonEdit.Document;
    using WPFMouseButton = System.Windows.Input.MouseButton;
    using KeyEventArgs = System.Windows.Input.KeyEventArgs;
    using FontFamily = System.Windows.Media.FontFamily;
    using ICommand = _3S.ElreVia.Core.Commands.ICommand;
    using IDataObject = System.Windows.Forms.IDataObject;
    using Clipboard = System.Windows.Forms.Clipboard;
    using DataFormats = System.Windows.Forms.DataFormats;
    using _3S.ElreVia.Core;
    using _3S.ElreVia.Core.Commands;
    using _3S.ElreVia.Core.LanguageModel;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.OnlineHelp;
    using _3S.ElreVia.Core.Views;

    using FenveZa.MachineControlStudio.Common.Helpers;
    using _3S.ElreVia.ApplicationObject;
    using _3S.ElreVia.Core.Online;
    using _3S.ElreVia.DeviceObject;
    using FenveZa.MachineControlStudio.Common.ExtensionMethods;
    using FenveZa.MachineControlStudio.Common.Guids;
    using FenveZa.MachineControlStudio.ImmediateWindow.Properties;
    #endregion

    [TypeGuid("{07F4789B-9219-4B75-B44F-3C0E147CDADA}")]
    [StorageVersion("1.4.0")]
    [AssociatedOnlineHelpTopic("onlinediagnostics.chm::/immediate_window.htm")]
    public sealed partial class ImmediateWindowView : UserControl, IView, ICloseViewOnClose
    {
        #region Private Fields

        /// <summary>
        /// Text of the first combo box entry; GetSelectedApplicationId checks for it at index 0 and
        /// then uses the primary project's active application instead of a fixed one.
        /// </summary>
        private const string ActiveApplicationEntry = "<Active Application>";
        /// <summary>
        /// Runs entered lines and writes its results through _outputTextWriter, so everything it
        /// prints lands in the same editor as the prompt.
        /// </summary>
        private CommandProcessor _commandProcessor;
        /// <summary>
        /// Replaced through a ref parameter when the constructor restores the saved window state,
        /// so it is not readonly.
        /// </summary>
        private CommandHistory _commandHistory;
        /// <summary>
        /// Non-null only while a completion popup exists; its Closed handler sets it back to null,
        /// and ShowCompletion refuses to open a second popup while it is set.
        /// </summary>
        private CompletionWindow _completionWindow;
        /// <summary>
        /// Wraps _textEditor and is the only path used here to write output, prompts and history
        /// entries into the document.
        /// </summary>
        private OutputTextWriter _outputTextWriter;

        private TextEditor _textEditor;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Integration.ElementHost elementHost;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripComboBox toolStripComboBoxDefaultApplication;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton toolStripButtonCompactMode;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton toolStripButtonOptions;
        private System.Windows.Forms.ToolStripLabel toolStripLabelDefaultApplication;
        private System.Windows.Forms.ToolStripButton toolStripButtonClearWindow;

        /// <summary>
        /// Converted once and reused for every device and application completion item rather than
        /// on each keystroke.
        /// </summary>
        private ImageSource _iconDeviceImageSource = Resources.DeviceSmallIcon.ToImageSource();
        private ImageSource _iconApplicationImageSource = Resources.ApplicationSmallIcon.ToImageSource();

        #endregion Private Fields

        #region Constructor and Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ImmediateWindowView"/> class.
        /// </summary>
        public ImmediateWindowView()
        {
            // Must run first: the element host, toolbar buttons and combo box it creates are used
            // by SetupUi, UpdateApplicationList and the host assignment below.
            this.InitializeComponent();

            // Setup event handlers.
            OptionsHelper.Updated += this.OptionsHelper_Updated;
            // These are global event sources, so every subscription made here is detached again in
            // Dispose; otherwise they would keep this view referenced and call into it after
            // disposal.
            _3S.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProjectSwitched += this.Projects_PrimaryProjectSwitched;

            // Each of the four object events rebuilds the application combo box, but only when the
            // affected object is an application.
            _3S.ElreVia.Core.SystemInstances.ObjectMgr.ObjectAdded += this.ObjectMgr_ObjectAdded;
            _3S.ElreVia.Core.SystemInstances.ObjectMgr.ObjectModified += this.ObjectMgr_ObjectModified;
            _3S.ElreVia.Core.SystemInstances.ObjectMgr.ObjectRemoved += this.ObjectMgr_ObjectRemoved;
            _3S.ElreVia.Core.SystemInstances.ObjectMgr.ObjectRenamed += this.ObjectMgr_ObjectRenamed;

            // Create the text editor and output text writer.
            this._textEditor = new TextEditor();
            // Order matters: the writer needs the editor, and the processor needs the writer, so
            // all output from commands ends up in the editor document.
            this._outputTextWriter = new OutputTextWriter(this._textEditor);
            this._commandProcessor = new CommandProcessor(this._outputTextWriter);
            this._commandHistory = new CommandHistory();
            
            this._textEditor.FontFamily = new FontFamily("Consolas");
            // FontSizeConverter turns the point size into WPF device-independent units, so 10pt
            // becomes about 13.33 (10 × 96 / 72).
            this._textEditor.FontSize
                = (double)new FontSizeConverter().ConvertFrom("10pt");

            // Hook up the text editor events.
            this._textEditor.MouseUp += this._textEditor_MouseUp;
            // The preview events are taken on the TextArea so the filtering runs before AvalonEdit
            // applies the key to the document.
            this._textEditor.TextArea.PreviewKeyDown += this._textEditor_PreviewKeyDown;
            this._textEditor.TextArea.TextEntered += this._textEditor_TextEntered;
            this._textEditor.TextArea.TextEntering += this._textEditor_TextEntering;
            // Enter is swallowed on key-down and acted on here on key-up, so no newline is ever
            // inserted and the command runs once per key press.
            this._textEditor.TextArea.PreviewKeyUp += this.TextArea_PreviewKeyUp;

            // Add Interactions with the call-back method
            RoutedCommand ctrlSpaceCommand = new RoutedCommand();
            // Ctrl+Space forces the completion popup even when the input holds no dot yet.
            ctrlSpaceCommand.InputGestures.Add(new KeyGesture(Key.Space, System.Windows.Input.ModifierKeys.Control));
            this._textEditor.CommandBindings.Add(new CommandBinding(ctrlSpaceCommand, this.ctrlSpaceCommand_Execute));

            // Plonk the text editor inside the host.
            this.elementHost.Child = this._textEditor;

            // Called only after the editor and writer exist, because SetupUi refreshes the
            // writer's colours and the editor's brushes.
            this.SetupUi();

            // Restores persistent data for the control and the command history
            HelperMethods.RestoreImmediateWindowState(this._textEditor, ref this._commandHistory);

            // Not restored so clear not to show leftovers
            if (this._textEditor.Text.Length == 0)
            {
                // An empty editor after the restore gets the same writer clear as the toolbar
                // button, which leaves the document in the state the prompt logic relies on.
                this.Clear();
            }

            // Fills the application combo box for the project that is open when the view is
            // created.
            this.UpdateApplicationList();
        }

        #endregion Constructor and Destructor

        #region Properties

        /// <summary>
        /// True if the Copy command should be enabled.
        /// </summary>
        private bool CanCopy
        {
            get
            {
                // Any selection can be copied, including text in the output above the prompt.
                return (this._textEditor.SelectionLength > 0);
            }
        }

        /// <summary>
        /// True if the Cut command should be enabled.
        /// </summary>
        private bool CanCut
        {
            get
            {
                // Cut is allowed only when the selection starts at or after the prompt, so earlier
                // output cannot be removed; for example, with the prompt ending at offset 100, a
                // selection from 95 of length 10 is copyable but not cuttable.
                return (this.CanCopy && this._textEditor.SelectionStart >= this.PromptOffset && !(this._textEditor.SelectionStart + this._textEditor.SelectionLength < this.PromptOffset));
            }
        }

        /// <summary>
        /// True if the Delete command should be enabled.
        /// </summary>
        private bool CanDelete
        {
            get
            {
                // Delete follows exactly the same prompt rule as Cut.
                return this.CanCut;
            }
        }

        /// <summary>
        /// True if the Paste command should be enabled.
        /// </summary>
        private bool CanPaste
        {
            get
            {
                // Paste is always offered because Paste itself moves the caret to the end of the
                // input when it would otherwise land in the output.
                return true;
            }
        }

        /// <summary>
        /// True if the Select All command should be enabled.
        /// </summary>
        private bool CanSelectAll
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the document being edited.
        /// </summary>
        private TextDocument Document
        {
            get
            {
                return this._textEditor.Document;
            }
        }

        /// <summary>
        /// Gets the last command.
        /// </summary>
        private string LastCommand
        {
            get
            {
                // Takes the last space-separated token of the input; for "x := Dev.App.Var" this
                // is "Dev.App.Var", and a trailing space gives an empty string, never null.
                string[] parts = this.GetCurrentLineText().Split(' ');
                return parts.LastOrDefault();
            }
        }

        /// <summary>
        /// Gets the access path of the last command.
        /// </summary>
        private string LastCommandAccessPath
        {
            get
            {
                // Builds everything before the last dot of the last token: "Dev.App.Var" gives
                // "Dev.App", "Dev." gives "Dev", and "Dev" with no dot gives an empty string.
                string command =
                    this.LastCommand;

                StringBuilder path = new StringBuilder();
                if (command != null && command.Contains('.'))
                {
                    string[] parts = command.Split('.');
                    // The loop stops one part short, dropping the text after the last dot, and the
                    // inner check avoids a trailing dot after the final kept part.
                    for (int i = 0; i < parts.Length - 1; ++i)
                    {
                        path.Append(parts[i]);
                        if (i < (parts.Length - 2))
                        {
                            path.Append('.');
                        }
                    }
                }

                return path.ToString();
            }
        }

        /// <summary>
        /// Gets the left hand word from the last command in the set.
        /// </summary>
        private string LastCommandTriggerWord
        {
            get
            {
                // Returns the part after the last dot, the word being typed: "Dev.App.Va" gives
                // "Va" and "Dev." gives an empty string.
                return this.LastCommand.Split('.').LastOrDefault();
            }
        }

        /// <summary>
        /// Gets the last line.
        /// </summary>
        private DocumentLine LastLine
        {
            get
            {
                // AvalonEdit line numbers start at 1, so LineCount is the number of the last line,
                // which holds the prompt and the input.
                return this.Document.GetLineByNumber(this.Document.LineCount);
            }
        }

        /// <summary>
        /// Gets the last line but one.
        /// </summary>
        private DocumentLine LastLineButOne
        {
            get
            {
                // The line directly above the prompt line, used to stop a plain Down key from
                // moving into the prompt line.
                return this.Document.GetLineByNumber(this.Document.LineCount - 1);
            }
        }

        /// <summary>
        /// Gets the offset.
        /// </summary>
        private int Offset
        {
            get
            {
                // The caret's character offset from the start of the whole document, not from the
                // current line.
                return this._textEditor.CaretOffset;
            }
        }

        /// <summary>
        /// Gets the prompt offset.
        /// </summary>
        private int PromptOffset
        {
            get
            {
                // First offset after the three-character prompt; if the last line starts at offset
                // 120, input begins at 123.
                return this.LastLine.Offset + " > ".Length;
            }
        }

        #endregion Properties

        #region IView Interface

        /// <summary>
        /// Gets the caption.
        /// </summary>
        public string Caption
        {
            get
            {
                // Caption and Description both show the same resource string.
                return Resources.ImmediateWindowName;
            }
        }

        /// <summary>
        /// Gets the control.
        /// </summary>
        public Control Control
        {
            get
            {
                // The view is its own hosted control and its only pane.
                return this;
            }
        }

        /// <summary>
        /// Gets the default docking position.
        /// </summary>
        public DockingPosition DefaultDockingPosition
        {
            get
            {
                // Opens docked at the bottom unless the user moves it.
                return DockingPosition.Bottom;
            }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        public string Description
        {
            get
            {
                return Resources.ImmediateWindowName;
            }
        }

        /// <summary>
        /// Gets the large icon.
        /// </summary>
        public Icon LargeIcon
        {
            get
            {
                // No separate large icon exists; the small one is returned for both sizes.
                return this.SmallIcon;
            }
        }

        /// <summary>
        /// Gets the panes.
        /// </summary>
        public Control[] Panes
        {
            get
            {
                return new Control[]
                {
                    this
                };
            }
        }

        /// <summary>
        /// Gets the possible docking positions.
        /// </summary>
        public DockingPosition PossibleDockingPositions
        {
            get
            {
                // Any docking side, the centre area or a floating window is allowed.
                return DockingPosition.Left | DockingPosition.Right | DockingPosition.Top | DockingPosition.Bottom | DockingPosition.Center | DockingPosition.Float;
            }
        }

        /// <summary>
        /// Gets the small icon.
        /// </summary>
        public Icon SmallIcon
        {
            get
            {
                return Resources.ImmediateWindowIcon;
            }
        }

        #endregion IView Interface

        #region Private Methods
        #region Event Handlers


        /// <summary>
        /// A right click opens the framework's context menu at the click position converted by
        /// TranslateMouseLocation; nothing happens when no frame exists.
        /// </summary>
        private void _textEditor_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == WPFMouseButton.Right
                && _3S.ElreVia.Core.SystemInstances.Engine.Frame != null)
            {
                _3S.ElreVia.Core.SystemInstances.Engine.Frame.DisplayContextMenu(
                        Guid.Empty,
                        null,
                        null,
                        this,
                        this.TranslateMouseLocation(sender, e)
                    );
            }
        }

        void TextArea_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Runs the entered line; the matching key-down was already swallowed so the editor
            // never inserted a line break.
            if (e.Key == Key.Return)
            {
                this.CommandEntered();
                e.Handled = true;
            }
        }

        private void _textEditor_PreviewKeyDown(object sender, KeyEventArgs keyEventArgs)
        {
            // Check if key is valid
            Key key = keyEventArgs.Key;
            // Cases that return leave the key to the editor, or swallow it, without further
            // checks; cases that break fall through to the writable-position check at the end.
            switch (key)
            {
                case Key.Return:
                    {
                        // Stops AvalonEdit from splitting the input line; the command itself is
                        // run from TextArea_PreviewKeyUp.
                        keyEventArgs.Handled = true;
                        return;
                    }

                case Key.Escape:
                    {
                        // If the completion window is showing and esc key is pressed, 
                        // close the window and mark the event as completed.
                        if (this._completionWindow != null)
                        {
                            // Escape closes an open completion popup, whose Closed handler clears
                            // the field; Escape is swallowed either way.
                            _completionWindow.Close();
                        }

                        keyEventArgs.Handled = true;
                        return;
                    }

                case Key.Up:
                    {
                        // Control.ModifierKeys reads the live keyboard state, and equality with
                        // Keys.Control means Ctrl alone; Ctrl+Up moves the caret up through the
                        // output instead of recalling history.
                        if (Control.ModifierKeys == Keys.Control)
                        {
                            this._textEditor.TextArea.Caret.Line--;
                        }
                        else if (this.IsCaretAtLastLine())
                        {
                            // Shift, Alt or other combinations on the prompt line are left to the
                            // editor, for example to extend a selection.
                            if (Control.ModifierKeys != Keys.None)
                            {
                                return;
                            }

                            // A plain Up on the prompt line replaces the input with the older
                            // history entry.
                            this.ShowPreviousCommand();
                            keyEventArgs.Handled = true;
                        }

                        return;
                    }

                case Key.Down:
                    {
                        if (Control.ModifierKeys == Keys.Control)
                        {
                            // Ctrl+Down moves the caret down one line without recalling history.
                            this._textEditor.TextArea.Caret.Line++;
                        }
                        else if (this.IsCaretAtLastLine())
                        {
                            if (Control.ModifierKeys != Keys.None)
                            {
                                return;
                            }

                            // A plain Down on the prompt line replaces the input with the newer
                            // history entry.
                            this.ShowNextCommand();
                            keyEventArgs.Handled = true;
                        }
                        else if (this.IsCaretAtLastLineButOne() && Control.ModifierKeys == Keys.None)
                        {
                            // A plain Down on the line just above the prompt is swallowed, so the
                            // caret cannot reach the prompt line at an arbitrary column this way.
                            keyEventArgs.Handled = true;
                        }

                        return;
                    }

                case Key.Right:
                    {
                        // Right arrow is always allowed and skips the writable check, so the caret
                        // can move freely through the output.
                        return;
                    }

                case Key.Left:
                    {
                        // Left is blocked only when the caret sits right after the prompt, so it
                        // cannot step into the " > " characters; elsewhere it moves freely.
                        if (this.IsCaretAtLastLine() && this.IsCaretAtPrompt())
                        {
                            keyEventArgs.Handled = true;
                        }

                        return;
                    }

                case Key.Back:
                    {
                        // Backspace right after the prompt would delete part of it and is
                        // swallowed; any other Backspace still has to pass the writable check
                        // below.
                        if (this.IsCaretAtLastLine() && this.IsCaretAtPrompt())
                        {
                            keyEventArgs.Handled = true;
                            return;
                        }

                        break;
                    }

                #region Home, End Keys
                case Key.Home:
                    {
                        // A plain Home past the prompt jumps to the first input character instead
                        // of column 1; Shift+Home and other combinations are left to the editor.
                        if (this.IsCaretAfterPrompt() && Control.ModifierKeys == Keys.None)
                        {
                            this._textEditor.CaretOffset = this.PromptOffset;
                            keyEventArgs.Handled = true;
                        }

                        return;
                    }

                case Key.End:
                    {
                        // End is always allowed, with no writable check.
                        return;
                    }
                #endregion

                #region X, C, V Keys
                case Key.X:
                    {
                        if (Control.ModifierKeys == Keys.Control)
                        {
                            // Ctrl+X goes through Cut so that text above the prompt is only
                            // copied, never removed; a plain X falls through as typed text.
                            this.Cut();
                            keyEventArgs.Handled = true;
                            return;
                        }

                        break;
                    }

                case Key.C:
                    {
                        if (Control.ModifierKeys == Keys.Control)
                        {
                            // Ctrl+C copies any selection, inside or outside the input.
                            this.Copy();
                            keyEventArgs.Handled = true;
                            return;
                        }

                        break;
                    }

                case Key.V:
                    {
                        if (Control.ModifierKeys == Keys.Control)
                        {
                            // Ctrl+V goes through Paste, which moves to the input and runs every
                            // pasted line except the last.
                            this.Paste();
                            keyEventArgs.Handled = true;
                            return;
                        }

                        break;
                    }
                #endregion

                #region Do nothing
                // Modifier keys on their own are never blocked, so chords such as Ctrl+C still
                // start while the caret is in the output.
                case Key.LeftShift:
                case Key.RightShift:
                case Key.LeftCtrl:
                case Key.RightCtrl:
                case Key.LeftAlt:
                case Key.RightAlt:
                    {
                        // Ignore these.
                        return;
                    }
                #endregion

                default:
                    {
                        // All other keys are okay.
                        break;
                    }
            }

            // Otherwise ignore the function.
            if (!this.IsCaretAtWritablePosition())
            {
                // Any other key while the caret is off the prompt line, or not past the prompt, is
                // swallowed and the system exclamation sound plays; typing a letter in the output
                // area does nothing.
                keyEventArgs.Handled = true;
                System.Media.SystemSounds.Exclamation.Play();
                return;
            }

            if (this.IsSelectionBeforePrompOffset())
            {
                // A selection reaching back into the output is trimmed to start at the prompt, so
                // the key only replaces or deletes input text.
                this.SelectCurrentLineOnly();
            }
        }

        private void _textEditor_TextEntered(object sender, TextCompositionEventArgs textCompositionEventArgs)
        {
            // Tries to open completion after every piece of typed text; ShowCompletion returns
            // early unless the last token contains a dot.
            this.ShowCompletion(this.LastCommandAccessPath, false);
        }

        private void _textEditor_TextEntering(object sender, TextCompositionEventArgs textCompositionEventArgs)
        {
            if (textCompositionEventArgs.Text.Length > 0 && this._completionWindow != null)
            {
                // Typing a character that is not a letter or digit, such as '.' or a space, while
                // the popup is open first inserts the selected item, then the character follows
                // it.
                if (!char.IsLetterOrDigit(textCompositionEventArgs.Text[0]))
                {
                    this._completionWindow.CompletionList.RequestInsertion(textCompositionEventArgs);
                }
            }
        }

        private void ctrlSpaceCommand_Execute(object sender, ExecutedRoutedEventArgs executedRoutedEventArgs)
        {
            // Ctrl+Space allows completion without a dot, which lists devices, the selected
            // application's identifiers and "cls".
            this.ShowCompletion(this.LastCommandAccessPath, true);
        }

        /// <summary>
        /// Moving the caret is put off until the first resize after loading; the size handler
        /// unsubscribes itself, so it runs only once.
        /// </summary>
        private void ImmediateWindowView_Load(object sender, EventArgs e)
        {
            // Force the caret to the end directly after the window is shown.
            this.SizeChanged += this.ImmediateWindowView_SizeChanged;
        }

        private void ImmediateWindowView_SizeChanged(object sender, EventArgs e)
        {
            this.SizeChanged -= this.ImmediateWindowView_SizeChanged;
            this.MoveCaretToEnd();
        }

        private void ObjectMgr_ObjectAdded(object sender, ObjectEventArgs e)
        {
            // Only application objects matter, since the combo box lists device and application
            // pairs.
            if (ProjectHelper.IsObjectOfType<IApplicationObject>(e.ObjectGuid))
            {
                this.UpdateApplicationList();
            }
        }

        private void ObjectMgr_ObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            if (ProjectHelper.IsObjectOfType<IApplicationObject>(e.ObjectGuid))
            {
                this.UpdateApplicationList();
            }
        }

        private void ObjectMgr_ObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            // The removed-object event is checked through its MetaObject rather than an object
            // Guid like the other three handlers.
            if (ProjectHelper.IsObjectOfType<IApplicationObject>(e.MetaObject))
            {
                this.UpdateApplicationList();
            }
        }

        private void ObjectMgr_ObjectRenamed(object sender, ObjectRenamedEventArgs e)
        {
            if (ProjectHelper.IsObjectOfType<IApplicationObject>(e.ObjectGuid))
            {
                this.UpdateApplicationList();
            }
        }

        private void OptionsHelper_Updated(object sender, EventArgs e)
        {
            // Force a UI update.
            this.SetupUi();
        }

        /// <summary>
        /// Switching the primary project recolours the editor and rebuilds the application list;
        /// any exception from either step is rethrown unchanged.
        /// </summary>
        private void Projects_PrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            try
            {
                // Force a UI update.
                this.SetupUi();
                this.UpdateApplicationList();
            }
            catch (Exception)
            {
                throw;
            }

        }

        private void toolStripButtonClearWindow_Click(object sender, EventArgs e)
        {
            // Clears through the same writer call as the constructor uses for an empty restore.
            this._outputTextWriter.Clear(true);
        }

        private void toolStripButtonCompactMode_CheckedChanged(object sender, EventArgs e)
        {
            // Compact mode is kept in the shared options; CommandEntered reads it from this button
            // when deciding how to separate a command from its output.
            OptionsHelper.CompactMode = this.toolStripButtonCompactMode.Checked;
        }

        private void toolStripButtonOptions_Click(object sender, EventArgs e)
        {
            // Open the ToolOptions dialog at the Immediate Window Tab.
            ICommand optionsComand = _3S.ElreVia.Core.SystemInstances.Engine.CommandManager.GetCommand(CommandGuids.Elrevia.OptionsCommand);
            if (optionsComand != null)
            {
                optionsComand.ExecuteBatch(new string[] { "{FF02BA90-45C3-4A53-9234-8A81573ACEBE}" });
            }
        }

        #endregion Event Handlers

        #region Utility Methods

        /// <summary>
        /// Rewrites the casing of the device part, the application part, or both, of the last token
        /// in place; a null argument leaves that part alone. With the last line at offset 200 and
        /// input "a := dev.app", the token "dev.app" starts at 200 + 3 + (12 − 7) = 208, so the
        /// device spans 208–210 and the application starts at 212. The callers pass only names that
        /// match case-insensitively, so the replacement has the same length and the rest of the
        /// line keeps its offsets.
        /// </summary>
        private void AutoCorrectName(string deviceName, string applicationName)
        {
            int deviceOffset = -1, deviceNameLength = 0;
            int applicationOffset = -1, applicationNameLength = 0;

            string lineText = this.GetCurrentLineText();

            // Get the offset of the Device.
            if (lineText.Length > 0)
            {
                string lastCommand = lineText.Split(' ').LastOrDefault();
                if (!string.IsNullOrEmpty(lastCommand))
                {
                    string[] commandParts = lastCommand.Split(new[] { '.' });
                    if (commandParts.Length > 0)
                    {
                        deviceOffset = " > ".Length + this.LastLine.Offset + (lineText.Length - lastCommand.Length);
                        deviceNameLength = commandParts[0].Length;

                        if (commandParts.Length > 1)
                        {
                            applicationOffset = deviceOffset + deviceNameLength + 1;
                            applicationNameLength = commandParts[1].Length;
                        }
                    }
                }
            }

            // Replace the old with the new.
            if (deviceName != null && deviceOffset > -1)
            {
                this.Document.Replace(deviceOffset, deviceNameLength, deviceName);
            }

            if (applicationName != null && applicationOffset > -1)
            {
                this.Document.Replace(applicationOffset, applicationNameLength, applicationName);
            }
        }

        private void Clear()
        {
            this._outputTextWriter.Clear(true);
        }

        private void ClearLine()
        {
            // Removes the whole last line, prompt included, then writes a fresh prompt at the end,
            // leaving an empty input with the caret after it.
            this.Document.Remove(this.LastLine.Offset, this.LastLine.Length);
            this.Document.Insert(this.Document.TextLength, " > ");
            this.MoveCaretToEnd();
        }

        /// <summary>
        /// Order matters here: the separator is written first, then the line is recorded in
        /// history, then the processor runs it with the selected application, and finally a new
        /// prompt line becomes the last line.
        /// </summary>
        private void CommandEntered()
        {
            string lineText = GetCurrentLineText();
            // Whitespace-only input writes nothing, adds no history entry and keeps the current
            // prompt.
            if (string.IsNullOrWhiteSpace(lineText))
            {
                // Ignore empty lines.
                return;
            }

            // Make sure script engine is set.
            if (_commandProcessor == null)
            {
                throw new InvalidOperationException("Scripting engine cannot be null when entering commands.");
            }

            // In normal mode add a new line after the entered command.
            if (this.toolStripButtonCompactMode.Checked)
            {
                // In compact mode the output follows the command on the same line after " => ";
                // otherwise it starts on a new line.
                this._outputTextWriter.Write(" => ");
            }
            else
            {
                this._outputTextWriter.WriteLine();
            }

            // Add command to history.
            this._commandHistory.Add(lineText);

            // Process command.
            this._commandProcessor.ProcessCommand(lineText, this.GetSelectedApplicationId());

            // Write prompt.
            this._outputTextWriter.WritePrompt();
        }

        private void Copy()
        {
            this._textEditor.Copy();
        }

        private void Cut()
        {
            // With no selection, Cut takes the whole input from the prompt to the end of the
            // document.
            if (this._textEditor.SelectionLength == 0)
            {
                this.SelectCurrentLine();
            }

            // If the selection reaches into the output, it is only copied, so the output text
            // stays intact.
            if (!this.CanCut)
            {
                this._textEditor.Copy();
            }
            else
            {
                this._textEditor.Cut();
            }
        }

        private void Delete()
        {
            if (this.CanDelete)
            {
                this._textEditor.Delete();
            }
        }

        private string GetCurrentLineText()
        {
            // Text of the last line with the three-character prompt stripped; a line shorter than
            // the prompt is returned whole.
            string currentLine = this.Document.GetText(this.LastLine.Offset, this.LastLine.Length);
            if (currentLine.Length >= " > ".Length)
            {
                return currentLine.Substring(" > ".Length);
            }

            return currentLine;
        }

        /// <summary>
        /// Builds completion items from the access path, the text before the last dot, in three
        /// cases. No parts lists devices, the selected application's identifiers and "cls". One
        /// part naming a device that has applications lists those applications. Two or more parts
        /// resolve the application named "Device.Application" and search inside it. Any exception
        /// from these lookups is swallowed and the items gathered so far are returned, sorted by
        /// each item's ToString.
        /// </summary>
        private IList<ICompletionData> GetIntellisenseItems(string accessPath)
        {
            string[] parts = !string.IsNullOrEmpty(accessPath) ? accessPath.Split(new[] { '.' }) : new string[] { };

            List<ICompletionData> items = new List<ICompletionData>();
            // The toolbar's application, or the project's active one; without one, the identifier
            // searches below are skipped.
            Guid applicationGuid = this.GetSelectedApplicationId();

            try
            {
                if (parts.Length == 0)
                {
                    // Get all devices.
                    foreach (string deviceName in ProjectHelper.GetAllDevices())
                    {
                        items.Add(new CompletionData(deviceName, string.Empty, _iconDeviceImageSource));
                    }

                    // Get items in the selected application.
                    if ((_3S.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject != null) && (applicationGuid != Guid.Empty))
                    {
                        // The precompile context of the selected application supplies the global
                        // identifiers offered at the top level.
                        IPreCompileContext context = _3S.ElreVia.Core.SystemInstances.LanguageModelMgr.GetPrecompileContext(applicationGuid);
                        if (context != null)
                        {
                            bool searchAborted;
                            IIdentifierInfo[] identifiers = context.FindSubelements(Guid.Empty, accessPath, FindSubelementsFlags.IncludeLocalSubelements, out searchAborted);
                            if (identifiers != null)
                            {
                                foreach (var identifier in identifiers)
                                {
                                    items.Add(new CompletionData(identifier.Name, identifier.Comment, identifier.GetIcon().ToImageSource()));
                                }
                            }
                        }

                    }

                    // "cls" is the only built-in command offered, and only at the top level.
                    items.Add(new CompletionData("cls", "Clears the Immediate Window.", null));
                }
                else
                {
                    // Check applications.
                    string[] applications = ProjectHelper.GetAllApplications(parts[0]);

                    // If no applications then check global identifiers.
                    if (applications.Length == 0)
                    {
                        // Get items in the selected application.
                        if ((_3S.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject != null) && (applicationGuid != Guid.Empty))
                        {
                            IPreCompileContext context = _3S.ElreVia.Core.SystemInstances.LanguageModelMgr.GetPrecompileContext(applicationGuid);
                            if (context != null)
                            {
                                bool searchAborted;
                                IIdentifierInfo[] identifiers = context.FindSubelements(Guid.Empty, accessPath, FindSubelementsFlags.IncludeLocalSubelements, out searchAborted);
                                if (identifiers != null)
                                {
                                    foreach (var identifier in identifiers)
                                    {
                                        items.Add(new CompletionData(identifier.Name, identifier.Comment, identifier.GetIcon().ToImageSource()));
                                    }
                                }
                            }

                        }
                    }
                    else if (parts.Length == 1)
                    {
                        // Check to see if the exact name exists with regards to casing.
                        if (OptionsHelper.AutoCorrect)
                        {
                            // With auto-correct on, a device name typed in the wrong case is
                            // rewritten to the project's spelling before the applications are
                            // listed.
                            foreach (var deviceName in ProjectHelper.GetAllDevices())
                            {
                                if (String.Equals(deviceName, parts[0], StringComparison.OrdinalIgnoreCase))
                                {
                                    this.AutoCorrectName(deviceName, null);
                                    break;
                                }
                            }
                        }

                        // Only list applications.
                        foreach (string application in applications)
                        {
                            items.Add(new CompletionData(application, string.Empty, _iconApplicationImageSource));
                        }
                    }
                    else
                    {
                        // See if the second part need changing.
                        string compareFunction;
                        // The first two parts are taken as device and application, for example
                        // "Dev.App" from "Dev.App.Prg".
                        string applicationPath = parts[0] + "." + parts[1];

                        if (parts.Length > 2)
                        {
                            // Parts 0 and 1 can remain the same.
                            compareFunction = string.Empty;
                            // With more than two parts, the rest is joined back into a search
                            // path: "Dev.App.Prg.Fb" gives "Prg.Fb".
                            for (int i = 2; i < parts.Length; ++i)
                            {
                                if (i > 2)
                                {
                                    compareFunction += ".";
                                }

                                compareFunction += parts[i];
                            }
                        }
                        else
                        {
                            if (OptionsHelper.AutoCorrect)
                            {
                                // With exactly two parts, a case-insensitive match corrects the
                                // application name in the input, and the search string becomes "."
                                // for that application.
                                foreach (string application in applications)
                                {
                                    if (String.Equals(application, parts[1], StringComparison.OrdinalIgnoreCase))
                                    {
                                        this.AutoCorrectName(null, application);
                                        break;
                                    }
                                }
                            }

                            // Use the base device.
                            compareFunction = ".";
                        }

                        // Get the application id and swap in place.
                        Guid applicationId = _3S.ElreVia.Core.SystemInstances.LanguageModelMgr.GetApplicationGuidByName(applicationPath);
                        IPreCompileContext context = (applicationId != Guid.Empty) ? _3S.ElreVia.Core.SystemInstances.LanguageModelMgr.GetPrecompileContext(applicationId) : null;
                        if (context != null)
                        {
                            bool searchAborted;
                            IIdentifierInfo[] identifiers = context.FindSubelements(Guid.Empty, compareFunction, FindSubelementsFlags.IncludeLocalSubelements, out searchAborted);
                            if ((identifiers != null) && (identifiers.Length > 0))
                            {
                                foreach (var identifier in identifiers)
                                {
                                    items.Add(new CompletionData(identifier.Name, identifier.Comment, identifier.GetIcon().ToImageSource()));
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            // Sorting happens after the try block, so a partly filled list is still ordered.
            return items.OrderBy(i => i.ToString()).ToList();
        }

        private Guid GetSelectedApplicationId()
        {
            // Index 0 holding the placeholder means "use the active application", read from the
            // primary project each time a command or completion needs it.
            if ((this.toolStripComboBoxDefaultApplication.SelectedIndex == 0) &&
                (this.toolStripComboBoxDefaultApplication.SelectedItem.ToString() == ActiveApplicationEntry))
            {
                return _3S.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication;
            }

            ComboBoxEntry entry = this.toolStripComboBoxDefaultApplication.SelectedItem as ComboBoxEntry;
            // Any other selection is a ComboBoxEntry; no selection, or a non-entry item, gives
            // Guid.Empty.
            return entry == null ? Guid.Empty : entry.Id;
        }

        private bool IsCaretAfterPrompt()
        {
            // Columns are 1-based and " > " fills columns 1 to 3, so this is true from column 4
            // on, which includes the first input position.
            return this.Document.GetLocation(this.Offset).Column > " > ".Length;
        }

        private bool IsCaretAtCurrentLine()
        {
            // True when the caret is on the document's final line, the one holding the prompt.
            return this.Document.GetLocation(this.Offset).Line == this.Document.LineCount;
        }

        private bool IsCaretAtLastLine()
        {
            // Compares against the last line's own number; in this document that is the same line
            // as IsCaretAtCurrentLine checks.
            return this.Document.GetLocation(this.Offset).Line == this.LastLine.LineNumber;
        }

        private bool IsCaretAtLastLineButOne()
        {
            return this.Document.GetLocation(this.Offset).Line == this.LastLineButOne.LineNumber;
        }

        private bool IsCaretAtPrompt()
        {
            // True only at column 4, the position right after the prompt, which Left and Backspace
            // must not move past.
            return this.Document.GetLocation(this.Offset).Column - 1 == " > ".Length;
        }

        /// <summary>
        /// Check it is this case
        /// > We are on the current line
        /// > The caret is not going to alter the prompt position
        /// </summary>
        /// <returns>True if the caret is at a writable position</returns>
        private bool IsCaretAtWritablePosition()
        {
            // Both conditions hold only on the prompt line at or after the first input character;
            // only then may typing and deleting reach the editor.
            return this.IsCaretAtCurrentLine() && this.IsCaretAfterPrompt();
        }

        private bool IsSelectionBeforePrompOffset()
        {
            // An empty selection never counts, however far back the caret is.
            return (this._textEditor.SelectionLength > 0 &&
                this._textEditor.SelectionStart < this.PromptOffset);
        }

        private void MoveCaretToEnd()
        {
            // Selecting an empty range at the end drops any old selection, so following typing or
            // pasting cannot replace text.
            this._textEditor.CaretOffset = this.Document.TextLength;
            this._textEditor.Select(this._textEditor.CaretOffset, 0);
            this._textEditor.ScrollToEnd();
        }

        private void Paste()
        {
            // A selection reaching into the output, or a caret above the prompt line, sends the
            // caret to the end so the paste lands in the input.
            if ((this.CanCopy && !this.CanCut) || !this.IsCaretAtLastLine())
            {
                this.MoveCaretToEnd();
            }

            try
            {
                IDataObject data = Clipboard.GetDataObject();
                if (data != null && data.GetDataPresent(DataFormats.StringFormat))
                {
                    string text = data.GetData(DataFormats.StringFormat) as string;
                    if (text != null)
                    {
                        // Splits on each CR and LF separately; every piece but the last is entered
                        // as a command and the last stays in the input. "a\r\nb" gives "a", "" and
                        // "b": "a" runs, the empty piece is ignored by CommandEntered, and "b"
                        // remains after the prompt.
                        string[] lines = text.Split(new[] { '\r', '\n' });
                        for (int i = 0; i < lines.Length; ++i)
                        {
                            if (this.CanCut)
                            {
                                // Inside the input, a selection is replaced by the pasted piece;
                                // otherwise the piece is inserted at the caret.
                                this.Document.Replace(this._textEditor.SelectionStart, this._textEditor.SelectionLength, lines[i]);
                            }
                            else
                            {
                                this.Document.Insert(this.Offset, lines[i]);
                            }

                            if (i < (lines.Length - 1))
                            {
                                this.CommandEntered();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Ignore paste errors.
            }
        }

        private void SelectAll()
        {
            this._textEditor.SelectAll();
        }

        private void SelectCurrentLine()
        {
            // Selects from the start of the input to the end of the document, that is, the whole
            // input.
            this._textEditor.SelectionStart = this.PromptOffset;
            this._textEditor.SelectionLength = this.Document.TextLength - this.PromptOffset;
        }

        private void SelectCurrentLineOnly()
        {
            // Keeps the end of the selection and moves its start to the prompt: a selection from
            // 90 to 130 with the prompt ending at 123 becomes 123 to 130.
            int x = this._textEditor.SelectionStart + this._textEditor.SelectionLength;
            // The length is zeroed before the start moves, so the start plus the old length can
            // never reach past the end of the document during the change.
            this._textEditor.SelectionLength = 0;
            this._textEditor.SelectionStart = this.PromptOffset;
            this._textEditor.SelectionLength = x - this.PromptOffset;
        }

        private void SetupUi()
        {
            // The toolbar state is synced even before the editor exists; the colour update below
            // needs the editor and the writer.
            this.toolStripButtonCompactMode.Checked = OptionsHelper.CompactMode;

            // Update the text editor colors.
            if (this._textEditor == null)
            {
                return;
            }

            // Colours come from the shared options each time, so option changes and project
            // switches apply to a window that is already open.
            this._outputTextWriter.RefreshColors();
            this._textEditor.Background
                = new SolidColorBrush(OptionsHelper.BackColor.ToWindowsMediaColor());
            this._textEditor.Foreground
                = new SolidColorBrush(OptionsHelper.ForeColor.ToWindowsMediaColor());
        }

        /// <summary>
        /// enteredText is the access path searched for items; controlSpace relaxes the dot
        /// requirement and sets how the popup closes.
        /// </summary>
        private void ShowCompletion(string enteredText, bool controlSpace)
        {
            if (this._completionWindow != null)
            {
                // Only one popup at a time; a second request while one is open is ignored.
                return;
            }

            // Without Ctrl+Space, the last token must contain a dot, so plain typing never opens
            // the popup at the top level.
            if (string.IsNullOrEmpty(this.LastCommandAccessPath) && !controlSpace)
            {
                return;
            }

            IEnumerable<ICompletionData> completionData = this.GetIntellisenseItems(enteredText);
            // No matches, no popup.
            if (!completionData.Any())
            {
                return;
            }

            // Only a Ctrl+Space popup closes when the caret returns to where the completion
            // started.
            this._completionWindow = new CompletionWindow(this._textEditor.TextArea)
            {
                CloseWhenCaretAtBeginning = controlSpace
            };

            this._completionWindow.Closed += (o, args) =>
            {
                this._completionWindow = null;
            };

            CompletionWindow completionWindow = this._completionWindow;
            // StartOffset moves back by the partial word after the last dot, so the chosen item
            // replaces it; for "Dev.Ap" the start moves back 2 characters.
            completionWindow.StartOffset -= this.LastCommandTriggerWord.Length;
            foreach (ICompletionData data in completionData)
            {
                this._completionWindow.CompletionList.CompletionData.Add(data);
            }

            if (this.LastCommandTriggerWord.Length > 0)
            {
                // Preselects the first item matching the partial word.
                this._completionWindow.CompletionList.SelectItem(this.LastCommandTriggerWord);
            }

            // With a partial word and no matching item, the popup is never shown and the field is
            // cleared, so the next keystroke can try again.
            if (this.LastCommandTriggerWord.Length == 0 || this._completionWindow.CompletionList.SelectedItem != null)
            {
                this._completionWindow.Show();
            }
            else
            {
                this._completionWindow = null;
            }
        }

        private void ShowNextCommand()
        {
            if (this._commandHistory.DoesNextCommandExist())
            {
                // The current input is removed and a new prompt written before the recalled
                // command is printed, so the command takes the input's place.
                this.ClearLine();
                this._outputTextWriter.Write(this._commandHistory.GetNextCommand(), EventLogEntryType.Information);
            }
        }

        private void ShowPreviousCommand()
        {
            if (this._commandHistory.DoesPreviousCommandExist())
            {
                this.ClearLine();
                // Moves back through history; when no older entry exists the input stays
                // unchanged.
                this._outputTextWriter.Write(this._commandHistory.GetPreviousCommand(), EventLogEntryType.Information);
            }
        }

        /// <summary>
        /// Rebuilds the combo box as "Device.Application" entries, puts the placeholder first when
        /// at least one exists, and keeps the previously chosen application selected by its Guid
        /// when it still exists.
        /// </summary>
        private void UpdateApplicationList()
        {
            Guid lastSelectedApplicationId = Guid.Empty;

            // Object events can arrive when the combo box is already disposed; it is then left
            // untouched.
            if (this.toolStripComboBoxDefaultApplication.IsDisposed)
            {
                return;
            }

            // Index 0 is the placeholder, so only a real application, at index 1 or higher, is
            // remembered across the rebuild.
            if (this.toolStripComboBoxDefaultApplication.SelectedIndex > 0)
            {
                lastSelectedApplicationId =
                    ((ComboBoxEntry)this.toolStripComboBoxDefaultApplication.SelectedItem).Id;
            }

            this.toolStripComboBoxDefaultApplication.Items.Clear();

            try
            {
                // Add all applications.
                foreach (IDeviceObject deviceObject in ProjectHelper.FindAllObjects<IDeviceObject>())
                {
                    foreach (IApplicationObject applicationObject in ProjectHelper.FindAllObjectsBelow<IApplicationObject>(deviceObject, typeof(IDeviceObject), true))
                    {
                        // Each application found under a device gets a label of device name, a dot
                        // and application name, and keeps the application's object Guid for later
                        // lookups.
                        this.toolStripComboBoxDefaultApplication.Items.Add(new ComboBoxEntry(deviceObject.MetaObject.Name + "." + ProjectHelper.GetApplicationName(applicationObject as IOnlineApplicationObject), applicationObject.MetaObject.ObjectGuid));
                    }
                }
            }
            catch (InvalidProjectHandleException)
            {
                // An invalid project handle leaves the list empty, which disables the combo box
                // below.
                this.toolStripComboBoxDefaultApplication.Items.Clear();
            }

            // With no applications the combo box is disabled and stays without the placeholder.
            this.toolStripComboBoxDefaultApplication.Enabled = this.toolStripComboBoxDefaultApplication.Items.Count > 0;

            if (this.toolStripComboBoxDefaultApplication.Items.Count <= 0)
            {
                return;
            }

            this.toolStripComboBoxDefaultApplication.Items.Insert(0, ActiveApplicationEntry);

            if (lastSelectedApplicationId != Guid.Empty)
            {
                foreach (var item in this.toolStripComboBoxDefaultApplication.Items)
                {
                    if (item is ComboBoxEntry && (item as ComboBoxEntry).Id == lastSelectedApplicationId)
                    {
                        this.toolStripComboBoxDefaultApplication.SelectedItem = item;
                        break;
                    }
                }
            }

            // If the remembered application is gone, or none was remembered, the placeholder is
            // chosen.
            if (this.toolStripComboBoxDefaultApplication.SelectedIndex < 0)
            {
                this.toolStripComboBoxDefaultApplication.SelectedIndex = 0;
            }
        }
        #endregion Utility Methods
        #endregion Private Methods

        #region Overriden Methods

        /// <summary>
        /// Detaches every handler attached in the constructor, so the global sources stop calling
        /// into this view.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            // Detach event handlers.
            OptionsHelper.Updated -= this.OptionsHelper_Updated;
            _3S.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProjectSwitched -= this.Projects_PrimaryProjectSwitched;

            _3S.ElreVia.Core.SystemInstances.ObjectMgr.ObjectAdded -= this.ObjectMgr_ObjectAdded;
            _3S.ElreVia.Core.SystemInstances.ObjectMgr.ObjectModified -= this.ObjectMgr_ObjectModified;
            _3S.ElreVia.Core.SystemInstances.ObjectMgr.ObjectRemoved -= this.ObjectMgr_ObjectRemoved;
            _3S.ElreVia.Core.SystemInstances.ObjectMgr.ObjectRenamed -= this.ObjectMgr_ObjectRenamed;

            // Detach the text editor events.
            this._textEditor.MouseUp -= this._textEditor_MouseUp;
            this._textEditor.TextArea.PreviewKeyDown -= this._textEditor_PreviewKeyDown;
            this._textEditor.TextArea.TextEntered -= this._textEditor_TextEntered;
            this._textEditor.TextArea.TextEntering -= this._textEditor_TextEntering;
            this._textEditor.TextArea.PreviewKeyUp -= this.TextArea_PreviewKeyUp;

            base.Dispose(disposing);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Saves the editor content and command history on every handle destruction, matching
            // the restore done in the constructor.
            HelperMethods.StoreImmediateWindowState(this._textEditor, this._commandHistory);

            base.OnHandleDestroyed(e);
        }
        #endregion Overriden Methods

        #region ICloseViewOnClose Methods
        /// <summary>
        /// Determines whether the specified command can be executed.
        /// </summary>
        /// <param name="commandGuid">The command unique ID.</param>
        /// <returns>
        /// True if the specified command can be executed; else false.
        /// </returns>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Maps the framework's standard edit commands to the same Can* rules used by the
            // keyboard shortcuts; any other command is reported as not executable.
            if (commandGuid == CommandGuids.Elrevia.EditCutCommand)
            {
                return this.CanCut;
            }
            else if (commandGuid == CommandGuids.Elrevia.EditCopyCommand)
            {
                return this.CanCopy;
            }
            else if (commandGuid == CommandGuids.Elrevia.EditPasteCommand)
            {
                return this.CanPaste;
            }
            else if (commandGuid == CommandGuids.Elrevia.EditDeleteCommand)
            {
                return this.CanDelete;
            }
            else if (commandGuid == CommandGuids.Elrevia.EditSelectAllCommand)
            {
                return this.CanSelectAll;
            }

            return false;
        }

        /// <summary>
        /// Executes the specified command.
        /// </summary>
        /// <param name="commandGuid">The command unique ID.</param>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            // Runs the matching edit method, the same one the keyboard shortcuts use; commands
            // that are not recognised are ignored.
            if (commandGuid == CommandGuids.Elrevia.EditCutCommand)
            {
                this.Cut();
            }
            else if (commandGuid == CommandGuids.Elrevia.EditCopyCommand)
            {
                this.Copy();
            }
            else if (commandGuid == CommandGuids.Elrevia.EditPasteCommand)
            {
                this.Paste();
            }
            else if (commandGuid == CommandGuids.Elrevia.EditDeleteCommand)
            {
                this.Delete();
            }
            else if (commandGuid == CommandGuids.Elrevia.EditSelectAllCommand)
            {
                this.SelectAll();
            }
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Creates the toolbar and the element host that later holds the editor, wires the button
        /// handlers, and hooks Load, which schedules the one-time move of the caret to the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.elementHost = new System.Windows.Forms.Integration.ElementHost();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.toolStripLabelDefaultApplication = new System.Windows.Forms.ToolStripLabel();
            this.toolStripComboBoxDefaultApplication = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonCompactMode = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonClearWindow = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonOptions = new System.Windows.Forms.ToolStripButton();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // elementHost
            // 
            this.elementHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementHost.Location = new System.Drawing.Point(0, 25);
            this.elementHost.Name = "elementHost";
            this.elementHost.Size = new System.Drawing.Size(645, 375);
            this.elementHost.TabIndex = 4;
            this.elementHost.Text = "elementHost1";
            this.elementHost.Child = null;
            // 
            // toolStrip
            // 
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabelDefaultApplication,
            this.toolStripComboBoxDefaultApplication,
            this.toolStripSeparator1,
            this.toolStripButtonCompactMode,
            this.toolStripButtonClearWindow,
            this.toolStripSeparator2,
            this.toolStripButtonOptions});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(645, 25);
            this.toolStrip.TabIndex = 5;
            this.toolStrip.Text = "toolStrip1";
            // 
            // toolStripLabelDefaultApplication
            // 
            this.toolStripLabelDefaultApplication.Name = "toolStripLabelDefaultApplication";
            this.toolStripLabelDefaultApplication.Size = new System.Drawing.Size(112, 22);
            this.toolStripLabelDefaultApplication.Text = "Default Application:";
            // 
            // toolStripComboBoxDefaultApplication
            // 
            this.toolStripComboBoxDefaultApplication.AutoToolTip = true;
            this.toolStripComboBoxDefaultApplication.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.toolStripComboBoxDefaultApplication.DropDownWidth = 300;
            this.toolStripComboBoxDefaultApplication.Name = "toolStripComboBoxDefaultApplication";
            this.toolStripComboBoxDefaultApplication.Size = new System.Drawing.Size(200, 25);
            this.toolStripComboBoxDefaultApplication.ToolTipText = "Select the default Application";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButtonCompactMode
            // 
            this.toolStripButtonCompactMode.CheckOnClick = true;
            this.toolStripButtonCompactMode.Image = Resources.lines_Text_code_16xLG;
            this.toolStripButtonCompactMode.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonCompactMode.Name = "toolStripButtonCompactMode";
            this.toolStripButtonCompactMode.Size = new System.Drawing.Size(110, 22);
            this.toolStripButtonCompactMode.Text = "Compact Mode";
            this.toolStripButtonCompactMode.ToolTipText = "Toggle Compact Mode";
            this.toolStripButtonCompactMode.CheckedChanged += new System.EventHandler(this.toolStripButtonCompactMode_CheckedChanged);
            // 
            // toolStripButtonClearWindow
            // 
            this.toolStripButtonClearWindow.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonClearWindow.Image = Resources.Clearwindowcontent_6304;
            this.toolStripButtonClearWindow.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonClearWindow.Name = "toolStripButtonClearWindow";
            this.toolStripButtonClearWindow.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonClearWindow.Text = "Clear Immediate Window";
            this.toolStripButtonClearWindow.Click += new System.EventHandler(this.toolStripButtonClearWindow_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButtonOptions
            // 
            this.toolStripButtonOptions.Image = Resources.Settings;
            this.toolStripButtonOptions.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonOptions.Name = "toolStripButtonOptions";
            this.toolStripButtonOptions.Size = new System.Drawing.Size(69, 22);
            this.toolStripButtonOptions.Text = "Options";
            this.toolStripButtonOptions.ToolTipText = "View Immediate Window options";
            this.toolStripButtonOptions.Click += new System.EventHandler(this.toolStripButtonOptions_Click);
            // 
            // ImmediateWindowView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.Controls.Add(this.elementHost);
            this.Controls.Add(this.toolStrip);
            this.Name = "ImmediateWindowView";
            this.Size = new System.Drawing.Size(645, 400);
            this.Load += new System.EventHandler(this.ImmediateWindowView_Load);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
