/*
 * Context-menu commands for the trace watch view. Each concrete class supplies only its batch
 * name, command GUID, texts and icon, while the shared base hands the work to the active
 * TraceWatchView using that GUID. ExecuteBatch calls ExecuteCustomCommand, IsVisible asks
 * CanExecuteCustomCommand, and the toggle base reads Checked through GetCustomCommandToggleState,
 * so the view holds the state and decides which commands apply. When the active view is not a
 * TraceWatchView, these commands are hidden, unchecked and do nothing.
 */
using System;
using System.Drawing;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Engine;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.OnlineUI;
using _3S.ElreVia.WatchList;

using JetBrains.Annotations;

using FenveZa.Application.TraceWatchlist.Properties;
using FenveZa.MachineControlStudio.Common.ExtensionMethods;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.Application.TraceWatchlist.Commands
{
    /// <summary>
    /// Shared base: subclasses give identity and texts, and this class links execution and
    /// visibility to the active trace watch view.
    /// </summary>
    public abstract class ContextMenuCommandBase :
        ICommand
    {
        public string[] BatchCommand
        {
            // The first component is shared by all these commands; the second comes from the
            // subclass and tells the commands apart in batch use.
            get { return new[] { Resources.AddEditTraceWatchCommand_Batch1, BatchCommandSecondComponent }; }
        }

        public Guid Category
        {
            get { return FenveZa.MachineControlStudio.Common.Guids.CommandCategoryGuids.Elrevia.OnlineCommandCategory; }
        }

        public abstract string BatchCommandSecondComponent { get; }

        public abstract string[] CreateBatchArguments();
        /// <summary>
        /// The GUID is passed unchanged to the view in ExecuteCustomCommand,
        /// CanExecuteCustomCommand and GetCustomCommandToggleState.
        /// </summary>
        public abstract Guid CommandGuid { get; }

        public abstract string Description { get; }

        public bool Enabled
        {
            get { return true; }
        }

        public abstract string Name { get; }

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        /// <summary>
        /// May be null, as in the toggle commands, and LargeIcon then is null too.
        /// </summary>
        [CanBeNull]
        public abstract Icon SmallIcon { get; }

        public string ToolTipText
        {
            get { return Name; }
        }

        public void AddedToUI()
        {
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
            // These commands take no batch arguments, and any count other than zero reports a
            // mismatch against 0.
            if (arguments.Length != 0)
            {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            }

            // A missing frame form means no interactive UI, so batch use is refused.
            if (SystemInstances.FrameForm == null)
            {
                throw new BatchInteractiveException(BatchCommand);
            }
            // ReSharper restore RedundantIfElseBlock
            #endregion

            var mView = SystemInstances.Engine.Frame.ActiveView as TraceWatchView;
            // Runs only against the active view; if that is not a TraceWatchView, the command does
            // nothing.
            if (mView == null)
            {
                return;
            }

            // The view performs the action that matches this command's GUID.
            mView.ExecuteCustomCommand(CommandGuid);
        }

        /// <summary>
        /// Visible only in a context menu of a running UI whose active view is a TraceWatchView
        /// that accepts this command's GUID.
        /// </summary>
        public bool IsVisible(bool contextMenu)
        {
            // If we are opening a toolbar - break.
            if (!contextMenu)
            {
                return false;
            }

            // If we are not running UI - break.
            if (CoreHelper.IsRunningNoUi())
            {
                return false;
            }

            var mView = SystemInstances.Engine.Frame.ActiveView as TraceWatchView;
            if (mView == null)
            {
                return false;
            }

            return mView.CanExecuteCustomCommand(CommandGuid);
        }

        public void RemovedFromUI()
        {
        }
    }

    /// <summary>
    /// Adds a checked state, read live from the active trace view, to the context-menu base. It
    /// also fixes no icon and no batch arguments for every toggle.
    /// </summary>
    public abstract class ContextMenuToggleCommandBase : ContextMenuCommandBase, IToggleCommand
    {
        public bool Checked
        {
            get
            {
                var mView = SystemInstances.Engine.Frame.ActiveView as TraceWatchView;
                if (mView == null)
                {
                    // Without an active trace view, the toggle is shown unchecked.
                    return false;
                }

                // The checked mark is not stored here; it is asked of the view each time it is
                // read.
                return mView.GetCustomCommandToggleState(CommandGuid);
            }
        }

        public bool RadioCheck
        {
            // None of these toggles uses the radio style of check mark.
            get { return false; }
        }

        public override Icon SmallIcon 
        { 
            get { return null; } 
        }

        public override string[] CreateBatchArguments()
        {
            return new string[0];
        }
    }

    /// <summary>
    /// A toggle command, so its checked mark is also taken from the view's state for this GUID.
    /// </summary>
    [TypeGuid("{919D90B9-057B-475D-8375-A3390B89BB5F}")]
    public class ResetToDefaultCommand : ContextMenuToggleCommandBase
    {
        public override string BatchCommandSecondComponent
        {
            get { return Resources.ResetToDefaultCommand_Batch2; }
        }

        public override Guid CommandGuid
        {
            get { return Guids.ResetToDefaultCommand; }
        }

        public override string Description
        {
            get { return Resources.ResetToDefaultCommand_Description; }
        }

        public override string Name
        {
            get { return Resources.ResetToDefaultCommand_Name; }
        }

        /// <summary>
        /// Repeats the null icon that the toggle base already gives.
        /// </summary>
        public override Icon SmallIcon
        {
            get { return null; }
        }
    }

    [TypeGuid("{E3C190E8-CB4D-49EA-AE9B-836BB68A7BE5}")]
    public class SetTraceColorCommand : ContextMenuStandardCommandBase
    {
        public override string BatchCommandSecondComponent
        {
            get { return Resources.SetTraceColorCommand_Batch2; }
        }

        public override Guid CommandGuid
        {
            get { return Guids.SetTraceColorCommand; }
        }

        public override string Description
        {
            get { return Resources.SetTraceColorCommand_Description; }
        }

        public override string Name
        {
            get { return Resources.SetTraceColorCommand_Name; }
        }

        public override Icon SmallIcon
        {
            // Unlike the toggles, the color commands show an icon converted from a bitmap resource
            // on each read.
            get { return Resources.TraceColor.ToIcon(); }
        }
    }

    [TypeGuid("{820E596B-D58D-44C9-8200-0CB770B6ECC5}")]
    public class SetTextColorCommand : ContextMenuStandardCommandBase
    {
        public override string BatchCommandSecondComponent
        {
            get { return Resources.SetTextColorCommand_Batch2; }
        }

        public override Guid CommandGuid
        {
            get { return Guids.SetTextColorCommand; }
        }

        public override string Description
        {
            get { return Resources.SetTextColorCommand_Description; }
        }

        public override string Name
        {
            get { return Resources.SetTextColorCommand_Name; }
        }

        public override Icon SmallIcon
        {
            get { return Resources.TextColor.ToIcon(); }
        }
    }

    /// <summary>
    /// Takes its null icon and empty batch arguments from the toggle base; the view keeps the
    /// on/off state.
    /// </summary>
    [TypeGuid("{8EF29A3C-DD9D-499F-8559-8A958EFD273E}")]
    public class AutoScaleCommand : ContextMenuToggleCommandBase
    {
        public override string BatchCommandSecondComponent
        {
            get { return Resources.AutoScaleCommand_Batch2; }
        }

        public override Guid CommandGuid
        {
            get { return Guids.AutoScaleCommand; }
        }

        public override string Description
        {
            get { return Resources.AutoScaleCommand_Description; }
        }

        public override string Name
        {
            get { return Resources.AutoScaleCommand_Name; }
        }
    }

    /// <summary>
    /// Same toggle pattern; only the GUID and texts differ from the other toggles.
    /// </summary>
    [TypeGuid("{A6D50DD8-B60D-4FB6-A762-B858F11345EF}")]
    public class ShowBinaryViewCommand : ContextMenuToggleCommandBase
    {
        public override string BatchCommandSecondComponent
        {
            get { return Resources.ShowBinaryViewCommand_Batch2; }
        }

        public override Guid CommandGuid
        {
            get { return Guids.ShowBinaryViewCommand; }
        }

        public override string Description
        {
            get { return Resources.ShowBinaryViewCommand_Description; }
        }

        public override string Name
        {
            get { return Resources.ShowBinaryViewCommand_Name; }
        }
    }

    /// <summary>
    /// Same toggle pattern, with the view reporting whether its grid option is on.
    /// </summary>
    [TypeGuid("{272271D7-71EF-4A89-973A-46D91C38EEC2}")]
    public class ShowTraceGridCommand : ContextMenuToggleCommandBase
    {
        public override string BatchCommandSecondComponent
        {
            get { return Resources.ShowTraceGridCommand_Batch2; }
        }

        public override Guid CommandGuid
        {
            get { return Guids.ShowTraceGridCommand; }
        }

        public override string Description
        {
            get { return Resources.ShowTraceGridCommand_Description; }
        }

        public override string Name
        {
            get { return Resources.ShowTraceGridCommand_Name; }
        }
    }
}
