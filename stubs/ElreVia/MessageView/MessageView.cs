// Stand-in for the host platform: the messages window: the messages of the message storage, filtered
// by the toggle buttons of their severities (errors, warnings, other messages), each button showing
// its count. The list is built anew when a filter changes or a message comes in; a removal changes
// only the counts on the buttons, on the window's own thread (the storage may be changed on any).
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Views;

namespace _3S.ElreVia.MessageView
{
    public class MessageView : UserControl, IView
    {
        private readonly ToolStripButton _showErrorsButton = new ToolStripButton { Name = "_showErrorsButton", Checked = true, CheckOnClick = true };
        private readonly ToolStripButton _showWarningsButton = new ToolStripButton { Name = "_showWarningsButton", Checked = true, CheckOnClick = true };
        private readonly ToolStripButton _showMessagesButton = new ToolStripButton { Name = "_showMessagesButton", Checked = true, CheckOnClick = true };
        private readonly ListBox _list = new ListBox { Dock = DockStyle.Fill };

        public MessageView()
        {
            Controls.Add(_list);
            Controls.Add(new ToolStrip(_showErrorsButton, _showWarningsButton, _showMessagesButton) { Dock = DockStyle.Top });
            foreach (ToolStripButton button in new[] { _showErrorsButton, _showWarningsButton, _showMessagesButton })
                button.CheckedChanged += (s, e) => Fill();
            var storage = (IMessageStorage3)SystemInstances.MessageStorage;
            storage.MessageAdded += OnMessageAdded;
            storage.MessagesRemoved += OnMessagesRemoved;
            storage.MessagesCleared += OnMessagesCleared;
            Disposed += (s, e) =>
            {
                storage.MessageAdded -= OnMessageAdded;
                storage.MessagesRemoved -= OnMessagesRemoved;
                storage.MessagesCleared -= OnMessagesCleared;
            };
            Fill();
        }

        /// <summary>The lines the list shows.</summary>
        public string[] Lines => _list.Items.Cast<string>().ToArray();

        private static bool IsError(IMessage m) => m.Severity == Severity.Error || m.Severity == Severity.FatalError;

        private static bool IsOther(IMessage m) => !IsError(m) && m.Severity != Severity.Warning;

        private void OnMessageAdded(IMessageCategory category, IMessage message) => Fill();

        private void OnMessagesRemoved(object sender, MessagesRemovedEventArgs e) => CountLater();

        private void OnMessagesCleared(IMessageCategory category) => CountLater();

        private void CountLater()
        {
            if (IsHandleCreated)
                BeginInvoke(new Action(Count));
            else
                Count();
        }

        private void Fill()
        {
            IMessage[] messages = SystemInstances.MessageStorage.GetMessages(null);
            _list.Items.Clear();
            foreach (IMessage m in messages.Where(m => IsError(m) ? _showErrorsButton.Checked : m.Severity == Severity.Warning ? _showWarningsButton.Checked : _showMessagesButton.Checked))
                _list.Items.Add($"{m.Severity}: {m.Text}");
            Count();
        }

        private void Count()
        {
            IMessage[] messages = SystemInstances.MessageStorage.GetMessages(null);
            _showErrorsButton.Text = messages.Count(IsError) + " error(s)";
            _showWarningsButton.Text = messages.Count(m => m.Severity == Severity.Warning) + " warning(s)";
            _showMessagesButton.Text = messages.Count(IsOther) + " message(s)";
        }

        public Control Control => this;

        public Control[] Panes => new Control[] { this };

        public string Caption => "Messages";

        public string Description => Caption;

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        public DockingPosition DefaultDockingPosition => DockingPosition.Bottom;

        public DockingPosition PossibleDockingPositions => DockingPosition.Bottom | DockingPosition.Floating;
    }
}
