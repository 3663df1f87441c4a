using FenveZa.CommsServer;

namespace FenveZa.MachineControlStudio.OnlineRuleService.Environment
{
    /// <summary>
    /// The common checking environment interface, gives an online rule access to the communications
    /// with the device while it performs its check.
    /// </summary>
    public interface ICheckingEnvironment
    {
        /// <summary>
        /// Get a parameter value for validation in the check session
        /// </summary>
        /// <param name="slot"></param>
        /// <param name="menu"></param>
        /// <param name="parameter"></param>
        ParameterWithType GetParameterValue(int slot, int menu, int parameter);

        /// <summary>
        /// Check the comms link responds
        /// </summary>
        bool CheckCommsResponse();
    }

}
