// Stand-in for the host platform: one entry of the IntelliSense list: its icon, the text shown and inserted, a description.
using System;
using System.Drawing;

namespace _3S.ElreVia.Controls.Controls
{
    public class IntelliSenseItem : IComparable
    {
        public IntelliSenseItem(Icon icon, string mainText, string description)
            : this(icon, mainText, string.Empty, mainText, description)
        {
        }

        public IntelliSenseItem(Icon icon, string mainText, string decorationText, string insertionText, string description)
        {
            Icon = icon;
            MainText = mainText;
            DecorationText = decorationText;
            InsertionText = insertionText;
            Description = description;
        }

        public Icon Icon { get; }

        public string MainText { get; }

        public string DecorationText { get; }

        public string InsertionText { get; }

        public string Description { get; }

        /// <summary>The list's order: by the main text, ignoring case.</summary>
        public virtual int CompareTo(object obj) =>
            string.Compare(MainText, ((IntelliSenseItem)obj).MainText, StringComparison.OrdinalIgnoreCase);

        public override string ToString() => MainText;
    }
}
