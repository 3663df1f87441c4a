/*
 * Base for customized package commands that are always hidden: IsVisible returns false regardless
 * of the context menu flag or the original command.
 */
using _3S.ElreVia.Core.Commands;
using FenveZa.MachineControlStudio.Common;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Commands.PackageCommands
{
    public abstract class HiddenPackageCommand : CustomizedStandardCommandBase
    {
        public override bool IsVisible(bool bContextMenu, ICommand originalCommand)
        {
            return false;
        }
    }
}
