/*
 * Describes the prompt asking whether to upgrade a project's storage format, in a two-button or a
 * three-button form. The constructor fixes the button set and the Cancel paragraph once, and Text
 * splices that paragraph between the Yes/No explanations and the closing note.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;

namespace FenveZa.Elrevia.Customisation.MessageDialogs
{
    [TypeGuid("{653436D5-F937-4AB0-AAD7-285C340DA269}")]
    public class CTUpdateStorageFormatMessageDialog : IPromptMessageDialog
    {
        private string _cancelText;

        /// <summary>
        /// With includeCancelButton true the buttons are YesNoCancel and a Cancel explanation is
        /// prepared; otherwise they are YesNo and the text is empty, so Text needs no branching.
        /// </summary>
        public CTUpdateStorageFormatMessageDialog(bool includeCancelButton = false)
        {
            if (includeCancelButton)
            {
                Buttons = MessageDialogStandardButtons.YesNoCancel;
                _cancelText = "\n - If you click \"Cancel\", the operation which caused the storage format upgrade will be undone.";
            }
            else
            {
                Buttons = MessageDialogStandardButtons.YesNo;
                _cancelText = string.Empty;
            }
        }

        public MessageDialogStandardButtons Buttons { get; }
        public string Caption => "Upgrade project storage format";
        public string Group => "Project Operations";
        public MessageDialogStandardIcon Icon => MessageDialogStandardIcon.QuestionError;
        /// <summary>
        /// Built on each read; _cancelText begins with a newline because the "No" line before it
        /// has no newline of its own.
        /// </summary>
        public string Text => $"Do you want to upgrade the storage format for this project?\n\n" +
                              $"- If you click \"Yes\", all changes in your project can be saved without loss of data, however you may not be able to open this project with the previous version of Machine Control Studio that this was saved with any more.\n" +
                              $"- If you click \"No\", you will remain compatible with the previous version of Machine Control Studio that this project was saved with. However, not all changes may be stored in the project." +
                              _cancelText +
                              $"\n\nIn either case, the project file stored on disk will not be affected until the next time you save the project.";
    }
}
