/*
 * Registers a view command that opens the PLCopen axis monitor view through the engine frame and
 * makes it the active view when opening succeeds. It also supplies fixed display metadata, the
 * batch verbs "view plcOpenAxisMonitor", and shows itself only outside context menus.
 */
using System;
using static _3S.ElreVia.Core.SystemInstances;
using System.Drawing;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Views;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.PLCopenAxisMonitor.Properties;

namespace FenveZa.MachineControlStudio.PLCopenAxisMonitor.Commands
{
    /// <summary>View PLCopen Axis Monitor Command.</summary>
    [TypeGuid("{CD40FEEC-CB6C-4288-BC02-67EEA617765C}")]
    public class ViewPLCopenAxisMonitorCmd : IStandardCommand
    {
        /// <inheritdoc/>
        public Guid Category => CommandCategoryGuids.Elrevia.ViewCommandCategory;

        /// <inheritdoc/>
        public string Name => Resources.PLCopenAxisMonitorName;

        /// <inheritdoc/>
        public string Description => Resources.PLCopenAxisMonitorDescription;

        /// <inheritdoc/>
        public string ToolTipText => Name;

        /// <inheritdoc/>
        public Icon SmallIcon => Resources.AxisMonitoringIcon;

        /// <inheritdoc/>
        public Icon LargeIcon => null;

        /// <inheritdoc/>
        public bool Enabled => true;

        /// <inheritdoc/>
        public string[] BatchCommand => new[] { "view", "plcOpenAxisMonitor" };

        /// <inheritdoc/>
        public void AddedToUI()
        {
        }

        /// <inheritdoc/>
        public string[] CreateBatchArguments()
        {
            // No batch arguments are produced, so ExecuteBatch never reads its arguments array.
            return new string[0];
        }

        /// <inheritdoc/>
        public void ExecuteBatch(string[] arguments)
        {
            IView view = Engine.Frame.OpenView(PLCopenAxisMonitorViewFactory.Guid, null);
            // Activation is skipped when OpenView returns null, so a failed open leaves the
            // current active view unchanged.
            if (view != null)
            {
                Engine.Frame.ActiveView = view;
            }
        }

        /// <inheritdoc/>
        public bool IsVisible(bool bContextMenu)
        {
            // Negating the flag hides the command from context menus while keeping it visible in
            // every other placement.
            return !bContextMenu;
        }

        /// <inheritdoc/>
        public void RemovedFromUI()
        {
        }
    }
}
