/*
 * Defines a view-category command that opens the performance monitor view, taking its name,
 * description and icons from resources. ExecuteBatch ignores its arguments and asks the frame to
 * open the view registered under PerformanceMonitorViewFactory.Guid. That Guid is read from the
 * factory's own TypeGuid attribute, so the command and the factory are linked only through it.
 */
using System;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.PerformanceMonitor.Properties;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using static _3S.ElreVia.Core.SystemInstances;
using System.Drawing;

namespace FenveZa.MachineControlStudio.PerformanceMonitor
{
    [TypeGuid("{0DDA4E87-88D3-410F-B1BE-84942B6E53A6}")]
    public class PerformanceMonitorCommand : IStandardCommand
    {
        #region IStandardCommand interface

        public string[] BatchCommand
        {
            // These two words form the batch command path; CreateBatchArguments supplies no
            // arguments to go with it.
            get { return new string[] { "view", "showwperformancemonitorview" }; }
        }

        public Guid Category
        {
            get { return CommandCategoryGuids.Elrevia.ViewCommandCategory; }
        }

        public string Description
        {
            get { return Resources.PerformanceMonitorCommandDescription; }
        }

        public bool Enabled
        {
            get { return true; }
        }

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public string Name
        {
            get { return Resources.PerformanceMonitorCommandName; }
        }

        public Icon SmallIcon
        {
            get { return Resources.performance; }
        }

        public string ToolTipText
        {
            get { return Description; }
        }

        public void AddedToUI()
        { }

        public string[] CreateBatchArguments() => new string[] { };

        public void ExecuteBatch(string[] arguments)
        {
            // The null second argument passes no extra data to the opened view.
            Engine.Frame.OpenView(PerformanceMonitorViewFactory.Guid, null);
        }

        /// <summary>
        /// Negating the flag hides the command in context menus and shows it everywhere else.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu;
        }

        public void RemovedFromUI()
        { }

        #endregion
    }
}
