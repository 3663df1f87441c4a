/*
 * Gives commands a shared base: subclasses supply the descriptive members and the real work in
 * DoExecuteBatch, while ExecuteBatch checks the argument count against ArgumentsRequired and, when
 * NeedsFrame is set, that a frame exists, before handing over. OpenView opens a view through the
 * engine's frame and, when one comes back, makes it the active view.
 */
using System;
using System.Drawing;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Views;

namespace FenveZa.MachineControlStudio.Common.Commands
{
    /// <summary>
    /// Abstract base class for our standard commands
    /// because the SDK doesn't seem to have one.
    /// </summary>
    public abstract class StandardCommandBase : IStandardCommand
    {
        public abstract int ArgumentsRequired { get; }

        public abstract string[] BatchCommand { get; }

        public abstract Guid Category { get; }

        public abstract string Description { get; }

        /// <summary>
        /// When reached through ExecuteBatch, arguments is non-null and holds exactly
        /// ArgumentsRequired entries.
        /// </summary>
        protected abstract void DoExecuteBatch(string[] arguments);

        public abstract bool Enabled { get; }

        public abstract Icon LargeIcon { get; }

        public abstract string Name { get; }

        public abstract bool NeedsFrame { get; }

        public abstract Icon SmallIcon { get; }

        public abstract string ToolTipText { get; }

        public abstract bool IsVisible(bool bContextMenu);

        protected void OpenView(Guid factoryGuid, string instanceData = null)
        {
            // If no view comes back, the frame's active view is left as it was.
            IView newView = SystemInstances.Engine.Frame.OpenView(factoryGuid, instanceData);

            if (newView != null)
            {
                SystemInstances.Engine.Frame.ActiveView = newView;
            }
        }

        public virtual void AddedToUI() { }

        public virtual string[] CreateBatchArguments()
        {
            // An empty array, which passes the count check only for commands whose
            // ArgumentsRequired is zero.
            return new string[0];
        }

        public virtual void ExecuteBatch(string[] arguments)
        {
            if (null == arguments)
            {
                throw new ArgumentNullException("arguments");
            }

            // The count must match exactly: with ArgumentsRequired of 2, three arguments raise the
            // too-many exception and one raises the too-few one.
            if (arguments.Length > ArgumentsRequired)
            {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, ArgumentsRequired);
            }

            if (arguments.Length < ArgumentsRequired)
            {
                throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, ArgumentsRequired);
            }

            // Checked after the count, so a wrong number of arguments is reported first even when
            // there is no frame.
            if (NeedsFrame && (null == SystemInstances.Engine.Frame))
            {
                throw new BatchInteractiveException(BatchCommand);
            }

            DoExecuteBatch(arguments);
        }

        public virtual void RemovedFromUI() { }
    }
}
