using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.DeviceObject;
using FenveZa.MachineControlStudio.OnlineRuleService.Rule;
using System.Collections.Generic;

namespace FenveZa.MachineControlStudio.OnlineRuleService
{
    /// <summary>
    /// The Online Rule Factory interface, the interface that a 3rd Party rule should return to provide access
    /// to the various types of Online Rules. OnlineRuleServices.LoadOnlineRulesMef will provide a list of OnlineRuleFactory objects
    /// that can be used to find Online Rules in a device or an application.
    /// </summary>
    public interface IOnlineRuleFactory
    {
        /// <summary>
        /// Return a List of meta data about all the available Online Rules from the Factory, if a factory returns no rules, 
        /// it will not be called 
        /// </summary>
        IEnumerable<RuleMetadata> AvailableRules { get; }

        /// <summary>
        /// Return an online rule that will be used to check a device, before the device is about to be downloaded, returning null
        /// indicates that the OnlineRuleFactory will produce no rule for the device. The factory will select which rules
        /// are appropriate for the device or application that is being downloaded.
        /// </summary>
        /// <param name="device">ElreVia Device to check</param>
        /// <returns>An Series of online device rules, if this set of rules is not appropriate for the type of device passed in then
        /// it should return null</returns>
        IEnumerable<IOnlineDeviceRule> GetDevicePreDownloadRules(IDeviceObject device);
        
        /// <summary>
        /// Return an online rule that will be used to check an application, before the application is about to be downloaded, returning null
        /// indicates that the OnlineRuleFactory will produce no rule for the application. The factory will select which rules
        /// are appropriate for the device or application that is being downloaded.
        /// </summary>
        /// <param name="application">ElreVia Application to check</param>
        /// <returns>An Series of online application rules, if this set of rules is not appropriate for the type of application passed in then
        /// it should return null</returns>
        IEnumerable<IOnlineAppRule> GetApplicationPreDownloadRules(IApplicationObject application);
    }
}
