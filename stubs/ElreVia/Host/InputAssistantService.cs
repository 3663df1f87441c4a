// Stand-in for the host platform: the input assistant dialog: the user types the expression (the
// categories' item lists are not shown); OK gives it, Cancel gives null.
using System;
using System.Windows.Forms;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.InputAssistant;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{D2F02EDB-8505-46AA-A9FA-C12B12910F74}")]
    public class InputAssistantService : IInputAssistantService
    {
        public string Invoke(IInputAssistantCategory[] categories, object arg1, object arg2, object arg3, object arg4, object arg5, int nProjectHandle, Guid objectGuid, IWin32Window owner)
        {
            using (var form = new Form { Text = "Input Assistant", Width = 420, Height = 130, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterScreen })
            {
                var label = new Label { Text = "Expression:", Left = 10, Top = 15, Width = 80 };
                var text = new TextBox { Name = "textBoxExpression", Left = 95, Top = 12, Width = 300 };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 235, Top = 50 };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 320, Top = 50 };
                form.Controls.AddRange(new Control[] { label, text, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                return form.ShowDialog(owner) == DialogResult.OK ? text.Text : null;
            }
        }
    }
}
