/*
 * Defines a suppressible warning dialog, grouped under Immediate Window, telling the user that a
 * data type conversion ran on the local machine and may differ from the same conversion on a
 * target device; every member returns a fixed value.
 */
namespace FenveZa.MachineControlStudio.ImmediateWindow
{
    using _3S.ElreVia.Core.Components;
    using FenveZa.Elrevia.Customisation.MessageDialogs;

    [TypeGuid("{0C3B55FE-1341-45E9-8177-69EA55F697FD}")]
    public class TypeConversionMessageDialog : ISupressibleMessageDialog
    {
        public string Caption { get { return "Data type conversion"; } }

        public string Group { get { return "Immediate Window"; } }

        public MessageDialogStandardIcon Icon { get { return MessageDialogStandardIcon.Warning; } }

        public string Text { get { return "Please note that a data type conversion has occured. All data type conversions are performed on the local machine and could therefore provide results different to the same conversion if carried out on the target device."; } }
    }
}
