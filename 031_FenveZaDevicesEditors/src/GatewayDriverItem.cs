using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Online;

namespace FenveZa.Devices.Editors
{
  /// <summary>
  /// A gateway driber item holds a gateway driver and
  /// its corresponding gateway parameters.
  /// </summary>
  class GatewayDriverItem
  {
    #region fields
    /// <summary>
    /// Instance of a gateway driver
    /// </summary>
    private IGatewayDriver _driver = null;

    /// <summary>
    /// The gateway parameters of the driver
    /// </summary>
    private IGatewayParams _params = null;
    #endregion

    #region ctor
    /// <summary>
    /// An item always holds a driver; its parameters start as null and are created the first time
    /// the driver is selected.
    /// </summary>
    public GatewayDriverItem(IGatewayDriver driver)
    {
      if (driver == null)
      {
        throw new ArgumentNullException("driver");
      }

      _driver = driver;
    }
    #endregion

    #region properties

    /// <summary>
    /// Returns the provided gateway driver
    /// </summary>
    public IGatewayDriver Driver
    {
      get { return _driver; }
    }

    /// <summary>
    /// Gets or sets the gateway parameters of the driver
    /// </summary>
    public IGatewayParams Params
    {
      get { return _params; }
      set { _params = value; }
    }
    #endregion

    #region overrides
    /// <summary>
    /// The combo box shows this text, so the driver name is what the user sees.
    /// </summary>
    public override string ToString()
    {
      return _driver.Name;
    }
    #endregion
  }
}
