// Stand-in for the host platform: the one-line IEC text editor of the property view (with code completion).
using System;

namespace _3S.ElreVia.IECTextEditor
{
    public interface ISingleLineIECTextEditor
    {
        string Text { get; set; }

        System.Drawing.Color BackColor { get; set; }

        System.Drawing.Color ForeColor { get; set; }

        System.Drawing.Font Font { get; set; }

        System.Drawing.Rectangle Bounds { get; set; }

        int SelectionStart { get; }

        int SelectionLength { get; }

        /// <summary>The editor as a control.</summary>
        System.Windows.Forms.Control Control { get; }

        /// <summary>The categories the input assistant shows for the editor.</summary>
        _3S.ElreVia.InputAssistant.IInputAssistantCategory[] InputAssistantCategories { get; set; }

        void SelectAll();

        void Select(int nStart, int nLength);

        /// <summary>Where the completion list takes its items from.</summary>
        void SetIntelliSenseItemsCallback(IntelliSenseItemsCallback callback);
    }
}
