/*
 * Base for module configuration pages that host a subclass's WPF view inside a WinForms control.
 * The constructor fixes the channel count, page name and title from the device and connector. The
 * first Reload wraps WpfView in a docked ElementHost and marks the page loaded, and every Reload
 * refreshes the view. Save reaches the view only after that first Reload.
 */
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using FenveZa.BririNia.Controls;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.BririNia.Modules.Editors.WinForms
{
  using System.Windows.Forms.Integration;

  public abstract class ModuleConfigurationEditorBase : System.Windows.Forms.UserControl, IConnectorEditor, IBaseDeviceEditor, IEditorPage, IEditorPageAppearance
  {
    /// <summary>
    /// Id of the host parameter that, when present, gives the channel count directly.
    /// </summary>
    private const long NumberOfChannelsParameter = 1002;

    private bool _loaded;

    protected ElementHost ElementHost;

    protected abstract WpfBaseControl WpfView { get; }

    protected int NumberOfChannels { get; private set; }

    public IDeviceObject DeviceObject { get; private set; }

    public abstract string PageIdentifier { get; }

    protected IConnector Connector { get; private set; }

    protected string Title { get; set; }

    protected ModuleConfigurationEditorBase()
    {
      // empty constructor so Interop works
    }

    protected ModuleConfigurationEditorBase(IDeviceObject deviceObject, IConnector connector)
    {
      DeviceObject = deviceObject;

      // get a handle on the connector
      Connector = connector;

      // Get the number of channels in this module
      IParameter parameterNumberChannels = Connector.HostParameterSet.GetParameter(NumberOfChannelsParameter);
      // The parameter value must be a decimal integer, or int.Parse throws.
      if (parameterNumberChannels != null)
      {
        // if this parameter exists, then it overrides the end of device id
        this.NumberOfChannels = int.Parse(parameterNumberChannels.Value, NumberStyles.Integer, CultureInfo.InvariantCulture);
      }
      else
      {
        // Otherwise the last character of the device id is read as one hex digit, so an id ending
        // in "8" gives 8 channels and one ending in "F" gives 15.
        char lastCharacter = deviceObject.DeviceIdentification.Id.Last();
        this.NumberOfChannels = int.Parse(lastCharacter.ToString(), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
      }

      this.PageName = "Module Configuration";
      this.Title = deviceObject.DeviceInfo.Description;
    }


    public virtual void Reload()
    {
      // The host control is created only once; later calls skip straight to refreshing the view.
      if (!this._loaded)
      {
        this.Padding = new System.Windows.Forms.Padding(1);
        
        this.ElementHost = new ElementHost
          {
            Dock = System.Windows.Forms.DockStyle.Fill,
            Child = this.WpfView
          };

        this.Controls.Add(this.ElementHost);

        this.Dock = System.Windows.Forms.DockStyle.Fill;

        this._loaded = true;
      }

      // update the view
      this.WpfView?.Reload();
    }

    /// <summary>
    /// The bCommit flag does not change what is saved.
    /// </summary>
    public virtual void Save(bool bCommit)
    {
      // A view that was never shown has nothing to save.
      if (this._loaded)
      {
        this.WpfView.Save();
      }
    }

    public virtual bool HideGenericEditor => true;

    /// <summary>
    /// The control is its own single page.
    /// </summary>
    public virtual IEditorPage[] Pages => new[] { this };

    public virtual HideParameterDelegate GetParameterFilter()
    {
      // don't filter anything
      return null;
    }

    #region Implementation of IConnectorEditor

    public int ConnectorId { get; set; }

    public IConnectorEditorFrame ConnectorEditorFrame { get; set; }

    #endregion

    #region Implementation of IEditorPage

    public virtual string PageName { get; private set; }

    #endregion

    #region Implementation of IEditorPageAppearance

    public virtual Icon Icon => null;
    

    public virtual System.Windows.Forms.Control Control => this;

    #endregion
  }
}
