/*
 * Shows an axis's feedback and scaling settings as a row of cards (motor, gearing, load, and dual
 * loop or encoder) and keeps those cards in step with a FeedbackScalingParameterModel. Register
 * must run first. It builds the model and an UpdateHandler over the editor and model, reads the
 * axis type from the connector's device, and sets up card visibility and spinner limits. It then
 * fills every control through ApplyValuesToUi before setting _registered. Control handlers write
 * into the model, and the model's PropertyChanged calls ApplyValuesToUi with the property name so
 * only the matching controls are refreshed. Each refresh ends in UpdateModel, which, once
 * registered, pushes PropertyRootNodes into the property view; Reload and Save go to the update
 * handler, and Unregister removes the subscriptions.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using FenveZa.ElreVia.Plugins.Common;
using FenveZa.ElreVia.DralaTia.WinForms;
using FenveZa.Elrevia.Common.CustomControls;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.ExtensionMethods;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Axis;
using FenveZa.MachineControlStudio.DeviceSupport.PLCopen.EditorPages.Cards;
using FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Models;
using FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Properties;
using FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Util;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.PropertyView;
using _3S.ElreVia.TaskConfig;
using FenveZa.MachineControlStudio.Common.Guids;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.EditorPages
{
	/// <summary>
	/// This is the axis feedback & scaling page
	/// </summary>
	public class AxisFeedbackScalingPage : UserControl, IAxisEditorPage
	{
		#region Fields

		/// <summary>
		/// Associated axis for use with Apply
		/// </summary>
		private IDeviceObject _axis;

		/// <summary>
		/// Axis type
		/// </summary>
		private AxisType _axisType;

		/// <summary>
		/// Control model
		/// </summary>
		private FeedbackScalingParameterModel _configModel;

		/// <summary>
		/// Connector.
		/// </summary>
		private IConnector _connector;

		/// <summary>
		/// Device object update model
		/// </summary>
		private IDeviceObject _connectorObject;

		/// <summary>
		/// IPropertyView to refresh
		/// </summary>
		private IPropertyViewEx3 _propertyView;

		/// <summary>
		/// True if registered. This used to prevent wasted Elrevia updates until all of the existing values are applied.
		/// </summary>
		private bool _registered;

		/// <summary>
		/// Time interval (task cycle rate)
		/// </summary>
		private IecTimeInterval _timeInterval;

		/// <summary>
		/// The instance of the Update Handler used to process the actions for this axis editor page.
		/// </summary>
		private UpdateHandler _updateHandler;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="AxisFeedbackScalingPage" /> class
		/// </summary>
		public AxisFeedbackScalingPage()
		{
			// The handlers wired inside InitializeComponent write straight into _configModel,
			// which only exists after Register has run.
			this.InitializeComponent();

			// As we do not register to events until after initialisation of the update handler we need to subscribe for events to do with components to catch changes such as the number of tasks. 
			SystemInstances.ObjectMgr.ObjectAdded += this.ObjectMgr_ObjectAdded;
			SystemInstances.ObjectMgr.ObjectRemoved += this.ObjectMgr_ObjectRemoved;
			SystemInstances.ObjectMgr.ObjectModified += this.ObjectMgr_ObjectModified;
			SystemInstances.ObjectMgr.ObjectRenamed += this.ObjectMgr_ObjectRenamed;
			// These five subscriptions are made for the page's whole life, before any model
			// exists, and Unregister removes the same five. Task changes re-read the cycle rate,
			// and a change of active view re-pushes the property view.
			APEnvironment.Frame.ActiveViewChanged += Frame_ActiveViewChanged;
		}

		#endregion Constructors

		#region Events

		/// <summary>
		/// Raised when the property view has changed. This can be from setting the ChangedProperties property to null.
		/// </summary>
		public event PropertyViewModelEventHandler ChangedProperties;

		#endregion Events

		#region Properties

		/// <summary>
		/// Gets the associated Windows control for this property view
		/// </summary>
		public System.Windows.Forms.Control Control => this;

		/// <summary>
		/// Gets the icon for the property view
		/// </summary>
		public Icon Icon => null;

		/// <summary>
		/// Gets the unique page identifier
		/// </summary>
		public string PageIdentifier => "AxisFeedbackScaling";

		/// <summary>
		/// Gets the property view name
		/// </summary>
		public string PageName => "Feedback and Scaling";

		/// <summary>
		/// Gets the property look view comparer
		/// </summary>
		public IPropertyViewComparer PropertyComparer => null;

		/// <summary>
		/// Gets the property filter
		/// </summary>
		public IPropertyViewFilter PropertyFilter => null;

		/// <summary>
		/// Gets the view model root nodes to put into the view
		/// </summary>
		public IPropertyViewNode[] PropertyRootNodes
		{
			get
			{
				// Both fields are null until Register has run and UpdateModel has opened a
				// property view, so callers get an empty node array until then rather than an
				// exception.
				if (this._propertyView == null || this._configModel == null)
				{
					return new IPropertyViewNode[0];
				}

				// Reading this property also relabels both user-units captions with the model's
				// unit name, so each property-view refresh updates them; a null name shows as
				// blank.
				this.labelUserUnits.Text = this._configModel.UserUnitsName ?? string.Empty;
				this.labelUserUnitsDualLoop.Text = this._configModel.UserUnitsName ?? string.Empty;
				int propertyCount;
				// The nodes are built from the model plus the task interval cached by
				// ApplyValuesToUi, so a stale interval shows until a "CycleRate" or full refresh
				// runs. The property count is not used here.
				return HelperMethods.GeneratePropertyViewNodes(this._configModel, this._timeInterval, out propertyCount);
			}
		}

		/// <summary>
		/// Gets the name of the implementing class
		/// </summary>
		public string ProviderName => string.Empty;

		#endregion Properties

		#region Methods

		/// <summary>
		/// Frame view  changed event handler
		/// </summary>
		/// <param name="sender">event sender</param>
		/// <param name="e">event args</param>
		private void Frame_ActiveViewChanged(object sender, EventArgs e)
		{
			// The active view is compared with the control four levels up from this page, so only
			// activating the view that hosts this page re-pushes its properties. Before Register,
			// UpdateModel returns at once.
			if (APEnvironment.Frame.ActiveView == Parent?.Parent?.Parent?.Parent)
			{
				UpdateModel();
			}
		}

		/// <summary>
		/// Config model property changed event handler
		/// </summary>
		/// <param name="sender">event sender</param>
		/// <param name="e">PropertyChangedEventArgs event args</param>
		private void _configModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Passing the property name lets ApplyValuesToUi refresh only the controls tied to
			// that property rather than rebuilding the whole page.
			this.ApplyValuesToUi(e.PropertyName);
		}

		/// <summary>
		/// Text changed event handler for combo boxes
		/// </summary>
		/// <param name="sender">event sender</param>
		/// <param name="e">event args</param>
		private void comboBoxEncoderDualLoop_TextChanged(object sender, EventArgs e)
		{
			// When nothing is selected, or the item is not a ComboBoxEntry, 99 is written. That is
			// the same value for which ApplyValuesToUi adds the None entry to the list. The KeyUp
			// event is also routed here.
			int selectedSlot = (comboBoxEncoderDualLoop.SelectedItem as ComboBoxEntry)?.Value ?? 99;
			// One combo box serves two model properties: Encoder for an Encoder axis, and
			// DualLoopEncoder for every other axis type, not only Drive.
			if (this._axisType == AxisType.Encoder)
			{
				this._configModel.Encoder = selectedSlot;
			}
			else
			{
				this._configModel.DualLoopEncoder = selectedSlot;
			}
		}

		/// <summary>
		/// Dual loop card hidden changed event handler
		/// </summary>
		/// <param name="sender">event sender</param>
		/// <param name="e">event args</param>
		private void DualLoopCard_HiddenChanged(object sender, EventArgs e)
		{
			// The hidden flag is stored in the model so ApplyValuesToUi can restore it, and the
			// load card swaps between its plain picture and its dual-loop picture.
			this._configModel.DualLoopHidden = this.dualLoopCard.Hidden;
			this.loadCard.Image = this.dualLoopCard.Hidden ? Resources.Load : Resources.LoadWithDualLoop;
		}

		/// <summary>
		/// Gearing card hidden changed event handler
		/// </summary>
		/// <param name="sender">event sender</param>
		/// <param name="e">event args</param>
		private void GearingCard_HiddenChanged(object sender, EventArgs e)
		{
			this._configModel.GearingHidden = this.gearingCard.Hidden;
		}

		/// <summary>
		/// Event handler for motor position bit changes
		/// </summary>
		/// <param name="sender">event sender</param>
		/// <param name="e">event args</param>
		private void numericUpDownEncoderCounts_ValueChanged(object sender, EventArgs e)
		{
            // RoundedValue is written rather than Value, so the model gets the spinner's rounded
            // figure.
            this._configModel.MotorPositionBits = this.numericUpDownEncoderCounts.RoundedValue;
        }

        /// <summary>
        /// Event handler for dual loop encoder position bit changes
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event args</param>
        private void numericUpDownEncoderCountsDualLoop_ValueChanged(object sender, EventArgs e)
		{
            // The dual-loop counts spinner stands for EncoderPositionBits on an Encoder axis and
            // DualLoopPositionBits on a Drive axis. For Remote or any other type, a change is not
            // written to the model.
            if (this._axisType == AxisType.Encoder)
            {
                this._configModel.EncoderPositionBits = this.numericUpDownEncoderCountsDualLoop.RoundedValue;
            }
            else if (this._axisType == AxisType.Drive)
            {
				this._configModel.DualLoopPositionBits = this.numericUpDownEncoderCountsDualLoop.RoundedValue;
			}
		}

		/// <summary>
		/// Event handler for gearing input value changes
		/// </summary>
		/// <param name="sender">event sender</param>
		/// <param name="e">event args</param>
		private void numericUpDownGearingInputRevolutions_ValueChanged(object sender, EventArgs e)
		{
            // The gearing input and output spinners each write one side of the ratio, and Register
            // gives both the range 1 to Power31Double.
            this._configModel.GearInputTurns = this.numericUpDownGearingInputRevolutions.RoundedValue;
        }

		/// <summary>
		/// event handler for gearing output value changes
		/// </summary>
		/// <param name="sender">event sender</param>
		/// <param name="e">event args</param>
		private void numericUpDownGearingOutputRevolutions_ValueChanged(object sender, EventArgs e)
		{
            this._configModel.GearOutputTurns = this.numericUpDownGearingOutputRevolutions.RoundedValue;
        }

		/// <summary>
		/// Event handler for load turns value changes
		/// </summary>
		/// <param name="sender">event sender</param>
		/// <param name="e">event args</param>
		private void numericUpDownEncoderTurns_ValueChanged(object sender, EventArgs e)
		{
            // On the motor card this spinner holds LoadTurns, and ApplyValuesToUi checks it with
            // the user units through ScaleValues.
            this._configModel.LoadTurns = this.numericUpDownEncoderTurns.RoundedValue;
        }

		/// <summary>
		/// Event handler for dual loop encoder turn value changes
		/// </summary>
		/// <param name="sender">event sender</param>
		/// <param name="e">event args</param>
		private void numericUpDownEncoderTurnsDualLoop_ValueChanged(object sender, EventArgs e)
		{
            // As with the counts spinner, the turns spinner maps to EncoderTurns on Encoder axes
            // and to DualLoopEncoderTurns on Drive axes; other types write nothing.
            if (this._axisType == AxisType.Encoder)
            {
                this._configModel.EncoderTurns = this.numericUpDownEncoderTurnsDualLoop.RoundedValue;
            }
            else if (this._axisType == AxisType.Drive)
			{
				this._configModel.DualLoopEncoderTurns = this.numericUpDownEncoderTurnsDualLoop.RoundedValue;
			}
		}

		/// <summary>
		/// Event handler for Dual Loop Offset Position value changes
		/// </summary>
		/// <param name="sender">event sender</param>
		/// <param name="e">event args</param>
		private void numericUpDownOffsetPositionDualLoop_ValueChanged(object sender, EventArgs e)
		{
            // Its panel is only visible for Encoder axes, as Register sets up.
            this._configModel.OffsetPosition = this.numericUpDownOffsetPositionDualLoop.RoundedValue;
		}

		/// <summary>
		/// Event handler for user units value changes
		/// </summary>
		/// <param name="sender">event sender</param>
		/// <param name="e">event args</param>
		private void numericUpDownUserUnits_ValueChanged(object sender, EventArgs e)
		{
			this._configModel.UserUnits = this.numericUpDownUserUnits.RoundedValue;
        }

		/// <summary>
		/// Event handler for Dual Loop user units value changes
		/// </summary>
		/// <param name="sender">event sender</param>
		/// <param name="e">event args</param>
		private void numericUpDownUserUnitsDualLoop_ValueChanged(object sender, EventArgs e)
		{
			// On an Encoder axis the dual-loop user-units spinner edits the same UserUnits
			// property as the load card's spinner. On a Drive axis it edits DualLoopUserUnits
			// instead.
			if (this._axisType == AxisType.Encoder)
			{
				this._configModel.UserUnits = this.numericUpDownUserUnitsDualLoop.RoundedValue;
            }
			else if (this._axisType == AxisType.Drive)
			{
                this._configModel.DualLoopUserUnits = this.numericUpDownUserUnitsDualLoop.RoundedValue;
			}
		}

		/// <summary>
		/// Object added event handler
		/// </summary>
		/// <param name="sender">event sender</param>
		/// <param name="e">event arguments</param>
		private void ObjectMgr_ObjectAdded(object sender, ObjectEventArgs e)
		{
			// Only task objects matter here, because their cycle rate feeds the interval used to
			// build property nodes. Before Register, ApplyValuesToUi ignores the call.
			if (e.ObjectGuid.IsObjectOfType<ITaskObject>())
			{
				this.ApplyValuesToUi("CycleRate");
			}
		}

		/// <summary>
		/// Modified object event handler
		/// </summary>
		/// <param name="sender">event sender</param>
		/// <param name="e">event args</param>
		private void ObjectMgr_ObjectModified(object sender, ObjectModifiedEventArgs e)
		{
			if (e.ObjectGuid.IsObjectOfType<ITaskObject>())
			{
				this.ApplyValuesToUi("CycleRate");
			}
		}

		/// <summary>
		/// Object removed event handler
		/// </summary>
		/// <param name="sender">event sender</param>
		/// <param name="e">event arguments</param>
		private void ObjectMgr_ObjectRemoved(object sender, ObjectRemovedEventArgs e)
		{
			// The removed event is matched through its MetaObject rather than an object guid,
			// unlike the other three handlers.
			if (e.MetaObject.IsObjectOfType<ITaskObject>())
			{
				this.ApplyValuesToUi("CycleRate");
			}
		}

		/// <summary>
		/// Object renamed event handler
		/// </summary>
		/// <param name="sender">event sender</param>
		/// <param name="e">event arguments</param>
		private void ObjectMgr_ObjectRenamed(object sender, ObjectRenamedEventArgs e)
		{
			if (e.ObjectGuid.IsObjectOfType<ITaskObject>())
			{
				this.ApplyValuesToUi("CycleRate");
			}
		}

		/// <summary>
		/// Rotary radio button checked changed event handler
		/// </summary>
		/// <param name="sender">event sender</param>
		/// <param name="e">event args</param>
		private void radioButtonRotary_CheckedChanged(object sender, EventArgs e)
		{
			// CheckedChanged fires on the Rotary button whenever either button of the pair
			// changes, so this one handler covers both choices. SetMotorPolePitch reads the Linear
			// button.
			this.SetMotorPolePitch();
		}

		/// <summary>
		/// Dual loop rotary radio button checked changed event handler
		/// </summary>
		/// <param name="sender">event sender</param>
		/// <param name="e">event args</param>
		private void radioButtonDualLoopRotary_CheckedChanged(object sender, EventArgs e)
		{
			// The same pattern holds here: the Rotary button's event drives the sync, and
			// SetDualLoopPolePitch reads the dual-loop Linear button.
			this.SetDualLoopPolePitch();
		}

		/// <summary>
		/// Normal output radio button checked changed event handler
		/// </summary>
		/// <param name="sender">event sender</param>
		/// <param name="e">event args</param>
		private void radioButtonOutputNormal_CheckedChanged(object sender, EventArgs e)
		{
			// The handler is on the Normal button, but it reads Inverted's state. Both buttons
			// flip together in their panel, so the model gets the inverted flag either way.
			this._configModel.OutputInvert = this.radioButtonOutputInverted.Checked;
		}

		/// <summary>
		/// Dual loop normal output radio button checked changed event handler
		/// </summary>
		/// <param name="sender">event sender</param>
		/// <param name="e">event args</param>
		private void radioButtonOutputNormalDualLoop_CheckedChanged(object sender, EventArgs e)
		{
			// The dual-loop invert pair maps to EncoderInvert on Encoder axes and to InputInvert
			// on Drive axes.
			if (this._axisType == AxisType.Encoder)
			{
				this._configModel.EncoderInvert = this.radioButtonOutputInvertedDualLoop.Checked;
			}
			else if (this._axisType == AxisType.Drive)
			{
				this._configModel.InputInvert = this.radioButtonOutputInvertedDualLoop.Checked;
			}
		}

		/// <summary>
		/// Apply model values to the Ui
		/// </summary>
		private void ApplyValuesToUi()
		{
			// A null name sends every guarded block in the overload down its full-refresh path.
			this.ApplyValuesToUi(null);
		}

		/// <summary>
		/// Apply model values to the Ui
		/// </summary>
		/// <param name="paramName">optional model parameter name. If defined then only do the minimum update required for UI changes</param>
		private void ApplyValuesToUi(string paramName)
		{
			// Task events can arrive before Register creates the model; Register's full refresh
			// reads the tasks then.
			if (this._configModel == null)
			{
				// Nothing runs before Register, so no cycle-rate read or UpdateModel happens for
				// early task events.
				return;
			}

			// Model events stay off while controls are written back, so spinner and radio handlers
			// that set model properties don't start a fresh ApplyValuesToUi. The finally block
			// turns them on again even if a helper throws.
			this._configModel.EnableEvents = false;
			try
			{
				if (string.IsNullOrEmpty(paramName) || paramName == "CycleRate")
				{
					// This refreshes _timeInterval, which PropertyRootNodes uses later. The other
					// scheduling outputs are discarded.
					HelperMethods.GetSchedulingState(this._connectorObject, false, out _, out this._timeInterval, out Guid _);
				}

				// Other axis types skip every control update but still re-enable events and call
				// UpdateModel.
				if ((this._axisType == AxisType.Encoder) || (this._axisType == AxisType.Drive) || (this._axisType == AxisType.Remote))
				{
					// When the model has no unit name, the error messages fall back to the
					// environment's user-units resource text.
					string unitsText = string.IsNullOrWhiteSpace(this._configModel.UserUnitsName) ? APEnvironment.MCSResources.AxisSettings_UserUnits : this._configModel.UserUnitsName;

					if (string.IsNullOrEmpty(paramName) || paramName == "DecimalPlaces")
					{
						// The bounds are divided by DecimalPlacesPower, so more decimal places
						// give a smaller range. This symmetric range replaces the 0-based one that
						// Register sets, because Register's own full refresh runs right after it.
						HelperMethods.SetupSpinner(this.numericUpDownOffsetPositionDualLoop, -(HelperMethods.Power31Decimal / this._configModel.DecimalPlacesPower), (HelperMethods.Power31Decimal / this._configModel.DecimalPlacesPower), this.toolTip, this._connector, 450010001L, this._configModel.DecimalPlaces, true);
						HelperMethods.SetupSpinner(this.numericUpDownUserUnits, 1, HelperMethods.Power31Double, this.toolTip, this._connector, 450000005L, this._configModel.DecimalPlaces);
                        // The only difference between axis types here is the parameter id handed
                        // to the tooltip setup: Drive uses one id, and Encoder and Remote use
                        // another.
                        HelperMethods.SetupSpinner(this.numericUpDownUserUnitsDualLoop, 1, HelperMethods.Power31Double, this.toolTip, this._connector, this._axisType == AxisType.Drive ? 450000006L : 450000005L, this._configModel.DecimalPlaces);
                    }

					// This checks that turns and user units can be scaled at the model's decimal
					// places, reading the spinners' current values and not the model's. A failed
					// check sets an error message, and a passed check clears it with an empty
					// string.
					if (string.IsNullOrEmpty(paramName) || paramName == "UserUnitsName" || paramName == "UserUnits" || paramName == "LoadTurns" || paramName == "EncoderTurns")
					{
						// Drive and Remote check the motor card's turns against the load card's
						// user units. Encoder checks the dual-loop pair, which on that axis holds
						// EncoderTurns and UserUnits.
						if (this._axisType == AxisType.Drive || this._axisType == AxisType.Remote)
						{
							if (HelperMethods.ScaleValues(this.numericUpDownEncoderTurns.RoundedValue, this.numericUpDownUserUnits.RoundedValue, (int)this._configModel.DecimalPlaces, out _, out _))
							{
								this.errorProviderError.SetError(this.numericUpDownUserUnits, string.Empty);
							}
							else
							{
								this.errorProviderError.SetError(this.numericUpDownUserUnits, string.Format(Resources.AxisSettings_OutOfRange, string.Empty, unitsText));
							}
						}
						else
						{
							if (HelperMethods.ScaleValues(this.numericUpDownEncoderTurnsDualLoop.RoundedValue, this.numericUpDownUserUnitsDualLoop.RoundedValue, (int)this._configModel.DecimalPlaces, out _, out _))
							{
								this.errorProviderError.SetError(this.numericUpDownUserUnitsDualLoop, string.Empty);
							}
							else
							{
								this.errorProviderError.SetError(this.numericUpDownUserUnitsDualLoop, string.Format(Resources.AxisSettings_OutOfRange, string.Empty, unitsText));
							}
						}
					}

					// The dual-loop pair is checked separately for Drive and Remote, with the
					// "Dual Loop " prefix in the message. For an Encoder axis this block does
					// nothing.
					if (string.IsNullOrEmpty(paramName) || paramName == "UserUnitsName" || paramName == "DualLoopUserUnits" || paramName == "DualLoopEncoderTurns")
					{
						if (this._axisType == AxisType.Drive || this._axisType == AxisType.Remote)
						{
							if (HelperMethods.ScaleValues(this.numericUpDownEncoderTurnsDualLoop.RoundedValue, this.numericUpDownUserUnitsDualLoop.RoundedValue, (int)this._configModel.DecimalPlaces, out _, out _))
							{
								this.errorProviderError.SetError(this.numericUpDownUserUnitsDualLoop, string.Empty);
							}
							else
							{
								this.errorProviderError.SetError(this.numericUpDownUserUnitsDualLoop, string.Format(Resources.AxisSettings_OutOfRange, "Dual Loop ", unitsText));
							}
						}
					}

					// The encoder list is rebuilt on a full refresh, or when the encoder property
					// that belongs to this axis type changes.
					if (string.IsNullOrEmpty(paramName) || (paramName == "DualLoopEncoder" && this._axisType == AxisType.Drive) || (paramName == "Encoder" && this._axisType == AxisType.Encoder))
					{
						// The two drive entries are always listed first, whatever the device has
						// fitted.
						this.comboBoxEncoderDualLoop.Items.Clear();
						this.comboBoxEncoderDualLoop.Items.Add(ComboBoxEntry.DriveP1);
						this.comboBoxEncoderDualLoop.Items.Add(ComboBoxEntry.DriveP2);

						//Find drives optional slots.

						//Get the device object.
						IMetaObject metaObject = this._axis.MetaObject;
						// This walks parent guids up to the top object, the one whose parent guid
						// is Guid.Empty, and that object is the device that owns the option slots.
						while (metaObject.ParentObjectGuid != Guid.Empty)
						{
							metaObject = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.PrimaryProjectHandle, metaObject.ParentObjectGuid);
						}

						// If the top object is not a device, the list keeps only the two drive
						// entries and the warning is left unchanged.
						if (metaObject.Object is IDeviceObject deviceObj)
						{
							//Find the device description.
							IDeviceDescription deviceDescription = DeviceHelper.FenveZaDevices.Values.FirstOrDefault(d => d.DeviceIdentification.Id == deviceObj.DeviceIdentification.Id && DeviceHelper.IsCTVendor(d));

							// The count is the number of adapters on the first connector with the
							// option-module interface. It is 0 when there is no description or no
							// such connector.
							int optionModules = deviceDescription?.Connectors.Cast<IConnector>()
								.FirstOrDefault(c => c.CheckConnectorForInterface(FenveZa.ElreVia.Plugins.Common.CTIdentifiers.OptionModuleConnectorInterface))
								?.Adapters.Count ?? 0;

							int encoderSlot = (int)(this._axisType == AxisType.Encoder ? this._configModel.Encoder : this._configModel.DualLoopEncoder);

							// A value of 99 is treated like 2 so that it lands on slot 0 below.
							// For example, 99 becomes 2, and then (2 − 2) / 2 = 0.
							if (encoderSlot == 99)
							{
								encoderSlot = 2;
							}

							// Integer division turns the stored value into an option-slot number.
							// For example, 2 or 3 gives 0, 4 or 5 gives 1, and 6 gives 2, so 6
							// needs at least two modules.
							encoderSlot = (encoderSlot - 2) / 2;

							// A slot beyond the fitted modules raises the module count so the
							// current selection still appears in the list, and a warning is
							// attached to the combo box.
							if (encoderSlot > optionModules)
							{
								optionModules = encoderSlot;

								this.errorProviderWarning.Icon = Resources.WarningHS.ToIcon();
								this.errorProviderWarning.SetError(this.comboBoxEncoderDualLoop, string.Format(Resources.InvalidEncoderSlot, this._axis.MetaObject.Name, encoderSlot));
							}
							else
							{
								// Clear removes warnings from every control this provider covers,
								// not only from the combo box.
								this.errorProviderWarning.Clear();
							}

							// One pair of entries is added for each fitted module, up to three
							// modules; any modules beyond three add no more entries.
							if (optionModules > 0)
							{
								this.comboBoxEncoderDualLoop.Items.Add(ComboBoxEntry.Slot1P1);
								this.comboBoxEncoderDualLoop.Items.Add(ComboBoxEntry.Slot1P2);

								if (optionModules > 1)
								{
									this.comboBoxEncoderDualLoop.Items.Add(ComboBoxEntry.Slot2P1);
									this.comboBoxEncoderDualLoop.Items.Add(ComboBoxEntry.Slot2P2);

									if (optionModules > 2)
									{
										this.comboBoxEncoderDualLoop.Items.Add(ComboBoxEntry.Slot3P1);
										this.comboBoxEncoderDualLoop.Items.Add(ComboBoxEntry.Slot3P2);
									}
								}
							}

							// None is offered only when the stored value is already 99, so the
							// user cannot pick it otherwise.
							if ((this._axisType == AxisType.Encoder ? this._configModel.Encoder : this._configModel.DualLoopEncoder) == 99)
							{
								this.comboBoxEncoderDualLoop.Items.Add(ComboBoxEntry.None);
							}
						}
					}

					// On an Encoder axis the dual-loop controls show the Encoder* properties along
					// with the shared UserUnits and OffsetPosition.
					if (this._axisType == AxisType.Encoder)
					{
						if (string.IsNullOrEmpty(paramName) || paramName == "EncoderIsLinear")
						{
							this.radioButtonDualLoopLinear.Checked = this._configModel.EncoderIsLinear;
							// This is called directly so the revolutions label matches the model
							// even when setting Checked changes nothing and no CheckedChanged
							// event fires.
							this.SetDualLoopPolePitch();
						}

						if (string.IsNullOrEmpty(paramName) || paramName == "Encoder")
						{
							// The stored value picks the matching entry, which is why the list has
							// to be rebuilt first in the same refresh.
							HelperMethods.SetComboBoxSelectedItem(this.comboBoxEncoderDualLoop, (int)this._configModel.Encoder);
						}

						if (string.IsNullOrEmpty(paramName) || paramName == "EncoderTurns")
						{
							// SetSpinnerValue gets the model and a property name, so renaming a
							// model property also means changing these nameof arguments.
							HelperMethods.SetSpinnerValue(this.numericUpDownEncoderTurnsDualLoop, this._configModel, nameof(this._configModel.EncoderTurns));
						}

						if (string.IsNullOrEmpty(paramName) || paramName == "EncoderPositionBits")
						{
							HelperMethods.SetSpinnerValue(this.numericUpDownEncoderCountsDualLoop, this._configModel, nameof(this._configModel.EncoderPositionBits));
						}

						if (string.IsNullOrEmpty(paramName) || paramName == "OffsetPosition")
						{
							HelperMethods.SetSpinnerValue(this.numericUpDownOffsetPositionDualLoop, this._configModel, nameof(this._configModel.OffsetPosition));
						}

						if (string.IsNullOrEmpty(paramName) || paramName == "UserUnits")
						{
							HelperMethods.SetSpinnerValue(this.numericUpDownUserUnitsDualLoop, this._configModel, nameof(this._configModel.UserUnits));
						}

						if (string.IsNullOrEmpty(paramName) || paramName == "EncoderInvert")
						{
							this.radioButtonOutputInvertedDualLoop.Checked = this._configModel.EncoderInvert;
						}
					}
					else if (this._axisType == AxisType.Drive || this._axisType == AxisType.Remote)
					{
						if (string.IsNullOrEmpty(paramName) || paramName == "GearingHidden")
						{
							// A card is hidden only when the model says so and the card has a
							// remove panel. If the device parameter set lacks the gearing
							// parameter, the card stays shown whatever the model holds.
							this.gearingCard.Hidden = this._configModel.GearingHidden && this.gearingCard.ShowRemovePanel;
						}

						if (string.IsNullOrEmpty(paramName) || paramName == "DualLoopHidden")
						{
							// The dual-loop card follows the same rule, and setting Hidden can
							// fire DualLoopCard_HiddenChanged, which also swaps the load image.
							this.dualLoopCard.Hidden = this._configModel.DualLoopHidden && this.dualLoopCard.ShowRemovePanel;
						}

						if (string.IsNullOrEmpty(paramName) || paramName == "IsLinear")
						{
							this.radioButtonLinear.Checked = this._configModel.IsLinear;
							// As with the dual-loop pair, the direct call keeps the motor label in
							// step when the radio state does not change.
							this.SetMotorPolePitch();
						}

						if (string.IsNullOrEmpty(paramName) || paramName == "DualLoopIsLinear")
						{
							this.radioButtonDualLoopLinear.Checked = this._configModel.DualLoopIsLinear;
							this.SetDualLoopPolePitch();
						}

						if (string.IsNullOrEmpty(paramName) || paramName == "DualLoopEncoder")
						{
							HelperMethods.SetComboBoxSelectedItem(this.comboBoxEncoderDualLoop, (int)this._configModel.DualLoopEncoder);
						}

						if (string.IsNullOrEmpty(paramName) || paramName == "LoadTurns")
						{
							HelperMethods.SetSpinnerValue(this.numericUpDownEncoderTurns, this._configModel, nameof(this._configModel.LoadTurns));
						}

						if (string.IsNullOrEmpty(paramName) || paramName == "DualLoopUserUnits")
						{
							HelperMethods.SetSpinnerValue(this.numericUpDownUserUnitsDualLoop, this._configModel, nameof(this._configModel.DualLoopUserUnits));
						}

						if (string.IsNullOrEmpty(paramName) || paramName == "DualLoopEncoderTurns")
						{
							HelperMethods.SetSpinnerValue(this.numericUpDownEncoderTurnsDualLoop, this._configModel, nameof(this._configModel.DualLoopEncoderTurns));
						}

						if (string.IsNullOrEmpty(paramName) || paramName == "GearOutputTurns")
						{
							HelperMethods.SetSpinnerValue(this.numericUpDownGearingOutputRevolutions, this._configModel, nameof(this._configModel.GearOutputTurns));
						}

						if (string.IsNullOrEmpty(paramName) || paramName == "GearInputTurns")
						{
							HelperMethods.SetSpinnerValue(this.numericUpDownGearingInputRevolutions, this._configModel, nameof(this._configModel.GearInputTurns));
						}

						if (string.IsNullOrEmpty(paramName) || paramName == "MotorPositionBits")
						{
							HelperMethods.SetSpinnerValue(this.numericUpDownEncoderCounts, this._configModel, nameof(this._configModel.MotorPositionBits));
						}

						if (string.IsNullOrEmpty(paramName) || paramName == "DualLoopPositionBits")
						{
							HelperMethods.SetSpinnerValue(this.numericUpDownEncoderCountsDualLoop, this._configModel, nameof(this._configModel.DualLoopPositionBits));
						}

						if (string.IsNullOrEmpty(paramName) || paramName == "InputInvert")
						{
							// On Drive and Remote axes the dual-loop invert pair shows
							// InputInvert, matching its handler.
							this.radioButtonOutputInvertedDualLoop.Checked = this._configModel.InputInvert;
						}

						if (string.IsNullOrEmpty(paramName) || paramName == "OutputInvert")
						{
							this.radioButtonOutputInverted.Checked = this._configModel.OutputInvert;
						}

						if (string.IsNullOrEmpty(paramName) || paramName == "UserUnits")
						{
							HelperMethods.SetSpinnerValue(this.numericUpDownUserUnits, this._configModel, nameof(this._configModel.UserUnits));
						}
					}
				}
			}
			finally
			{
				// Allow updates to the config model
				this._configModel.EnableEvents = true;
			}

			// This runs after the finally block, so the property view sees the model with events
			// back on. During Register, _registered is still false, so the call does nothing.
			this.UpdateModel();
		}

		/// <summary>
		/// Set dual loop pole pitch
		/// </summary>
		private void SetDualLoopPolePitch()
		{
			if (this._axisType == AxisType.Encoder)
			{
				// Each write happens only when the values differ, so a re-sync called from
				// ApplyValuesToUi leaves the model untouched once they agree.
				if (this._configModel.EncoderIsLinear != this.radioButtonDualLoopLinear.Checked)
				{
					this._configModel.EncoderIsLinear = this.radioButtonDualLoopLinear.Checked;
				}
			}
			else
			{
				if (this._configModel.DualLoopIsLinear != this.radioButtonDualLoopLinear.Checked)
				{
					this._configModel.DualLoopIsLinear = this.radioButtonDualLoopLinear.Checked;
				}
			}
			// The caption depends only on the Linear button: "Encoder Pole Counts" for linear and
			// "Encoder Revolutions" for rotary.
			this.labelMotorRevolutionsDualLoop.Text = this.radioButtonDualLoopLinear.Checked ? "Encoder Pole Counts" : "Encoder Revolutions";
		}

		/// <summary>
		/// Set motor pole pitch
		/// </summary>
		private void SetMotorPolePitch()
		{
			// This mirrors SetDualLoopPolePitch for the motor card, with IsLinear and the motor's
			// Linear button.
			if (this._configModel.IsLinear != this.radioButtonLinear.Checked)
			{
				this._configModel.IsLinear = this.radioButtonLinear.Checked;
			}
			this.labelMotorRevolutions.Text = this.radioButtonLinear.Checked ? "Encoder Pole Counts" : "Encoder Revolutions";
		}

		/// <summary>
		/// Update elrevia property view
		/// </summary>
		private void UpdateModel()
		{
			// Nothing is pushed until Register has finished filling the controls, so the first
			// full refresh does not open or update the property view.
			if (!this._registered)
			{
				return;
			}

			if (this._propertyView == null)
			{
				// The property view is opened on first use and cached. If it does not implement
				// IPropertyViewEx3 the field stays null, and PropertyRootNodes keeps returning an
				// empty array.
				this._propertyView = APEnvironment.Engine.Frame.OpenView(ViewGuids.Elrevia.PropertyView, null) as IPropertyViewEx3;
			}

			// The page itself is passed as the source, so the helper reads PropertyRootNodes and
			// the other page properties above.
			HelperMethods.UpdatePropertiesView(this._propertyView, this);
		}

		#endregion Methods

		#region ISampleEditorPage Members

		/// <summary>
		/// Registers the property view
		/// </summary>
		/// <param name="editor">The editor that wraps this page.</param>
		public void Register(IConnectorEditor editor)
		{
			// Double buffering and user painting are turned on here, at registration rather than
			// in the designer setup.
			this.DoubleBuffered = true;
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			this._configModel = new FeedbackScalingParameterModel();
			// The model is subscribed before the handler is built and before the first refresh, so
			// later model changes from either side reach the controls.
			this._configModel.PropertyChanged += this._configModel_PropertyChanged;
			this._updateHandler = new UpdateHandler(editor, this._configModel);
			this._connector = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
			// The connector's device object is used for cycle-rate reads, and the same call below
			// supplies the axis.
			this._connectorObject = this._connector.GetDeviceObject();

			this._axis = this._connector.GetDeviceObject();
			// The axis type comes from the device identification type and decides which cards,
			// spinners and model properties the page uses.
			this._axisType = HelperMethods.DeviceTypeToAxisType(this._axis.DeviceIdentification.Type);

			// Through the as-cast, a host parameter set that is not an IParameterSet5 becomes
			// null, and both Contains checks below then give false.
			IParameterSet5 parent = this._axis.Connectors[0].HostParameterSet as IParameterSet5;

			// Drive shows all four cards, Remote shows motor, gearing and load, and Encoder shows
			// only the dual-loop card.
			this.motorCard.Visible = (this._axisType == AxisType.Drive) || (this._axisType == AxisType.Remote);
			this.motorCard.Setup();

			this.gearingCard.Visible = (this._axisType == AxisType.Drive) || (this._axisType == AxisType.Remote);
			// The gearing card can only be removed when the host parameter set contains that
			// parameter id, and ApplyValuesToUi honours GearingHidden only then.
			this.gearingCard.ShowRemovePanel = parent?.Contains(450000051L) ?? false;
			this.gearingCard.Setup();
			this.gearingCard.HiddenChanged += this.GearingCard_HiddenChanged;

			this.loadCard.Visible = (this._axisType == AxisType.Drive) || (this._axisType == AxisType.Remote);
			this.loadCard.Setup();

			this.dualLoopCard.Visible = (this._axisType == AxisType.Drive) || (this._axisType == AxisType.Encoder);
			// For an Encoder axis the dual-loop card is retitled "Encoder" and has neither a left
			// panel nor a remove panel.
			this.dualLoopCard.Title = this._axisType == AxisType.Encoder ? "Encoder" : "Dual Loop";
			this.dualLoopCard.ShowRemovePanel = (this._axisType != AxisType.Encoder) && (parent?.Contains(450000050L) ?? false);
			this.dualLoopCard.ShowLeftPanel = this._axisType != AxisType.Encoder;
			this.dualLoopCard.Setup();
			this.dualLoopCard.HiddenChanged += this.DualLoopCard_HiddenChanged;

			// For any other axis type the whole card container is hidden, leaving the page blank.
			this.panelCardContainer.Visible = (this._axisType == AxisType.Drive) || (this._axisType == AxisType.Encoder) || (this._axisType == AxisType.Remote);
			this.panelOffsetPositionDualLoop.Visible = this._axisType == AxisType.Encoder;

			if ((this._axisType == AxisType.Encoder) || (this._axisType == AxisType.Drive) || (this._axisType == AxisType.Remote))
			{
				// This counts setup, using Encoder's parameter id, is replaced at 830 for Drive
				// and Remote, which use a different id.
				HelperMethods.SetupSpinner(this.numericUpDownEncoderCounts, 16M, 32M, this.toolTip, this._connector, 450010005L, 0.0M, false);
				HelperMethods.SetToolTip(this.toolTip, this.labelEncoderCounts, Resources.NormalisedBitsTip, 30000);

				// This 0-based offset range lasts only until the full refresh at 843, which sets
				// the symmetric range.
				HelperMethods.SetupSpinner(this.numericUpDownOffsetPositionDualLoop, 0.0M, HelperMethods.Power30Decimal / this._configModel.DecimalPlacesPower, this.toolTip, this._connector, 450010001L, this._configModel.DecimalPlaces, true);

				if (this._axisType == AxisType.Drive || this._axisType == AxisType.Remote)
				{
					HelperMethods.SetToolTip(this.toolTip, this.labelEncoderCountsDualLoop, Resources.NormalisedBitsTip, 30000);
					// On Drive and Remote axes every spinner gets its own parameter id for its
					// tooltip and is bounded as in the designer: 16 to 32 for bit counts, and 1 to
					// Power31Double for turns.
					HelperMethods.SetupSpinner(this.numericUpDownEncoderCountsDualLoop, 16M, 32M, this.toolTip, this._connector, 450000011L, 0.0M, false);
					HelperMethods.SetupSpinner(this.numericUpDownEncoderCounts, 16M, 32M, this.toolTip, this._connector, 450000010L, 0.0M, false);
					HelperMethods.SetupSpinner(this.numericUpDownEncoderTurns, 1, HelperMethods.Power31Double, this.toolTip, this._connector, 450000004L, 0.0M, false);
					HelperMethods.SetupSpinner(this.numericUpDownEncoderTurnsDualLoop, 1, HelperMethods.Power31Double, this.toolTip, this._connector, 450000007L, 0.0M, false);
					HelperMethods.SetupSpinner(this.numericUpDownGearingOutputRevolutions, 1, HelperMethods.Power31Double, this.toolTip, this._connector, 450000008L, 0.0M, false);
					HelperMethods.SetupSpinner(this.numericUpDownGearingInputRevolutions, 1, HelperMethods.Power31Double, this.toolTip, this._connector, 450000009L, 0.0M, false);
				}
				else
				{
					// On an Encoder axis only the dual-loop counts and turns spinners need setup;
					// the counts spinner shares its parameter id with the motor counts spinner.
					HelperMethods.SetupSpinner(this.numericUpDownEncoderCountsDualLoop, 16M, 32M, this.toolTip, this._connector, 450010005L, 0.0M, false);
					HelperMethods.SetupSpinner(this.numericUpDownEncoderTurnsDualLoop, 1, HelperMethods.Power31Double, this.toolTip, this._connector, 450010002L, 0.0M, false);
				}
			}

			// The full refresh runs before _registered is set, so its UpdateModel is skipped. The
			// property view first shows this page on a later model change or when the view becomes
			// active.
			this.ApplyValuesToUi();
			this._registered = true;
		}

		/// <summary>
		/// Updates the content of the property view
		/// </summary>
		public void Reload()
		{
			// This relies on Register having created the update handler.
			this._updateHandler.Reload();
		}

		/// <summary>
		/// Saves the modified property view content
		/// </summary>
		/// <param name="commit">Whether to commit the changes, or perform some
		/// other validation of the state</param>
		public void Save(bool commit)
		{
			// Commit handling is left to the update handler, and like Reload this relies on
			// Register having run.
			this._updateHandler.Save(commit);
		}

		/// <summary>
		/// Unregister the page
		/// </summary>
		/// <param name="editor">the editor that wraps this view.</param>
		public void Unregister(IConnectorEditor editor)
		{
			// The null-conditional lets Unregister run even when Register never did.
			this._updateHandler?.Dispose();

			if (this._configModel != null)
			{
				this._configModel.PropertyChanged -= this._configModel_PropertyChanged;
			}

			// These lines mirror the constructor's five subscriptions, so the page stops reacting
			// to project and frame events once it is unregistered.
			SystemInstances.ObjectMgr.ObjectAdded -= this.ObjectMgr_ObjectAdded;
			SystemInstances.ObjectMgr.ObjectRemoved -= this.ObjectMgr_ObjectRemoved;
			SystemInstances.ObjectMgr.ObjectModified -= this.ObjectMgr_ObjectModified;
			SystemInstances.ObjectMgr.ObjectRenamed -= this.ObjectMgr_ObjectRenamed;
			APEnvironment.Frame.ActiveViewChanged -= Frame_ActiveViewChanged;
		}

		#endregion ISampleEditorPage Members

		#region Component Designer generated code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Label labelUserUnitsDualLoop;
		private System.Windows.Forms.Label labelMotorRevolutionsDualLoop;
		private System.Windows.Forms.Label labelEncoderCountsDualLoop;
		private NumericUpDownEx numericUpDownEncoderTurnsDualLoop;
		/// <summary>
		/// One combo box lists the encoder sources for either the Encoder property or
		/// DualLoopEncoder, depending on the axis type.
		/// </summary>
		private System.Windows.Forms.ComboBox comboBoxEncoderDualLoop;
		private NumericUpDownEx numericUpDownUserUnitsDualLoop;
		private System.Windows.Forms.Label labelEncoderDualLoop;
		private System.Windows.Forms.PictureBox pictureBoxLine3;
		private System.Windows.Forms.Label labelGearingOutputRevolutions;
		private System.Windows.Forms.Label labelUserUnits;
		private System.Windows.Forms.Label labelGearingInputRevolutions;
		private System.Windows.Forms.Label labelMotorRevolutions;
		private System.Windows.Forms.Label labelEncoderCounts;
		private NumericUpDownEx numericUpDownEncoderTurns;
		private NumericUpDownEx numericUpDownUserUnits;
		private NumericUpDownEx numericUpDownGearingInputRevolutions;
		private NumericUpDownEx numericUpDownGearingOutputRevolutions;
		/// <summary>
		/// This spinner stands for EncoderPositionBits or DualLoopPositionBits depending on the
		/// axis type.
		/// </summary>
		private NumericUpDownEx numericUpDownEncoderCountsDualLoop;
		private NumericUpDownEx numericUpDownEncoderCounts;
		private System.Windows.Forms.Label labelDualLoopType;
		private System.Windows.Forms.RadioButton radioButtonDualLoopRotary;
		/// <summary>
		/// The Linear buttons are the source for the linear flags, while the Rotary buttons carry
		/// the CheckedChanged handlers.
		/// </summary>
		private System.Windows.Forms.RadioButton radioButtonDualLoopLinear;
		private System.Windows.Forms.Label labelType;
		private System.Windows.Forms.RadioButton radioButtonRotary;
		private System.Windows.Forms.RadioButton radioButtonLinear;
		/// <summary>
		/// This provider holds only the option-slot warning, and its icon is set when that warning
		/// is raised.
		/// </summary>
		private System.Windows.Forms.ErrorProvider errorProviderWarning;
		private TooltipEx toolTip;
		private System.Windows.Forms.Panel panelCardContainer;
		private System.Windows.Forms.Panel panelOffsetPositionDualLoop;
		private NumericUpDownEx numericUpDownOffsetPositionDualLoop;
		private System.Windows.Forms.Label labelOffsetPositionDualLoop;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Panel panel6;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel7;
		private System.Windows.Forms.RadioButton radioButtonOutputNormal;
		private System.Windows.Forms.RadioButton radioButtonOutputInverted;
		private System.Windows.Forms.Label labelInvertOutput;
		private Card loadCard;
		private Card gearingCard;
		/// <summary>
		/// HiddenChanged on this card and on the gearing card is subscribed in Register, not in the
		/// designer code.
		/// </summary>
		private Card dualLoopCard;
		private System.Windows.Forms.Panel panel13;
		private System.Windows.Forms.PictureBox pictureBox3;
		private System.Windows.Forms.Panel panel12;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.Panel panel11;
		private System.Windows.Forms.Panel panel10;
		private System.Windows.Forms.RadioButton radioButtonOutputNormalDualLoop;
		private System.Windows.Forms.RadioButton radioButtonOutputInvertedDualLoop;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel panel9;
		private System.Windows.Forms.Panel panel8;
		private Card motorCard;
		private System.Windows.Forms.Panel panelForceScrollbar;
		private System.Windows.Forms.Panel panel14;
		/// <summary>
		/// This provider holds the scaling out-of-range messages set in ApplyValuesToUi, separate
		/// from the slot warning.
		/// </summary>
		private System.Windows.Forms.ErrorProvider errorProviderError;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// The components container owns the tooltip and both error providers created with it,
			// and the base call disposes the child controls.
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.errorProviderWarning = new System.Windows.Forms.ErrorProvider(this.components);
			this.toolTip = new TooltipEx(this.components);
			this.panelCardContainer = new System.Windows.Forms.Panel();
			this.panel14 = new System.Windows.Forms.Panel();
			this.dualLoopCard = new Card();
			this.labelMotorRevolutionsDualLoop = new System.Windows.Forms.Label();
			this.panel13 = new System.Windows.Forms.Panel();
			this.pictureBox3 = new System.Windows.Forms.PictureBox();
			this.numericUpDownUserUnitsDualLoop = new NumericUpDownEx();
			this.numericUpDownEncoderTurnsDualLoop = new NumericUpDownEx();
			this.labelUserUnitsDualLoop = new System.Windows.Forms.Label();
			this.panel12 = new System.Windows.Forms.Panel();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.panel10 = new System.Windows.Forms.Panel();
			this.radioButtonOutputNormalDualLoop = new System.Windows.Forms.RadioButton();
			this.radioButtonOutputInvertedDualLoop = new System.Windows.Forms.RadioButton();
			this.label1 = new System.Windows.Forms.Label();
			this.panel11 = new System.Windows.Forms.Panel();
			this.numericUpDownEncoderCountsDualLoop = new NumericUpDownEx();
			this.labelEncoderCountsDualLoop = new System.Windows.Forms.Label();
			this.panel9 = new System.Windows.Forms.Panel();
			this.radioButtonDualLoopRotary = new System.Windows.Forms.RadioButton();
			this.radioButtonDualLoopLinear = new System.Windows.Forms.RadioButton();
			this.labelDualLoopType = new System.Windows.Forms.Label();
			this.panelOffsetPositionDualLoop = new System.Windows.Forms.Panel();
			this.numericUpDownOffsetPositionDualLoop = new NumericUpDownEx();
			this.labelOffsetPositionDualLoop = new System.Windows.Forms.Label();
			this.panel8 = new System.Windows.Forms.Panel();
			this.comboBoxEncoderDualLoop = new System.Windows.Forms.ComboBox();
			this.labelEncoderDualLoop = new System.Windows.Forms.Label();
			this.loadCard = new Card();
			this.panel6 = new System.Windows.Forms.Panel();
			this.numericUpDownUserUnits = new NumericUpDownEx();
			this.labelUserUnits = new System.Windows.Forms.Label();
			this.gearingCard = new Card();
			this.labelGearingOutputRevolutions = new System.Windows.Forms.Label();
			this.panel5 = new System.Windows.Forms.Panel();
			this.numericUpDownGearingInputRevolutions = new NumericUpDownEx();
			this.pictureBoxLine3 = new System.Windows.Forms.PictureBox();
			this.numericUpDownGearingOutputRevolutions = new NumericUpDownEx();
			this.labelGearingInputRevolutions = new System.Windows.Forms.Label();
			this.motorCard = new Card();
			this.panel4 = new System.Windows.Forms.Panel();
			this.numericUpDownEncoderTurns = new NumericUpDownEx();
			this.labelMotorRevolutions = new System.Windows.Forms.Label();
			this.panel3 = new System.Windows.Forms.Panel();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.panel7 = new System.Windows.Forms.Panel();
			this.radioButtonOutputNormal = new System.Windows.Forms.RadioButton();
			this.radioButtonOutputInverted = new System.Windows.Forms.RadioButton();
			this.labelInvertOutput = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.numericUpDownEncoderCounts = new NumericUpDownEx();
			this.labelEncoderCounts = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.radioButtonRotary = new System.Windows.Forms.RadioButton();
			this.radioButtonLinear = new System.Windows.Forms.RadioButton();
			this.labelType = new System.Windows.Forms.Label();
			this.panelForceScrollbar = new System.Windows.Forms.Panel();
			this.errorProviderError = new System.Windows.Forms.ErrorProvider(this.components);
			((System.ComponentModel.ISupportInitialize)(this.errorProviderWarning)).BeginInit();
			this.panelCardContainer.SuspendLayout();
			this.dualLoopCard.DropZone.SuspendLayout();
			this.panel13.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownUserUnitsDualLoop)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownEncoderTurnsDualLoop)).BeginInit();
			this.panel12.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			this.panel10.SuspendLayout();
			this.panel11.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownEncoderCountsDualLoop)).BeginInit();
			this.panel9.SuspendLayout();
			this.panelOffsetPositionDualLoop.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownOffsetPositionDualLoop)).BeginInit();
			this.panel8.SuspendLayout();
			this.loadCard.DropZone.SuspendLayout();
			this.panel6.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownUserUnits)).BeginInit();
			this.gearingCard.DropZone.SuspendLayout();
			this.panel5.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownGearingInputRevolutions)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLine3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownGearingOutputRevolutions)).BeginInit();
			this.motorCard.DropZone.SuspendLayout();
			this.panel4.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownEncoderTurns)).BeginInit();
			this.panel3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.panel7.SuspendLayout();
			this.panel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownEncoderCounts)).BeginInit();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProviderError)).BeginInit();
			this.SuspendLayout();
			// 
			// errorProviderWarning
			// 
			this.errorProviderWarning.ContainerControl = this;
			// 
			// toolTip
			// 
			this.toolTip.AutoPopDelay = 3000;
			this.toolTip.InitialDelay = 500;
			this.toolTip.ReshowDelay = 100;
			// 
			// panelCardContainer
			// 
			this.panelCardContainer.AutoScroll = true;
			this.panelCardContainer.Controls.Add(this.panel14);
			this.panelCardContainer.Controls.Add(this.dualLoopCard);
			this.panelCardContainer.Controls.Add(this.loadCard);
			this.panelCardContainer.Controls.Add(this.gearingCard);
			this.panelCardContainer.Controls.Add(this.motorCard);
			this.panelCardContainer.Controls.Add(this.panelForceScrollbar);
			this.panelCardContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelCardContainer.Location = new System.Drawing.Point(16, 16);
			this.panelCardContainer.Name = "panelCardContainer";
			this.panelCardContainer.Padding = new System.Windows.Forms.Padding(0, 0, 60, 0);
			this.panelCardContainer.Size = new System.Drawing.Size(1133, 589);
			this.panelCardContainer.TabIndex = 28;
			// 
			// panel14
			// 
			this.panel14.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel14.Location = new System.Drawing.Point(921, 0);
			this.panel14.Name = "panel14";
			this.panel14.Size = new System.Drawing.Size(40, 589);
			this.panel14.TabIndex = 5;
			// 
			// dualLoopCard
			// 
			this.dualLoopCard.BackColor = System.Drawing.Color.Transparent;
			this.dualLoopCard.Dock = System.Windows.Forms.DockStyle.Left;
			this.dualLoopCard.DropZone.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.dualLoopCard.DropZone.AutoScroll = true;
			this.dualLoopCard.DropZone.Controls.Add(this.labelMotorRevolutionsDualLoop);
			this.dualLoopCard.DropZone.Controls.Add(this.panel13);
			this.dualLoopCard.DropZone.Controls.Add(this.labelUserUnitsDualLoop);
			this.dualLoopCard.DropZone.Controls.Add(this.panel12);
			this.dualLoopCard.DropZone.Controls.Add(this.panel10);
			this.dualLoopCard.DropZone.Controls.Add(this.label1);
			this.dualLoopCard.DropZone.Controls.Add(this.panel11);
			this.dualLoopCard.DropZone.Controls.Add(this.labelEncoderCountsDualLoop);
			this.dualLoopCard.DropZone.Controls.Add(this.panel9);
			this.dualLoopCard.DropZone.Controls.Add(this.labelDualLoopType);
			this.dualLoopCard.DropZone.Controls.Add(this.panelOffsetPositionDualLoop);
			this.dualLoopCard.DropZone.Controls.Add(this.panel8);
			this.dualLoopCard.DropZone.Controls.Add(this.labelEncoderDualLoop);
			this.dualLoopCard.DropZone.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dualLoopCard.DropZone.Location = new System.Drawing.Point(0, 115);
			this.dualLoopCard.DropZone.MaximumSize = new System.Drawing.Size(185, 354);
			this.dualLoopCard.DropZone.MinimumSize = new System.Drawing.Size(185, 307);
			this.dualLoopCard.DropZone.Name = "DropZone";
			this.dualLoopCard.DropZone.Size = new System.Drawing.Size(185, 354);
			this.dualLoopCard.DropZone.TabIndex = 4;
			this.dualLoopCard.Hidden = false;
			this.dualLoopCard.HideConnectorWhenHidden = true;
			this.dualLoopCard.Icon = null;
			this.dualLoopCard.Image = Resources.DualLoop;
			this.dualLoopCard.Location = new System.Drawing.Point(676, 0);
			this.dualLoopCard.MaximumSize = new System.Drawing.Size(245, 500);
			this.dualLoopCard.MinimumSize = new System.Drawing.Size(128, 500);
			this.dualLoopCard.Name = "dualLoopCard";
			this.dualLoopCard.Padding = new System.Windows.Forms.Padding(60, 1, 0, 30);
			this.dualLoopCard.ShowLeftConnector = true;
			this.dualLoopCard.ShowLeftPanel = true;
			this.dualLoopCard.ShowRemovePanel = false;
			this.dualLoopCard.ShowSymbolWhenCollapsed = false;
			this.dualLoopCard.Size = new System.Drawing.Size(245, 500);
			this.dualLoopCard.Symbol = "";
			this.dualLoopCard.TabIndex = 4;
			this.dualLoopCard.Title = "Card Title";
			// 
			// labelMotorRevolutionsDualLoop
			// 
			this.labelMotorRevolutionsDualLoop.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelMotorRevolutionsDualLoop.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.labelMotorRevolutionsDualLoop.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.labelMotorRevolutionsDualLoop.Location = new System.Drawing.Point(0, 328);
			this.labelMotorRevolutionsDualLoop.Name = "labelMotorRevolutionsDualLoop";
			this.labelMotorRevolutionsDualLoop.Size = new System.Drawing.Size(185, 19);
			this.labelMotorRevolutionsDualLoop.TabIndex = 13;
			this.labelMotorRevolutionsDualLoop.Text = "Encoder Revolutions";
			this.labelMotorRevolutionsDualLoop.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// panel13
			// 
			this.panel13.Controls.Add(this.pictureBox3);
			this.panel13.Controls.Add(this.numericUpDownUserUnitsDualLoop);
			this.panel13.Controls.Add(this.numericUpDownEncoderTurnsDualLoop);
			this.panel13.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel13.Location = new System.Drawing.Point(0, 269);
			this.panel13.Name = "panel13";
			this.panel13.Size = new System.Drawing.Size(185, 59);
			this.panel13.TabIndex = 12;
			// 
			// pictureBox3
			// 
			this.pictureBox3.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.pictureBox3.BackColor = System.Drawing.Color.Gray;
			this.pictureBox3.Location = new System.Drawing.Point(31, 29);
			this.pictureBox3.Name = "pictureBox3";
			this.pictureBox3.Size = new System.Drawing.Size(125, 1);
			this.pictureBox3.TabIndex = 35;
			this.pictureBox3.TabStop = false;
			// 
			// numericUpDownUserUnitsDualLoop
			// 
			this.numericUpDownUserUnitsDualLoop.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.numericUpDownUserUnitsDualLoop.Location = new System.Drawing.Point(35, 3);
			this.numericUpDownUserUnitsDualLoop.Maximum = new decimal(new int[] { 1410065408, 2, 0, 0 });
			this.numericUpDownUserUnitsDualLoop.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.numericUpDownUserUnitsDualLoop.Name = "numericUpDownUserUnitsDualLoop";
			this.numericUpDownUserUnitsDualLoop.Size = new System.Drawing.Size(117, 20);
			this.numericUpDownUserUnitsDualLoop.TabIndex = 0;
			this.numericUpDownUserUnitsDualLoop.Value = new decimal(new int[] { 1, 0, 0, 0 });
			this.numericUpDownUserUnitsDualLoop.ValueChanged += new System.EventHandler(this.numericUpDownUserUnitsDualLoop_ValueChanged);
			// 
			// numericUpDownEncoderTurnsDualLoop
			// 
			this.numericUpDownEncoderTurnsDualLoop.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.numericUpDownEncoderTurnsDualLoop.Location = new System.Drawing.Point(35, 35);
			this.numericUpDownEncoderTurnsDualLoop.Maximum = new decimal(new int[] { 1410065408, 2, 0, 0 });
			this.numericUpDownEncoderTurnsDualLoop.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.numericUpDownEncoderTurnsDualLoop.Name = "numericUpDownEncoderTurnsDualLoop";
			this.numericUpDownEncoderTurnsDualLoop.Size = new System.Drawing.Size(117, 20);
			this.numericUpDownEncoderTurnsDualLoop.TabIndex = 1;
			this.numericUpDownEncoderTurnsDualLoop.Value = new decimal(new int[] { 1, 0, 0, 0 });
			this.numericUpDownEncoderTurnsDualLoop.ValueChanged += new System.EventHandler(this.numericUpDownEncoderTurnsDualLoop_ValueChanged);
			// 
			// labelUserUnitsDualLoop
			// 
			this.labelUserUnitsDualLoop.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelUserUnitsDualLoop.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.labelUserUnitsDualLoop.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.labelUserUnitsDualLoop.Location = new System.Drawing.Point(0, 250);
			this.labelUserUnitsDualLoop.Name = "labelUserUnitsDualLoop";
			this.labelUserUnitsDualLoop.Size = new System.Drawing.Size(185, 19);
			this.labelUserUnitsDualLoop.TabIndex = 11;
			this.labelUserUnitsDualLoop.Text = "User Units";
			this.labelUserUnitsDualLoop.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// panel12
			// 
			this.panel12.Controls.Add(this.pictureBox2);
			this.panel12.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel12.Location = new System.Drawing.Point(0, 231);
			this.panel12.Name = "panel12";
			this.panel12.Size = new System.Drawing.Size(185, 19);
			this.panel12.TabIndex = 10;
			// 
			// pictureBox2
			// 
			this.pictureBox2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.pictureBox2.BackColor = System.Drawing.Color.Gainsboro;
			this.pictureBox2.Location = new System.Drawing.Point(20, 9);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(162, 1);
			this.pictureBox2.TabIndex = 36;
			this.pictureBox2.TabStop = false;
			// 
			// panel10
			// 
			this.panel10.Controls.Add(this.radioButtonOutputNormalDualLoop);
			this.panel10.Controls.Add(this.radioButtonOutputInvertedDualLoop);
			this.panel10.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel10.Location = new System.Drawing.Point(0, 209);
			this.panel10.Name = "panel10";
			this.panel10.Size = new System.Drawing.Size(185, 22);
			this.panel10.TabIndex = 9;
			// 
			// radioButtonOutputNormalDualLoop
			// 
			this.radioButtonOutputNormalDualLoop.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.radioButtonOutputNormalDualLoop.AutoSize = true;
			this.radioButtonOutputNormalDualLoop.Checked = true;
			this.radioButtonOutputNormalDualLoop.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.radioButtonOutputNormalDualLoop.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.radioButtonOutputNormalDualLoop.Location = new System.Drawing.Point(21, -1);
			this.radioButtonOutputNormalDualLoop.Name = "radioButtonOutputNormalDualLoop";
			this.radioButtonOutputNormalDualLoop.Size = new System.Drawing.Size(58, 17);
			this.radioButtonOutputNormalDualLoop.TabIndex = 0;
			this.radioButtonOutputNormalDualLoop.TabStop = true;
			this.radioButtonOutputNormalDualLoop.Text = "Normal";
			this.radioButtonOutputNormalDualLoop.UseVisualStyleBackColor = true;
			this.radioButtonOutputNormalDualLoop.CheckedChanged += new System.EventHandler(this.radioButtonOutputNormalDualLoop_CheckedChanged);
			// 
			// radioButtonOutputInvertedDualLoop
			// 
			this.radioButtonOutputInvertedDualLoop.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.radioButtonOutputInvertedDualLoop.AutoSize = true;
			this.radioButtonOutputInvertedDualLoop.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.radioButtonOutputInvertedDualLoop.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.radioButtonOutputInvertedDualLoop.Location = new System.Drawing.Point(96, -1);
			this.radioButtonOutputInvertedDualLoop.Name = "radioButtonOutputInvertedDualLoop";
			this.radioButtonOutputInvertedDualLoop.Size = new System.Drawing.Size(67, 17);
			this.radioButtonOutputInvertedDualLoop.TabIndex = 1;
			this.radioButtonOutputInvertedDualLoop.Text = "Inverted";
			this.radioButtonOutputInvertedDualLoop.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			this.label1.Dock = System.Windows.Forms.DockStyle.Top;
			this.label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.label1.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.label1.Location = new System.Drawing.Point(0, 190);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(185, 19);
			this.label1.TabIndex = 8;
			this.label1.Text = "Output";
			this.label1.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// panel11
			// 
			this.panel11.Controls.Add(this.numericUpDownEncoderCountsDualLoop);
			this.panel11.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel11.Location = new System.Drawing.Point(0, 159);
			this.panel11.Name = "panel11";
			this.panel11.Size = new System.Drawing.Size(185, 31);
			this.panel11.TabIndex = 7;
			// 
			// numericUpDownEncoderCountsDualLoop
			// 
			this.numericUpDownEncoderCountsDualLoop.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.numericUpDownEncoderCountsDualLoop.Location = new System.Drawing.Point(35, 3);
			this.numericUpDownEncoderCountsDualLoop.Maximum = new decimal(new int[] { 32, 0, 0, 0 });
			this.numericUpDownEncoderCountsDualLoop.Minimum = new decimal(new int[] { 16, 0, 0, 0 });
			this.numericUpDownEncoderCountsDualLoop.Name = "numericUpDownEncoderCountsDualLoop";
			this.numericUpDownEncoderCountsDualLoop.Size = new System.Drawing.Size(117, 20);
			this.numericUpDownEncoderCountsDualLoop.TabIndex = 0;
			this.numericUpDownEncoderCountsDualLoop.Value = new decimal(new int[] { 16, 0, 0, 0 });
			this.numericUpDownEncoderCountsDualLoop.ValueChanged += new System.EventHandler(this.numericUpDownEncoderCountsDualLoop_ValueChanged);
			// 
			// labelEncoderCountsDualLoop
			// 
			this.labelEncoderCountsDualLoop.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelEncoderCountsDualLoop.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.labelEncoderCountsDualLoop.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.labelEncoderCountsDualLoop.Location = new System.Drawing.Point(0, 140);
			this.labelEncoderCountsDualLoop.Name = "labelEncoderCountsDualLoop";
			this.labelEncoderCountsDualLoop.Size = new System.Drawing.Size(185, 19);
			this.labelEncoderCountsDualLoop.TabIndex = 6;
			this.labelEncoderCountsDualLoop.Text = "Normalised Position Bits";
			this.labelEncoderCountsDualLoop.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// panel9
			// 
			this.panel9.Controls.Add(this.radioButtonDualLoopRotary);
			this.panel9.Controls.Add(this.radioButtonDualLoopLinear);
			this.panel9.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel9.Location = new System.Drawing.Point(0, 118);
			this.panel9.Name = "panel9";
			this.panel9.Size = new System.Drawing.Size(185, 22);
			this.panel9.TabIndex = 5;
			// 
			// radioButtonDualLoopRotary
			// 
			this.radioButtonDualLoopRotary.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.radioButtonDualLoopRotary.AutoSize = true;
			this.radioButtonDualLoopRotary.Checked = true;
			this.radioButtonDualLoopRotary.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.radioButtonDualLoopRotary.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.radioButtonDualLoopRotary.Location = new System.Drawing.Point(28, -1);
			this.radioButtonDualLoopRotary.Name = "radioButtonDualLoopRotary";
			this.radioButtonDualLoopRotary.Size = new System.Drawing.Size(58, 17);
			this.radioButtonDualLoopRotary.TabIndex = 0;
			this.radioButtonDualLoopRotary.TabStop = true;
			this.radioButtonDualLoopRotary.Text = "Rotary";
			this.radioButtonDualLoopRotary.UseVisualStyleBackColor = true;
			this.radioButtonDualLoopRotary.CheckedChanged += new System.EventHandler(this.radioButtonDualLoopRotary_CheckedChanged);
			// 
			// radioButtonDualLoopLinear
			// 
			this.radioButtonDualLoopLinear.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.radioButtonDualLoopLinear.AutoSize = true;
			this.radioButtonDualLoopLinear.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.radioButtonDualLoopLinear.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.radioButtonDualLoopLinear.Location = new System.Drawing.Point(103, -1);
			this.radioButtonDualLoopLinear.Name = "radioButtonDualLoopLinear";
			this.radioButtonDualLoopLinear.Size = new System.Drawing.Size(54, 17);
			this.radioButtonDualLoopLinear.TabIndex = 1;
			this.radioButtonDualLoopLinear.Text = "Linear";
			this.radioButtonDualLoopLinear.UseVisualStyleBackColor = true;
			// 
			// labelDualLoopType
			// 
			this.labelDualLoopType.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelDualLoopType.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.labelDualLoopType.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.labelDualLoopType.Location = new System.Drawing.Point(0, 99);
			this.labelDualLoopType.Name = "labelDualLoopType";
			this.labelDualLoopType.Size = new System.Drawing.Size(185, 19);
			this.labelDualLoopType.TabIndex = 4;
			this.labelDualLoopType.Text = "Encoder Type";
			this.labelDualLoopType.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// panelOffsetPositionDualLoop
			// 
			this.panelOffsetPositionDualLoop.Controls.Add(this.numericUpDownOffsetPositionDualLoop);
			this.panelOffsetPositionDualLoop.Controls.Add(this.labelOffsetPositionDualLoop);
			this.panelOffsetPositionDualLoop.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelOffsetPositionDualLoop.Location = new System.Drawing.Point(0, 50);
			this.panelOffsetPositionDualLoop.Name = "panelOffsetPositionDualLoop";
			this.panelOffsetPositionDualLoop.Size = new System.Drawing.Size(185, 49);
			this.panelOffsetPositionDualLoop.TabIndex = 3;
			// 
			// numericUpDownOffsetPositionDualLoop
			// 
			this.numericUpDownOffsetPositionDualLoop.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.numericUpDownOffsetPositionDualLoop.DecimalPlaces = 2;
			this.numericUpDownOffsetPositionDualLoop.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
			this.numericUpDownOffsetPositionDualLoop.Location = new System.Drawing.Point(35, 22);
			this.numericUpDownOffsetPositionDualLoop.Name = "numericUpDownOffsetPositionDualLoop";
			this.numericUpDownOffsetPositionDualLoop.Size = new System.Drawing.Size(117, 20);
			this.numericUpDownOffsetPositionDualLoop.TabIndex = 1;
			this.numericUpDownOffsetPositionDualLoop.ValueChanged += new System.EventHandler(this.numericUpDownOffsetPositionDualLoop_ValueChanged);
			// 
			// labelOffsetPositionDualLoop
			// 
			this.labelOffsetPositionDualLoop.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelOffsetPositionDualLoop.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.labelOffsetPositionDualLoop.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.labelOffsetPositionDualLoop.Location = new System.Drawing.Point(0, 0);
			this.labelOffsetPositionDualLoop.Name = "labelOffsetPositionDualLoop";
			this.labelOffsetPositionDualLoop.Size = new System.Drawing.Size(185, 19);
			this.labelOffsetPositionDualLoop.TabIndex = 2;
			this.labelOffsetPositionDualLoop.Text = "Offset Position";
			this.labelOffsetPositionDualLoop.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// panel8
			// 
			this.panel8.Controls.Add(this.comboBoxEncoderDualLoop);
			this.panel8.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel8.Location = new System.Drawing.Point(0, 19);
			this.panel8.Name = "panel8";
			this.panel8.Size = new System.Drawing.Size(185, 31);
			this.panel8.TabIndex = 1;
			// 
			// comboBoxEncoderDualLoop
			// 
			this.comboBoxEncoderDualLoop.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.comboBoxEncoderDualLoop.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxEncoderDualLoop.FormattingEnabled = true;
			this.comboBoxEncoderDualLoop.Location = new System.Drawing.Point(35, 3);
			this.comboBoxEncoderDualLoop.Name = "comboBoxEncoderDualLoop";
			this.comboBoxEncoderDualLoop.Size = new System.Drawing.Size(117, 21);
			this.comboBoxEncoderDualLoop.TabIndex = 0;
			this.comboBoxEncoderDualLoop.TextChanged += new System.EventHandler(this.comboBoxEncoderDualLoop_TextChanged);
			this.comboBoxEncoderDualLoop.KeyUp += new System.Windows.Forms.KeyEventHandler(this.comboBoxEncoderDualLoop_TextChanged);
			// 
			// labelEncoderDualLoop
			// 
			this.labelEncoderDualLoop.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelEncoderDualLoop.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.labelEncoderDualLoop.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.labelEncoderDualLoop.Location = new System.Drawing.Point(0, 0);
			this.labelEncoderDualLoop.Name = "labelEncoderDualLoop";
			this.labelEncoderDualLoop.Size = new System.Drawing.Size(185, 19);
			this.labelEncoderDualLoop.TabIndex = 0;
			this.labelEncoderDualLoop.Text = "Encoder";
			this.labelEncoderDualLoop.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// loadCard
			// 
			this.loadCard.BackColor = System.Drawing.Color.Transparent;
			this.loadCard.Dock = System.Windows.Forms.DockStyle.Left;
			this.loadCard.DropZone.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.loadCard.DropZone.Controls.Add(this.panel6);
			this.loadCard.DropZone.Controls.Add(this.labelUserUnits);
			this.loadCard.DropZone.Dock = System.Windows.Forms.DockStyle.Fill;
			this.loadCard.DropZone.Location = new System.Drawing.Point(0, 115);
			this.loadCard.DropZone.MaximumSize = new System.Drawing.Size(185, 354);
			this.loadCard.DropZone.MinimumSize = new System.Drawing.Size(185, 307);
			this.loadCard.DropZone.Name = "DropZone";
			this.loadCard.DropZone.Size = new System.Drawing.Size(185, 354);
			this.loadCard.DropZone.TabIndex = 4;
			this.loadCard.Hidden = false;
			this.loadCard.HideConnectorWhenHidden = false;
			this.loadCard.Icon = null;
			this.loadCard.Image = Resources.LoadWithDualLoop;
			this.loadCard.Location = new System.Drawing.Point(431, 0);
			this.loadCard.MaximumSize = new System.Drawing.Size(245, 500);
			this.loadCard.MinimumSize = new System.Drawing.Size(128, 500);
			this.loadCard.Name = "loadCard";
			this.loadCard.Padding = new System.Windows.Forms.Padding(60, 1, 0, 30);
			this.loadCard.ShowLeftConnector = true;
			this.loadCard.ShowLeftPanel = true;
			this.loadCard.ShowRemovePanel = false;
			this.loadCard.ShowSymbolWhenCollapsed = false;
			this.loadCard.Size = new System.Drawing.Size(245, 500);
			this.loadCard.Symbol = "=";
			this.loadCard.TabIndex = 3;
			this.loadCard.Title = "Load";
			// 
			// panel6
			// 
			this.panel6.Controls.Add(this.numericUpDownUserUnits);
			this.panel6.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel6.Location = new System.Drawing.Point(0, 169);
			this.panel6.Name = "panel6";
			this.panel6.Size = new System.Drawing.Size(185, 185);
			this.panel6.TabIndex = 1;
			// 
			// numericUpDownUserUnits
			// 
			this.numericUpDownUserUnits.Location = new System.Drawing.Point(35, 3);
			this.numericUpDownUserUnits.Maximum = new decimal(new int[] { 1410065408, 2, 0, 0 });
			this.numericUpDownUserUnits.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.numericUpDownUserUnits.Name = "numericUpDownUserUnits";
			this.numericUpDownUserUnits.Size = new System.Drawing.Size(117, 20);
			this.numericUpDownUserUnits.TabIndex = 0;
			this.numericUpDownUserUnits.Value = new decimal(new int[] { 1, 0, 0, 0 });
			this.numericUpDownUserUnits.ValueChanged += new System.EventHandler(this.numericUpDownUserUnits_ValueChanged);
			// 
			// labelUserUnits
			// 
			this.labelUserUnits.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelUserUnits.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.labelUserUnits.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.labelUserUnits.Location = new System.Drawing.Point(0, 0);
			this.labelUserUnits.Name = "labelUserUnits";
			this.labelUserUnits.Size = new System.Drawing.Size(185, 169);
			this.labelUserUnits.TabIndex = 0;
			this.labelUserUnits.Text = "User Units";
			this.labelUserUnits.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// gearingCard
			// 
			this.gearingCard.BackColor = System.Drawing.Color.Transparent;
			this.gearingCard.Dock = System.Windows.Forms.DockStyle.Left;
			this.gearingCard.DropZone.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.gearingCard.DropZone.Controls.Add(this.labelGearingOutputRevolutions);
			this.gearingCard.DropZone.Controls.Add(this.panel5);
			this.gearingCard.DropZone.Controls.Add(this.labelGearingInputRevolutions);
			this.gearingCard.DropZone.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gearingCard.DropZone.Location = new System.Drawing.Point(0, 115);
			this.gearingCard.DropZone.MaximumSize = new System.Drawing.Size(185, 307);
			this.gearingCard.DropZone.MinimumSize = new System.Drawing.Size(185, 307);
			this.gearingCard.DropZone.Name = "DropZone";
			this.gearingCard.DropZone.Size = new System.Drawing.Size(185, 307);
			this.gearingCard.DropZone.TabIndex = 4;
			this.gearingCard.Hidden = false;
			this.gearingCard.HideConnectorWhenHidden = false;
			this.gearingCard.Icon = Resources.gearing_icon;
			this.gearingCard.Image = Resources.GearBox;
			this.gearingCard.Location = new System.Drawing.Point(186, 0);
			this.gearingCard.MaximumSize = new System.Drawing.Size(245, 500);
			this.gearingCard.MinimumSize = new System.Drawing.Size(128, 500);
			this.gearingCard.Name = "gearingCard";
			this.gearingCard.Padding = new System.Windows.Forms.Padding(60, 1, 0, 30);
			this.gearingCard.ShowLeftConnector = true;
			this.gearingCard.ShowLeftPanel = true;
			this.gearingCard.ShowRemovePanel = true;
			this.gearingCard.ShowSymbolWhenCollapsed = true;
			this.gearingCard.Size = new System.Drawing.Size(245, 500);
			this.gearingCard.Symbol = "X";
			this.gearingCard.TabIndex = 2;
			this.gearingCard.Title = "Gearing";
			// 
			// labelGearingOutputRevolutions
			// 
			this.labelGearingOutputRevolutions.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelGearingOutputRevolutions.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.labelGearingOutputRevolutions.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.labelGearingOutputRevolutions.Location = new System.Drawing.Point(0, 210);
			this.labelGearingOutputRevolutions.Name = "labelGearingOutputRevolutions";
			this.labelGearingOutputRevolutions.Size = new System.Drawing.Size(185, 97);
			this.labelGearingOutputRevolutions.TabIndex = 2;
			this.labelGearingOutputRevolutions.Text = "Output Revolutions";
			this.labelGearingOutputRevolutions.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// panel5
			// 
			this.panel5.Controls.Add(this.numericUpDownGearingInputRevolutions);
			this.panel5.Controls.Add(this.pictureBoxLine3);
			this.panel5.Controls.Add(this.numericUpDownGearingOutputRevolutions);
			this.panel5.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel5.Location = new System.Drawing.Point(0, 151);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(185, 59);
			this.panel5.TabIndex = 1;
			// 
			// numericUpDownGearingInputRevolutions
			// 
			this.numericUpDownGearingInputRevolutions.Location = new System.Drawing.Point(35, 3);
			this.numericUpDownGearingInputRevolutions.Maximum = new decimal(new int[] { 1410065408, 2, 0, 0 });
			this.numericUpDownGearingInputRevolutions.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.numericUpDownGearingInputRevolutions.Name = "numericUpDownGearingInputRevolutions";
			this.numericUpDownGearingInputRevolutions.Size = new System.Drawing.Size(117, 20);
			this.numericUpDownGearingInputRevolutions.TabIndex = 0;
			this.numericUpDownGearingInputRevolutions.Value = new decimal(new int[] { 1, 0, 0, 0 });
			this.numericUpDownGearingInputRevolutions.ValueChanged += new System.EventHandler(this.numericUpDownGearingInputRevolutions_ValueChanged);
			// 
			// pictureBoxLine3
			// 
			this.pictureBoxLine3.BackColor = System.Drawing.Color.Gray;
			this.pictureBoxLine3.Location = new System.Drawing.Point(30, 29);
			this.pictureBoxLine3.Name = "pictureBoxLine3";
			this.pictureBoxLine3.Size = new System.Drawing.Size(125, 1);
			this.pictureBoxLine3.TabIndex = 35;
			this.pictureBoxLine3.TabStop = false;
			// 
			// numericUpDownGearingOutputRevolutions
			// 
			this.numericUpDownGearingOutputRevolutions.Location = new System.Drawing.Point(35, 36);
			this.numericUpDownGearingOutputRevolutions.Maximum = new decimal(new int[] { 1410065408, 2, 0, 0 });
			this.numericUpDownGearingOutputRevolutions.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.numericUpDownGearingOutputRevolutions.Name = "numericUpDownGearingOutputRevolutions";
			this.numericUpDownGearingOutputRevolutions.Size = new System.Drawing.Size(117, 20);
			this.numericUpDownGearingOutputRevolutions.TabIndex = 1;
			this.numericUpDownGearingOutputRevolutions.Value = new decimal(new int[] { 1, 0, 0, 0 });
			this.numericUpDownGearingOutputRevolutions.ValueChanged += new System.EventHandler(this.numericUpDownGearingOutputRevolutions_ValueChanged);
			// 
			// labelGearingInputRevolutions
			// 
			this.labelGearingInputRevolutions.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelGearingInputRevolutions.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.labelGearingInputRevolutions.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.labelGearingInputRevolutions.Location = new System.Drawing.Point(0, 0);
			this.labelGearingInputRevolutions.Name = "labelGearingInputRevolutions";
			this.labelGearingInputRevolutions.Size = new System.Drawing.Size(185, 151);
			this.labelGearingInputRevolutions.TabIndex = 0;
			this.labelGearingInputRevolutions.Text = "Input Revolutions";
			this.labelGearingInputRevolutions.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// motorCard
			// 
			this.motorCard.BackColor = System.Drawing.Color.Transparent;
			this.motorCard.Dock = System.Windows.Forms.DockStyle.Left;
			this.motorCard.DropZone.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.motorCard.DropZone.Controls.Add(this.panel4);
			this.motorCard.DropZone.Controls.Add(this.labelMotorRevolutions);
			this.motorCard.DropZone.Controls.Add(this.panel3);
			this.motorCard.DropZone.Controls.Add(this.panel7);
			this.motorCard.DropZone.Controls.Add(this.labelInvertOutput);
			this.motorCard.DropZone.Controls.Add(this.panel2);
			this.motorCard.DropZone.Controls.Add(this.labelEncoderCounts);
			this.motorCard.DropZone.Controls.Add(this.panel1);
			this.motorCard.DropZone.Controls.Add(this.labelType);
			this.motorCard.DropZone.Dock = System.Windows.Forms.DockStyle.Fill;
			this.motorCard.DropZone.Location = new System.Drawing.Point(0, 115);
			this.motorCard.DropZone.MaximumSize = new System.Drawing.Size(185, 354);
			this.motorCard.DropZone.MinimumSize = new System.Drawing.Size(185, 307);
			this.motorCard.DropZone.Name = "DropZone";
			this.motorCard.DropZone.Size = new System.Drawing.Size(185, 354);
			this.motorCard.DropZone.TabIndex = 4;
			this.motorCard.Hidden = false;
			this.motorCard.HideConnectorWhenHidden = false;
			this.motorCard.Icon = null;
			this.motorCard.Image = Resources.Motor;
			this.motorCard.Location = new System.Drawing.Point(0, 0);
			this.motorCard.MaximumSize = new System.Drawing.Size(245, 500);
			this.motorCard.MinimumSize = new System.Drawing.Size(128, 500);
			this.motorCard.Name = "motorCard";
			this.motorCard.Padding = new System.Windows.Forms.Padding(1, 1, 0, 30);
			this.motorCard.ShowLeftConnector = false;
			this.motorCard.ShowLeftPanel = false;
			this.motorCard.ShowRemovePanel = false;
			this.motorCard.ShowSymbolWhenCollapsed = false;
			this.motorCard.Size = new System.Drawing.Size(186, 500);
			this.motorCard.Symbol = "";
			this.motorCard.TabIndex = 0;
			this.motorCard.Title = "Motor";
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.numericUpDownEncoderTurns);
			this.panel4.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel4.Location = new System.Drawing.Point(0, 170);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(185, 33);
			this.panel4.TabIndex = 8;
			// 
			// numericUpDownEncoderTurns
			// 
			this.numericUpDownEncoderTurns.Location = new System.Drawing.Point(35, 3);
			this.numericUpDownEncoderTurns.Maximum = new decimal(new int[] { 1410065408, 2, 0, 0 });
			this.numericUpDownEncoderTurns.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.numericUpDownEncoderTurns.Name = "numericUpDownEncoderTurns";
			this.numericUpDownEncoderTurns.Size = new System.Drawing.Size(117, 20);
			this.numericUpDownEncoderTurns.TabIndex = 0;
			this.numericUpDownEncoderTurns.Value = new decimal(new int[] { 1, 0, 0, 0 });
			this.numericUpDownEncoderTurns.ValueChanged += new System.EventHandler(this.numericUpDownEncoderTurns_ValueChanged);
			// 
			// labelMotorRevolutions
			// 
			this.labelMotorRevolutions.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelMotorRevolutions.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.labelMotorRevolutions.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.labelMotorRevolutions.Location = new System.Drawing.Point(0, 151);
			this.labelMotorRevolutions.Name = "labelMotorRevolutions";
			this.labelMotorRevolutions.Size = new System.Drawing.Size(185, 19);
			this.labelMotorRevolutions.TabIndex = 7;
			this.labelMotorRevolutions.Text = "Encoder Revolutions";
			this.labelMotorRevolutions.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.pictureBox1);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel3.Location = new System.Drawing.Point(0, 132);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(185, 19);
			this.panel3.TabIndex = 6;
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackColor = System.Drawing.Color.Gainsboro;
			this.pictureBox1.Location = new System.Drawing.Point(20, 9);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(145, 1);
			this.pictureBox1.TabIndex = 36;
			this.pictureBox1.TabStop = false;
			// 
			// panel7
			// 
			this.panel7.Controls.Add(this.radioButtonOutputNormal);
			this.panel7.Controls.Add(this.radioButtonOutputInverted);
			this.panel7.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel7.Location = new System.Drawing.Point(0, 110);
			this.panel7.Name = "panel7";
			this.panel7.Size = new System.Drawing.Size(185, 22);
			this.panel7.TabIndex = 5;
			// 
			// radioButtonOutputNormal
			// 
			this.radioButtonOutputNormal.AutoSize = true;
			this.radioButtonOutputNormal.Checked = true;
			this.radioButtonOutputNormal.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.radioButtonOutputNormal.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.radioButtonOutputNormal.Location = new System.Drawing.Point(25, -1);
			this.radioButtonOutputNormal.Name = "radioButtonOutputNormal";
			this.radioButtonOutputNormal.Size = new System.Drawing.Size(58, 17);
			this.radioButtonOutputNormal.TabIndex = 0;
			this.radioButtonOutputNormal.TabStop = true;
			this.radioButtonOutputNormal.Text = "Normal";
			this.radioButtonOutputNormal.UseVisualStyleBackColor = true;
			this.radioButtonOutputNormal.CheckedChanged += new System.EventHandler(this.radioButtonOutputNormal_CheckedChanged);
			// 
			// radioButtonOutputInverted
			// 
			this.radioButtonOutputInverted.AutoSize = true;
			this.radioButtonOutputInverted.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.radioButtonOutputInverted.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.radioButtonOutputInverted.Location = new System.Drawing.Point(100, -1);
			this.radioButtonOutputInverted.Name = "radioButtonOutputInverted";
			this.radioButtonOutputInverted.Size = new System.Drawing.Size(67, 17);
			this.radioButtonOutputInverted.TabIndex = 1;
			this.radioButtonOutputInverted.Text = "Inverted";
			this.radioButtonOutputInverted.UseVisualStyleBackColor = true;
			// 
			// labelInvertOutput
			// 
			this.labelInvertOutput.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelInvertOutput.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.labelInvertOutput.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.labelInvertOutput.Location = new System.Drawing.Point(0, 91);
			this.labelInvertOutput.Name = "labelInvertOutput";
			this.labelInvertOutput.Size = new System.Drawing.Size(185, 19);
			this.labelInvertOutput.TabIndex = 4;
			this.labelInvertOutput.Text = "Output";
			this.labelInvertOutput.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.numericUpDownEncoderCounts);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel2.Location = new System.Drawing.Point(0, 60);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(185, 31);
			this.panel2.TabIndex = 3;
			// 
			// numericUpDownEncoderCounts
			// 
			this.numericUpDownEncoderCounts.Location = new System.Drawing.Point(35, 3);
			this.numericUpDownEncoderCounts.Maximum = new decimal(new int[] { 32, 0, 0, 0 });
			this.numericUpDownEncoderCounts.Minimum = new decimal(new int[] { 16, 0, 0, 0 });
			this.numericUpDownEncoderCounts.Name = "numericUpDownEncoderCounts";
			this.numericUpDownEncoderCounts.Size = new System.Drawing.Size(117, 20);
			this.numericUpDownEncoderCounts.TabIndex = 0;
			this.numericUpDownEncoderCounts.Value = new decimal(new int[] { 16, 0, 0, 0 });
			this.numericUpDownEncoderCounts.ValueChanged += new System.EventHandler(this.numericUpDownEncoderCounts_ValueChanged);
			// 
			// labelEncoderCounts
			// 
			this.labelEncoderCounts.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelEncoderCounts.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.labelEncoderCounts.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.labelEncoderCounts.Location = new System.Drawing.Point(0, 41);
			this.labelEncoderCounts.Name = "labelEncoderCounts";
			this.labelEncoderCounts.Size = new System.Drawing.Size(185, 19);
			this.labelEncoderCounts.TabIndex = 2;
			this.labelEncoderCounts.Text = "Normalised Position Bits";
			this.labelEncoderCounts.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.radioButtonRotary);
			this.panel1.Controls.Add(this.radioButtonLinear);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 19);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(185, 22);
			this.panel1.TabIndex = 1;
			// 
			// radioButtonRotary
			// 
			this.radioButtonRotary.AutoSize = true;
			this.radioButtonRotary.Checked = true;
			this.radioButtonRotary.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.radioButtonRotary.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.radioButtonRotary.Location = new System.Drawing.Point(29, -1);
			this.radioButtonRotary.Name = "radioButtonRotary";
			this.radioButtonRotary.Size = new System.Drawing.Size(58, 17);
			this.radioButtonRotary.TabIndex = 0;
			this.radioButtonRotary.TabStop = true;
			this.radioButtonRotary.Text = "Rotary";
			this.radioButtonRotary.UseVisualStyleBackColor = true;
			this.radioButtonRotary.CheckedChanged += new System.EventHandler(this.radioButtonRotary_CheckedChanged);
			// 
			// radioButtonLinear
			// 
			this.radioButtonLinear.AutoSize = true;
			this.radioButtonLinear.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.radioButtonLinear.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.radioButtonLinear.Location = new System.Drawing.Point(104, -1);
			this.radioButtonLinear.Name = "radioButtonLinear";
			this.radioButtonLinear.Size = new System.Drawing.Size(54, 17);
			this.radioButtonLinear.TabIndex = 1;
			this.radioButtonLinear.Text = "Linear";
			this.radioButtonLinear.UseVisualStyleBackColor = true;
			// 
			// labelType
			// 
			this.labelType.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelType.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.labelType.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.labelType.Location = new System.Drawing.Point(0, 0);
			this.labelType.Name = "labelType";
			this.labelType.Size = new System.Drawing.Size(185, 19);
			this.labelType.TabIndex = 0;
			this.labelType.Text = "Motor Type";
			this.labelType.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// panelForceScrollbar
			// 
			this.panelForceScrollbar.Location = new System.Drawing.Point(10, 461);
			this.panelForceScrollbar.MinimumSize = new System.Drawing.Size(10, 10);
			this.panelForceScrollbar.Name = "panelForceScrollbar";
			this.panelForceScrollbar.Size = new System.Drawing.Size(10, 10);
			this.panelForceScrollbar.TabIndex = 1;
			// 
			// errorProviderError
			// 
			this.errorProviderError.ContainerControl = this;
			// 
			// AxisFeedbackScalingPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.Controls.Add(this.panelCardContainer);
			this.DoubleBuffered = true;
			this.Name = "AxisFeedbackScalingPage";
			this.Padding = new System.Windows.Forms.Padding(16);
			this.Size = new System.Drawing.Size(1165, 621);
			((System.ComponentModel.ISupportInitialize)(this.errorProviderWarning)).EndInit();
			this.panelCardContainer.ResumeLayout(false);
			this.dualLoopCard.DropZone.ResumeLayout(false);
			this.panel13.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownUserUnitsDualLoop)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownEncoderTurnsDualLoop)).EndInit();
			this.panel12.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			this.panel10.ResumeLayout(false);
			this.panel10.PerformLayout();
			this.panel11.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownEncoderCountsDualLoop)).EndInit();
			this.panel9.ResumeLayout(false);
			this.panel9.PerformLayout();
			this.panelOffsetPositionDualLoop.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownOffsetPositionDualLoop)).EndInit();
			this.panel8.ResumeLayout(false);
			this.loadCard.DropZone.ResumeLayout(false);
			this.panel6.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownUserUnits)).EndInit();
			this.gearingCard.DropZone.ResumeLayout(false);
			this.panel5.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownGearingInputRevolutions)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLine3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownGearingOutputRevolutions)).EndInit();
			this.motorCard.DropZone.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownEncoderTurns)).EndInit();
			this.panel3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.panel7.ResumeLayout(false);
			this.panel7.PerformLayout();
			this.panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownEncoderCounts)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProviderError)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion Component Designer generated code
	}
}
