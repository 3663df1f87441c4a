/*
 * Describes a suppressible informational dialog, grouped under PLCopen. It says the MCi parameters
 * holding each axis device's offset position have changed and must be cleared before the
 * application starts.
 */
using _3S.ElreVia.Core.Components;
using FenveZa.Elrevia.Customisation.MessageDialogs;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen
{
    [TypeGuid("{6FC15306-350D-407F-BE25-71FDBB8FC490}")]
    public class OffsetParameterChangeMessageDialog : ISupressibleMessageDialog
    {
        public string Caption => "Offset Parameter Changed";
        public string Group => "PLCopen";
        public MessageDialogStandardIcon Icon => MessageDialogStandardIcon.UserIcon;
        public string Text => "Please note that the MCi parameters assigned to each axis device for storing their offset position have changed." +
                              "\n\nPlease ensure that you clear these parameters before starting the application.";
    }
}
