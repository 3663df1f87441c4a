using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.OnlineRuleService.Environment;
using FenveZa.MachineControlStudio.OnlineRuleService.Properties;
using FenveZa.MachineControlStudio.OnlineRuleService.Rule;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace FenveZa.MachineControlStudio.OnlineRuleService
{
    /// <summary>
    /// Factory that creates rules to check for safe torque off functionality
    /// </summary>
    [TypeGuid("C4CDDAE2-2EA4-4206-94B1-420F42C68FDB")]
    public class SafeTorqueOffCheckFactory : IOnlineRuleFactory
    {
        /// <summary>
        /// Rule instance for safe torque off as used on drives (e.g. not as a remote module).
        /// </summary>
        private static readonly SafeToqueOffCheckRule _driveRule = new SafeToqueOffCheckRule(true);

        /// <summary>
        /// Rule instance for safe torque off as used on remote modules.
        /// </summary>
        private static readonly SafeToqueOffCheckRule _moduleRule = new SafeToqueOffCheckRule(false);

        /// <summary>
        /// Drive safe torque off rule wrapped in a rule collection.
        /// </summary>
        private static readonly IOnlineDeviceRule[] _driveRules = new IOnlineDeviceRule[] { _driveRule };

        /// <summary>
        /// Module safe torque off rule wrapped in a rule collection.
        /// </summary>
        private static readonly IOnlineDeviceRule[] _moduleRules = new IOnlineDeviceRule[] { _moduleRule };

        /// <summary>
        /// Gets the available rules.
        /// </summary>
        public IEnumerable<RuleMetadata> AvailableRules
        {
            // Both instances share the same metadata, so listing one covers both.
            get { return new RuleMetadata[] { _driveRule.Metadata }; }
        }

        /// <summary>
        /// Gets the drive pre-download rules.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public IEnumerable<IOnlineDeviceRule> GetDevicePreDownloadRules(IDeviceObject device)
        {
            // Drives and modules get separately configured instances of the same rule; any other
            // image type gets none.
            var type = FenveZa.MachineControlStudio.Common.Helpers.CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().GetCTProgramImageType(device);

            if(type == CTProgramImageType.Drive)
            {
                return _driveRules;
            }
            else if (type == CTProgramImageType.Module)
            {
                return _moduleRules;
            }

            return null;
        }

        /// <summary>
        /// Gets the application pre download rules.
        /// </summary>
        /// <param name="application">The application.</param>
        /// <returns></returns>
        public IEnumerable<IOnlineAppRule> GetApplicationPreDownloadRules(IApplicationObject application)
        {
            return null;
        }

        /// <summary>
        /// Rule that checks for a drive to close its Safe Torque Off relay before attempting to download.
        /// </summary>
        private class SafeToqueOffCheckRule : IOnlineDeviceRule
        {
            /// <summary>
            /// Identifier that represent this Rule
            /// </summary>
            public static readonly RuleMetadata RuleId = new RuleMetadata(new Guid("6F71EB32-B1B3-458E-B19F-47EAC2680565"), 
                RuleType.Compatibility, "Safe Torque Off Enable");

            /// <summary>
            /// Message used when the checking process has passed
            /// </summary>
            private static readonly Result _passed = new Result(State.Pass, "The drive is disabled.");

            /// <summary>
            /// Message used when this drive is enabled
            /// </summary>
            private static readonly Result _driveFailed = new Result(State.Fail, "The drive is enabled. Disable the drive before continuing.");

            /// <summary>
            /// Message used when the parent driven drive is enabled
            /// </summary>
            private static readonly Result _moduleFailed = new Result(State.Fail, "The parent drive is enabled. Disable the parent drive before continuing.");

            /// <summary>
            /// Message used when comms have failed
            /// </summary>
            private static readonly Result _commsFailed = new Result(State.Fail, Resources.CommsError);

            /// <summary>
            /// Marker that the rule was constructed to target drives, rather than modules.
            /// </summary>
            private bool _isForDrive;

            /// <summary>
            /// Creates a safe torque off rule that is used for either drives or modules.
            /// </summary>
            /// <param name="isDriveRule">True when the rule is for drives, false when it is for modules.</param>
            public SafeToqueOffCheckRule(bool isDriveRule)
            {
                _isForDrive = isDriveRule;
            }

            /// <summary>
            /// Gets the rule metadata.
            /// </summary>
            public RuleMetadata Metadata { get { return RuleId; } }

            /// <summary>
            /// Executes a command that will modify online data related to Safe Torque Off. Unsupported.
            /// </summary>
            /// <param name="checkEnv">Online environment containing the device that needs Safe Torque Off to be enabled.</param>
            /// <exception cref="NotSupportedException">Safe Torque Off alteration is not supported.</exception>
            public void ExecuteMitigationCommand(IDeviceCommandEnvironment commandEnvionment, Guid commandId)
            {
                // Always throws; the user has to disable the drive.
                throw new NotSupportedException("There is no software mitigation for Safe Torque Off disabled.");
            }

            /// <summary>
            /// Checks the value of the correct device address to determine whether the device - and its parent - are enabled or not.
            /// </summary>
            /// <param name="checkEnv">Environment containing the application that owns the device that needs its parent disabled. Not used.</param>
            /// <returns>Pass when both drives are not enabled, fail otherwise.</returns>
            public Result PerformCheck(IDeviceCheckingEnvironment checkEnvironment)
            {
                // Checks comms first so that a dead link reports a comms error rather than a
                // misleading drive state.
                if (!checkEnvironment.CheckCommsResponse())
                {
                    return _commsFailed;
                }

                // Figure out from configuration device which parameter we need to use
                IDeviceObject device = checkEnvironment.Device;
                var interpreter = FenveZa.MachineControlStudio.Common.Helpers.CoreHelper.GetSystemInstance<ICTDeviceInterpreter>();
                int iecAddress;
                int iecSSTOPin;

                // Keep track of parent device as well as some rules are defined on parent, such as drive rules
                if (!_isForDrive)
                {
                    // A module is judged by the state of the drive above it, when that parent is a
                    // drive or generic device.
                    IDeviceObject parentDevice = ProjectHelper.FindObjectAbove<IDeviceObject>(device.MetaObject);
                    CTProgramImageType typeOfDevice;
                    // A module with no device above it is judged by its own state.
                    if(parentDevice != null)
                    {
                        typeOfDevice = interpreter.GetCTProgramImageType(parentDevice);
                        if (typeOfDevice == CTProgramImageType.Drive || typeOfDevice == CTProgramImageType.Generic) 
                        device = parentDevice;
                    }
                }

                // Default menu and parameter, used unless the device's custom data defines them
                iecAddress = 10;
                // These defaults apply when the device has no custom data overriding them.
                iecSSTOPin = 2;


                if (device != null)
                {
                    XmlDocument customDataDoc;
                    XmlElement configElement = interpreter.GetCustomDeviceDataElement(device, out customDataDoc);

                    // A missing Menu element leaves the default menu in place.
                    XmlElement safeTorqueMenuElement = configElement.SelectSingleNode("./OnlineRules/SafeTorqueOffCheck/Menu") as XmlElement;
                    int paramValue;
                    if (safeTorqueMenuElement != null)
                    {
                        if (int.TryParse(safeTorqueMenuElement.InnerText, System.Globalization.NumberStyles.Integer, CultureInfo.InvariantCulture, out paramValue))
                        {
                            iecAddress = paramValue;
                        }
                        else if (  ! string.IsNullOrWhiteSpace(safeTorqueMenuElement.InnerText) )
                        {
                            // try to convert a "elrevia-style" menu text value to a number (computed as base 26 digits).
                            paramValue = 0;
                            string reEdit = safeTorqueMenuElement.InnerText.Trim().ToUpperInvariant();
                            for (int i = 0; i < reEdit.Length; i++)
                            {
                                char digit = reEdit[i];
                                if (digit >= 65 && digit <= 90)
                                {
                                    // Letters count as base-26 digits with A as 0, so "B" gives 1
                                    // and "BA" gives 26; any other character discards the text and
                                    // keeps the default.
                                    paramValue = (paramValue * 26) + (digit - 65);
                                }
                                else
                                {
                                    paramValue = -1;    // error
                                    break;
                                }
                            }
                            if (paramValue >= 0)
                            {
                                // it worked - move the value to iecAdddress.
                                iecAddress = paramValue;
                            }
                        }
                    }
                    XmlElement safeTorqueParamElement = configElement.SelectSingleNode("./OnlineRules/SafeTorqueOffCheck/Parameter") as XmlElement;
                    if (safeTorqueParamElement != null)
                    {
                        // A non-numeric Parameter element is ignored and the default is kept.
                        if (int.TryParse(safeTorqueParamElement.InnerText, System.Globalization.NumberStyles.Integer, CultureInfo.InvariantCulture, out paramValue))
                        {
                            iecSSTOPin = paramValue;
                        }
                    }
                }

                // Read from menu iecAddress and parameter iecSSTOPin; true means enabled and fails
                // the download.
                var addressValue = checkEnvironment.GetParameterValue(0, iecAddress, iecSSTOPin);
                if (addressValue.ValueAndStatus.Value.BOOLEANData)
                {
                    // The message names the drive itself or, for a module, its parent drive.
                    return _isForDrive ? _driveFailed : _moduleFailed;
                }
                else
                {
                    return _passed;
                }
            }
        }
    }
}
