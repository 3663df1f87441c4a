// Stand-in for the host platform: an interface the visual editor answers.
using System;

namespace _3S.ElreVia.VisualEditor
{
    public interface IVisualEditorCopyPasteCounter
    {
        void ResetPasteOffset();
    }
}
