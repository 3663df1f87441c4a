/*
 * Hosts a trace watch list: a toolbar above a TraceWatchListView whose rows wrap items held in a
 * TraceWatchItemCollection. Rows are added, removed and restyled from toolbar buttons, framework
 * standard and custom commands, the input assistant, the clipboard and drag-and-drop. Most of
 * these edits end in SaveExpressions, which writes the list's save state to option storage under
 * PersistenceGuid. LoadExpressions reads that state back when the primary project switches, when
 * Refill is called, or when that option key changes or is deleted. The shared flag
 * _inLoadSaveExpressions stops a load from triggering saves and a save from triggering a load.
 * Project and option events are subscribed in the constructor and removed again in Dispose.
 */
using FenveZa.ElreVia.DralaTia.WinForms;
using FenveZa.Application.TraceWatchlist.Controls;
using FenveZa.ElreVia.DralaTia;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Options;
using _3S.ElreVia.Core.OnlineHelp;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.InputAssistant;
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.OnlineUI;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.WatchList;

using MachineControlStudioGuids = FenveZa.MachineControlStudio.Common.Guids;

namespace FenveZa.Application.TraceWatchlist
{
    /// <summary>
    /// Watch-list view for trace expressions. It plugs into the framework through IWatchListView,
    /// receives visibility notifications, and exposes its standard and custom commands through the
    /// Can/Execute method pairs further down.
    /// </summary>
    [TypeGuid("{13465D04-39E1-44A3-837C-F07DEB25623F}")]
    [StorageVersion("1.4.0")]
    [AssociatedOnlineHelpTopic("onlinediagnostics.chm::/trace_watch_window.htm")]
    public class TraceWatchView : UserControl, ICloseViewOnClose, IWatchListView, INotifyOnVisibilityChanged
    {
        #region Public Constructors
        public TraceWatchView()
        {
            this.InitializeComponent();

            // The collection must be created and handed to the list view after
            // InitializeComponent, because InitializeComponent sets the list view's collection to
            // null.
            this._traceWatchItemCollection = new TraceWatchItemCollection();
            this._traceWatchListView.TraceWatchItemCollection = this._traceWatchItemCollection;
            // Focus handlers are attached to both the view and its inner list, so selected rows
            // repaint their highlight whichever control gains or loses focus.
            this.LostFocus += this.TraceWatchView_LostFocus;
            this._traceWatchListView.LostFocus += this.TraceWatchView_LostFocus;
            this.GotFocus += this.TraceWatchView_GotFocus;
            this._traceWatchListView.GotFocus += this.TraceWatchView_GotFocus;

            // These handlers are attached to long-lived system objects, and Dispose detaches them;
            // each handler also checks IsDisposed first.
            SystemInstances.Engine.Projects.AfterPrimaryProjectSwitched += this.Projects_AfterPrimaryProjectSwitched;
            SystemInstances.OptionStorage.OptionChanged += this.OptionStorage_OptionChanged;
            SystemInstances.OptionStorage.OptionDeleted += this.OptionStorage_OptionDeleted;
            // Sets the initial toolbar state, for example keeping Add disabled when no primary
            // project is open.
            this.UpdateButtonStates();
        }
        #endregion


        #region Private Properties

        /// <summary>
        /// True only when every selected row has AutoScale set. With an empty selection, Any is
        /// false, so the result is true.
        /// </summary>
        private bool AutoScaleToggleState => !(from item in this._traceWatchListView.SelectedItems
                                               where !item.AutoScale
                                               select item).Any();

        private bool CanCopy => this._traceWatchListView.SelectedItems.Count > 0;

        private bool CanCut => !this.ReadOnly && this.CanCopy;

        private bool CanDelete => this.CanCut;

        /// <summary>
        /// Paste needs a writable view and string data on the clipboard.
        /// </summary>
        private bool CanPaste
        {
            get
            {
                if (this.ReadOnly)
                {
                    return false;
                }

                // Clipboard access can throw, for example while another process holds the
                // clipboard. Any exception is treated as "nothing to paste" so that command-state
                // queries never fail.
                try
                {
                    IDataObject dataObject = Clipboard.GetDataObject();
                    return dataObject != null && dataObject.GetDataPresent(DataFormats.StringFormat);
                }
                catch
                {
                    return false;
                }
            }
        }

        private bool CanSelectAll => this._traceWatchItemCollection.Count > 0;

        /// <summary>
        /// Number-specific toggles (auto scale, binary view, grid, trace color) need a cuttable
        /// selection that contains at least one row whose IsNumber is true.
        /// </summary>
        private bool CanToggleNumberViews
        {
            get
            {
                if (this.CanCut)
                {
                    return this._traceWatchListView.SelectedItems.Any<TraceWatchListViewItem>((TraceWatchListViewItem item) => item.IsNumber);
                }

                return false;
            }
        }

        /// <summary>
        /// Same all-selected rule as AutoScaleToggleState, applied to ShowBinaryViewer.
        /// </summary>
        private bool ShowBinaryViewToggleState => !(from item in this._traceWatchListView.SelectedItems
                                                    where !item.ShowBinaryViewer
                                                    select item).Any();

        /// <summary>
        /// Same all-selected rule, applied to ShowGrid.
        /// </summary>
        private bool ShowTraceGridToggleState => !(from item in this._traceWatchListView.SelectedItems
                                                   where !item.ShowGrid
                                                   select item).Any();
        #endregion


        #region Private Methods
        /// <summary>
        /// Fires when a row is collapsed or expanded, so the collapsed state is persisted.
        /// InsertExpression subscribes this handler and Delete unsubscribes it.
        /// </summary>
        private void control_CollapsedChanged(object sender, EventArgs e)
        {
            this.SaveExpressions();
        }

        private void OptionStorage_OptionChanged(object sender, OptionEventArgs e)
        {
            if (!this.IsDisposed && e.OptionKey != null)
            {
                // A display-mode option change is pushed to every item and does not reload the
                // expressions.
                if (string.Equals(e.OptionKey.Name, Guids.DisplayModeOptionKeyString, StringComparison.InvariantCultureIgnoreCase))
                {
                    this._traceWatchItemCollection.SetDisplayMode(OptionsHelper.DisplayMode);
                    return;
                }

                // The persistence key is the GUID in "B" format, meaning braces around the
                // hyphenated digits, compared without regard to case. A match means the stored
                // list for this view changed, so the rows are rebuilt from storage.
                if (string.Equals(e.OptionKey.Name, this._persistenceGuid.ToString("B"), StringComparison.InvariantCultureIgnoreCase))
                {
                    this.LoadExpressions();
                }
            }
        }

        /// <summary>
        /// Handled the same way as a change. After deletion, LoadExpressions clears the rows and
        /// inserts nothing when nothing is stored.
        /// </summary>
        private void OptionStorage_OptionDeleted(object sender, OptionEventArgs e)
        {
            if (!this.IsDisposed && e.OptionKey != null)
            {
                if (string.Equals(e.OptionKey.Name, Guids.DisplayModeOptionKeyString, StringComparison.InvariantCultureIgnoreCase))
                {
                    this._traceWatchItemCollection.SetDisplayMode(OptionsHelper.DisplayMode);
                    return;
                }

                if (string.Equals(e.OptionKey.Name, this._persistenceGuid.ToString("B"), StringComparison.InvariantCultureIgnoreCase))
                {
                    this.LoadExpressions();
                }
            }
        }
        /// <summary>
        /// On a project switch the rows are reloaded from this view's option key, and Add is
        /// enabled only when a new project exists.
        /// </summary>
        private void Projects_AfterPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (this.IsDisposed)
            {
                return;
            }
            try
            {
                this.LoadExpressions();
                this.toolStripButtonAdd.Enabled = newProject != null;
            }
            catch (Exception)
            {
                throw;
            }
        }
        private void toolStripButtonAdd_Click(object sender, EventArgs e)
        {
            this.Add();
        }

        private void toolStripButtonClearAll_Click(object sender, EventArgs e)
        {
            // Passing true persists the now-empty list.
            this.ClearAll(true);
        }

        private void toolStripButtonCollapseAll_Click(object sender, EventArgs e)
        {
            this._traceWatchListView.CollapseAll();
            // Saving here stores the new collapsed flag of every row.
            this.SaveExpressions();
        }

        private void toolStripButtonDelete_Click(object sender, EventArgs e)
        {
            this.Delete();
        }

        private void toolStripButtonExpandAll_Click(object sender, EventArgs e)
        {
            this._traceWatchListView.ExpandAll();
            this.SaveExpressions();
        }

        private void toolStripButtonOptions_Click(object sender, EventArgs e)
        {
            ICommand command = SystemInstances.Engine.CommandManager.GetCommand(MachineControlStudioGuids.CommandGuids.Elrevia.OptionsCommand);
            if (command != null)
            {
                // Opens the options command with a fixed string argument taken as it stands.
                command.ExecuteBatch(new string[] { "{60C43680-B014-4280-868E-ED5B62598292}" });
            }
        }

        /// <summary>
        /// Lets the user edit the monitoring interval of each device that has an application. Only
        /// intervals the dialog marks as modified are written back, one device object at a time.
        /// </summary>
        private void toolStripMonitoringInterval_Click(object sender, EventArgs e)
        {
            IEnumerable<Tuple<IDeviceObject, Guid>> devicesWithApps = this.GetDevicesWithApps();
            if (devicesWithApps.Any())
            {
                MonitoringIntervalWindow monitoringIntervalWindow = new MonitoringIntervalWindow(devicesWithApps);
                if (monitoringIntervalWindow.ShowDialog() == DialogResult.OK)
                {
                    IEnumerable<DeviceModIntervalItem> modifiedIntervals = from di in monitoringIntervalWindow.DeviceIntervals
                                                                           where di.IntervalModified
                                                                           select di;
                    foreach (DeviceModIntervalItem deviceModIntervalItem in modifiedIntervals)
                    {
                        IMetaObject metaObject = null;
                        bool saveProject = false;
                        try
                        {
                            // Fetches the device from the primary project for modification. The
                            // finally block hands it back even when nothing was changed or an
                            // exception occurs.
                            metaObject = SystemInstances.ObjectMgr.GetObjectToModify(APEnvironment.PrimaryProjectHandle, deviceModIntervalItem.DeviceID);
                            IDeviceObject deviceObject = ((metaObject != null) ? metaObject.Object : null) as IDeviceObject;
                            if (deviceObject != null)
                            {
                                ICommunicationSettings7 communicationSettings = deviceObject.CommunicationSettings as ICommunicationSettings7;
                                // The interval is null when the settings do not support
                                // ICommunicationSettings7; such devices are left untouched.
                                int? currentInterval = (communicationSettings != null) ? new int?(communicationSettings.MonitoringIntervalMsec) : null;
                                int newInterval = deviceModIntervalItem.NewInterval;
                                // Writes only when the value differs. For example, current 100 and
                                // new 100 leaves saveProject false, while current 100 and new 50
                                // sets 50 and marks the object to be saved.
                                if (communicationSettings != null && !(currentInterval.GetValueOrDefault() == newInterval & currentInterval != null))
                                {
                                    communicationSettings.MonitoringIntervalMsec = deviceModIntervalItem.NewInterval;
                                    saveProject = true;
                                }
                            }
                        }
                        finally
                        {
                            if (metaObject != null && metaObject.IsToModify)
                            {
                                // saveProject decides whether the handed-back object is stored as
                                // modified.
                                SystemInstances.ObjectMgr.SetObject(metaObject, saveProject, null);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Repaints selected rows so their highlight reflects the focused state.
        /// </summary>
        private void TraceWatchView_GotFocus(object sender, EventArgs e)
        {
            foreach (TraceWatchListViewItem traceWatchListViewItem in this._traceWatchListView.SelectedItems)
            {
                traceWatchListViewItem.UpdateBackColor();
            }
        }

        private void TraceWatchView_LostFocus(object sender, EventArgs e)
        {
            // LostFocus is also raised when focus moves between the view and its inner list.
            // Repainting is skipped while focus is still anywhere inside the view.
            if (!this.ContainsFocus)
            {
                foreach (TraceWatchListViewItem traceWatchListViewItem in this._traceWatchListView.SelectedItems)
                {
                    traceWatchListViewItem.UpdateBackColor();
                }
            }
        }

        /// <summary>
        /// Tries three payload kinds in order: editor expression text, an editor selection resolved
        /// to an expression, and then plain text. The first one that is accepted sets the Copy
        /// effect and stops.
        /// </summary>
        private void watchListView_DragDrop(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;
            // Nothing is accepted without a writable view and an open primary project. The effect
            // stays None in that case.
            if (!this.ReadOnly && SystemInstances.Engine.Projects.PrimaryProject != null)
            {
                if (e.Data.GetDataPresent("AP_EditorExpressionData"))
                {
                    string expressionData = e.Data.GetData("AP_EditorExpressionData") as string;
                    if (!string.IsNullOrWhiteSpace(expressionData))
                    {
                        HelperMethods.AddToWatch(expressionData, this);
                        e.Effect = DragDropEffects.Copy;
                        return;
                    }
                }
                if (e.Data.GetDataPresent("AP_EditorSelectionData"))
                {
                    string expression;
                    int projectHandle;
                    Guid objectGuid;
                    IPreCompileContext preCompileContext;
                    int length;
                    OnlineState onlineState;
                    this.GetSelectionFromDataObject(e.Data, out expression, out projectHandle, out objectGuid, out preCompileContext, out length, out onlineState);
                    // Every field parsed from the selection must be valid, and AddToWatch must
                    // report success, before the drop counts as a copy.
                    if (!string.IsNullOrEmpty(expression) && projectHandle >= 0 && objectGuid != Guid.Empty && preCompileContext != null && HelperMethods.AddToWatch(onlineState, preCompileContext, projectHandle, objectGuid, expression, this))
                    {
                        e.Effect = DragDropEffects.Copy;
                        return;
                    }
                }
                string droppedText = e.Data.GetData(typeof(string)) as string;
                // Plain text is split on CR and LF, so each line becomes a candidate expression.
                // Text that this view itself started dragging is refused, which prevents
                // duplicates when rows are dropped back onto the list.
                if (droppedText != null && !this._isLocalDragDrop && HelperMethods.AddToWatch(droppedText.Split(new char[] { '\r', '\n' }), this))
                {
                    e.Effect = DragDropEffects.Copy;
                }
            }
        }

        /// <summary>
        /// Decides the cursor effect using the same payload order as DragDrop. For editor
        /// selections it additionally requires an online application and an instance path.
        /// </summary>
        private void watchListView_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;
            if (!this.ReadOnly)
            {
                if (e.Data.GetDataPresent("AP_EditorExpressionData"))
                {
                    e.Effect = DragDropEffects.Copy;
                    return;
                }
                if (e.Data.GetDataPresent("AP_EditorSelectionData"))
                {
                    string expression;
                    int projectHandle;
                    Guid objectGuid;
                    IPreCompileContext preCompileContext;
                    int length;
                    OnlineState onlineState;
                    this.GetSelectionFromDataObject(e.Data, out expression, out projectHandle, out objectGuid, out preCompileContext, out length, out onlineState);
                    if (!string.IsNullOrEmpty(expression) && projectHandle >= 0 && objectGuid != Guid.Empty && preCompileContext != null && onlineState.OnlineApplication != Guid.Empty && onlineState.InstancePath != null)
                    {
                        e.Effect = DragDropEffects.Copy;
                        return;
                    }
                }
                string draggedText = e.Data.GetData(typeof(string)) as string;
                if (draggedText != null)
                {
                    // During a drag started by this view, dropping onto itself is refused.
                    if (this._isLocalDragDrop)
                    {
                        e.Effect = DragDropEffects.None;
                        return;
                    }
                    // Accepts text only if at least one line is not blank. For example, "\r\n
                    // \r\n" is refused, while "a\r\nb" is accepted.
                    if (draggedText.Split(new char[] { '\r', '\n' }).Any((string subString) => !string.IsNullOrWhiteSpace(subString)))
                    {
                        e.Effect = DragDropEffects.Copy;
                    }
                }
            }
        }

        /// <summary>
        /// Starts a drag of the selected rows' expressions as CRLF-joined text. Rows with blank
        /// expressions are left out.
        /// </summary>
        private void watchListView_ItemDrag(object sender, EventArgs e)
        {
            List<string> list = new List<string>();
            foreach (TraceWatchListViewItem traceWatchListViewItem in this._traceWatchListView.SelectedItems)
            {
                TraceWatchItem traceWatchItem = traceWatchListViewItem.Tag as TraceWatchItem;
                if (traceWatchItem != null && !string.IsNullOrWhiteSpace(traceWatchItem.Expression))
                {
                    list.Add(traceWatchItem.Expression);
                }
            }
            if (list.Count > 0)
            {
                // The flag is raised only while DoDragDrop runs; that call returns when the drag
                // ends. DragEnter and DragDrop read it to recognise self-drops, and the finally
                // block resets it even if the drag throws.
                this._isLocalDragDrop = true;
                DataObject dataObject = new DataObject(string.Join("\r\n", list));
                try
                {
                    this._traceWatchListView.DoDragDrop(dataObject, DragDropEffects.Copy);
                }
                finally
                {
                    this._isLocalDragDrop = false;
                }
            }
        }

        private void watchListView_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && SystemInstances.Engine.Frame != null)
            {
                // Right-click opens the frame's context menu at the click point, translated from
                // the sender's coordinates into this view's coordinates.
                SystemInstances.Engine.Frame.DisplayContextMenu(Guid.Empty, null, null, this, WinFormsHelper.TranslateMouseLocation(this, sender, e));
            }
        }

        private void watchListView_SelectionChanged(object sender, EventArgs e)
        {
            this.UpdateButtonStates();
        }
        /// <summary>
        /// Asks the input assistant for an expression in the primary project. A non-empty result is
        /// added, and the list is saved even when the assistant is cancelled.
        /// </summary>
        private void Add()
        {
            if (SystemInstances.Engine.Projects.PrimaryProject != null)
            {
                string text = CoreHelper.CreateInstanceSafe<IInputAssistantService>(Guids.InputAssistantService).Invoke(this.GetInputAssistantCategories(), null, null, null, null, null, SystemInstances.Engine.Projects.PrimaryProject.Handle, Guid.Empty, this);
                if (!string.IsNullOrEmpty(text))
                {
                    HelperMethods.AddToWatch(text, this);
                }
                this.Focus();
                this.SaveExpressions();
            }
        }

        /// <summary>
        /// Applies the flag to all selected rows, including rows whose IsNumber is false.
        /// </summary>
        private void AutoScale(bool autoScale)
        {
            foreach (TraceWatchListViewItem traceWatchListViewItem in this._traceWatchListView.SelectedItems)
            {
                traceWatchListViewItem.AutoScale = autoScale;
            }
            this.SaveExpressions();
        }

        /// <summary>
        /// The save argument lets LoadExpressions clear rows without writing an empty list back
        /// over the stored one.
        /// </summary>
        private void ClearAll(bool save)
        {
            this.Delete(this._traceWatchListView.Items);
            this.UpdateButtonStates();
            if (save)
            {
                this.SaveExpressions();
            }
        }

        /// <summary>
        /// Copies the selected expressions one per line, in reverse selection order, with a
        /// trailing newline. For example, a selection [A, B] yields "B", newline, "A", newline. The
        /// true argument keeps the data on the clipboard after the application exits.
        /// </summary>
        private void Copy()
        {
            if (this._traceWatchListView.SelectedItems.Count > 0)
            {
                string text = string.Empty;
                text = (from selectedItem in this._traceWatchListView.SelectedItems
                        select selectedItem.TraceWatchItem).Reverse<TraceWatchItem>().Aggregate(text, (string current, TraceWatchItem item) => current + item.Expression + Environment.NewLine);
                Clipboard.SetDataObject(text, true);
            }
        }

        /// <summary>
        /// The copy happens first, so the removed expressions are on the clipboard.
        /// </summary>
        private void Cut()
        {
            this.Copy();
            this.Delete();
        }

        private void Delete()
        {
            this.Delete(this._traceWatchListView.SelectedItems);
        }

        /// <summary>
        /// Walks the list from the end. When items is the live Items or SelectedItems list,
        /// removing a row shrinks it, and the earlier indexes stay valid. With three items the
        /// order is items[2], items[1], items[0].
        /// </summary>
        private void Delete(IList<TraceWatchListViewItem> items)
        {
            if (items.Count > 0)
            {
                for (int i = items.Count; i > 0; i--)
                {
                    // Each row is detached from the collapse handler, removed from the model
                    // collection and from the view, and then disposed by the using block.
                    using (TraceWatchListViewItem traceWatchListViewItem = items[i - 1])
                    {
                        traceWatchListViewItem.CollapsedChanged -= this.control_CollapsedChanged;
                        this._traceWatchItemCollection.Delete(traceWatchListViewItem.TraceWatchItem);
                        this._traceWatchListView.Remove(traceWatchListViewItem);
                    }
                }
            }
            // Runs even for an empty list, so the button states and the stored list are refreshed
            // every time.
            this.UpdateButtonStates();
            this.SaveExpressions();
        }

        private void EnableWatchListNodes()
        {
        }

        /// <summary>
        /// Turns editor selection data into an expression, the source location and the compile
        /// context. The outputs are reset first so that callers can test them. Any parse or lookup
        /// failure is swallowed, and values parsed before the failure keep what they were given.
        /// </summary>
        private void GetSelectionFromDataObject(IDataObject dataObject, out string expression, out int projectHandle, out Guid objectGuid, out IPreCompileContext preCompileContext, out int length, out OnlineState onlineState)
        {
            expression = null;
            projectHandle = -1;
            objectGuid = Guid.Empty;
            preCompileContext = null;
            length = 0;
            onlineState.InstancePath = null;
            onlineState.OnlineApplication = Guid.Empty;
            if (dataObject != null && dataObject.GetDataPresent("AP_EditorSelectionData"))
            {
                try
                {
                    // The payload is semicolon-separated: project handle, object GUID, packed
                    // position, length, online application GUID and instance path.
                    string[] parts = ((string)dataObject.GetData("AP_EditorSelectionData")).Split(new char[] { ';' });
                    projectHandle = int.Parse(parts[0]);
                    objectGuid = new Guid(parts[1]);
                    long position = long.Parse(parts[2]);
                    length = int.Parse(parts[3]);
                    onlineState.OnlineApplication = new Guid(parts[4]);
                    onlineState.InstancePath = parts[5];
                    // The literal "(null)" stands for a missing instance path.
                    if (onlineState.InstancePath == "(null)")
                    {
                        onlineState.InstancePath = null;
                    }
                    // A negative length means the position marks the end of the selection. The
                    // column is moved back by the length. For example, column 20 with length -6
                    // becomes column 14 with length 6.
                    if (length < 0)
                    {
                        length = -length;
                        long startLine;
                        short startColumn;
                        PositionHelper.SplitPosition(position, out startLine, out startColumn);
                        startColumn -= (short)length;
                        position = PositionHelper.CombinePosition(startLine, startColumn);
                    }
                    long line;
                    short column;
                    PositionHelper.SplitPosition(position, out line, out column);
                    ISourcePosition sourcePosition = new SourcePosition(projectHandle, objectGuid, line, column, (short)length);
                    // Prefers the top-most parsed expression at the location. When none is found,
                    // the raw text of the source object over that range is used instead.
                    IExprement exprement = SystemInstances.LanguageModelMgr.FindExpressionAtSourcePosition(sourcePosition, WhatToFind.TopMostExpression, out preCompileContext);
                    if (exprement != null)
                    {
                        expression = exprement.ToString();
                    }
                    else
                    {
                        IObject sourceObject = SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, objectGuid).Object;
                        expression = sourceObject.GetContentString(ref position, ref length, true);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Rebuilds the rows from storage. It does nothing when no persistence GUID is set or when
        /// a load or save is already running.
        /// </summary>
        private void LoadExpressions()
        {
            if (this._persistenceGuid != Guid.Empty && !this._inLoadSaveExpressions)
            {
                try
                {
                    // While the flag is set, the ClearAll and InsertExpression calls below skip
                    // their own saves, so the stored list is not overwritten while it is being
                    // read.
                    this._inLoadSaveExpressions = true;
                    TraceWatchItemSaveState[] array = OptionsHelper.LoadTraceWatchlistExpressions(this._persistenceGuid);
                    if (array != this._traceWatchListView.GetSaveState())
                    {
                        this.ClearAll(false);
                        if (array != null)
                        {
                            foreach (TraceWatchItemSaveState traceWatchItemSaveState in array)
                            {
                                // Each saved state is inserted at index 0 of the item collection,
                                // in array order.
                                this.InsertExpression(0, traceWatchItemSaveState);
                            }
                        }
                    }
                }
                finally
                {
                    this._inLoadSaveExpressions = false;
                }
            }
        }

        /// <summary>
        /// Adds each clipboard line as a watch expression. Layout is suspended so that many rows
        /// are added without repeated relayout. Errors are swallowed, and layout is always resumed.
        /// </summary>
        private void Paste()
        {
            if (SystemInstances.Engine.Projects.PrimaryProject != null)
            {
                try
                {
                    this._traceWatchListView.SuspendLayout();
                    IDataObject dataObject = Clipboard.GetDataObject();
                    if (dataObject != null && dataObject.GetDataPresent(DataFormats.StringFormat))
                    {
                        string text = dataObject.GetData(DataFormats.StringFormat) as string;
                        if (text != null)
                        {
                            HelperMethods.AddToWatch(text.Split(new char[] { '\r', '\n' }), this);
                        }
                    }
                    this.SaveExpressions();
                }
                catch (Exception)
                {
                }
                finally
                {
                    this._traceWatchListView.ResumeLayout();
                }
            }
        }

        /// <summary>
        /// Restores option defaults on the selected rows. When no trace color is configured, the
        /// palette color for the row's index in the list is used.
        /// </summary>
        private void ResetToDefault()
        {
            foreach (TraceWatchListViewItem traceWatchListViewItem in this._traceWatchListView.SelectedItems)
            {
                traceWatchListViewItem.AutoScale = OptionsHelper.AutoScale;
                traceWatchListViewItem.ShowGrid = OptionsHelper.ShowGrid;
                traceWatchListViewItem.ShowBinaryViewer = OptionsHelper.ShowBinaryView;
                traceWatchListViewItem.ForeColor = (OptionsHelper.UseSpecificTextColor ? OptionsHelper.DefaultTextColor : SystemColors.ControlText);
                traceWatchListViewItem.ScopeForeColor = (OptionsHelper.UseSpecificTraceColor ? OptionsHelper.DefaultTraceColor : ColorScheme.GetGraphColor(this._traceWatchListView.Items.IndexOf(traceWatchListViewItem)));
            }
            this.SaveExpressions();
        }

        /// <summary>
        /// Writes the current save state under the persistence GUID. The flag set here makes
        /// LoadExpressions return at once if it is reached during this save.
        /// </summary>
        private void SaveExpressions()
        {
            if (this._persistenceGuid != Guid.Empty && !this._inLoadSaveExpressions)
            {
                try
                {
                    this._inLoadSaveExpressions = true;
                    OptionsHelper.SaveTraceWatchlistExpressions(this._persistenceGuid, this._traceWatchListView.GetSaveState());
                }
                finally
                {
                    this._inLoadSaveExpressions = false;
                }
            }
        }

        private void SelectAll()
        {
            this._traceWatchListView.SelectAll();
        }

        /// <summary>
        /// Presets the dialog with the single selected row's text color, and with black otherwise.
        /// Only OK applies the color, but the list is saved in either case.
        /// </summary>
        private void SetTextColor()
        {
            Color color = Color.Black;
            if (this._traceWatchListView.SelectedItems.Count == 1)
            {
                color = (from item in this._traceWatchListView.SelectedItems
                         select item).First<TraceWatchListViewItem>().ForeColor;
            }
            this.colorDialog.Color = color;
            if (this.colorDialog.ShowDialog() == DialogResult.OK)
            {
                foreach (TraceWatchListViewItem traceWatchListViewItem in this._traceWatchListView.SelectedItems)
                {
                    traceWatchListViewItem.ForeColor = this.colorDialog.Color;
                }
            }
            this.SaveExpressions();
        }

        /// <summary>
        /// Same pattern for the trace color, with DodgerBlue as the preset when zero or several
        /// rows are selected.
        /// </summary>
        private void SetTraceColor()
        {
            Color color = Color.DodgerBlue;
            if (this._traceWatchListView.SelectedItems.Count == 1)
            {
                color = (from item in this._traceWatchListView.SelectedItems
                         select item).First<TraceWatchListViewItem>().ScopeForeColor;
            }
            this.colorDialog.Color = color;
            if (this.colorDialog.ShowDialog() == DialogResult.OK)
            {
                foreach (TraceWatchListViewItem traceWatchListViewItem in this._traceWatchListView.SelectedItems)
                {
                    traceWatchListViewItem.ScopeForeColor = this.colorDialog.Color;
                }
            }
            this.SaveExpressions();
        }

        private void ShowBinaryView(bool show)
        {
            foreach (TraceWatchListViewItem traceWatchListViewItem in this._traceWatchListView.SelectedItems)
            {
                traceWatchListViewItem.ShowBinaryViewer = show;
            }
            this.SaveExpressions();
        }

        private void ShowTraceGrid(bool show)
        {
            foreach (TraceWatchListViewItem traceWatchListViewItem in this._traceWatchListView.SelectedItems)
            {
                traceWatchListViewItem.ShowGrid = show;
            }
            this.SaveExpressions();
        }

        /// <summary>
        /// Add and Monitoring Intervals need a primary project. Monitoring Intervals also needs an
        /// application object. Collapse, expand and clear need at least one row, and delete needs a
        /// selection.
        /// </summary>
        private void UpdateButtonStates()
        {
            bool enabled = SystemInstances.Engine.Projects.PrimaryProject != null;
            this.toolStripButtonAdd.Enabled = enabled;
            this.toolStripButtonDelete.Enabled = this.CanDelete;
            this.toolStripButtonCollapseAll.Enabled = this.CanSelectAll;
            this.toolStripButtonExpandAll.Enabled = this.CanSelectAll;
            this.toolStripButtonClearAll.Enabled = this.CanSelectAll;
            this.toolStripMonitoringInterval.Enabled = (enabled && ProjectHelper.FindObject<IApplicationObject>() != null);
        }

        /// <summary>
        /// Pairs each application object ID with the device object found above it. Applications
        /// with no device above them are left out.
        /// </summary>
        private IEnumerable<Tuple<IDeviceObject, Guid>> GetDevicesWithApps()
        {
            List<Tuple<IDeviceObject, Guid>> list = new List<Tuple<IDeviceObject, Guid>>();
            foreach (Guid guid in ProjectHelper.FindAllObjectIds<IApplicationObject>())
            {
                IDeviceObject deviceObject;
                if ((deviceObject = ProjectHelper.FindObjectAbove<IDeviceObject>(guid)) != null)
                {
                    list.Add(new Tuple<IDeviceObject, Guid>(deviceObject, guid));
                }
            }
            return list;
        }
        #endregion


        #region Components
        private IContainer components;

        private ToolStrip toolStrip;

        private ToolStripButton toolStripButtonCollapseAll;

        private ToolStripButton toolStripButtonExpandAll;

        private ToolStripButton toolStripButtonClearAll;

        private ToolStripButton toolStripButtonAdd;

        private ToolStripButton toolStripButtonDelete;

        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripSeparator2;

        private TraceWatchListView _traceWatchListView;

        private ToolStripSeparator toolStripSeparator3;

        private ToolStripButton toolStripButtonOptions;

        private ColorDialog colorDialog;

        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton toolStripMonitoringInterval;

        /// <summary>
        /// Detaching from the system events means the disposed view no longer receives project or
        /// option notifications.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                SystemInstances.Engine.Projects.AfterPrimaryProjectSwitched -= this.Projects_AfterPrimaryProjectSwitched;
                SystemInstances.OptionStorage.OptionChanged -= this.OptionStorage_OptionChanged;
                SystemInstances.OptionStorage.OptionDeleted -= this.OptionStorage_OptionDeleted;
            }
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the toolbar in display order and docks the list view to fill the rest of the
        /// control. Several buttons start disabled until UpdateButtonStates runs. AllowDrop on the
        /// list view is what enables the drag handlers wired here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TraceWatchView));
            this.toolStrip = new ToolStrip();
            this.toolStripButtonAdd = new ToolStripButton();
            this.toolStripButtonDelete = new ToolStripButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.toolStripButtonCollapseAll = new ToolStripButton();
            this.toolStripButtonExpandAll = new ToolStripButton();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.toolStripButtonClearAll = new ToolStripButton();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.toolStripButtonOptions = new ToolStripButton();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.toolStripMonitoringInterval = new ToolStripButton();
            this.colorDialog = new ColorDialog();
            this._traceWatchListView = new TraceWatchListView();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new ToolStripItem[]
            {
                this.toolStripButtonAdd,
                this.toolStripButtonDelete,
                this.toolStripSeparator1,
                this.toolStripButtonCollapseAll,
                this.toolStripButtonExpandAll,
                this.toolStripSeparator2,
                this.toolStripButtonClearAll,
                this.toolStripSeparator3,
                this.toolStripButtonOptions,
                this.toolStripSeparator4,
                this.toolStripMonitoringInterval

            });
            this.toolStrip.Location = new Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new Size(667, 25);
            this.toolStrip.TabIndex = 1;
            this.toolStrip.Text = "toolStrip1";
            this.toolStripButtonAdd.Enabled = false;
            this.toolStripButtonAdd.Image = Properties.Resources.AddTraceWatchSmall;
            this.toolStripButtonAdd.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonAdd.Name = "toolStripButtonAdd";
            this.toolStripButtonAdd.Size = new Size(51, 22);
            this.toolStripButtonAdd.Text = "New";
            this.toolStripButtonAdd.ToolTipText = "New watched item";
            this.toolStripButtonAdd.Click += new EventHandler(this.toolStripButtonAdd_Click);
            this.toolStripButtonDelete.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonDelete.Enabled = false;
            this.toolStripButtonDelete.Image = Properties.Resources.Delete;
            this.toolStripButtonDelete.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonDelete.Name = "toolStripButtonDelete";
            this.toolStripButtonDelete.Size = new Size(23, 22);
            this.toolStripButtonDelete.Text = "Delete";
            this.toolStripButtonDelete.ToolTipText = "Clear watched item";
            this.toolStripButtonDelete.Click += new EventHandler(this.toolStripButtonDelete_Click);
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(6, 25);
            this.toolStripButtonCollapseAll.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonCollapseAll.Enabled = false;
            this.toolStripButtonCollapseAll.Image = Properties.Resources.CollapseAll;
            this.toolStripButtonCollapseAll.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonCollapseAll.Name = "toolStripButtonCollapseAll";
            this.toolStripButtonCollapseAll.Size = new Size(23, 22);
            this.toolStripButtonCollapseAll.Text = "Collapse All";
            this.toolStripButtonCollapseAll.ToolTipText = "Collapse all watched items";
            this.toolStripButtonCollapseAll.Click += new EventHandler(this.toolStripButtonCollapseAll_Click);
            this.toolStripButtonExpandAll.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonExpandAll.Enabled = false;
            this.toolStripButtonExpandAll.Image = ((Image)(resources.GetObject("toolStripButtonExpandAll.Image")));
            this.toolStripButtonExpandAll.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonExpandAll.Name = "toolStripButtonExpandAll";
            this.toolStripButtonExpandAll.Size = new Size(23, 22);
            this.toolStripButtonExpandAll.Text = "Expand All";
            this.toolStripButtonExpandAll.ToolTipText = "Expand all watched items";
            this.toolStripButtonExpandAll.Click += new EventHandler(this.toolStripButtonExpandAll_Click);
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(6, 25);
            this.toolStripButtonClearAll.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonClearAll.Enabled = false;
            this.toolStripButtonClearAll.Image = Properties.Resources.DeleteAll;
            this.toolStripButtonClearAll.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonClearAll.Name = "toolStripButtonClearAll";
            this.toolStripButtonClearAll.Size = new Size(23, 22);
            this.toolStripButtonClearAll.Text = "Delete All";
            this.toolStripButtonClearAll.ToolTipText = "Clear all watched items";
            this.toolStripButtonClearAll.Click += new EventHandler(this.toolStripButtonClearAll_Click);
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new Size(6, 25);
            this.toolStripButtonOptions.Image = Properties.Resources.Settings;
            this.toolStripButtonOptions.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonOptions.Name = "toolStripButtonOptions";
            this.toolStripButtonOptions.Size = new Size(69, 22);
            this.toolStripButtonOptions.Text = "Options";
            this.toolStripButtonOptions.ToolTipText = "Edit default trace watch options";
            this.toolStripButtonOptions.Click += new EventHandler(this.toolStripButtonOptions_Click);
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new Size(6, 25);
            this.toolStripMonitoringInterval.Enabled = false;
            this.toolStripMonitoringInterval.Image = Properties.Resources.MonInterval;
            this.toolStripMonitoringInterval.ImageTransparentColor = Color.Magenta;
            this.toolStripMonitoringInterval.Name = "toolStripMonitoringInterval";
            this.toolStripMonitoringInterval.Size = new Size(134, 22);
            this.toolStripMonitoringInterval.Text = "Monitoring Intervals";
            this.toolStripMonitoringInterval.Click += new EventHandler(this.toolStripMonitoringInterval_Click);
            this.colorDialog.AnyColor = true;
            this.colorDialog.FullOpen = true;
            this._traceWatchListView.AllowDrop = true;
            this._traceWatchListView.AutoScroll = true;
            this._traceWatchListView.BackColor = SystemColors.Window;
            this._traceWatchListView.Dock = DockStyle.Fill;
            this._traceWatchListView.Location = new Point(0, 25);
            this._traceWatchListView.Name = "_traceWatchListView";
            this._traceWatchListView.Padding = new Padding(0, 0, 0, 15);
            this._traceWatchListView.Size = new Size(667, 289);
            this._traceWatchListView.TabIndex = 2;
            this._traceWatchListView.TraceWatchItemCollection = null;
            this._traceWatchListView.ItemDrag += new EventHandler(this.watchListView_ItemDrag);
            this._traceWatchListView.SelectionChanged += new EventHandler(this.watchListView_SelectionChanged);
            this._traceWatchListView.DragDrop += new DragEventHandler(this.watchListView_DragDrop);
            this._traceWatchListView.DragEnter += new DragEventHandler(this.watchListView_DragEnter);
            this._traceWatchListView.MouseUp += new MouseEventHandler(this.watchListView_MouseUp);
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._traceWatchListView);
            this.Controls.Add(this.toolStrip);
            this.DoubleBuffered = true;
            this.Name = "TraceWatchView";
            this.Size = new Size(667, 314);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion


        #region Fields
        private string _caption;
        private DockingPosition _defaultDockingPosition;
        /// <summary>
        /// Guards LoadExpressions and SaveExpressions against each other. It is set only inside
        /// their try blocks and cleared in their finally blocks.
        /// </summary>
        private bool _inLoadSaveExpressions;
        /// <summary>
        /// True only while ItemDrag's DoDragDrop call is running.
        /// </summary>
        private bool _isLocalDragDrop;
        private Icon _largeIcon;
        /// <summary>
        /// When empty, nothing is loaded or saved.
        /// </summary>
        private Guid _persistenceGuid;
        private DockingPosition _possibleDockingPositions;
        private Icon _smallIcon;
        private TraceWatchItemCollection _traceWatchItemCollection;
        #endregion


        #region Public Properties

        /// <summary>
        /// The argument formatter properties return null.
        /// </summary>
        public IInputAssistantArgumentsFormatter ActionArgumentsFormatter => null;

        public string Caption => this._caption;

        public Control Control => this;

        public DockingPosition DefaultDockingPosition => this._defaultDockingPosition;

        public string Description => this._caption;

        public IInputAssistantArgumentsFormatter FunctionArgumentsFormatter => null;

        public IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter => null;

        public string InstancePath
        {
            get
            {
                return this._traceWatchItemCollection.InstancePath;
            }
            set
            {
                this._traceWatchItemCollection.InstancePath = value;
            }
        }

        /// <summary>
        /// True only when exactly one row is selected in a writable view.
        /// </summary>
        public bool IsEnabled => !this.ReadOnly && this._traceWatchListView.SelectedItems.Count == 1;

        public Icon LargeIcon => this._largeIcon;

        public IInputAssistantArgumentsFormatter MethodArgumentsFormatter => null;

        public Control[] Panes => new Control[] { this };

        /// <summary>
        /// Setting this does not reload the list; callers use Refill for that.
        /// </summary>
        public Guid PersistenceGuid
        {
            get
            {
                return this._persistenceGuid;
            }
            set
            {
                this._persistenceGuid = value;
            }
        }

        public DockingPosition PossibleDockingPositions => this._possibleDockingPositions;

        public IInputAssistantArgumentsFormatter ProgramArgumentsFormatter => null;

        /// <summary>
        /// The getter returns false and the setter ignores its value, so every ReadOnly check in
        /// this class passes.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public int SelectedItemCount => this._traceWatchListView.SelectedItems.Count;

        public Icon SmallIcon => this._smallIcon;
        #endregion


        #region Public Methods

        /// <summary>
        /// Number-specific commands need CanToggleNumberViews. Text color and reset need any
        /// deletable selection. Unknown GUIDs return false.
        /// </summary>
        public bool CanExecuteCustomCommand(Guid commandGuid)
        {
            if (commandGuid == Guids.AutoScaleCommand)
            {
                return this.CanToggleNumberViews;
            }
            if (commandGuid == Guids.ShowBinaryViewCommand)
            {
                return this.CanToggleNumberViews;
            }
            if (commandGuid == Guids.ShowTraceGridCommand)
            {
                return this.CanToggleNumberViews;
            }
            if (commandGuid == Guids.SetTextColorCommand)
            {
                return this.CanDelete;
            }
            if (commandGuid == Guids.SetTraceColorCommand)
            {
                return this.CanToggleNumberViews;
            }
            return commandGuid == Guids.ResetToDefaultCommand && this.CanDelete;
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            if (commandGuid == MachineControlStudioGuids.CommandGuids.Elrevia.EditCutCommand)
            {
                return this.CanCut;
            }
            if (commandGuid == MachineControlStudioGuids.CommandGuids.Elrevia.EditCopyCommand)
            {
                return this.CanCopy;
            }
            if (commandGuid == MachineControlStudioGuids.CommandGuids.Elrevia.EditPasteCommand)
            {
                return this.CanPaste;
            }
            if (commandGuid == MachineControlStudioGuids.CommandGuids.Elrevia.EditDeleteCommand)
            {
                return this.CanDelete;
            }
            return commandGuid == MachineControlStudioGuids.CommandGuids.Elrevia.EditSelectAllCommand && this.CanSelectAll;
        }

        public void EnableVisibilityChangeNotification()
        {
        }

        /// <summary>
        /// Each toggle inverts the all-selected state. If every selected row has the flag, all are
        /// cleared; if the selection is mixed, all are set.
        /// </summary>
        public void ExecuteCustomCommand(Guid commandGuid)
        {
            if (commandGuid == Guids.AutoScaleCommand)
            {
                this.AutoScale(!this.AutoScaleToggleState);
            }
            if (commandGuid == Guids.ShowBinaryViewCommand)
            {
                this.ShowBinaryView(!this.ShowBinaryViewToggleState);
            }
            if (commandGuid == Guids.ShowTraceGridCommand)
            {
                this.ShowTraceGrid(!this.ShowTraceGridToggleState);
            }
            if (commandGuid == Guids.SetTextColorCommand)
            {
                this.SetTextColor();
            }
            if (commandGuid == Guids.SetTraceColorCommand)
            {
                this.SetTraceColor();
            }
            if (commandGuid == Guids.ResetToDefaultCommand)
            {
                this.ResetToDefault();
            }
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            if (commandGuid == FenveZa.MachineControlStudio.Common.Guids.CommandGuids.Elrevia.EditCutCommand)
            {
                this.Cut();
                return;
            }
            if (commandGuid == FenveZa.MachineControlStudio.Common.Guids.CommandGuids.Elrevia.EditCopyCommand)
            {
                this.Copy();
                return;
            }
            if (commandGuid == FenveZa.MachineControlStudio.Common.Guids.CommandGuids.Elrevia.EditPasteCommand)
            {
                this.Paste();
                return;
            }
            if (commandGuid == FenveZa.MachineControlStudio.Common.Guids.CommandGuids.Elrevia.EditDeleteCommand)
            {
                this.Delete();
                return;
            }
            if (commandGuid == FenveZa.MachineControlStudio.Common.Guids.CommandGuids.Elrevia.EditSelectAllCommand)
            {
                this.SelectAll();
            }
        }

        /// <summary>
        /// Unknown command GUIDs report false.
        /// </summary>
        public bool GetCustomCommandToggleState(Guid commandGuid)
        {
            if (commandGuid == Guids.AutoScaleCommand)
            {
                return this.AutoScaleToggleState;
            }
            if (commandGuid == Guids.ShowBinaryViewCommand)
            {
                return this.ShowBinaryViewToggleState;
            }
            return commandGuid == Guids.ShowTraceGridCommand && this.ShowTraceGridToggleState;
        }

        public string[] GetExpressions()
        {
            return this._traceWatchItemCollection.GetAllExpressions();
        }

        public IInputAssistantCategory[] GetInputAssistantCategories()
        {
            return new IInputAssistantCategory[] { CoreHelper.CreateInstanceSafe<IInputAssistantCategory>(Guids.WatchVariablesInputAssistantCategory) };
        }

        /// <summary>
        /// Replaces the first selected row's expression with the assistant's text after adding the
        /// device application prefix. When the utilities interface is unavailable, nothing changes,
        /// but the list is still saved.
        /// </summary>
        public void InputAssistantCompleted(string text)
        {
            TraceWatchListViewItem traceWatchListViewItem = this._traceWatchListView.SelectedItems.FirstOrDefault<TraceWatchListViewItem>();
            if (traceWatchListViewItem != null)
            {
                IPreCompileUtilities7 preCompileUtilities = CoreHelper.GetSystemInstance<ILanguageModelUtilities2>().PreCompileUtils as IPreCompileUtilities7;
                if (preCompileUtilities != null)
                {
                    text = preCompileUtilities.AddDeviceApplicationPrefix(text);
                    traceWatchListViewItem.ChangeExpression(text);
                    this._traceWatchListView.UpdateColumnWidths();
                }
            }
            this.SaveExpressions();
        }

        /// <summary>
        /// Adds a model item at the given index and appends a matching row with the given look. The
        /// row is hooked to CollapsedChanged so collapse changes are saved.
        /// </summary>
        private void InsertExpression(int index, string expression, bool autoScale, bool showTraceGrid, bool showBinaryViewer, Color foreColor, Color scopeForeColor, bool isCollapsed)
        {
            TraceWatchItem traceWatchItem = this._traceWatchItemCollection.InsertExpression(index, expression);
            TraceWatchListViewItem item = new TraceWatchListViewItem(traceWatchItem, expression)
            {
                AutoScale = autoScale,
                ShowGrid = showTraceGrid,
                ShowBinaryViewer = showBinaryViewer,
                ForeColor = foreColor,
                ScopeForeColor = scopeForeColor,
                IsCollapsed = isCollapsed,
                SampleInterval = (int)TimeSpan.FromTicks(traceWatchItem.MonitoringIntervalTicks).TotalMilliseconds
            };
            item.CollapsedChanged += this.control_CollapsedChanged;
            this._traceWatchListView.Add(item);
            this.UpdateButtonStates();
            this.SaveExpressions();
        }

        public void InsertExpression(int index, TraceWatchItemSaveState saveState)
        {
            this.InsertExpression(index, saveState.Expression, saveState.AutoScale, saveState.ShowTraceGrid, saveState.ShowBinaryView, saveState.ForeColor, saveState.ScopeForeColor, saveState.IsCollapsed);
        }

        public void InsertExpression(int index, string expression)
        {
            // New expressions take option defaults. Without a configured trace color, the palette
            // color for the current row count is used, so the n-th row gets the n-th graph color.
            this.InsertExpression(index, expression, OptionsHelper.AutoScale, OptionsHelper.ShowGrid, OptionsHelper.ShowBinaryView, OptionsHelper.UseSpecificTextColor ? OptionsHelper.DefaultTextColor : SystemColors.ControlText, OptionsHelper.UseSpecificTraceColor ? OptionsHelper.DefaultTraceColor : ColorScheme.GetGraphColor(this._traceWatchListView.Count), false);
        }

        public void OnVisibilityChanged(bool visible)
        {
            this.EnableWatchListNodes();
        }

        public void Refill()
        {
            this.LoadExpressions();
        }

        public bool SelectExpression(string expression, bool exclusive)
        {
            this.Focus();
            // Focusing first makes the selection show with its focused highlight.
            return this._traceWatchListView.SelectItem(expression, exclusive);
        }

        /// <summary>
        /// Stores what the framework supplies for the caption, icons and docking; the matching
        /// properties return these values. Description returns the caption.
        /// </summary>
        public void SetAppearance(Icon smallIcon, Icon largeIcon, string stCaption, DockingPosition defaultDockingPosition, DockingPosition possibleDockingPositions, BorderStyle borderStyle)
        {
            this._smallIcon = smallIcon;
            this._largeIcon = largeIcon;
            this._caption = stCaption;
            this._defaultDockingPosition = defaultDockingPosition;
            this._possibleDockingPositions = possibleDockingPositions;
            this._traceWatchListView.BorderStyle = borderStyle;
        }
        #endregion
    }
}
