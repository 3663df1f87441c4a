using _3S.ElreVia.ApplicationObject;

namespace FenveZa.MachineControlStudio.OnlineRuleService.Environment
{
    /// <summary>
    /// The application checking environment interface, this is what an online rule to access to perform the 
    /// checking rule.
    /// </summary>
    public interface IAppCheckingEnvironment : ICheckingEnvironment
    {
        /// <summary>
        /// Get the application for this rule to check
        /// </summary>
        IApplicationObject Application { get; }
    }
}
