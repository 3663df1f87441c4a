/*
 * Lets the user build an ordered list of I/O modules for a coupler and set an optional network
 * address for it. The modules can be added by hand from a catalog or filled in by a network scan
 * of the coupler. Each module is kept twice, as a row in a DataTable and as an IoModuleItem
 * control in a flow panel. Add, remove, move and clear all keep the two in the same order, and
 * they write each item's control index back into its ModuleIndex. Device-name and coupler checks
 * enable or disable the parent form's OK button through AllowParentOK.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using FenveZa.ElreVia.Plugins.Common.Annotations;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.CommsServer;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.NetworkScanner;

namespace FenveZa.MachineControlStudio.ProjectWizards.Controls
{
    using System;
    using System.Data;
    using System.Drawing;
    using System.Linq;
    using System.Text;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.DeviceObject;

    public class IoWizard : UserControl
    {
        private const string ModuleColIdent = "Module";
        private const string DescColIdent = "Description";
        /// <summary>
        /// Upper bound on the total module count, checked only by the manual Add button.
        /// </summary>
        private const int MaxSlices = 63;
        /// <summary>
        /// Text shown in the address label while no address is chosen; SetAddressButton_Click
        /// compares against it to decide whether to pass a preset.
        /// </summary>
        private const string AddressDefaultValue = "Not set";

        /// <summary>
        /// One row per module, in the same order as the IoModuleItem controls in sliceLayoutPanel;
        /// only the Module column is filled by AddModule.
        /// </summary>
        private DataTable _initialSliceOptions;
        /// <summary>
        /// Maps a catalog device name to its lookup key; filled on Load and read by AddModule to
        /// find the device's image and description.
        /// </summary>
        private Dictionary<string, DeviceIdAndType> _slicesAndLookupKey;
        /// <summary>
        /// Module count, kept in step with the table: set from Rows.Count after adds and
        /// decremented by the control-removed handler.
        /// </summary>
        private int _numberOfSlices;
        private bool _isScanning;
        /// <summary>
        /// Height of a horizontal scrollbar, by which the slice panel grows or shrinks when its
        /// scrollbar appears or disappears.
        /// </summary>
        private int _expHeight;
        /// <summary>
        /// Last seen visibility of the panel's horizontal scrollbar; a change from this value
        /// triggers ResizeForScroll.
        /// </summary>
        private bool _hScrollVisible;

        public DataTable InitialSliceOptions
        {
            get { return _initialSliceOptions; }
        }

        public string DeviceName { get; set; }

        public string ModuleColId
        {
            get { return ModuleColIdent; }
        }

        public Dictionary<string, DeviceIdAndType> SliceAndLookupKey
        {
            get { return _slicesAndLookupKey; }
        }

        public int SelectedModuleIndex { get; set; }

        public int NumberOfModules
        {
            get { return _numberOfSlices; }
        }

        public Tuple<string, string> SelectedCoupler
        {
            // Null until a coupler is picked; items are (display name, device id) tuples, with the
            // name shown through DisplayMember.
            get { return ioCouplerSelection.SelectedItem as Tuple<string, string>; }
        }

        public Tuple<CommsAddress, Protocol> CommsAddressAndProtocol { get; private set; }

        public bool IsScanning
        {
            get { return _isScanning; }
            // Disables the Populate button for as long as a scan is running, so a second scan
            // cannot be started meanwhile.
            private set
            {
                _isScanning = value;
                populateModulesButton.Enabled = !_isScanning;
            }
        }

        public IoWizard()
        {
            this.InitializeComponent();
            // Captured before any module is added, so later comparisons detect the scrollbar
            // appearing or disappearing.
            this._expHeight = SystemInformation.HorizontalScrollBarHeight;
            this._hScrollVisible = this.sliceLayoutPanel.HorizontalScroll.Visible;
            this.SetupDataTable();
            this.availableSlices.SelectedIndexChanged += this.AvailableSlices_SelectedIndexChanged;

            this._numberOfSlices = 0;
            this._slicesAndLookupKey = new Dictionary<string, DeviceIdAndType>();

            // Each known coupler becomes a (name, device id) item; the id is the second tuple
            // item, read back through SelectedCoupler.
            foreach (var device in DeviceHelper.FenveZaIoCouplers)
            {
                this.ioCouplerSelection.Items.Add(new Tuple<string, string>(device.Value.DeviceInfo.Name, device.Key.DeviceId));
            }

            // Select the coupler if it's the only option available
            if (this.ioCouplerSelection.Items.Count == 1)
            {
                this.ioCouplerSelection.SelectedIndex = 0;
            }
        }

        private void AvailableSlices_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Resets the count to 1 whenever a different module type is picked.
            this.noSelectedSlicesSpinner.Value = 1;
        }

        private void IoWizardCtrlLoaded(object sender, EventArgs e)
        {
            this._deviceNameTextBox.Text = this.DeviceName;

            // Builds the combo text as the device name plus an optional bracketed summary, e.g. a
            // name followed by " (Digital In 16 Pt)"; the name alone is the lookup key.
            IDictionary<DeviceIdAndType, IDeviceDescription> availableSlices = DeviceHelper.FenveZaIoSlices;
            foreach (var slice in availableSlices)
            {
                string ddfDescription;
                if (slice.Value.DeviceInfo.Name.Contains("GT-7"))
                {
                    //This is GT-7. Need to set the Description
                    ddfDescription = " (Power Module)";
                }
                else
                {
                    //Parse the Description value from the Ddf file.
                    string summaryString = GetAbvModuleSummaryFromDescription(slice.Value.DeviceInfo.Description);
                    // A description with no comma yields null, so the entry shows the bare name.
                    ddfDescription = summaryString == null ? string.Empty : " (" + summaryString + ")";
                }

                this.availableSlices.Items.Add(slice.Value.DeviceInfo.Name + ddfDescription);
                // Dictionary.Add throws if two catalog entries share a name.
                this._slicesAndLookupKey.Add(slice.Value.DeviceInfo.Name, slice.Key);

            }

            if (this.availableSlices.Items.Count == 0)
            {
                // Ensure if no modules are available the "Add" button is disabled.
                this.EnableDisableAddModules("None available", false);
            }

            // Safe even with an empty catalog, because EnableDisableAddModules has just added the
            // "None available" placeholder item.
            this.availableSlices.SelectedIndex = 0;
            this.SetScanStatusMessage("None", null);
        }

        private void addModulesButton_Click(object sender, EventArgs e)
        {
            if (this.SelectedCoupler == null)
            {
                // If the coupler has not been set, show the warning but return to stop adding until it has been selected.
                this.CouplerWarning(true);
                return;
            }

            // The whole batch is refused, without a message, if it would pass MaxSlices: with 60
            // modules a count of 3 is accepted (63) but 4 is not (64).
            if (!string.IsNullOrEmpty(this.availableSlices.SelectedItem.ToString()) &&
                this.noSelectedSlicesSpinner.Value > 0 && ((int)this.noSelectedSlicesSpinner.Value + this._numberOfSlices) <= MaxSlices)
            {
                for (int i = 1; i <= this.noSelectedSlicesSpinner.Value; i++)
                {
                    // Splitting on a space keeps only the part before the bracketed summary, e.g.
                    // "ABC (Digital In 16 Pt)" gives "ABC".
                    this.AddModule(this.availableSlices.SelectedItem.ToString().Split(' ')[0]);
                }

                // AddModule does not change the count, so it is taken from the table rows here,
                // and only when the batch keeps the total at or below MaxSlices.
                this._numberOfSlices = this._initialSliceOptions.Rows.Count;
            }
        }

        /// <summary>
        /// Remove the slice's row and move the focus when a slice is removed.
        /// </summary>
        /// <param name="sender"><see cref="FlowLayoutPanel"/></param>
        /// <param name="e"> <see cref="ControlEventArgs"/></param>
        private void sliceLayoutPanel_ControlRemoved(object sender, ControlEventArgs e)
        {
            // Relies on ModuleIndex matching the removed control's former position, since it
            // selects the table row to drop.
            if (e.Control is IoModuleItem slice)
            {
                int removeIndex = slice.ModuleIndex;
                this._numberOfSlices--;
                this._initialSliceOptions.Rows.Remove(this._initialSliceOptions.Rows[removeIndex]);
                // After a removal every later control shifts down one place, so all indexes are
                // rewritten from the panel order.
                foreach (IoModuleItem module in this.sliceLayoutPanel.Controls.OfType<IoModuleItem>())
                {
                    module.ModuleIndex = this.sliceLayoutPanel.Controls.IndexOf(module);
                }

                if (this._hScrollVisible != this.sliceLayoutPanel.HorizontalScroll.Visible)
                {
                    this.ResizeForScroll(false);
                }

                // Focus goes to the module left of the removed one, or to the new first module
                // when index 0 went; nothing is focused once the list is empty.
                if (this._numberOfSlices > 0)
                {
                    if (removeIndex > 0)
                    {
                        this.sliceLayoutPanel.Controls[removeIndex - 1].Focus();
                    }
                    else
                    {
                        this.sliceLayoutPanel.Controls[0].Focus();
                    }
                }
            }
        }

        private void moveModLeftButton_Click(object sender, EventArgs e)
        {
            if (this._numberOfSlices == 0)
            {
                return;
            }

            // At the left end nothing moves, but the selected module gets focus back.
            if (this.SelectedModuleIndex != 0)
            {
                this.MoveModule(this.SelectedModuleIndex - 1);
            }
            else
            {
                this.sliceLayoutPanel.Controls[this.SelectedModuleIndex].Focus();
            }
        }

        private void moveModRightButton_Click(object sender, EventArgs e)
        {
            if (this._numberOfSlices == 0)
            {
                return;
            }

            // At the right end (index count − 1) nothing moves, only focus is restored.
            if (this.SelectedModuleIndex < (this._numberOfSlices - 1))
            {
                this.MoveModule(this.SelectedModuleIndex + 1);
            }
            else
            {
                this.sliceLayoutPanel.Controls[this.SelectedModuleIndex].Focus();
            }
        }

        private void SetAddressButton_Click(object sender, EventArgs e)
        {
            if (this.SelectedCoupler == null)
            {
                // If the coupler has not been set, show the warning but return to stop adding until it has been selected.
                this.CouplerWarning(true);
                return;
            }

            // The label text doubles as the stored address; the default text means "none", so null
            // is passed and no preset is offered.
            string currentAddress = this.ipAddressLab.Text != AddressDefaultValue
                ? this.ipAddressLab.Text : null;

            Tuple<string, Tuple<CommsAddress, Protocol>> result = ProjectWizardHelper.CreateAddress(isEthernetOnly: true, presetAddress: currentAddress);
            // A null result leaves both the label and CommsAddressAndProtocol unchanged.
            if (result != null)
            {
                this.ipAddressLab.Text = result.Item1;
                this.CommsAddressAndProtocol = result.Item2;
            }
        }

        private void IoCouplerSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Any selection change clears the coupler warning and re-evaluates the OK button.
            this.CouplerWarning(false);
        }

        private void PopulateModulesButton_Click(object sender, EventArgs e)
        {
            // Both parts of the address set by SetAddressButton_Click are needed; otherwise the
            // scan is not started and a red status is shown.
            if (this.CommsAddressAndProtocol?.Item1 == null || this.CommsAddressAndProtocol?.Item2 == null)
            {
                this.SetScanStatusMessage("Address not set", Color.Red);
                return;
            }

            INetworkCouplerScanner compScanner = ComponentManager.Singleton.CreateInstance<INetworkCouplerScanner>(new Guid("{CDF02AF1-9D7C-4C29-9594-C66713904620}"));
            // Subscribed before Go is called, so the handler is in place whenever completion is
            // raised; the handler unsubscribes itself.
            compScanner.CouplerScannerComplete += this.Scanner_CouplerScannerComplete;
            var scanInProgress = compScanner.Go(42007, 68, this.CommsAddressAndProtocol.Item2, this.CommsAddressAndProtocol.Item1);
            // Existing modules are cleared only when Go reports the scan started, so a failed
            // start keeps the current list.
            if (scanInProgress)
            {
                this.IsScanning = true;
                this.SetScanStatusMessage("Scanning", null);
                this.ClearAllModules();
            }
        }

        private void Scanner_CouplerScannerComplete(object sender, CouplerScannerCompleteArgs e)
        {
            var timedOut = false;
            try
            {
                if (sender is INetworkCouplerScanner scanner)
                {
                    // Detaching here stops a scanner instance from calling back into this control
                    // again.
                    scanner.CouplerScannerComplete -= this.Scanner_CouplerScannerComplete;
                }

                timedOut = e.NetworkCoupler.ScanStatus == CouplerScanStatus.TimedOut;

                if (timedOut)
                {
                    // A timed-out scan still falls through to add whatever modules it reported.
                    this.SetScanStatusMessage("Scan timed out", Color.Red);
                }

                // Add the fitted modules
                foreach (INetworkCouplerModule module in e.NetworkCoupler.FittedModules)
                {
                    // Skip modules without a known description
                    string name = module.ModuleDescription?.DeviceInfo?.Name;
                    if (name != null)
                    {
                        // AddModule needs the name as a key in _slicesAndLookupKey; a name missing
                        // from the catalog makes the indexer throw.
                        this.AddModule(name);
                        // The count follows the table rows, one per module added to the panel.
                        this._numberOfSlices = this._initialSliceOptions.Rows.Count;
                    }
                }
            }
            finally
            {
                // Runs even if adding modules throws, so the Populate button is always re-enabled;
                // the status resets to "None" only when the red timeout message is not showing.
                this.IsScanning = false;
                if (!timedOut)
                {
                    this.SetScanStatusMessage("None", null);
                }
            }
        }

        private void _deviceNameTextBox_TextChanged(object sender, EventArgs e)
        {
            // An invalid name shows an error and disables the parent's OK button; DeviceName keeps
            // its last valid value.
            if (!ProjectHelper.IsValidObjectName(this._deviceNameTextBox.Text))
            {
                this.errorProvider1.SetError(this._deviceNameTextBox, "Invalid device name");
                this.AllowParentOK(false);
                return;
            }

            this.errorProvider1.Clear();
            this.DeviceName = this._deviceNameTextBox.Text;
            this.AllowParentOK(true);
        }

        private void IoCouplerSelection_Leave(object sender, EventArgs e)
        {
            // Lets typed text pick a coupler: the first item whose display name matches
            // case-insensitively is selected, which also raises SelectedIndexChanged.
            if (this.ioCouplerSelection.SelectedItem == null)
            {
                foreach (var item in this.ioCouplerSelection.Items)
                {
                    if (((Tuple<string, string>)item).Item1.ToUpper() == this.ioCouplerSelection.Text.ToUpper())
                    {
                        this.ioCouplerSelection.SelectedItem = item;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Move the module to a new index.
        /// </summary>
        /// <param name="newIndex"> Index position to move module to. </param>
        public void MoveModule(int newIndex)
        {
            // Moves both the control and its table row so the two orders stay aligned; e.g.
            // selected 2, target 1: control 2 becomes child 1, row 2 is copied, removed and the
            // copy inserted at 1.
            if (this.SelectedModuleIndex != newIndex)
            {
                // Clamps the target into the valid range before any change is made.
                newIndex = this.VerifyMoveIndex(newIndex);

                this.sliceLayoutPanel.Controls.SetChildIndex(this.sliceLayoutPanel.Controls[this.SelectedModuleIndex], newIndex);

                // The values are copied into a new row first so they survive the original row's
                // removal; the insert position simplifies to newIndex.
                DataRow cloned = this.CloneDataRow(this._initialSliceOptions.Rows[this.SelectedModuleIndex]);
                this._initialSliceOptions.Rows.Remove(this._initialSliceOptions.Rows[this.SelectedModuleIndex]);
                this._initialSliceOptions.Rows.InsertAt(cloned, this.SelectedModuleIndex + (newIndex - this.SelectedModuleIndex));

                ((IoModuleItem)this.sliceLayoutPanel.Controls[newIndex]).ExternalSetFocus(this);

                // Every item's ModuleIndex is refreshed because a move shifts all modules between
                // the old and new positions.
                foreach (IoModuleItem slice in this.sliceLayoutPanel.Controls.OfType<IoModuleItem>())
                {
                    slice.ModuleIndex = this.sliceLayoutPanel.Controls.IndexOf(slice);
                }
            }
        }

        public void UnHighlightAllModules()
        {
            foreach (IoModuleItem slice in this.sliceLayoutPanel.Controls)
            {
                slice.UnHighlightModule();
            }
        }

        private void SetupDataTable()
        {
            this._initialSliceOptions = new DataTable();
            this._initialSliceOptions.Columns.AddRange(new[]
                {
                    new DataColumn(ModuleColIdent, typeof(string)),
                    new DataColumn(DescColIdent, typeof(string)),
                }
            );
        }

        /// <summary>
        /// Disabling adds the reason as a placeholder item and zeroes the count; enabling clears
        /// all items, so the caller must refill the list.
        /// </summary>
        private void EnableDisableAddModules([CanBeNull] string reason, bool enable)
        {
            if (!enable)
            {
                this.availableSlices.Items.Add(reason ?? string.Empty);
                this.noSelectedSlicesSpinner.Value = 0;
            }
            else
            {
                this.availableSlices.Items.Clear();
            }

            this.noSelectedSlicesSpinner.Enabled = this.availableSlices.Enabled = this.addModulesButton.Enabled = enable;
        }

        private void ResizeForScroll(bool expand)
        {
            // Grows the panel by one scrollbar height when a scrollbar has appeared and shrinks it
            // by the same amount when one has gone, then records the new visibility.
            int hExpansion = expand ? this._expHeight : -this._expHeight;
            this.sliceLayoutPanel.Height += hExpansion;
            this._hScrollVisible = this.sliceLayoutPanel.HorizontalScroll.Visible;
        }

        /// <summary>
        /// Copies values column by column into a fresh row from the same table, so the copy has the
        /// same schema and can be inserted there.
        /// </summary>
        private DataRow CloneDataRow(DataRow sourceRow)
        {
            DataRow cloned = this._initialSliceOptions.NewRow();
            for (int i = 0; i < sourceRow.ItemArray.Length; i++)
            {
                cloned[i] = sourceRow[i];
            }

            return cloned;
        }

        /// <summary>
        /// Clamps to 0..NumberOfModules−1; with five modules, 7 becomes 4 and −1 becomes 0.
        /// </summary>
        private int VerifyMoveIndex(int proposedIndex)
        {
            if (proposedIndex >= this.NumberOfModules)
            {
                return this.NumberOfModules - 1;
            }

            return proposedIndex < 0 ? 0 : proposedIndex;
        }

        private void ClearAllModules()
        {
            // Indexes are refreshed first so that the control-removed handler, which drops table
            // rows by ModuleIndex, sees current positions while Clear removes the controls.
            foreach (IoModuleItem module in this.sliceLayoutPanel.Controls.OfType<IoModuleItem>())
            {
                module.ModuleIndex = this.sliceLayoutPanel.Controls.IndexOf(module);
            }

            this.sliceLayoutPanel.Controls.Clear();
            this.SelectedModuleIndex = 0;
        }

        private void AddModule(string module)
        {
            // The image and description come from the catalog entry whose key matches the name; if
            // none matches, both stay null.
            var slice = DeviceHelper.FenveZaIoSlices.FirstOrDefault(s => s.Key.Equals(this._slicesAndLookupKey[module]));
            var image = slice.Value?.DeviceInfo?.Image;
            var toolTip = slice.Value?.DeviceInfo?.Description;
            // The table row and the control are added together, so both stay in the same order;
            // without an image the control shows the module's name only.
            this._initialSliceOptions.Rows.Add(new object[] { module });
            this.sliceLayoutPanel.Controls.Add(new IoModuleItem(module, image, toolTip));
            // Adding can make the horizontal scrollbar appear, which is what triggers the panel to
            // grow.
            if (this._hScrollVisible != this.sliceLayoutPanel.HorizontalScroll.Visible)
            {
                this.ResizeForScroll(true);
            }
        }

        /// <summary>
        /// Hiding the warning re-enables OK only if the device name is also valid, so clearing one
        /// error does not mask the other.
        /// </summary>
        private void CouplerWarning(bool show)
        {
            if (show)
            {
                this.errorProvider2.SetError(this.ioCouplerSelection, "Invalid or no coupler selected");
                this.AllowParentOK(false);
                return;
            }

            this.errorProvider2.Clear();
            this.AllowParentOK(ProjectHelper.IsValidObjectName(this._deviceNameTextBox.Text));
        }

        private void SetScanStatusMessage(string status, Color? labelColour)
        {
            this.scanStatusLabel.Text = "Status: " + status;
            // A null colour resets the label to black, so an earlier red message does not carry
            // over.
            this.scanStatusLabel.ForeColor = labelColour ?? Color.Black;
        }

        /// <summary>
        /// Builds a short label from a comma-separated description: a type part ("Digital In",
        /// "Relay Out") plus a count part ("16 Pt", "4 Ch"), taken from the first segments that
        /// supply both. E.g. "Digital Input, 16 Points, 24VDC" gives "Digital In 16 Pt". Returns
        /// null if nothing matched.
        /// </summary>
        private string GetAbvModuleSummaryFromDescription(string ddfDescription)
        {
            var strSplit = ddfDescription.Split(',');
            if (strSplit.Length <= 1)
            {
                return null;
            }

            var summaryString = new StringBuilder();
            string typeString = null;
            string channelOrPointString = null;

            if (ddfDescription.ToLower().Contains("stepping motor"))
            {
                //Stepper
                summaryString.Append("Stepper Module");
            }

            // When "encoder module" appears, the segment scan is skipped and only the encoder
            // label is used.
            if (ddfDescription.ToLower().Contains("encoder module"))
            {
                //Special case for CT-GTM-550
                summaryString.Append("Encoder Module");
            }
            else
            {
                foreach (var str in strSplit)
                {
                    var lwrSplit = str.ToLower().Trim();
                    if (lwrSplit.Contains("digital") || lwrSplit.Contains("analog") || lwrSplit.Contains("relay"))
                    {
                        if (lwrSplit.Contains("input"))
                        {
                            // The type word is the first token of the segment as written, keeping
                            // its original case, e.g. "Digital Input" gives "Digital In".
                            typeString = str.Split(' ')[0] + " In";
                        }
                        else if (lwrSplit.Contains("output"))
                        {
                            typeString = str.Split(' ')[0] + " Out";
                        }
                    }

                    if (lwrSplit.Contains("points"))
                    {
                        // The count is the first token of the trimmed, lower-cased segment, e.g. "
                        // 16 Points" gives "16 Pt".
                        channelOrPointString = lwrSplit.Split(' ')[0] + " Pt";
                    }
                    else if (lwrSplit.Contains("channels"))
                    {
                        channelOrPointString = lwrSplit.Split(' ')[0] + " Ch";
                    }

                    // Stops at the first segment after which both parts are known; later segments
                    // are ignored.
                    if (typeString != null && channelOrPointString != null)
                    {
                        //Matched In | Out and Pt | Ch
                        summaryString.Append(typeString + " " + channelOrPointString);
                        break;
                    }
                }
            }

            return summaryString.Length > 0 ? summaryString.ToString() : null;
        }

        /// <summary>
        /// Looks up the child named "_okButton" on either known wizard form; any other parent form
        /// is left unchanged.
        /// </summary>
        private void AllowParentOK(bool allow)
        {
            if (this.ParentForm is DriveProjectWizardForm form)
            {
                form.Controls["_okButton"].Enabled = allow;
                return;
            }

            if (this.ParentForm is OptionModuleProjectWizardForm optionWizardForm)
            {
                optionWizardForm.Controls["_okButton"].Enabled = allow;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(IoWizard));
            this.moveModRightButton = new System.Windows.Forms.Button();
            this.moveModLeftButton = new System.Windows.Forms.Button();
            this.moveModuleLabel = new System.Windows.Forms.Label();
            this.modulesToBeAddedLabel = new System.Windows.Forms.Label();
            this.sliceLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.addModulesGroupBox = new System.Windows.Forms.GroupBox();
            this.addModulesButton = new System.Windows.Forms.Button();
            this.moduleTypeLabel = new System.Windows.Forms.Label();
            this.numberOfModsLabel = new System.Windows.Forms.Label();
            this.noSelectedSlicesSpinner = new System.Windows.Forms.NumericUpDown();
            this.availableSlices = new System.Windows.Forms.ComboBox();
            this._deviceNameTextBox = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.couplerTypeLabel = new System.Windows.Forms.Label();
            this.ioCouplerSelection = new System.Windows.Forms.ComboBox();
            this.ipAddressLabel = new System.Windows.Forms.Label();
            this.addressPanel = new System.Windows.Forms.Panel();
            this.setAddressButton = new System.Windows.Forms.Button();
            this.ipAddressLab = new System.Windows.Forms.Label();
            this.scanModulesGroupBox = new System.Windows.Forms.GroupBox();
            this.scanStatusPanel = new System.Windows.Forms.Panel();
            this.scanStatusLabel = new System.Windows.Forms.Label();
            this.populateModulesButton = new System.Windows.Forms.Button();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProvider2 = new System.Windows.Forms.ErrorProvider(this.components);
            this.addModulesGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.noSelectedSlicesSpinner)).BeginInit();
            this.addressPanel.SuspendLayout();
            this.scanModulesGroupBox.SuspendLayout();
            this.scanStatusPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider2)).BeginInit();
            this.SuspendLayout();
            // 
            // moveModRightButton
            // 
            this.moveModRightButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.moveModRightButton.Location = new System.Drawing.Point(537, 222);
            this.moveModRightButton.Name = "moveModRightButton";
            this.moveModRightButton.Size = new System.Drawing.Size(18, 20);
            this.moveModRightButton.TabIndex = 26;
            this.moveModRightButton.Text = ">";
            this.moveModRightButton.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.moveModRightButton.UseVisualStyleBackColor = true;
            this.moveModRightButton.Click += new System.EventHandler(this.moveModRightButton_Click);
            // 
            // moveModLeftButton
            // 
            this.moveModLeftButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.moveModLeftButton.Location = new System.Drawing.Point(435, 222);
            this.moveModLeftButton.Name = "moveModLeftButton";
            this.moveModLeftButton.Size = new System.Drawing.Size(18, 20);
            this.moveModLeftButton.TabIndex = 25;
            this.moveModLeftButton.Text = "<";
            this.moveModLeftButton.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.moveModLeftButton.UseVisualStyleBackColor = true;
            this.moveModLeftButton.Click += new System.EventHandler(this.moveModLeftButton_Click);
            // 
            // moveModuleLabel
            // 
            this.moveModuleLabel.AutoSize = true;
            this.moveModuleLabel.Location = new System.Drawing.Point(459, 225);
            this.moveModuleLabel.Name = "moveModuleLabel";
            this.moveModuleLabel.Size = new System.Drawing.Size(72, 13);
            this.moveModuleLabel.TabIndex = 24;
            this.moveModuleLabel.Text = "Move Module";
            // 
            // modulesToBeAddedLabel
            // 
            this.modulesToBeAddedLabel.AutoSize = true;
            this.modulesToBeAddedLabel.Location = new System.Drawing.Point(12, 225);
            this.modulesToBeAddedLabel.Name = "modulesToBeAddedLabel";
            this.modulesToBeAddedLabel.Size = new System.Drawing.Size(108, 13);
            this.modulesToBeAddedLabel.TabIndex = 23;
            this.modulesToBeAddedLabel.Text = "Modules to be Added";
            // 
            // sliceLayoutPanel
            // 
            this.sliceLayoutPanel.AutoScroll = true;
            this.sliceLayoutPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.sliceLayoutPanel.Location = new System.Drawing.Point(9, 245);
            this.sliceLayoutPanel.Name = "sliceLayoutPanel";
            this.sliceLayoutPanel.Size = new System.Drawing.Size(552, 179);
            this.sliceLayoutPanel.TabIndex = 22;
            this.sliceLayoutPanel.WrapContents = false;
            this.sliceLayoutPanel.ControlRemoved += new System.Windows.Forms.ControlEventHandler(this.sliceLayoutPanel_ControlRemoved);
            // 
            // addModulesGroupBox
            // 
            this.addModulesGroupBox.Controls.Add(this.addModulesButton);
            this.addModulesGroupBox.Controls.Add(this.moduleTypeLabel);
            this.addModulesGroupBox.Controls.Add(this.numberOfModsLabel);
            this.addModulesGroupBox.Controls.Add(this.noSelectedSlicesSpinner);
            this.addModulesGroupBox.Controls.Add(this.availableSlices);
            this.addModulesGroupBox.Location = new System.Drawing.Point(6, 136);
            this.addModulesGroupBox.Name = "addModulesGroupBox";
            this.addModulesGroupBox.Size = new System.Drawing.Size(402, 75);
            this.addModulesGroupBox.TabIndex = 21;
            this.addModulesGroupBox.TabStop = false;
            this.addModulesGroupBox.Text = "Add Modules";
            // 
            // addModulesButton
            // 
            this.addModulesButton.Location = new System.Drawing.Point(336, 29);
            this.addModulesButton.Name = "addModulesButton";
            this.addModulesButton.Size = new System.Drawing.Size(50, 21);
            this.addModulesButton.TabIndex = 4;
            this.addModulesButton.Text = "Add";
            this.addModulesButton.UseVisualStyleBackColor = true;
            this.addModulesButton.Click += new System.EventHandler(this.addModulesButton_Click);
            // 
            // moduleTypeLabel
            // 
            this.moduleTypeLabel.AutoSize = true;
            this.moduleTypeLabel.Location = new System.Drawing.Point(6, 34);
            this.moduleTypeLabel.Name = "moduleTypeLabel";
            this.moduleTypeLabel.Size = new System.Drawing.Size(34, 13);
            this.moduleTypeLabel.TabIndex = 3;
            this.moduleTypeLabel.Text = "Type:";
            // 
            // numberOfModsLabel
            // 
            this.numberOfModsLabel.AutoSize = true;
            this.numberOfModsLabel.Location = new System.Drawing.Point(228, 34);
            this.numberOfModsLabel.Name = "numberOfModsLabel";
            this.numberOfModsLabel.Size = new System.Drawing.Size(47, 13);
            this.numberOfModsLabel.TabIndex = 2;
            this.numberOfModsLabel.Text = "Number:";
            // 
            // noSelectedSlicesSpinner
            // 
            this.noSelectedSlicesSpinner.Location = new System.Drawing.Point(281, 30);
            this.noSelectedSlicesSpinner.Name = "noSelectedSlicesSpinner";
            this.noSelectedSlicesSpinner.Size = new System.Drawing.Size(49, 20);
            this.noSelectedSlicesSpinner.TabIndex = 1;
            // 
            // availableSlices
            // 
            this.availableSlices.FormattingEnabled = true;
            this.availableSlices.Location = new System.Drawing.Point(46, 30);
            this.availableSlices.Name = "availableSlices";
            this.availableSlices.Size = new System.Drawing.Size(176, 21);
            this.availableSlices.TabIndex = 0;
            this.availableSlices.SelectedIndexChanged += new System.EventHandler(this.AvailableSlices_SelectedIndexChanged);
            // 
            // _deviceNameTextBox
            // 
            this._deviceNameTextBox.Location = new System.Drawing.Point(6, 102);
            this._deviceNameTextBox.MaxLength = 128;
            this._deviceNameTextBox.Name = "_deviceNameTextBox";
            this._deviceNameTextBox.Size = new System.Drawing.Size(222, 20);
            this._deviceNameTextBox.TabIndex = 20;
            this._deviceNameTextBox.TextChanged += new System.EventHandler(this._deviceNameTextBox_TextChanged);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(2, 78);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(559, 21);
            this.label4.TabIndex = 19;
            this.label4.Text = "Coupler device name in project:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(558, 58);
            this.label1.TabIndex = 18;
            this.label1.Text = resources.GetString("label1.Text");
            // 
            // couplerTypeLabel
            // 
            this.couplerTypeLabel.AutoSize = true;
            this.couplerTypeLabel.Location = new System.Drawing.Point(261, 82);
            this.couplerTypeLabel.Name = "couplerTypeLabel";
            this.couplerTypeLabel.Size = new System.Drawing.Size(59, 13);
            this.couplerTypeLabel.TabIndex = 27;
            this.couplerTypeLabel.Text = "IO coupler:";
            // 
            // ioCouplerSelection
            // 
            this.ioCouplerSelection.DisplayMember = "item1";
            this.ioCouplerSelection.FormattingEnabled = true;
            this.ioCouplerSelection.Location = new System.Drawing.Point(261, 102);
            this.ioCouplerSelection.Name = "ioCouplerSelection";
            this.ioCouplerSelection.Size = new System.Drawing.Size(121, 21);
            this.ioCouplerSelection.TabIndex = 28;
            this.ioCouplerSelection.SelectedIndexChanged += new System.EventHandler(this.IoCouplerSelection_SelectedIndexChanged);
            this.ioCouplerSelection.Leave += new System.EventHandler(this.IoCouplerSelection_Leave);
            // 
            // ipAddressLabel
            // 
            this.ipAddressLabel.AutoSize = true;
            this.ipAddressLabel.Location = new System.Drawing.Point(412, 82);
            this.ipAddressLabel.Name = "ipAddressLabel";
            this.ipAddressLabel.Size = new System.Drawing.Size(106, 13);
            this.ipAddressLabel.TabIndex = 29;
            this.ipAddressLabel.Text = "IP address (optional):";
            // 
            // addressPanel
            // 
            this.addressPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.addressPanel.Controls.Add(this.setAddressButton);
            this.addressPanel.Controls.Add(this.ipAddressLab);
            this.addressPanel.Location = new System.Drawing.Point(415, 102);
            this.addressPanel.Name = "addressPanel";
            this.addressPanel.Size = new System.Drawing.Size(147, 21);
            this.addressPanel.TabIndex = 30;
            // 
            // setAddressButton
            // 
            this.setAddressButton.Location = new System.Drawing.Point(113, -1);
            this.setAddressButton.Name = "setAddressButton";
            this.setAddressButton.Size = new System.Drawing.Size(33, 21);
            this.setAddressButton.TabIndex = 1;
            this.setAddressButton.Text = "...";
            this.setAddressButton.UseVisualStyleBackColor = true;
            this.setAddressButton.Click += new System.EventHandler(this.SetAddressButton_Click);
            // 
            // ipAddressLab
            // 
            this.ipAddressLab.AutoSize = true;
            this.ipAddressLab.Location = new System.Drawing.Point(3, 3);
            this.ipAddressLab.Name = "ipAddressLab";
            this.ipAddressLab.Size = new System.Drawing.Size(41, 13);
            this.ipAddressLab.TabIndex = 0;
            this.ipAddressLab.Text = AddressDefaultValue;
            // 
            // scanModulesGroupBox
            // 
            this.scanModulesGroupBox.Controls.Add(this.scanStatusPanel);
            this.scanModulesGroupBox.Controls.Add(this.populateModulesButton);
            this.scanModulesGroupBox.Location = new System.Drawing.Point(414, 136);
            this.scanModulesGroupBox.Name = "scanModulesGroupBox";
            this.scanModulesGroupBox.Size = new System.Drawing.Size(147, 74);
            this.scanModulesGroupBox.TabIndex = 31;
            this.scanModulesGroupBox.TabStop = false;
            this.scanModulesGroupBox.Text = "Scan for Modules";
            // 
            // scanStatusPanel
            // 
            this.scanStatusPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.scanStatusPanel.Controls.Add(this.scanStatusLabel);
            this.scanStatusPanel.Location = new System.Drawing.Point(8, 48);
            this.scanStatusPanel.Name = "scanStatusPanel";
            this.scanStatusPanel.Size = new System.Drawing.Size(133, 20);
            this.scanStatusPanel.TabIndex = 1;
            // 
            // scanStatusLabel
            // 
            this.scanStatusLabel.AutoSize = true;
            this.scanStatusLabel.ForeColor = System.Drawing.Color.Black;
            this.scanStatusLabel.Location = new System.Drawing.Point(3, 2);
            this.scanStatusLabel.Name = "scanStatusLabel";
            this.scanStatusLabel.Size = new System.Drawing.Size(40, 13);
            this.scanStatusLabel.TabIndex = 0;
            this.scanStatusLabel.Text = "Status:";
            // 
            // populateModulesButton
            // 
            this.populateModulesButton.Location = new System.Drawing.Point(7, 20);
            this.populateModulesButton.Name = "populateModulesButton";
            this.populateModulesButton.Size = new System.Drawing.Size(134, 21);
            this.populateModulesButton.TabIndex = 0;
            this.populateModulesButton.Text = "Populate Modules";
            this.populateModulesButton.UseVisualStyleBackColor = true;
            this.populateModulesButton.Click += new System.EventHandler(this.PopulateModulesButton_Click);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // errorProvider2
            // 
            this.errorProvider2.ContainerControl = this;
            // 
            // IoWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.scanModulesGroupBox);
            this.Controls.Add(this.addressPanel);
            this.Controls.Add(this.ipAddressLabel);
            this.Controls.Add(this.ioCouplerSelection);
            this.Controls.Add(this.couplerTypeLabel);
            this.Controls.Add(this.moveModRightButton);
            this.Controls.Add(this.moveModLeftButton);
            this.Controls.Add(this.moveModuleLabel);
            this.Controls.Add(this.modulesToBeAddedLabel);
            this.Controls.Add(this.sliceLayoutPanel);
            this.Controls.Add(this.addModulesGroupBox);
            this.Controls.Add(this._deviceNameTextBox);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label1);
            this.Name = "IoWizard";
            this.Size = new System.Drawing.Size(576, 475);
            this.Load += new System.EventHandler(this.IoWizardCtrlLoaded);
            this.addModulesGroupBox.ResumeLayout(false);
            this.addModulesGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.noSelectedSlicesSpinner)).EndInit();
            this.addressPanel.ResumeLayout(false);
            this.addressPanel.PerformLayout();
            this.scanModulesGroupBox.ResumeLayout(false);
            this.scanStatusPanel.ResumeLayout(false);
            this.scanStatusPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Owns the two error providers, so disposing it in Dispose releases them too.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Right Button.
        /// </summary>
        public Button moveModRightButton;

        /// <summary>
        /// Left Button.
        /// </summary>
        public Button moveModLeftButton;

        private Label moveModuleLabel;
        private Label modulesToBeAddedLabel;
        private FlowLayoutPanel sliceLayoutPanel;
        private GroupBox addModulesGroupBox;
        private Button addModulesButton;
        private Label moduleTypeLabel;
        private Label numberOfModsLabel;
        private NumericUpDown noSelectedSlicesSpinner;
        private ComboBox availableSlices;
        private TextBox _deviceNameTextBox;
        private Label label4;
        private Label label1;
        private Label couplerTypeLabel;
        private ComboBox ioCouplerSelection;
        private Label ipAddressLabel;
        private Panel addressPanel;
        private Button setAddressButton;
        /// <summary>
        /// Its text doubles as the chosen address; AddressDefaultValue means none is set.
        /// </summary>
        private Label ipAddressLab;
        private GroupBox scanModulesGroupBox;
        private Button populateModulesButton;
        private Panel scanStatusPanel;
        private Label scanStatusLabel;
        /// <summary>
        /// Shows device-name errors; kept apart from errorProvider2 so clearing one message leaves
        /// the other in place.
        /// </summary>
        private ErrorProvider errorProvider1;
        /// <summary>
        /// Shows coupler selection errors, set and cleared only by CouplerWarning.
        /// </summary>
        private ErrorProvider errorProvider2;
    }
}
