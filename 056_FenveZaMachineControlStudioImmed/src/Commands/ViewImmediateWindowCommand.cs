namespace FenveZa.MachineControlStudio.ImmediateWindow.Commands
{
    using System;
    using System.Drawing;
    using _3S.ElreVia.Core.Commands;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.Views;
    using FenveZa.MachineControlStudio.Common.Guids;
    using FenveZa.MachineControlStudio.Common.Helpers;
    using FenveZa.MachineControlStudio.ImmediateWindow.Properties;

    /// <summary>
    /// Displays immediate window with code.
    /// </summary>
    [TypeGuid("{B5905565-AA27-4967-AC85-F5382A024894}")]
    public class ViewImmediateWindowCommand : IStandardCommand
    {
        #region ICommand

        /// <summary>
        /// Gets the batch command path (all the arguments)
        /// </summary>
        public string[] BatchCommand
        {
            get { return new[] { "view", "immediatewindow" }; }
        }

        /// <summary>
        /// Gets the command category guid.
        /// </summary>
        public Guid Category
        {
            get { return CommandCategoryGuids.Elrevia.ViewCommandCategory; }
        }

        /// <summary>
        /// Gets the description of the command.
        /// </summary>
        public string Description
        {
            get { return Resources.ImmediateWindowName; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is enabled.
        /// </summary>
        public bool Enabled
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the large icon of the command.
        /// </summary>
        public Icon LargeIcon
        {
            // No separate large icon exists, so the small icon is reused.
            get { return SmallIcon; }
        }

        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        public string Name
        {
            get { return Resources.ImmediateWindowName; }
        }

        /// <summary>
        /// Gets the small icon of the command.
        /// </summary>
        public Icon SmallIcon
        {
            get { return Resources.ImmediateWindowIcon; }
        }

        /// <summary>
        /// Gets the tool tip text.
        /// </summary>
        public string ToolTipText
        {
            get { return this.Name; }
        }

        /// <summary>
        /// Methods called when the command is added (must implement the command part system)
        /// </summary>
        public void AddedToUI()
        {
        }

        /// <summary>
        /// Create the arguments for the batch call
        /// </summary>
        /// <returns>An array of the arguments</returns>
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        /// <summary>
        /// Executes the command in batch mode.
        /// </summary>
        /// <param name="arguments">The arguments passed in batch mode.</param>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new System.ArgumentNullException("arguments");
            }

            // The command takes no arguments; any argument is reported with the expected count of
            // zero.
            if (arguments.Length > 0)
            {
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
            }

            // Opening a view needs the user interface, so in a run without one the command fails
            // instead of doing nothing.
            if (CoreHelper.IsRunningNoUi())
            {
                throw new BatchInteractiveException(this.BatchCommand);
            }

            // The view is identified by its factory's type guid; when OpenView returns null, the
            // active view is left unchanged.
            IView answer = _3S.ElreVia.Core.SystemInstances.Engine.Frame.OpenView(ImmediateWindowViewFactory.TypeGuid, null);
            if (answer != null)
            {
                // Making the opened view active brings it to the front even when it was already
                // open.
                _3S.ElreVia.Core.SystemInstances.Engine.Frame.ActiveView = answer;
            }
        }

        /// <summary>
        /// Gives the command visibility.
        /// </summary>
        /// <param name="contextMenu">A value indicating whether the value is a context menu.</param>
        /// <returns>True if the command is visible.</returns>
        public bool IsVisible(bool contextMenu)
        {
            // The command appears only in regular menus, never in context menus.
            return !contextMenu;
        }

        /// <summary>
        /// Methods called when the command is removed.
        /// </summary>
        public void RemovedFromUI()
        {
        }
        #endregion
    }
}
