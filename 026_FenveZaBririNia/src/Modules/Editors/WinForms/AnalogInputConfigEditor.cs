/*
 * Configuration page for analog input modules that derives its behaviour from the device
 * description held in Title. The constructor classifies the module as voltage or current, standard
 * or differential, and thermo or plain analog input, and for voltage modules counts the range
 * options. WpfView then builds the matching WPF control once, on first access, from those results
 * and the base class's channel count.
 */
namespace FenveZa.BririNia.Modules.Editors.WinForms
{
    using System.ComponentModel;
    using System.Linq;
    using Controls;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.DeviceObject;
    using WPF;

    [TypeGuid("{4E0F9D23-2625-495E-A08C-5124ECF5DE90}")]
    public class AnalogInputConfigEditor : ModuleConfigurationEditorBase
    {
        private WpfBaseControl _view;

        private IContainer components = null;

        public InputType InputType { get; private set; }

        public InputMode InputMode { get; private set; }

        public ModuleType ModuleType { get; private set; }

        public bool ThermoModRequiresColdJunctionCompo { get; private set; }

        /// <summary>
        /// No Title parsing happens here, so every derived property keeps its default.
        /// </summary>
        public AnalogInputConfigEditor()
        {
            // empty constructor so Interop works
            InitializeComponent();
        }

        public AnalogInputConfigEditor(IDeviceObject deviceObject, IConnector connector)
            : base(deviceObject, connector)
        {
            InitializeComponent();
            // This test ignores case: any description containing "0 ~ 10VDC" in any casing means
            // voltage, and everything else is treated as current.
            this.InputType = Title.ToLowerInvariant().Contains("0 ~ 10vdc") ? InputType.Voltage : InputType.Current;
            // This test is case-sensitive, so only the exact word "Differential" selects
            // differential mode.
            this.InputMode = Title.Contains("Differential") ? InputMode.Differential : InputMode.Standard;
            if (this.InputType == InputType.Voltage)
            {
                // assume one of these strings in there to determine the number of channel options
                foreach (var str in Title.Split(','))
                {
                    if (str.ToLowerInvariant().Contains("0 ~ 10vdc"))
                    {
                        // The count is the number of pieces left after splitting the first
                        // matching comma-separated part on "or"; for example, "0 ~ 10vdc or 0 ~
                        // 5vdc" gives 2.
                        this._channelOptions = str.ToLowerInvariant().Split(new[] {"or"}, System.StringSplitOptions.None).Length;
                        break;
                    }
                }
            }

            // determine what type of module this is
            if (Title.ToLowerInvariant().Contains("rtd / resistance input") ||
                Title.ToLowerInvariant().Contains("thermocouple"))
            {
                // An RTD or resistance module is still ThermoIn but has this flag false; when the
                // description mentions thermocouple, the flag is true.
                ThermoModRequiresColdJunctionCompo = Title.ToLowerInvariant().Contains("thermocouple");
                this.ModuleType = ModuleType.ThermoIn;                
            }
            else
            {
                this.ModuleType = ModuleType.AnalogIn;
            }
        }

        public override string PageIdentifier
        {
            get { return "Analog_Input_Config"; }
        }

        /// <summary>
        /// Stays null for current modules, or when no part matches, and the view then falls back to
        /// 2 options.
        /// </summary>
        private int? _channelOptions = null;

        /// <summary>
        /// The view used in this instance of ModuleConfigurationEditorBase
        /// </summary>
        protected override WpfBaseControl WpfView
        {
            get
            {
                // Built only once, so later changes to Title do not rebuild the view.
                if (this._view == null)
                {
                    if (this.ModuleType == ModuleType.ThermoIn)
                    {
                        this._view = new AnalogThermoInputConfigEditorControl(
                            NumberOfChannels, this, ThermoModRequiresColdJunctionCompo) { Title = Title };
                    }
                    else
                    {
                        this._view = new AnalogInputConfigEditorControl(
                            NumberOfChannels, this, _channelOptions ?? 2)
                        { Title = Title };

                    }

                }

                return this._view;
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

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "AnalogInputConfigEditor";
            this.Size = new System.Drawing.Size(623, 358);
            this.ResumeLayout(false);
        }
    }
}
