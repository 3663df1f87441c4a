using _3S.ElreVia.Core.Messages;

namespace FenveZa.MachineControlStudio.Common.ElreviaTypes
{
    /// <summary>
    /// Define the base MCS message
    /// </summary>
    public interface ICTMessage : IMessage
    {
        /// <summary>
        /// Sets the error text associated with the message
        /// </summary>
        string Text { set; }

        /// <summary>
        /// Sets the Severity of the error message - used to calculate the icon to display
        /// </summary>
        Severity Severity { set; }
    }
}
