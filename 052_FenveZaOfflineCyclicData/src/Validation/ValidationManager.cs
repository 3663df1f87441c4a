/*
 * Discovers every validation rule plug-in once, sorts the rules by the interface they implement,
 * and runs them over the primary project, its link devices and their links. Rules report failure
 * by throwing. Each run method catches failures rule by rule, logs the message against the
 * object's guid at the severity carried by the exception, and folds the outcome into one pass
 * flag. Section rules are exposed but not run by any method here.
 */
using System;
using FenveZa.OfflineCyclicData.Links;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Messages;
using FenveZa.OfflineCyclicData.Utils;

namespace FenveZa.OfflineCyclicData.Validation
{
    [SystemInterface("FenveZa.OfflineCyclicData.Validation.ILinkValidationManager")]
    [TypeGuid("{0207E8B4-50E5-440A-AFAD-536665C07E54}")]
    internal class ValidationManager : ILinkValidationManager
    {
        /// <summary>
        /// Cache of rule instances keyed by plug-in type guid; it is filled on the first read of
        /// Rules and reused afterwards.
        /// </summary>
        private Dictionary<Guid, IValidationRule> _rules;

        public IDictionary<Guid, IValidationRule> Rules
        {
            get
            {
                if (_rules == null)
                {
                    _rules = new Dictionary<Guid, IValidationRule>();
                    // Every type the plug-in cache lists for the IValidationRule interface is
                    // instantiated once; Dictionary.Add throws if the same guid appears twice.
                    foreach (Guid ruleId in ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof (IValidationRule).FullName))
                    {
                        _rules.Add(ruleId, ComponentManager.Singleton.CreateInstance<IValidationRule>(ruleId));
                    }
                }


                return _rules;
            }
        }

        public IEnumerable<IProjectValidationRule> ProjectRules
        {
            get { return this.Rules.Values.OfType<IProjectValidationRule>(); }
        }

        public IEnumerable<IDeviceValidationRule> DeviceRules
        {
            get { return this.Rules.Values.OfType<IDeviceValidationRule>(); }
        }

        public IEnumerable<ILinkValidationRule> LinkRules
        {
            get { return this.Rules.Values.OfType<ILinkValidationRule>(); }
        }

        public IEnumerable<ISectionRuleValidation> SectionRules
        {
            get { return this.Rules.Values.OfType<ISectionRuleValidation>(); }
        }

        private static ICyclicMessageService Msg
        {
            get { return CyclicSysInstances.MessageService; }
        }

        public bool ValidateProject()
        {
            bool returnValue = true;
            // Clearing the message service first leaves only this run's messages.
            Msg.Clear();           

            _3S.ElreVia.Core.IProject project = _3S.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject;

            // Without a primary project the project rules are skipped, but the device and link
            // checks still run.
            if (project != null)
            {
                foreach (IProjectValidationRule projectRule in this.ProjectRules)
                {
                    try
                    {
                        projectRule.Run(project.Handle);
                    }
                    catch (ValidationRuleFailedException vrfe)
                    {
                        // Project-level failures carry Guid.Empty rather than an object guid.
                        ValidationManager.Log(System.Guid.Empty, vrfe);
                        returnValue = false;
                    }
                    catch (Exception ex)
                    {
                        Msg.LogError(Guid.Empty, ex.Message);
                        returnValue = false;
                    }
                }
            }

            // The same device list is passed both as the device to check and as the set each
            // device rule compares against.
            List<ILinkDevice> devices = CyclicSysInstances.LinkManager.GetReadOnlyLinkDevices().ToList();

            foreach (ILinkDevice device in devices)
            {
                try
                {
                    if (!this.ValidateDevice(devices, device))
                    {
                        returnValue = false;
                    }
                }
                catch (Exception)
                {
                    returnValue = false;
                }
                
            }

            // Link rules run only when every project and device rule passed, so a single device
            // failure skips all link checks for the whole project.
            if (returnValue)
            {
                // Links from all devices are gathered into one list, so link rules such as the
                // duplicate id check compare links across devices.
                List<ICyclicLink> links = new List<ICyclicLink>();

                foreach (ILinkDevice device in devices)
                {
                    links.AddRange(CyclicLinkHelper.GetLinks(device));
                }

                foreach (ICyclicLink link in links)
                {
                    if (!this.ValidateLink(links, link))
                    {
                        returnValue = false;
                    }
                }
            }

                return returnValue;
        }

        public bool ValidateDevice(IEnumerable<ILinkDevice> devices, ILinkDevice device)
        {
            bool returnValue = true;

            // Every rule runs even after an earlier one fails, so one device can log several
            // messages.
            foreach (IDeviceValidationRule deviceRule in this.DeviceRules)
            {
                try
                {
                    deviceRule.Run(devices, device);
                }
                catch (ValidationRuleFailedException vrfe)
                {
                    // The cast to IObject supplies the guid the message is attached to.
                    Log(((IObject) device).MetaObject.ObjectGuid, vrfe);
                    returnValue = false;
                }
                catch (Exception ex)
                {
                    Msg.LogError(((IObject) device).MetaObject.ObjectGuid, ex.Message);
                    returnValue = false;
                }

            }

            return returnValue;
        }

        public bool ValidateLink(IEnumerable<ICyclicLink> links, ICyclicLink link)
        {
            bool returnValue = true;

            foreach (ILinkValidationRule linkRule in this.LinkRules)
            {
                try
                {
                    linkRule.Run(links, link);
                }
                catch (ValidationRuleFailedException vrfe)
                {
                    Log(((IObject) link).MetaObject.ObjectGuid, vrfe);
                    returnValue = false;
                }
                catch (Exception ex)
                {
                    // Any other exception is logged as an error with its message and still counts
                    // as a failure.
                    Msg.LogError(((IObject)link).MetaObject.ObjectGuid, ex.Message);
                    returnValue = false;
                }

            }

            return returnValue;
        }

        private static void Log(Guid guid, ValidationRuleFailedException ve)
        {
            // Maps the exception severity to a log level: Error and FatalError log as errors,
            // Warning as a warning, and Information and Text as information. Any other value
            // throws ArgumentOutOfRangeException out of the calling catch block.
            switch (ve.Severity)
            {
                case Severity.Error:
                case Severity.FatalError:
                    Msg.LogError(guid, ve.FailureText);
                    break;
                case Severity.Warning:
                    Msg.LogWarning(guid, ve.FailureText);
                    break;
                case Severity.Information:
                case Severity.Text:
                    Msg.LogInfo(guid, ve.FailureText);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
