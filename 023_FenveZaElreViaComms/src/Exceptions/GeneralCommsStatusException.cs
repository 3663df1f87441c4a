namespace FenveZa.ElreVia.Comms.Exceptions
{
    using System;
    using CommsServer;

    /// <summary>
    /// Thrown when an underlying comms operation reports a status that is not handled by a localised override of comms exception managment.
    /// </summary>
    public class GeneralCommsStatusException : Exception
    {
        /// <summary>
        /// Gets the raw status reported by the comms device.
        /// </summary>
        public T_RESPONSE_STATUS Status { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralCommsStatusException"/> class.
        /// </summary>
        /// <param name="status">The raw status from the comms device.</param>
        public GeneralCommsStatusException(T_RESPONSE_STATUS status)
        {
            this.Status = status;
        }
    }
}
