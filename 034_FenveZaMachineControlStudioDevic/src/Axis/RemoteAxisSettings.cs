using System;
using System.Text;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Axis
{
  /// <summary>
  /// Settings for remote axes; adds a SynchronisedControl entry to the generated properties.
  /// </summary>
  public class RemoteAxisSettings : AxisSettings
  {
    public override AxisType AxisType => AxisType.Remote;

    /// <summary>
    /// Peform any required adaptation actions to switch the axisObject to remote axis
    /// </summary>
    protected override string AddCustomProperties()
    {
      StringBuilder errors = new StringBuilder();

      // The bool is upper-cased, so true becomes TRUE in the generated text.
      errors.Append("\tSynchronisedControl:= " + this.GetSynchronisedControl.ToString().ToUpper() + ",");

      return errors.ToString();
    }

    /// <summary>
    /// Overridable getter for the lockout of the Synchronised Control Task property & mode.
    /// </summary>
    protected virtual bool GetSynchronisedControl => true;
  }
}
