using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.ElreVia.Comms;
using FenveZa.ElreVia.Device;
using FenveZa.MachineControlStudio.OnlineRuleService.Environment;
using FenveZa.MachineControlStudio.OnlineRuleService.Properties;
using FenveZa.MachineControlStudio.OnlineRuleService.Rule;
using System;
using System.Collections.Generic;
using System.Linq;


namespace FenveZa.MachineControlStudio.OnlineRuleService
{
    /// <summary>
    /// Factory that creates rules to check for hardware compatibility between the project and online system
    /// </summary>
    [TypeGuid("3CCA8487-5AFD-46CD-90A1-1AD16A786098")]
    public class HWCompatibilityCheckFactory : IOnlineRuleFactory
    {
        /// <summary>
        /// Rule instance for checking drive compatibility
        /// </summary>
        private static readonly HardwareCompatibleCheckRule _driveCompatRule = new HardwareCompatibleCheckRule();

        /// <summary>
        /// Rules for checking drive compatibility
        /// </summary>
        private static readonly IOnlineDeviceRule[] _driveCompatRules = new IOnlineDeviceRule[] { _driveCompatRule };

        /// <summary>
        /// Gets the available rules.
        /// </summary>
        public IEnumerable<RuleMetadata> AvailableRules
        {
            // Lists only the metadata of the single shared rule instance, so it matches what
            // GetDevicePreDownloadRules hands out.
            get { return new RuleMetadata[] { _driveCompatRule.Metadata }; }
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
        /// Gets the drive pre-download rules.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public IEnumerable<IOnlineDeviceRule> GetDevicePreDownloadRules(IDeviceObject device)
        {
            // The device may carry no CT identification at all; such devices get no compatibility
            // rule, not an empty set.
            CTDeviceIdentification cTDeviceId = device.DeviceInfo.GetCTDeviceIdentifcationInfo();
            // Only drives are checked here; every other product type returns null so the rule is
            // not attached.
            if (cTDeviceId != null && cTDeviceId.ProductId == CTDeviceArchiveModuleType.Drive)
                return _driveCompatRules;
            else
                return null;
        }

        /// <summary>
        /// Rule that checks for drive compatibility
        /// </summary>
        private class HardwareCompatibleCheckRule : IPriorityOnlineDeviceRule
        {
            /// <summary>
            /// Message for checking passed
            /// </summary>
            private static readonly Result _passed = new Result(State.Pass, "Project device is compatible with the online hardware.");

            /// <summary>
            /// Message for identification warnings
            /// </summary>
            private static readonly Result _identWarning = new Result(State.Warning, Resources.IdentificationWarning);

            /// <summary>
            /// Message for communication failure
            /// </summary>
            private static readonly Result _commsFailed = new Result(State.Fail, Resources.CommsError);

            /// <summary>
            /// Gets the metadata.
            /// </summary>
            public RuleMetadata Metadata { get { return RuleId; } }

            /// <summary>
            /// Gets the priority.
            /// </summary>
            public OnlineRuleFactoryPriority Priority { get { return OnlineRuleFactoryPriority.VeryHigh; } }

            /// <summary>
            /// Gets the override rules.
            /// </summary>
            public IEnumerable<Guid> OverrideRules { get { return new Guid[] { new Guid("A9685FDD-A07D-40CB-AC21-723A6848D21F") }; } }

            /// <summary>
            /// Executes the drive mitigation command.
            /// </summary>
            /// <param name="checkEnv">The check env.</param>
            /// <exception cref="System.NotSupportedException">There is no software mitigation for Hardware Compatibility conflict.</exception>
            public void ExecuteMitigationCommand(IDeviceCommandEnvironment commandEnvionment, Guid commandId)
            {
                // Always throws; a hardware mismatch has no software remedy.
                throw new NotSupportedException("There is no software mitigation for Hardware Compatibility conflict.");
            }

            /// <summary>
            /// Performs the drive check.
            /// </summary>
            /// <param name="checkEnv"></param>
            /// <returns></returns>
            public Result PerformCheck(IDeviceCheckingEnvironment checkEnvironment)
            {
                IDeviceObject device = checkEnvironment.Device;
                // Check messaging can be established with the drive and that it is compatible with the project's HW version
                bool isIdentified = false, isCommsEstablished = false;
                FenveZa.ElreVia.Comms.HardwareIdentifier onlineIdentifier = HardwareIdentifier.Unknown;
                // Three outcomes: incompatible (comms failure or wrong hardware), compatible but
                // unidentified (warning), or compatible and identified (pass).
                if (!device.IsCompatibleHardwareVersion(out isIdentified, out isCommsEstablished, out onlineIdentifier))
                {
                    // When comms never came up the identifier is meaningless, so report the comms
                    // error before reading it.
                    if (!isCommsEstablished)
                    {
                        return _commsFailed;
                    }

                    // in GT8 case, the hardware identifiers we could see online are "rev1" and "HW_V2".  In project, its values
                    // of "rev0" and "rev1".  The original error message here will just be confusing.
                    return GT8OnlineHardwareFailure(onlineIdentifier);
                }
                else if (!isIdentified)
                {
                    // Compatibility could not be contradicted but the unit was not identified, so
                    // this warns rather than fails.
                    return _identWarning;
                }
                else
                {
                    return _passed;
                }
            }

            /// <summary>
            /// Builds the mismatch message from the online identifier alone, assuming only two
            /// hardware revisions exist.
            /// </summary>
            private Result GT8OnlineHardwareFailure(HardwareIdentifier ident)
            {
                // in GT8 case, the hardware identifiers we could see online are "rev1" and "HW_V2".  In project, its values
                // of "rev0" and "rev1".  The original error message here will just be confusing.
                // Make one up that makes some sense.
                string[] ids = new string[] { "revision 1 hardware", "revision 2 hardware (HW V2)" };
                // An Unspecified or Rev_1 online unit is reported as revision 1 found and revision
                // 2 expected; any other identifier gives the reverse.
                if (ident == HardwareIdentifier.Unspecified || ident == HardwareIdentifier.Rev_1)
                {
                    // With exactly two entries, reversing swaps expected and found; adding a third
                    // entry would break this.
                    ids = Enumerable.Reverse(ids).ToArray();    // primitive - since we only have two, just reverse the collection.
                }
                // ids[0] is the expected revision and ids[1] the one found online.
                return new Result(State.Fail, "Online hardware version incorrect for project device. Expected " + ids[0] + ", but found " + ids[1]);
            }

            /// <summary>
            /// Metadata shared by every instance; the Guid identifies this rule and must stay
            /// stable.
            /// </summary>
            public readonly static RuleMetadata RuleId = new RuleMetadata(new Guid("BD6E5EBE-5166-4BA1-8A57-8B6F80675485"), RuleType.Compatibility, "Hardware Compatibility Check");
        }
    }
}
