/*
 * Writes the Immediate Window's output by appending to an AvalonEdit TextEditor, moving the caret
 * to the end and scrolling there after every write. Text written with any type other than
 * Information gets its own OutputTextColorizingTransformer covering exactly the inserted range, so
 * colored spans accumulate as line transformers until Clear removes them. The WriteException,
 * WriteSuccess and WriteWarning helpers only format fixed messages and funnel through WriteLine
 * and Write, so all coloring and caret handling lives in Write.
 */
namespace FenveZa.MachineControlStudio.ImmediateWindow
{
    using _3S.ElreVia.Core.Objects;
    using ICSharpCode.AvalonEdit;
    using ICSharpCode.AvalonEdit.Document;
    using ICSharpCode.AvalonEdit.Rendering;
    using System;
    using System.Diagnostics;
    using System.Linq;

    internal class OutputTextWriter
    {
        /// <summary>
        /// Written by WritePrompt at the start of each input line.
        /// </summary>
        public const string Prompt = " > ";

        private TextEditor _textEditor;

        public OutputTextWriter(TextEditor textEditor)
        {
            _textEditor = textEditor;
        }

        private TextDocument Document { get { return _textEditor.Document; } }

        private void MoveCaretToEnd()
        {
            _textEditor.CaretOffset = Document.TextLength;
            _textEditor.ScrollToEnd();
        }

        #region Public Functions

        /// <summary>
        /// With writePrompt set, leaves the window showing only the prompt.
        /// </summary>
        public void Clear(bool writePrompt)
        {
            _textEditor.Text = string.Empty;
            // Transformer offsets refer to the old text, so they are dropped along with it; this
            // clears every line transformer on the view, not only the colorizers added here.
            _textEditor.TextArea.TextView.LineTransformers.Clear();

            if (writePrompt)
                WritePrompt();
        }

        /// <summary>
        /// Rebuilds each colorizer's brush from the current OptionsHelper colors; other
        /// transformers are left untouched.
        /// </summary>
        public void RefreshColors()
        {
            foreach (var item in _textEditor.TextArea.TextView.LineTransformers)
                if (item is OutputTextColorizingTransformer)
                    (item as OutputTextColorizingTransformer).RefreshColor();
        }

        public void Write(string text)
        {
            Write(text, EventLogEntryType.Information);
        }

        public void Write(string text, EventLogEntryType textType)
        {
            // The start is taken before inserting; for example, with 20 characters present,
            // writing "Error\r\n" (7 characters) colors offsets 20 to 27.
            var startOffset = Document.TextLength;
            Document.Insert(Document.TextLength, text);

            if (textType != EventLogEntryType.Information)
            {
                var colorizer = new OutputTextColorizingTransformer(textType, startOffset, startOffset + text.Length);
                _textEditor.TextArea.TextView.LineTransformers.Add(colorizer);
            }

            MoveCaretToEnd();
        }

        #endregion Public Functions

        #region Fault Handler

        private void WriteException(string output)
        {
            WriteLine(output, EventLogEntryType.Error);
        }

        public void WriteException_Generic()
        {
            WriteException_Generic(string.Empty);
        }

        public void WriteException_Generic(string message)
        {
            // Null or empty messages are replaced with a generic syntax hint.
            if (string.IsNullOrEmpty(message))
                message = "Please verify the syntax and try again.";

            WriteException("Unable to evaluate expression: " + message);
        }

        public void WriteException_Generic(Exception ex)
        {
            WriteException_Generic(ex.Message);
        }

        public void WriteException_InvalidVarRef(Exception ex)
        {
            WriteException_Generic("The object specified could not be resolved. Please try using a fully qualified name.");
        }

        public void WriteException_NoExpressionSpecified()
        {
            WriteException_Generic("No expression specified.");
        }

        public void WriteException_NoMonitoringValue()
        {
            WriteException_Generic("The object requested could not be accessed. Please try the command again.");
        }

        public void WriteException_NotLoggedInToApplication()
        {
            WriteException_NotLoggedInToApplication(string.Empty);
        }

        public void WriteException_NotLoggedInToApplication(string applicationName)
        {
            // Null or empty gives "all required applications are", otherwise for example "'Main'
            // is", completing the sentence below.
            applicationName = (string.IsNullOrEmpty(applicationName)) ? "all required applications are" : string.Format("'{0}' is", applicationName);

            WriteException(string.Format("The expression cannot be evaluated until {0} logged in.", applicationName));
        }

        public void WriteException_NotSupported()
        {
            WriteException_NotSupported(string.Empty);
        }

        public void WriteException_NotSupported(string message)
        {
            // Only null drops the suffix; any other message, empty included, is appended after one
            // space.
            WriteException(string.Format("The expression specified is not supported in the Immediate Window.{0}", (message == null) ? null : " " + message));
        }

        public void WriteException_NotSupported(Exception ex)
        {
            WriteException_NotSupported(ex.Message);
        }

        public void WriteException_Overflow()
        {
            WriteException("An overflow occured. The value you are attempting to assign may be too large.");
        }

        #endregion Fault Handler

        #region Output Windows

        public void WriteLine()
        {
            // Passes Information explicitly, so the bare line break is never colored.
            Write(Environment.NewLine, EventLogEntryType.Information);
        }

        public void WriteLine(string text)
        {
            Write(text + Environment.NewLine);
        }

        public void WriteLine(string text, EventLogEntryType textType)
        {
            Write(text + Environment.NewLine, textType);
        }

        public void WritePrompt()
        {
            // Starts a new line only when the output spans more than one line and does not already
            // end with a line break; after Clear the text is empty, so the prompt lands at offset
            // 0.
            if (!_textEditor.Text.EndsWith(Environment.NewLine) && _textEditor.Document.LineCount > 1)
                WriteLine();

            Write(Prompt, EventLogEntryType.Information);
        }

        public void WriteSuccess_AssignmentExprement(string leftHandSide, string rightHandSide)
        {
            // Assignments echo with ":=" and reads below with "=", for example "x := 5".
            WriteLine(string.Format("{0} := {1}", leftHandSide, rightHandSide), EventLogEntryType.SuccessAudit);
        }

        public void WriteSuccess_CompoAccessExprement(string leftHandSide, string rightHandSide)
        {
            WriteLine(string.Format("{0} = {1}", leftHandSide, rightHandSide), EventLogEntryType.SuccessAudit);
        }

        public void WriteSuccess_IndexAccessExpression(string leftHandSide, string rightHandSide)
        {
            // Index access reuses the component-access format.
            WriteSuccess_CompoAccessExprement(leftHandSide, rightHandSide);
        }

        public void WriteSuccess_LiteralExpression(string value)
        {
            WriteLine(value, EventLogEntryType.SuccessAudit);
        }

        public void WriteSuccess_OperatorExpression(string value)
        {
            WriteLine(value, EventLogEntryType.SuccessAudit);
        }

        public void WriteWarning_ResponseClamped(string variableName)
        {
            // Warnings are drawn in the warning color and, like all WriteLine output, end the
            // line.
            WriteLine(string.Format("The value for '{0}' has been clamped.", variableName), EventLogEntryType.Warning);
        }

        public void WriteWarning_ResponseConverted(string variableName)
        {
            WriteLine(string.Format("The value for '{0}' has been converted.", variableName), EventLogEntryType.Warning);
        }

        public void WriteWarning_UnableToResolveApplicationUsedActiveApplication(string activeApplicationName)
        {
            WriteLine(string.Format("Using Active Application <{0}>", activeApplicationName), EventLogEntryType.Warning);
        }

        public void WriteWarning_UnableToResolveApplicationUsedLoggedinApplication(string loggedinApplicationName)
        {
            WriteLine(string.Format("Using Logged-in Application <{0}>", loggedinApplicationName), EventLogEntryType.Warning);
        }

        public void WriteWarning_WaitingForResponse()
        {
            WriteLine("Waiting for response from target device...", EventLogEntryType.Warning);
        }

        #endregion Output Windows
    }
}
