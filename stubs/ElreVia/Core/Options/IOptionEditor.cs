// Stand-in for the host platform: a page of the options dialog that edits options of one root.
using System.Drawing;
using System.Windows.Forms;

namespace _3S.ElreVia.Core.Options
{
    public interface IOptionEditor
    {
        string Name { get; }

        string Description { get; }

        Icon SmallIcon { get; }

        Icon LargeIcon { get; }

        OptionRoot OptionRoot { get; }

        /// <summary>The page's control, shown in the options dialog.</summary>
        Control CreateControl();

        /// <summary>Stores what the control holds; false (with a message and the failing control) keeps the dialog open.</summary>
        bool Save(Control control, ref string stMessage, ref Control failedControl);
    }
}
