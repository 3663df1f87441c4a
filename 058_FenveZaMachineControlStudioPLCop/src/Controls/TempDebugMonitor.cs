/*
 * A monitor control with no behaviour: it reports no value scopes, and its refresh, limit-check,
 * parameter-update and status-action overrides do nothing.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using FenveZa.MachineControlStudio.PLCopenAxisMonitoring;

namespace FenveZa.MachineControlStudio.PLCopenAxisMonitor.Controls
{
    public class TempDebugMonitor : BaseMonitorControl
    {
        public override List<IValueScope> ValueScopes
        {
            get
            {
                // A new empty list is built on every read, so anything a caller adds to it is not
                // kept.
                return new List<IValueScope>();
            }
        }
        #region No Actions Needed

        public override void RefreshValues()
        {

        }

        public override void CheckApplicationLimits()
        {

        }

        public override void UpdateChildCtrlFromParameter(int param, object value)
        {

        }
        #endregion

        public override void UpdateStatusActions()
        {
            
        }

        public TempDebugMonitor()
        {
          
        }
    }
}
