// Stand-in for the host platform: a command of the menus; the host runs it with the arguments the
// command asks the user for (a standard or a list command), or with batch arguments given on the command line.
using System;
using System.Drawing;

namespace _3S.ElreVia.Core.Commands
{
    public interface ICommand
    {
        void AddedToUI();

        void RemovedFromUI();

        /// <summary>The words that call the command in batch mode; null for none.</summary>
        string[] BatchCommand { get; }

        Guid Category { get; }

        string Name { get; }

        string Description { get; }

        string ToolTipText { get; }

        Icon SmallIcon { get; }

        Icon LargeIcon { get; }

        bool Enabled { get; }

        bool IsVisible(bool bContextMenu);

        void ExecuteBatch(string[] arguments);
    }
}
