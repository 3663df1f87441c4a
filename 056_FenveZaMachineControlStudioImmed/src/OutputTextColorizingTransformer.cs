/*
 * Colors one fixed span of document text according to an event-log entry type, as an AvalonEdit
 * line transformer. The brush is built in the constructor and rebuilt from the current
 * OptionsHelper colors whenever RefreshColor is called.
 */
namespace FenveZa.MachineControlStudio.ImmediateWindow
{
    using FenveZa.MachineControlStudio.Common.ExtensionMethods;
    using ICSharpCode.AvalonEdit.Document;
    using ICSharpCode.AvalonEdit.Rendering;
    using System.Diagnostics;
    using System.Windows.Media;

    public class OutputTextColorizingTransformer : DocumentColorizingTransformer
    {
        private Brush _brush;
        private int _endOffset;
        private int _startOffset;
        private EventLogEntryType _type;

        public OutputTextColorizingTransformer(EventLogEntryType type, int startOffset, int endOffset)
        {
            _endOffset = endOffset;
            _startOffset = startOffset;
            _type = type;

            RefreshColor();
        }

        /// <summary>
        /// Error and FailureAudit share the error color; every other type apart from SuccessAudit
        /// and Warning uses the foreground color.
        /// </summary>
        private Color GetColor()
        {
            switch (_type)
            {
                case EventLogEntryType.Error:
                case EventLogEntryType.FailureAudit:
                    return OptionsHelper.ErrorColor.ToWindowsMediaColor();
                case EventLogEntryType.SuccessAudit:
                    return OptionsHelper.SuccessColor.ToWindowsMediaColor();
                case EventLogEntryType.Warning:
                    return OptionsHelper.WarningColor.ToWindowsMediaColor();
                default:
                    return OptionsHelper.ForeColor.ToWindowsMediaColor();
            }
        }

        protected override void ColorizeLine(DocumentLine line)
        {
            if (line.Length == 0)
                return;

            // Only a span lying wholly within one line, delimiter included, is colored; a span
            // crossing a line break fails this test on every line.
            if (_startOffset < line.Offset || _endOffset > line.Offset + line.TotalLength)
                return;

            // Trims the span to exclude the line delimiter: "ok\r\n" written at offset 10 gives 10
            // to 14, the line's EndOffset is 12, so 10 to 12 is colored; the field is overwritten,
            // so the trim persists.
            if (_endOffset > line.EndOffset)
                _endOffset = line.EndOffset;

            ChangeLinePart(_startOffset, _endOffset, element => element.TextRunProperties.SetForegroundBrush(_brush));
        }

        public void RefreshColor()
        {
            _brush = new SolidColorBrush(GetColor());
        }
    }
}
