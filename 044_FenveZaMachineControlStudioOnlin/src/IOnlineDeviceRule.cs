using FenveZa.MachineControlStudio.OnlineRuleService.Environment;
using FenveZa.MachineControlStudio.OnlineRuleService.Rule;
using System;

namespace FenveZa.MachineControlStudio.OnlineRuleService
{
    /// <summary>
    /// This interface defines a rule that can be used to test the device or application, before allowing download
    /// </summary>
    public interface IOnlineDeviceRule : IOnlineRule
    {
        /// <summary>
        /// Perform the check for this rule, this method is called asynchronously to the UI, and can use the 
        /// ICheckingEnvironment to access the application device and communications.
        /// </summary>
        /// <param name="checkEnvironment"></param>
        /// <returns>Result indicator, with status and a message</returns>
        Result PerformCheck(IDeviceCheckingEnvironment checkEnvironment);

        /// <summary>
        /// Mitigation commands allow a rule to take steps to supply solutions or fix known problem, the command can show a dialog from the
        /// UI while the rule waits for the user to decide. Only commands with a Guid matching the ones passed in via PerformCheck Result 
        /// will be passed
        /// </summary>
        /// <param name="commandEnvionment"> The online rule command environment interface that provides access to the device and UI control</param>
        /// <param name="commandId">The unique Guid to show which mitigation command has been triggered</param>
        void ExecuteMitigationCommand(IDeviceCommandEnvironment commandEnvionment, Guid commandId);
    }
}
