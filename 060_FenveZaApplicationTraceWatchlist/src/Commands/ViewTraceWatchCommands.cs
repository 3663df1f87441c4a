/*
 * View-menu commands that open one of four trace watch list views. Each subclass fixes a factory
 * GUID and an index, and the base builds the batch name and display name from that index. When
 * run, the base opens the view through the factory and makes it the active view. The commands
 * appear only outside context menus and need a running UI.
 */
using System;
using System.Drawing;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Engine;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.WatchList;

using FenveZa.Application.TraceWatchlist.Properties;
using FenveZa.MachineControlStudio.Common.Helpers;

using JetBrains.Annotations;

namespace FenveZa.Application.TraceWatchlist.Commands
{
    public abstract class ViewTraceWatchCommandBase : IStandardCommand
    {
        public string[] BatchCommand
        {
            // The index is added to the second component, so index 3 gives that resource text
            // followed by "3". This keeps the four batch paths distinct.
            get { return new[] { Resources.ViewTraceWatchCommandBase_Batch1, string.Format("{0}{1}", Resources.ViewTraceWatchCommandBase_Batch2, Index) }; }
        }

        public Guid Category
        {
            get { return FenveZa.MachineControlStudio.Common.Guids.CommandCategoryGuids.Elrevia.ViewCommandCategory; }
        }

        public string Description
        {
            get { return Resources.AdvancedWatchListFactory_Description; }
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
            // The display name is the factory name, a space and the index; index 2 gives "<name>
            // 2".
            get { return string.Format("{0} {1}", Resources.AdvancedWatchListFactory_Name, Index); }
        }

        public Icon SmallIcon
        {
            // The resource is returned as an icon directly, with no conversion, and LargeIcon
            // reuses it.
            get { return Resources.TraceWatchListSmall; }
        }

        public string ToolTipText
        {
            get { return Name; }
        }

        /// <summary>
        /// Each subclass pairs its factory GUID with the matching index, so the name shown and the
        /// view opened stay in step.
        /// </summary>
        protected abstract Guid FactoryGuid { get; }
        protected abstract int Index { get; }

        public void AddedToUI()
        {
        }

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public void ExecuteBatch(string[] arguments)
        {
            // Arguments.
            #region argument checks
            // ReSharper disable RedundantIfElseBlock
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }
            if (arguments.Length != 0)
            {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            }

            // Opening a view needs a UI, so batch use without one fails.
            if (CoreHelper.IsRunningNoUi())
            {
                throw new BatchInteractiveException(BatchCommand);
            }
            // ReSharper restore RedundantIfElseBlock
            #endregion

            var mView = SystemInstances.Engine.Frame.OpenView(FactoryGuid, (string)null);
            // If the frame returns no view, the active view is left unchanged.
            if (mView == null)
            {
                return;
            }

            // Making the view active brings it to the front for the user.
            SystemInstances.Engine.Frame.ActiveView = mView;
        }

        public bool IsVisible(bool contextMenu)
        {
            // Offered in menus and toolbars only, never in a context menu.
            return !contextMenu;
        }

        public void RemovedFromUI()
        {
        }
    }

    /// <summary>
    /// Index 1 with the first factory; the other three subclasses follow the same pattern for 2, 3
    /// and 4.
    /// </summary>
    [TypeGuid("{F6E13AF2-F088-428C-92B3-E05AFD87165C}")]
    public class ViewTraceWatch1Command : ViewTraceWatchCommandBase
    {
        protected override Guid FactoryGuid
        {
            get { return Guids.GlobalWatchListViewFactory1; }
        }

        protected override int Index { get { return 1; } }
    }

    [TypeGuid("{708828CE-8A31-4919-A917-CDF62A88A14C}")]
    public class ViewTraceWatch2Command : ViewTraceWatchCommandBase
    {
        protected override Guid FactoryGuid
        {
            get { return Guids.GlobalWatchListViewFactory2; }
        }

        protected override int Index { get { return 2; } }
    }

    [TypeGuid("{6952B0FF-8C2E-4369-9A13-8E734991E98C}")]
    public class ViewTraceWatch3Command : ViewTraceWatchCommandBase
    {
        protected override Guid FactoryGuid
        {
            get { return Guids.GlobalWatchListViewFactory3; }
        }

        protected override int Index { get { return 3; } }
    }

    [TypeGuid("{51DB9F9F-57E8-4322-B6CA-4526BD2C4AC5}")]
    public class ViewTraceWatch4Command : ViewTraceWatchCommandBase
    {
        protected override Guid FactoryGuid
        {
            get { return Guids.GlobalWatchListViewFactory4; }
        }

        protected override int Index { get { return 4; } }
    }
}
