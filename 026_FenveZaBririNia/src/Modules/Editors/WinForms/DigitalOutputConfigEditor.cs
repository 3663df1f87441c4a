  /*
   * Configuration page for digital output modules. It adds only a lazily created
   * DigitalOutputConfigEditorControl, which is sized by the base class's channel count and titled
   * from the device description.
   */
  using FenveZa.BririNia.Controls;
  using _3S.ElreVia.Core.Components;
  using _3S.ElreVia.DeviceObject;

namespace FenveZa.BririNia.Modules.Editors.WinForms
{
  using System.ComponentModel;

  [TypeGuid("{95B0E8B7-745F-490D-9950-D124ACCEB698}")]
  public class DigitalOutputConfigEditor
      : ModuleConfigurationEditorBase
  {
    private WPF.DigitalOutputConfigEditorControl _view;
    private IContainer components = null;

    /// <summary>
    /// With this constructor the base reads no device, so NumberOfChannels stays 0 and Title null.
    /// </summary>
    public DigitalOutputConfigEditor()
    {
      // empty constructor so Interop works
      InitializeComponent();
    }

    /// <summary>
    /// The base constructor has already read the channel count and title by the time
    /// InitializeComponent runs.
    /// </summary>
    public DigitalOutputConfigEditor(IDeviceObject deviceObject, IConnector connector)
        : base(deviceObject, connector)
    {
      InitializeComponent();
    }

    public override string PageIdentifier
    {
      get { return "Digital_Output_Config"; }
    }

    /// <summary>
    /// The view used in this instance of ModuleConfigurationEditorBase
    /// </summary>
    protected override WpfBaseControl WpfView => this._view ?? (this._view = new WPF.DigitalOutputConfigEditorControl(NumberOfChannels, this) { Title = Title });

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
      this.Name = "DigitalOutputConfigEditor";
      this.Size = new System.Drawing.Size(571, 356);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
