/*
 * Supplies one entry for an AvalonEdit completion list, in which the same text is both shown in
 * the list and inserted into the document. The editor reads the display properties while the list
 * is open, then calls Complete when the user picks this entry.
 */
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using System;
using System.Windows.Media;

namespace FenveZa.MachineControlStudio.ImmediateWindow
{
    internal class CompletionData : ICompletionData
    {
        private readonly string _displayText;

        private readonly string _description;

        private readonly string _completionText;

        private readonly ImageSource _image;

        public CompletionData(string text, string description, ImageSource image)
        {
            _displayText = text;

            _completionText = text;

            // Null or empty descriptions get fixed placeholder text, so the entry's tooltip is
            // never blank.
            _description = string.IsNullOrEmpty(description) ? "No description available." : description;

            _image = image;
        }

        public object Content
        {
            get { return _displayText; }
        }

        public object Description
        {
            get { return _description; }
        }

        public ImageSource Image
        {
            get { return _image; }
        }

        public virtual double Priority
        {
            get { return 1.0; }
        }

        public string Text
        {
            get { return _completionText; }
        }

        /// <summary>
        /// Overwrites the segment the editor passes in, such as a partly typed word, with the full
        /// completion text.
        /// </summary>
        public void Complete(TextArea textArea, ISegment completionSegment, EventArgs insertionRequestEventArgs)
        {
            textArea.Document.Replace(completionSegment, _completionText);
        }

        public override bool Equals(object obj)
        {
            var data = obj as CompletionData;
            // Equality and the hash code use only the display text, so two entries with the same
            // text but different descriptions or images count as equal.
            return data != null && _displayText == data._displayText;
        }

        public override int GetHashCode()
        {
            return _displayText.GetHashCode();
        }

        public override string ToString()
        {
            return _displayText;
        }
    }
}
