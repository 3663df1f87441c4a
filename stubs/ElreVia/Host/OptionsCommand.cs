// Stand-in for the host platform: Tools / Options: the options dialog on the page of the option editor named by the argument (its type guid); OK stores what the page holds.
using System;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Options;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{3E80809E-1BBE-4f49-8667-74991E16FE82}")]
    public class OptionsCommand : IStandardCommand
    {
        public void AddedToUI() { }

        public void RemovedFromUI() { }

        public string[] BatchCommand => new[] { "tools", "options" };

        public Guid Category => Guid.Empty;

        public string Name => "Options...";

        public string Description => "Shows the options dialog on the page of the option editor given.";

        public string ToolTipText => Name;

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        public bool Enabled => true;

        public bool IsVisible(bool bContextMenu) => true;

        public string[] CreateBatchArguments() => null;

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null || arguments.Length < 1)
                throw new BatchTooFewArgumentsException(BatchCommand, arguments?.Length ?? 0, 1);
            var editor = ComponentManager.Singleton.CreateInstance<IOptionEditor>(new Guid(arguments[0]));
            using (var dialog = new Form { Text = "Options", Width = 700, Height = 500, ShowInTaskbar = false, StartPosition = FormStartPosition.CenterScreen })
            {
                var ok = new Button { Name = "_okButton", Text = "OK" };
                var cancel = new Button { Name = "_cancelButton", Text = "Cancel", DialogResult = DialogResult.Cancel };
                var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
                buttons.Controls.AddRange(new Control[] { cancel, ok });
                Control page;
                bool bLoaded = true;
                try
                {
                    page = editor.CreateControl();
                }
                catch (Exception e)
                {
                    // A page whose code does not load here (a WPF control under Mono) is not shown.
                    bLoaded = false;
                    page = new Label { Name = "_pageError", Text = editor.Name + ": the page does not load here (" + e.Message + ")." };
                }
                page.Dock = DockStyle.Fill;
                var title = new Label { Name = "_pageName", Text = editor.Name, Dock = DockStyle.Top, Font = new Font(dialog.Font, FontStyle.Bold) };
                dialog.Controls.AddRange(new Control[] { page, title, buttons });
                dialog.AcceptButton = ok;
                dialog.CancelButton = cancel;
                ok.Click += (sender, e) =>
                {
                    string stMessage = null;
                    Control failed = null;
                    if (!bLoaded || editor.Save(page, ref stMessage, ref failed))
                    {
                        dialog.DialogResult = DialogResult.OK;
                        return;
                    }
                    SystemInstances.Engine.MessageService.Error(stMessage);
                    failed?.Focus();
                };
                dialog.ShowDialog();
            }
        }
    }
}
