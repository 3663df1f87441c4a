// Stand-in for the host platform: the start page: on the left the basic operations (new and open
// project, as links), the recent projects and the page's own settings; on the right the news, a
// page whose address the product's customization gives (FileCommands/Homepage), shown as its
// address (no browser here).
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Views;

namespace _3S.ElreVia.StartPage
{
    [TypeGuid("{E67159C8-218E-4d57-B832-16CF6703FE56}")]
    public class StartPageView : UserControl, IView
    {
        private readonly Panel _topPanel = new Panel { Dock = DockStyle.Top, Height = 40 };
        private readonly Panel _bigPanel1 = new Panel { Dock = DockStyle.Left, Width = 250 };
        private readonly Panel _bigPanel2 = new Panel { Dock = DockStyle.Fill };
        private readonly Panel _masterPickListItemPanel = new Panel { Location = new Point(10, 150), Size = new Size(220, 24) };
        private readonly List<Panel> _pickListPanels = new List<Panel>();
        private readonly CheckBox _closePageAfterProjectLoadCheckBox = new CheckBox { Text = "Close page after project load", Location = new Point(10, 200), Width = 220 };
        private readonly CheckBox _showPageOnStartupCheckBox = new CheckBox { Text = "Show page on startup", Location = new Point(10, 224), Width = 220, Checked = true };
        private readonly TextBox _webBrowser = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true };

        public StartPageView()
        {
            _topPanel.Controls.Add(new Label { Text = "Start Page", Dock = DockStyle.Fill, Font = new Font(Font.FontFamily, 14) });
            _bigPanel1.Controls.AddRange(new Control[]
            {
                new Label { Name = "label1", Text = "Basic Operations", Location = new Point(10, 10), Width = 200 },
                new PictureBox { Name = "pictureBox2", Location = new Point(10, 40), Size = new Size(16, 16) },
                new LinkLabel { Name = "linkLabel2", Text = "New Project...", Location = new Point(30, 40), Width = 180 },
                new PictureBox { Name = "pictureBox3", Location = new Point(10, 64), Size = new Size(16, 16) },
                new LinkLabel { Name = "linkLabel3", Text = "Open Project...", Location = new Point(30, 64), Width = 180 },
                new Label { Name = "label3", Text = "Recent Projects", Location = new Point(10, 120), Width = 200 },
                _masterPickListItemPanel, _closePageAfterProjectLoadCheckBox, _showPageOnStartupCheckBox,
            });
            var oem = ((IEngine10)SystemInstances.Engine).OEMCustomization;
            _webBrowser.Text = oem.HasValue("FileCommands", "Homepage") ? (string)oem.GetValue("FileCommands", "Homepage") : string.Empty;
            _bigPanel2.Controls.Add(_webBrowser);
            _bigPanel2.Controls.Add(new Label { Name = "label2", Text = "News", Dock = DockStyle.Top });
            Controls.Add(_bigPanel2);
            Controls.Add(_bigPanel1);
            Controls.Add(_topPanel);
        }

        public Control Control => this;

        public Control[] Panes => new Control[] { this };

        public string Caption => "Start Page";

        public string Description => Caption;

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        public DockingPosition DefaultDockingPosition => DockingPosition.Document;

        public DockingPosition PossibleDockingPositions => DockingPosition.Document;
    }
}
