// Stand-in for the host platform: Help / Homepage: opens the host maker's homepage (here an example
// address) in the web browser, through the shell.
using System;
using System.Diagnostics;
using System.Drawing;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{96897ABE-7708-40af-B691-002366D5CACF}")]
    public class HomepageCommand : IStandardCommand
    {
        public const string Address = "https://www.elrevia.example/";

        public void AddedToUI() { }

        public void RemovedFromUI() { }

        public string[] BatchCommand => new[] { "help", "homepage" };

        public Guid Category => Guid.Empty;

        public string Name => "Homepage";

        public string Description => "Opens the homepage in the web browser.";

        public string ToolTipText => Name;

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        public bool Enabled => true;

        public bool IsVisible(bool bContextMenu) => !bContextMenu;

        public string[] CreateBatchArguments() => new string[0];

        public void ExecuteBatch(string[] arguments) => Process.Start(Address);
    }
}
