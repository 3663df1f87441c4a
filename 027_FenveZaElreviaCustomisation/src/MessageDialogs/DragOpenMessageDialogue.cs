/*
 * Defines a suppressible Yes/No prompt warning that opening a project closes the current one;
 * every member returns a fixed value.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;

namespace FenveZa.Elrevia.Customisation.MessageDialogs
{
    [TypeGuid("{748CBADA-6EAE-4609-88BF-A4E7FC2DB140}")]
    public class DragOpenMessageDialogue : ISupressiblePromptMessageDialog
    {
        public string Caption => "Close existing project";

        public string Text => "Opening this project will close the existing one, do you wish to continue?";

        public string Group => "Project Operations";

        public MessageDialogStandardIcon Icon => MessageDialogStandardIcon.QuestionError;

        public MessageDialogStandardButtons Buttons => MessageDialogStandardButtons.YesNo;
    }
}
