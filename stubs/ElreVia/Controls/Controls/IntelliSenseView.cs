// Stand-in for the host platform: the IntelliSense list that pops up below a text box: its items sorted, the
// first one that starts with the typed token selected; Close gives the selected item (or none when escaped) to Done.
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace _3S.ElreVia.Controls.Controls
{
    public class IntelliSenseView
    {
        private readonly ListBox _list = new ListBox { Name = "intelliSenseList", Dock = DockStyle.Fill, IntegralHeight = false };
        private Form _popup;
        private Control _owner;

        public event IntelliSenseEventHandler Done;

        /// <summary>The items of the list below the control; a comparer sorts them (null: their own order).</summary>
        public void Initialize(Control owner, IntelliSenseItem[] items, IComparer comparer)
        {
            _owner = owner;
            IntelliSenseItem[] sorted = items.Where(i => i != null).ToArray();
            if (comparer != null)
                Array.Sort(sorted, comparer);
            else
                Array.Sort(sorted);
            _list.Items.Clear();
            _list.Items.AddRange(sorted);
        }

        /// <summary>Shows the list at the point of the owner's client area, in the width given.</summary>
        public void Show(Point point, int nWidth)
        {
            _popup = new Form { FormBorderStyle = FormBorderStyle.None, ShowInTaskbar = false, StartPosition = FormStartPosition.Manual, Text = "IntelliSense" };
            _popup.Controls.Add(_list);
            _popup.Location = _owner.PointToScreen(point);
            _popup.Size = new Size(nWidth, 120);
            _list.DoubleClick += (s, e) => Close(false);
            _popup.Show(_owner.FindForm());
        }

        public IntelliSenseItem SelectedItem => _list.SelectedItem as IntelliSenseItem;

        /// <summary>Selects the first item that starts with the text (ignoring case); bExact: only one equal to it.</summary>
        public void SetSelection(string stText, bool bExact)
        {
            stText = stText ?? string.Empty;
            _list.SelectedIndex = -1;
            for (int i = 0; i < _list.Items.Count; i++)
            {
                string stMain = ((IntelliSenseItem)_list.Items[i]).MainText ?? string.Empty;
                if (bExact ? string.Equals(stMain, stText, StringComparison.OrdinalIgnoreCase)
                           : stMain.StartsWith(stText, StringComparison.OrdinalIgnoreCase))
                {
                    _list.SelectedIndex = i;
                    return;
                }
            }
        }

        /// <summary>Closes the list; the selected item is taken unless escaped.</summary>
        public void Close(bool bEscape)
        {
            IntelliSenseItem selected = bEscape ? null : SelectedItem;
            if (_popup != null)
            {
                _popup.Close();
                _popup.Dispose();
                _popup = null;
            }
            Done?.Invoke(this, new IntelliSenseEventArgs(selected));
        }
    }
}
