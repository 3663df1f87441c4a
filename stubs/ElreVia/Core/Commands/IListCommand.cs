// Stand-in for the host platform: a command whose menu entry opens a list of subcommands; the host
// asks for the batch arguments of the subcommand chosen (by its index) and runs them.
using System;
using System.Drawing;

namespace _3S.ElreVia.Core.Commands
{
    public interface IListCommand
    {
        void AddedToUI();

        void RemovedFromUI();

        string[] BatchCommand { get; }

        Guid Category { get; }

        string Name { get; }

        string Description { get; }

        string ToolTipText { get; }

        Icon SmallIcon { get; }

        Icon LargeIcon { get; }

        bool Enabled { get; }

        bool IsVisible(bool bContextMenu);

        /// <summary>The names of the subcommands, in menu order.</summary>
        string[] Subcommands { get; }

        string[] CreateBatchArguments(int nIndex);

        void ExecuteBatch(string[] arguments);
    }
}
