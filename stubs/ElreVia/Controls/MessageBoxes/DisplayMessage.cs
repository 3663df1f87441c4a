// Stand-in for the host platform: shows a message in a message box.
using System.Windows.Forms;

namespace _3S.ElreVia.Controls.MessageBoxes
{
    public static class DisplayMessage
    {
        public static void Error(string message) => MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);

        public static void Information(string message) => MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
    }
}
