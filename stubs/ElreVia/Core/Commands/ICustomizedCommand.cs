// Stand-in for the host platform: what every customization of an existing command answers in its place (OriginalCommandGuid); each member is given the original command to fall back on.
using System;
using System.Drawing;

namespace _3S.ElreVia.Core.Commands
{
    public interface ICustomizedCommand
    {
        Guid OriginalCommandGuid { get; }

        Guid GetCategory(ICommand originalCommand);

        string GetName(ICommand originalCommand);

        string GetDescription(ICommand originalCommand);

        string GetToolTipText(ICommand originalCommand);

        Icon GetSmallIcon(ICommand originalCommand);

        Icon GetLargeIcon(ICommand originalCommand);

        bool GetEnabled(ICommand originalCommand);

        string[] GetBatchCommand(ICommand originalCommand);

        bool IsVisible(bool bContextMenu, ICommand originalCommand);

        void AddedToUI(ICommand originalCommand);

        void RemovedFromUI(ICommand originalCommand);

        void ExecuteBatch(string[] arguments, ICommand originalCommand);
    }
}
