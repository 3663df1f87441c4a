/*
 * Binds a PLCopen axis's general settings (reset mode, offset persistence, decimal places, user
 * units, rollover, S-ramps, linked axis, remote drive data and sample rate) to an editor page,
 * keeping a FeedbackScalingParameterModel and the controls in step both ways. Register creates the
 * model and an UpdateHandler, hides the panels that do not apply to the axis type, then fills the
 * controls through ApplyValuesToUi. Control handlers write user edits into the model, and the
 * model's PropertyChanged and project-wide object events call ApplyValuesToUi for the single
 * property affected. UpdateModel pushes the page to the property view once registration has
 * finished, and Unregister detaches every event subscription the constructor and Register made.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.PropertyView;
using _3S.ElreVia.TaskConfig;
using FenveZa.Elrevia.Customisation.MessageDialogs;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.ExtensionMethods;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Axis;
using FenveZa.MachineControlStudio.DeviceSupport.PLCopen.CloneAxisSupport;
using FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Models;
using FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Properties;
using FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Util;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.EditorPages {
  public partial class AxisGeneralPage : UserControl, IAxisEditorPage, IPropertyViewModelProvider {
    #region Fields

    private IConnector _axisConnectorObject;
    private IDeviceObject _axisDeviceObject;
    /// <summary>
    /// Filled as an out value each time PropertyRootNodes is read; it is the count shown in the
    /// decimal-places spinner while auto-calculation is checked.
    /// </summary>
    private int _autoPlaces;
    private AxisType _axisType;
    /// <summary>
    /// Created in Register; every control handler dereferences it, so none of them may run before
    /// Register.
    /// </summary>
    private FeedbackScalingParameterModel _configModel;
    private IPropertyViewEx3 _propertyView;
    /// <summary>
    /// Stays false until Register has filled the controls, so UpdateModel does not refresh the
    /// property view during that first fill.
    /// </summary>
    private bool _registered;
    /// <summary>
    /// Written by GetSchedulingState in the CycleRate branch of ApplyValuesToUi and passed on to
    /// GeneratePropertyViewNodes.
    /// </summary>
    private FenveZa.ElreVia.Plugins.Common.IecTimeInterval _timeInterval;
    private UpdateHandler _updateHandler;
    /// <summary>
    /// Set only by user edits of decimal places (model events on); Save shows the warning dialog
    /// once and then clears it.
    /// </summary>
    private bool _dpChangeNotify;
    #endregion

    #region Events

    public event PropertyViewModelEventHandler ChangedProperties;

    #endregion

    #region Constructors

    /// <summary>
    /// Subscribes to project-wide object events and active-view changes here; Unregister removes
    /// exactly these subscriptions.
    /// </summary>
    public AxisGeneralPage() {
      InitializeComponent();
      errorProviderWarning.Icon = Resources.WarningHS.ToIcon();
      SystemInstances.ObjectMgr.ObjectAdded += ObjectMgr_ObjectAdded;
      SystemInstances.ObjectMgr.ObjectModified += ObjectMgr_ObjectModified;
      SystemInstances.ObjectMgr.ObjectRemoved += ObjectMgr_ObjectRemoved;
      SystemInstances.ObjectMgr.ObjectRenamed += ObjectMgr_ObjectRenamed;
      APEnvironment.Frame.ActiveViewChanged += Frame_ActiveViewChanged;
    }
    #endregion

    #region Properties

    public Control Control {
      get { return this; }
    }

    public Icon Icon {
      get { return null; }
    }

    public string PageIdentifier {
      get { return "AxisGeneral"; }
    }

    public string PageName {
      get { return "General"; }
    }

    public IPropertyViewComparer PropertyComparer {
      get { return null; }
    }

    public IPropertyViewFilter PropertyFilter {
      get { return null; }
    }

    public IPropertyViewNode[] PropertyRootNodes {
      get {
        // Returns an empty array until the property view has been opened and the model exists;
        // otherwise building the nodes also refreshes _autoPlaces as a side effect.
        return _propertyView == null || _configModel == null
                 ? new IPropertyViewNode[0]
                 : HelperMethods.GeneratePropertyViewNodes(_configModel, _timeInterval, out _autoPlaces);
      }
    }

    public string ProviderName {
      get { return string.Empty; }
    }

    #endregion

    #region GUI Events

    private void checkBoxAutoCalculateDecimalPlaces_CheckedChanged(object sender, EventArgs e) {
      _configModel.AutoCalculateDecimalPlaces = checkBoxAutoCalculateDecimalPlaces.Checked;
      labelDecimalPlaces.Enabled = !checkBoxAutoCalculateDecimalPlaces.Checked;
      numericUpDownDecimalPlaces.Enabled = !checkBoxAutoCalculateDecimalPlaces.Checked;
      // When auto-calculation is switched on, the spinner shows the count taken from the last
      // property-node build instead of the stored value.
      if (_configModel.AutoCalculateDecimalPlaces) {
        numericUpDownDecimalPlaces.SetSpinnerValue(_autoPlaces);
      }
    }

    private void checkBoxPersistAxisOffset_CheckedChanged(object sender, EventArgs e) {
      _configModel.PersistOffsetEnabled = checkBoxPersistAxisOffset.Checked;
    }

    private void comboBoxResetMode_TextChanged(object sender, EventArgs e) {
      // An empty selection stores 0. Persist and rollover availability both depend on the reset
      // mode, so both are re-evaluated on each change; the designer also routes KeyUp here.
      _configModel.ResetMode = ((comboBoxResetMode.SelectedItem as ComboBoxEntry)?.Value ?? 0);

      EnablePersistCheckbox();
      EnableRolloverCheckbox();
    }

    private void numericUpDownDecimalPlaces_ValueChanged(object sender, EventArgs e) {
      // Compares the rounded spinner value so programmatic refreshes that land on the same value
      // do not write to the model again.
      if (_configModel.DecimalPlaces != numericUpDownDecimalPlaces.RoundedValue) {
        _configModel.DecimalPlaces = numericUpDownDecimalPlaces.RoundedValue;
        // EnableEvents is false while ApplyValuesToUi runs, so only user edits arm the save-time
        // warning.
        if (_configModel.EnableEvents) {
          _dpChangeNotify = true;
        }
      }
    }

    private void Frame_ActiveViewChanged(object sender, EventArgs e) {
      // Refresh the property view when the editor hosting this page becomes the active view.
      if (APEnvironment.Frame.ActiveView == Parent?.Parent?.Parent?.Parent) {
        UpdateModel();
      }
    }

    private void _configModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
      ApplyValuesToUi(e.PropertyName);
    }
    #endregion

    #region Helpers

    private void autoCompleteComboBoxLinkedAxis_TextChanged(object sender, EventArgs e) {
      if (autoCompleteComboBoxLinkedAxis.SelectedItem is AxisComboBoxEntry selectedEntry) {
        // An entry without settings that is not flagged invalid stores an empty link; any other
        // entry, including one flagged invalid, stores its Name, so a name that no longer resolves
        // stays saved.
        if (selectedEntry.Settings == null && !selectedEntry.IsInvalidEntry) {
          _configModel.LinkedAxis = string.Empty;
        } else {
          _configModel.LinkedAxis = selectedEntry.Name;
        }
      }
    }

    private void checkBoxEnableRollover_CheckedChanged(object sender, EventArgs e) {
      _configModel.EnableRollover = checkBoxEnableRollover.Checked;
      EnableRolloverControls();
    }


    /// <summary>
    /// EnableRolloverCheckbox can disable the checkbox, so the dependent controls are recomputed
    /// here from both Enabled and Checked.
    /// </summary>
    private void checkBoxEnableRollover_EnabledChanged(object sender, EventArgs e) {
      EnableRolloverControls();
    }


    private void checkBoxEnableSRamps_CheckedChanged(object sender, EventArgs e) {
      _configModel.EnableSRamps = checkBoxEnableSRamps.Checked;
    }


    private void linkLabelSampleRate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
      // Tag holds the task node guid set in the CycleRate branch of ApplyValuesToUi.
      ProjectHelper.EditObject(((Guid)linkLabelSampleRate.Tag));
    }


    private void numericUpDownRollOverPosition_ValueChanged(object sender, EventArgs e) {
      _configModel.RollOverLimit = numericUpDownRollOverPosition.RoundedValue;
    }


    /// <summary>
    /// Task changes can alter the sample-rate text and device changes can alter the linked-axis
    /// list, so only the matching section is refreshed.
    /// </summary>
    private void ObjectMgr_ObjectAdded(object sender, ObjectEventArgs e) {
      if (ProjectHelper.IsObjectOfType<ITaskObject>(e.ObjectGuid)) {
        ApplyValuesToUi("CycleRate");
      } else
        if (ProjectHelper.IsObjectOfType<IDeviceObject>(e.ObjectGuid)) {
        ApplyValuesToUi("LinkedAxis");
      }
    }


    private void ObjectMgr_ObjectModified(object sender, ObjectModifiedEventArgs e) {
      if (ProjectHelper.IsObjectOfType<ITaskObject>(e.ObjectGuid)) {
        ApplyValuesToUi("CycleRate");
      } else
        if (ProjectHelper.IsObjectOfType<IDeviceObject>(e.ObjectGuid)) {
        ApplyValuesToUi("LinkedAxis");
      } else if (ProjectHelper.IsObjectOfType<_3S.ElreVia.LibManObject.ILibManObject>(e.ObjectGuid)) {
        ApplyValuesToUi("PersistOffsetEnabled");
      }
    }


    private void ObjectMgr_ObjectRemoved(object sender, ObjectRemovedEventArgs e) {
      // Removal events are tested through MetaObject rather than a guid.
      if (ProjectHelper.IsObjectOfType<ITaskObject>(e.MetaObject)) {
        ApplyValuesToUi("CycleRate");
      } else
        if (ProjectHelper.IsObjectOfType<IDeviceObject>(e.MetaObject)) {
        ApplyValuesToUi("LinkedAxis");
      }
    }


    private void ObjectMgr_ObjectRenamed(object sender, ObjectRenamedEventArgs e) {
      if (ProjectHelper.IsObjectOfType<ITaskObject>(e.ObjectGuid)) {
        ApplyValuesToUi("CycleRate");
      } else
        if (ProjectHelper.IsObjectOfType<IDeviceObject>(e.ObjectGuid)) {
        ApplyValuesToUi("LinkedAxis");
      }
    }


    private void PictureBoxResetModeHelp_Click(object sender, EventArgs e) {
      CoreHelper.CreateInstanceSafe<_3S.ElreVia.Core.OnlineHelp.IOnlineHelpService>(ObjectGuids.Elrevia.OnlineHelpService)
                ?.ShowTopic("Libraries_CTLibraries_PLCopen.chm::/Reset-Mode.html");
    }


    private void PictureBoxLinkedAxisHelp_Click(object sender, EventArgs e) {
      CoreHelper.CreateInstanceSafe<_3S.ElreVia.Core.OnlineHelp.IOnlineHelpService>(ObjectGuids.Elrevia.OnlineHelpService)
                ?.ShowTopic("Libraries_CTLibraries_PLCopen.chm::/Linked-Axes.html");
    }


    private void textBoxCueUserUnits_TextChanged(object sender, EventArgs e) {
      _configModel.UserUnitsName = textBoxCueUserUnits.Text;
      // The rollover units label mirrors the typed name and falls back to the cue text when it is
      // blank; for example "mm" shows "mm", while "  " shows "user units".
      labelRollOverPositionUserUnits.Text = string.IsNullOrWhiteSpace(textBoxCueUserUnits.Text)
                                              ? textBoxCueUserUnits.CueText
                                              : textBoxCueUserUnits.Text;
    }

    private void comboBoxDriveModel_TextChanged(object sender, EventArgs e) {
      // An empty selection stores 0.
      _configModel.RemoteAxisTargetDevice = ((comboBoxDriveModel.SelectedItem as ComboBoxEntry)?.Value ?? 0);
    }

    private void remoteAxisIpAddress_IPChanged(object sender, EventArgs e) {
      _configModel.RemoteAxisDwIpAddress = remoteAxisIpAddress.GetDecimalAddress;
    }

    private void ecmpTimeout_ValueChanged(object sender, EventArgs e) {
      _configModel.RemoteAxisECMPTimeout = ecmpTimeout.Value;
    }

    private void cloneAxisButton_Click(object sender, EventArgs e) {
      // First Form a list of axis to clone from
      var allAxes = ProjectHelper.FindAllObjects<IDeviceObject>()
        .Where(d => DeviceTypeHelper.IsAxisDevice(d)).ToList();

      var cloneAxisList = new List<AutoCode.ICloneableAxis>();
      var axisType = -1;
      foreach (var selfExcluded in allAxes) {
        var objId = selfExcluded.MetaObject.ObjectGuid;
        if (objId != _axisDeviceObject.MetaObject.ObjectGuid) {
          cloneAxisList.Add(new CloneableAxis(selfExcluded.DeviceIdentification.Type, selfExcluded.MetaObject.Name, objId));
        } else
          axisType = CloneAxisHelper.GetAxisTypeFromDeviceType(selfExcluded.DeviceIdentification.Type);
      }

      using (var cloneAxisDialog = new CloneAxisDialog(cloneAxisList, axisType)) {
        var result = cloneAxisDialog.ShowDialog();
        if (result == DialogResult.OK) {
          // Cloning goes ahead only when the dialog returned OK, an axis was chosen and at least
          // one parameter is selected as Axis or Settings.
          if (cloneAxisDialog.SelectedCloneAxis != Guid.Empty) {
            // Here we have to make sure something has been ticked atleast before we do something
            var parameterSet = cloneAxisDialog.CloneParameters.Where(cp =>
              cp.Selection == AutoCode.HostParameterSelection.Axis
              || cp.Selection == AutoCode.HostParameterSelection.Settings);
            var parameterSetEnumerable = parameterSet.ToList();
            if (parameterSet != null && parameterSetEnumerable.Count() > 0) {
              var sourceAxis = ProjectHelper.FindObject<IDeviceObject>(cloneAxisDialog.SelectedCloneAxis);

              // Parameters are read from the source device's first child-role connector; if the
              // source is missing or has none, nothing happens.
              var sourceDev =
                sourceAxis?.Connectors.Cast<IConnector>()
                .FirstOrDefault(c => c.ConnectorRole == ConnectorRole.Child);
              if (sourceDev != null) {
                string message = null;
                short returnVal = -1;
                // CloneAll passes no parameter list and no decimal places; a partial clone passes
                // the filtered list and this axis's current DecimalPlaces.
                if (cloneAxisDialog.CloneAll) {
                  returnVal = CloneAxisHelper.CopyParameters(sourceDev, _axisDeviceObject, null, null, out message);
                } else {
                  returnVal = CloneAxisHelper.CopyParameters(sourceDev, _axisDeviceObject, parameterSetEnumerable, _configModel.DecimalPlaces, out message);
                }

                // A return of 1 is shown as an error, any higher value as a warning, and 0 or
                // negative values show no message.
                if (returnVal >= 1) {
                  MessageBox.Show(message, "Clone Axis Error", MessageBoxButtons.OK,
                    (returnVal == 1 ? MessageBoxIcon.Error : MessageBoxIcon.Warning));
                }
              }
            }
          }
        }
      }
    }


    private void pictureBoxCloneAxisHelp_Click(object sender, EventArgs e) {
    }

    /// <summary>
    /// Passing null refreshes every section.
    /// </summary>
    private void ApplyValuesToUi() {
      ApplyValuesToUi(null);
    }

    /// <summary>
    /// Each block runs when paramName is null or empty, or matches its property name, so a model
    /// change refreshes only the controls that depend on it.
    /// </summary>
    private void ApplyValuesToUi(string paramName) {
      // The finally block restores EnableEvents even if a step throws, for example the
      // ArgumentOutOfRangeException in the scheduling switch.
      _configModel.EnableEvents = false;
      try {
        // Drive model, IP address and timeout controls are filled only for remote axes, the only
        // type whose remote group Register makes visible.
        if (_axisType == AxisType.Remote) {
          if (string.IsNullOrEmpty(paramName) || paramName == "RemoteAxisTargetDevice") {
            comboBoxDriveModel.Items.Clear();
            comboBoxDriveModel.Items.AddRange(new[] {
            ComboBoxEntry.Remote_Axis_M700,
            ComboBoxEntry.Remote_Axis_M750,
          });
            comboBoxDriveModel.SetComboBoxSelectedItem((int)_configModel.RemoteAxisTargetDevice);
          }

          if (string.IsNullOrEmpty(paramName) || paramName == "RemoteAxisDwIpAddress") {
            remoteAxisIpAddress.SetCtrlIpFromDecimal(_configModel.RemoteAxisDwIpAddress);
          }

          if (string.IsNullOrEmpty(paramName) || paramName == "RemoteAxisECMPTimeout") {
            ecmpTimeout.SetSpinnerValue(_configModel, "RemoteAxisECMPTimeout", true);
          }
        }

        if (string.IsNullOrEmpty(paramName) || paramName == "AutoCalculateDecimalPlaces") {
          checkBoxAutoCalculateDecimalPlaces.Checked = _configModel.AutoCalculateDecimalPlaces;
        }
        // The rollover spinner is rebuilt along with the decimal places because its upper bound
        // and precision are computed from the model's decimal places.
        if (string.IsNullOrEmpty(paramName) || paramName == "DecimalPlaces" || paramName == "AutoCalculateDecimalPlaces") {
          numericUpDownDecimalPlaces.SetSpinnerValue(_configModel, "DecimalPlaces", true);
          numericUpDownRollOverPosition.SetupSpinner(0m, HelperMethods.Power30Decimal / _configModel.DecimalPlacesPower, toolTip, _axisConnectorObject, 450000001, _configModel.DecimalPlaces, true);
        }

        if (string.IsNullOrEmpty(paramName) || paramName == "ResetMode") {
          errorProviderError.SetError(comboBoxResetMode, string.Empty);
          errorProviderError.SetIconAlignment(comboBoxResetMode, ErrorIconAlignment.MiddleLeft);
          errorProviderError.SetIconPadding(comboBoxResetMode, 6);
          comboBoxResetMode.Items.Clear();
          comboBoxResetMode.Items.Add(ComboBoxEntry.ResetMode_IncrementalReset0);
          // Virtual axes get the Absolute entry only if it is already stored, and then it is
          // flagged as an error. A virtual axis set to Incremental sees two entries; one stored as
          // Absolute sees three plus the error icon.
          if (_axisType != AxisType.Virtual || (int)_configModel.ResetMode == ComboBoxEntry.ResetMode_Absolute1.Value) {
            comboBoxResetMode.Items.Add(ComboBoxEntry.ResetMode_Absolute1);
            if (_axisType == AxisType.Virtual) {
              errorProviderError.SetError(comboBoxResetMode, Resources.InvalidResetModeAxis);
            }
          }
          comboBoxResetMode.Items.Add(ComboBoxEntry.ResetMode_Incremental2);
          comboBoxResetMode.SetComboBoxSelectedItem((int)_configModel.ResetMode);
          EnableRolloverCheckbox();
        }
        if (string.IsNullOrEmpty(paramName) || paramName == "PersistOffsetEnabled") {
          errorProviderWarning.SetError(checkBoxPersistAxisOffset, string.Empty);
          errorProviderWarning.SetIconAlignment(checkBoxPersistAxisOffset, ErrorIconAlignment.MiddleLeft);
          errorProviderWarning.SetIconPadding(checkBoxPersistAxisOffset, 6);
          checkBoxPersistAxisOffset.Checked = _configModel.PersistOffsetEnabled;
          // This warning survives EnablePersistCheckbox, which clears the icon only when the
          // library version is supported.
          if (HelperMethods.GetPlcopenLibraryVersion(_axisDeviceObject) < MinimumVersions.ResetModePersist_Library) {
            errorProviderWarning.SetError(checkBoxPersistAxisOffset, Resources.PersistenceNotSupported);
          }
          EnablePersistCheckbox();
        }
        if (string.IsNullOrEmpty(paramName) || paramName == "PersistOffsetParameter" || paramName == "PersistOffsetEnabled") {
          var param = (int)_configModel.PersistOffsetParameter;
          // A positive parameter number is appended with three digits; for example, 5 gives the
          // resource text followed by "(M79.P005)", while 0 leaves the plain resource text.
          checkBoxPersistAxisOffset.Text = (param > 0)
            ? string.Format("{0} (M79.P{1:D3})", Resources.AxisOffsetParameterText, param)
            : Resources.AxisOffsetParameterText;
        }
        if (string.IsNullOrEmpty(paramName) || paramName == "UserUnitsName") {
          textBoxCueUserUnits.Text = _configModel.UserUnitsName;
        }
        if (string.IsNullOrEmpty(paramName) || paramName == "EnableRollover") {
          checkBoxEnableRollover.Checked = _configModel.EnableRollover;
          EnableRolloverCheckbox();
        }
        if (string.IsNullOrEmpty(paramName) || paramName == "RollOverLimit") {
          numericUpDownRollOverPosition.SetSpinnerValue(_configModel, "RollOverLimit", true);
        }
        if (string.IsNullOrEmpty(paramName) || paramName == "EnableSRamps") {
          checkBoxEnableSRamps.Checked = _configModel.EnableSRamps;
        }
        if (string.IsNullOrEmpty(paramName) || paramName == "LinkedAxis") {
          errorProviderError.SetError(autoCompleteComboBoxLinkedAxis, string.Empty);
          errorProviderError.SetIconAlignment(autoCompleteComboBoxLinkedAxis, ErrorIconAlignment.MiddleLeft);
          errorProviderError.SetIconPadding(autoCompleteComboBoxLinkedAxis, 6);
          var nameToMatch = _configModel.LinkedAxis;
          // A blank stored link is matched against the None entry's name, so it selects the
          // placeholder.
          if (string.IsNullOrWhiteSpace(nameToMatch)) {
            nameToMatch = ComboBoxEntry.None.Name;
          }
          // The list is the placeholder followed by drive-type axes that share this axis's parent,
          // excluding this axis itself.
          autoCompleteComboBoxLinkedAxis.Items.Clear();
          autoCompleteComboBoxLinkedAxis.Items.Add(new AxisComboBoxEntry());
          var settings = HelperMethods.GetAxisDevices(_axisDeviceObject.MetaObject.ParentObjectGuid);
          foreach (var setting in settings) {
            if (setting.ObjectId != _axisDeviceObject.MetaObject.ObjectGuid && setting.AxisType == AxisType.Drive) {
              autoCompleteComboBoxLinkedAxis.Items.Add(new AxisComboBoxEntry(setting));
            }
          }
          // A stored name missing from the list is added so it still shows. It is flagged only if
          // no axis under the parent has that name, so a name that matches a non-drive axis is
          // added without an error.
          if (autoCompleteComboBoxLinkedAxis.Items.Cast<object>().All(i => i.ToString() != nameToMatch)) {
            autoCompleteComboBoxLinkedAxis.Items.Add(new AxisComboBoxEntry(nameToMatch));
            if (settings.All(i => i.Name != nameToMatch)) {
              errorProviderError.SetError(autoCompleteComboBoxLinkedAxis, string.Format(Resources.InvalidLinkedAxis, nameToMatch));
            }
          }
          var matchingTextItem = autoCompleteComboBoxLinkedAxis.Items.Cast<object>().FirstOrDefault(i => i.ToString() == nameToMatch);
          autoCompleteComboBoxLinkedAxis.SelectedItem = matchingTextItem ?? 0;
        }


        if (string.IsNullOrEmpty(paramName) || paramName == "CycleRate") {
          switch (HelperMethods.GetSchedulingState(_axisDeviceObject, false, out var taskName, out _timeInterval, out var taskNodeGuid)) {
            case SchedulingState.NotScheduled:
              linkLabelSampleRate.Text = Resources.SampleRate_UnScheduled;
              linkLabelSampleRate.LinkArea = new LinkArea();
              break;
            case SchedulingState.MultipleTasks:
              linkLabelSampleRate.Text = string.Format(Resources.SampleRate_MultipleTasks, taskName);
              linkLabelSampleRate.LinkArea = new LinkArea();
              break;
            case SchedulingState.MultipleCalls:
              linkLabelSampleRate.Text = string.Format(Resources.SampleRate_MultipleCalls, taskName);
              // The linked span is measured back from the end of the formatted text, so it stays
              // on the same trailing words whatever task name is inserted.
              linkLabelSampleRate.LinkArea = new LinkArea(linkLabelSampleRate.Text.Length - 49, 48);
              break;
            case SchedulingState.Freewheeling:
              linkLabelSampleRate.Text = string.Format(Resources.SampleRate_ScheduledFree, taskName);
              linkLabelSampleRate.LinkArea = new LinkArea();
              break;
            case SchedulingState.Invalid:
              linkLabelSampleRate.Text = Resources.SampleRate_ScheduledInvalid;
              linkLabelSampleRate.LinkArea = new LinkArea();
              break;
            case SchedulingState.TooFast:
            case SchedulingState.Correct:
              // The cycle rate is shown as the interval's string form without its first two
              // characters.
              linkLabelSampleRate.Text = string.Format(Resources.SampleRate_Scheduled, taskName, _timeInterval.ToString().Substring(2));
              linkLabelSampleRate.LinkArea = new LinkArea(linkLabelSampleRate.Text.Length - 36, 35);
              break;
            default:
              throw new ArgumentOutOfRangeException();
          }
          // Stored for linkLabelSampleRate_LinkClicked, which opens that task.
          linkLabelSampleRate.Tag = taskNodeGuid;
        }

        UpdateModel();
      } finally {
        _configModel.EnableEvents = true;
      }
    }

    #endregion

    #region Method Helpers

    /// <summary>
    /// The checkbox is enabled only when the selected reset mode is Absolute and the library
    /// version meets the minimum; a supported version that is still checked under another mode gets
    /// a warning.
    /// </summary>
    private void EnablePersistCheckbox() {
      bool versionSupported = HelperMethods.GetPlcopenLibraryVersion(_axisDeviceObject) >= MinimumVersions.ResetModePersist_Library;
      var primaryAddreesReset = comboBoxResetMode.SelectedItem as ComboBoxEntry;
      bool resetTypeCorrect = primaryAddreesReset?.Value == ComboBoxEntry.ResetMode_Absolute1.Value;

      if (versionSupported) {
        errorProviderWarning.SetError(checkBoxPersistAxisOffset, string.Empty);
        errorProviderWarning.SetIconAlignment(checkBoxPersistAxisOffset, ErrorIconAlignment.MiddleLeft);
        errorProviderWarning.SetIconPadding(checkBoxPersistAxisOffset, 6);
        if (!resetTypeCorrect && checkBoxPersistAxisOffset.Checked) {
          errorProviderWarning.SetError(checkBoxPersistAxisOffset, Resources.InvalidResetModePersist);
        }
      }
      checkBoxPersistAxisOffset.Enabled = resetTypeCorrect && versionSupported;
    }

    /// <summary>
    /// The checkbox is disabled only for a virtual axis in Absolute mode. An encoder in Absolute
    /// mode with rollover checked stays enabled but shows a warning.
    /// </summary>
    private void EnableRolloverCheckbox() {
      errorProviderWarning.SetError(checkBoxEnableRollover, string.Empty);
      errorProviderWarning.SetIconAlignment(checkBoxEnableRollover, ErrorIconAlignment.MiddleLeft);
      errorProviderWarning.SetIconPadding(checkBoxEnableRollover, 6);
      var primaryAddreesReset = comboBoxResetMode.SelectedItem as ComboBoxEntry;
      bool primaryAddress = primaryAddreesReset?.Value == ComboBoxEntry.ResetMode_Absolute1.Value;
      checkBoxEnableRollover.Enabled = _axisType != AxisType.Virtual || !primaryAddress;
      if ((_axisType == AxisType.Encoder) && primaryAddress && checkBoxEnableRollover.Checked) {
        errorProviderWarning.SetError(checkBoxEnableRollover, Resources.InvalidResetModeEncoderRollover);
      }
    }

    /// <summary>
    /// The position label, spinner and units label are usable only while the checkbox is both
    /// enabled and checked.
    /// </summary>
    private void EnableRolloverControls() {
      labelRollOverPosition.Enabled = checkBoxEnableRollover.Enabled && checkBoxEnableRollover.Checked;
      numericUpDownRollOverPosition.Enabled = checkBoxEnableRollover.Enabled && checkBoxEnableRollover.Checked;
      labelRollOverPositionUserUnits.Enabled = checkBoxEnableRollover.Enabled && checkBoxEnableRollover.Checked;
    }

    /// <summary>
    /// Does nothing before registration finishes; the property view is opened lazily on first use
    /// and then reused.
    /// </summary>
    private void UpdateModel() {
      if (!_registered) return;
      if (_propertyView == null) {
        _propertyView = APEnvironment.Engine.Frame.OpenView(ViewGuids.Elrevia.PropertyView, null) as IPropertyViewEx3;
      }
      _propertyView.UpdatePropertiesView(this);
    }
    #endregion

    #region Interface Implementations

    public void Register(IConnectorEditor editor) {
      _configModel = new FeedbackScalingParameterModel();
      _configModel.PropertyChanged += _configModel_PropertyChanged;
      _updateHandler = new UpdateHandler(editor, _configModel);
      _axisConnectorObject = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
      _axisDeviceObject = _axisConnectorObject.GetDeviceObject();
      _axisType = _axisDeviceObject.DeviceIdentification.Type.DeviceTypeToAxisType();
      // Each type hides the panel that does not apply and shrinks its group by that panel's
      // height. Drive hides the linked axis, Virtual hides offset persistence, Encoder hides
      // S-ramps, and Remote shows the remote group while hiding the linked axis.
      switch (_axisType) {
        case AxisType.Drive:
          expandableGroupBoxAxisSetup.Height -= panelLinkedAxis.Height;
          expandableGroupBoxRemoteAxis.Visible = panelLinkedAxis.Visible = false;

          break;
        case AxisType.Virtual:
          expandableGroupBoxGeneral.Height -= panelPersistOffset.Height;
          expandableGroupBoxRemoteAxis.Visible = panelPersistOffset.Visible = false;
          break;
        case AxisType.Encoder:
          expandableGroupBoxAxisSetup.Height -= panelRampMode.Height;
          expandableGroupBoxRemoteAxis.Visible = panelRampMode.Visible = false;
          break;
        case AxisType.Remote:
          expandableGroupBoxRemoteAxis.Visible = true;
          expandableGroupBoxAxisSetup.Height -= panelLinkedAxis.Height;
          panelLinkedAxis.Visible = false;
          break;
        default:
          throw new ArgumentException("Invalid axis type defined for this view");
      }
      // The spinner is configured before the first fill so SetSpinnerValue in ApplyValuesToUi
      // works within these bounds.
      numericUpDownDecimalPlaces.SetupSpinner(0m, 5m, toolTip, _axisConnectorObject, 450000002, 0m, false);
      ApplyValuesToUi();
      // Set after the fill, so the UpdateModel call inside ApplyValuesToUi returns early here.
      _registered = true;
    }

    public void Reload() {
      _updateHandler.Reload();
    }

    public void Save(bool commit) {
      // The warning is shown once per edit cycle and the flag is cleared before saving.
      if (_dpChangeNotify) {
        APEnvironment.MessageDialogManager.ShowDialog(new DpChangeWarningMessageDialog());
        _dpChangeNotify = false;
      }
      _updateHandler.Save(commit);
    }

    public void Unregister(IConnectorEditor editor) {
      // Null checks let this run even when Register never did; the global event subscriptions from
      // the constructor are always removed.
      _updateHandler?.Dispose();
      if (_configModel != null) {
        _configModel.PropertyChanged -= _configModel_PropertyChanged;
      }
      SystemInstances.ObjectMgr.ObjectAdded -= ObjectMgr_ObjectAdded;
      SystemInstances.ObjectMgr.ObjectModified -= ObjectMgr_ObjectModified;
      SystemInstances.ObjectMgr.ObjectRemoved -= ObjectMgr_ObjectRemoved;
      SystemInstances.ObjectMgr.ObjectRenamed -= ObjectMgr_ObjectRenamed;
      APEnvironment.Frame.ActiveViewChanged -= Frame_ActiveViewChanged;
    }
    #endregion
  }
}
