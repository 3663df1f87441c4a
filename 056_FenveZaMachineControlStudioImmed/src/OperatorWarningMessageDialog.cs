/*
 * Defines a suppressible warning dialog, grouped under Immediate Window, telling the user that
 * operators are evaluated on the local machine and may give results that differ from a target
 * device; all four members return fixed values.
 */
namespace FenveZa.MachineControlStudio.ImmediateWindow
{
    using _3S.ElreVia.Core.Components;
    using FenveZa.Elrevia.Customisation.MessageDialogs;

    [TypeGuid("{CB047BA7-EC75-4E6B-8882-DC4D3CCDD027}")]
    public class OperatorWarningMessageDialog : ISupressibleMessageDialog
    {
        public string Caption { get { return "Operators executed locally"; } }

        public string Group { get { return "Immediate Window"; } }

        public MessageDialogStandardIcon Icon { get { return MessageDialogStandardIcon.Warning; } }

        public string Text { get { return "Please note that all operators entered in the Immediate Window are evaluated locally and could therefore provide different results to target devices."; } }
    }
}
