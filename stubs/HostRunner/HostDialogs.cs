// Part of the host program stand-in (see Program.cs): the verb "dialog", for the modal dialogs a
// later verb opens (a command's window): the next one that opens gets the values given to its
// controls (by control name, as set-value sets them), has its buttons (by name, else by text) clicked in order (each time it waits until the
// dialog's buttons are enabled again: a busy dialog disables them), prints what it shows, is saved
// as an image and closed, as a user would. A value or button it refuses (see set-value) cancels it, and the verb that
// showed it fails.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace HostRunner
{
    internal static class HostDialogs
    {
        /// <summary>dialog &lt;file.png&gt; [&lt;control&gt;=&lt;text&gt; …] [&lt;button&gt; …]</summary>
        public static int Arm(string[] args)
        {
            string file = args[0];
            var texts = args.Skip(1).Where(a => a.Contains("=")).Select(a => a.Split(new[] { '=' }, 2)).ToList();
            var buttons = args.Skip(1).Where(a => !a.Contains("=")).ToList();
            EventHandler idle = null;
            idle = (sender, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible);
                if (dialog == null)
                    return;
                Application.Idle -= idle;
                try
                {
                    // As the user sets them: a text, a list's item, a tree-table view's row (see set-value).
                    foreach (string[] text in texts)
                        HostVerbs.SetValue(dialog, text[0], text[1]);
                    foreach (string button in buttons)
                    {
                        ((Button)Find(dialog, button)).PerformClick();
                        WaitWhileBusy(dialog);
                    }
                }
                catch (Exception refusal)
                {
                    // What the dialog refuses: it is cancelled, and the verb that showed it fails.
                    s_refusal = refusal;
                    Console.WriteLine($"dialog \"{dialog.Text}\": {refusal.Message}; cancelled");
                    dialog.DialogResult = DialogResult.Cancel;
                    return;
                }
                Print(dialog);
                Save(dialog, file);
                dialog.Close();
            };
            Application.Idle += idle;
            return 0;
        }

        private static Exception s_refusal;

        /// <summary>What the dialog the last verb showed refused (null: nothing); it is given once.</summary>
        public static Exception TakeRefusal()
        {
            Exception refusal = s_refusal;
            s_refusal = null;
            return refusal;
        }

        private static Control Find(Control parent, string name) =>
            parent.Controls.Find(name, true).FirstOrDefault() ?? All(parent).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == name)
            ?? throw new ArgumentException($"The dialog has no control {name}.");

        private static void WaitWhileBusy(Form dialog)
        {
            var watch = Stopwatch.StartNew();
            do
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            // A button that closes the dialog (its result set) ends the wait: a button left disabled then is no busy sign.
            while (dialog.DialogResult == DialogResult.None && All(dialog).OfType<Button>().Any(b => !b.Enabled) && watch.Elapsed < TimeSpan.FromMinutes(2));
            Application.DoEvents();
        }

        private static IEnumerable<Control> All(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        private static void Print(Form dialog)
        {
            Console.WriteLine($"dialog \"{dialog.Text}\"");
            foreach (Control control in All(dialog))
            {
                if (control is ListView list)
                    foreach (ListViewItem item in list.Items)
                        Console.WriteLine("  " + string.Join(" | ", item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text)));
                else if ((control is Label || control is TextBox) && !string.IsNullOrEmpty(control.Text))
                    Console.WriteLine($"  {(string.IsNullOrEmpty(control.Name) ? "label" : control.Name)}: {control.Text}");
            }
        }

        private static void Save(Form dialog, string file)
        {
            // A dialog centred on a window that reaches past the screen's top left is moved onto the screen.
            if (dialog.Left < 0 || dialog.Top < 0)
                dialog.Location = new Point(Math.Max(0, dialog.Left), Math.Max(0, dialog.Top));
            dialog.Activate();
            dialog.Refresh();
            Application.DoEvents();
            using (var bitmap = new Bitmap(dialog.Width, dialog.Height))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.CopyFromScreen(dialog.Location, Point.Empty, dialog.Size);
                bitmap.Save(file, ImageFormat.Png);
            }
            Console.WriteLine($"saved dialog \"{dialog.Text}\" to {file}");
        }
    }
}
