// Stand-in for the host platform: a drop-down list for picking a colour: the named colours, and the
// colour set last where it has no name.
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace _3S.ElreVia.Controls.Controls
{
    public class ColorPicker : ComboBox
    {
        private static readonly string[] s_namedColors = typeof(Color).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
            .Where(p => p.PropertyType == typeof(Color) && p.Name != nameof(Color.Transparent)).Select(p => p.Name).ToArray();

        public ColorPicker()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            Items.AddRange(s_namedColors);
        }

        /// <summary>The colour picked: a named one by its name, another as "#AARRGGBB".</summary>
        public Color Color
        {
            get { return SelectedItem is string text && !text.StartsWith("#") ? Color.FromName(text) : SelectedItem is string argb ? Color.FromArgb(int.Parse(argb.Substring(1), System.Globalization.NumberStyles.HexNumber)) : Color.Empty; }
            set
            {
                string name = s_namedColors.FirstOrDefault(n => Color.FromName(n).ToArgb() == value.ToArgb());
                if (name == null)
                {
                    name = "#" + value.ToArgb().ToString("X8");
                    if (!Items.Contains(name))
                        Items.Add(name);
                }
                SelectedItem = name;
            }
        }

        /// <summary>The name of the colour picked, where it is a named one (null: none).</summary>
        public string SelectedNamedColor
        {
            get { return SelectedItem is string text && !text.StartsWith("#") ? text : null; }
            set
            {
                if (value != null)
                    SelectedItem = value;
            }
        }
    }
}
