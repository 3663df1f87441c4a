// Stand-in for the host platform: a command of the command manager (menu, toolbar, batch).
using System;
using System.Drawing;

namespace _3S.ElreVia.Core.Commands
{
    public interface ICommand
    {
        Guid Category { get; }

        string Name { get; }

        string Description { get; }

        string ToolTipText { get; }

        Icon SmallIcon { get; }

        Icon LargeIcon { get; }

        bool Enabled { get; }

        /// <summary>The words that name the command in a batch (e.g. --executecommand).</summary>
        string[] BatchCommand { get; }

        bool IsVisible(bool bContextMenu);

        void AddedToUI();

        void RemovedFromUI();

        void ExecuteBatch(string[] arguments);
    }
}
