/*
 * Checks whether the enabled PLCopen axes under a device fit within the memory limits set for the
 * device's online firmware version. PerformCheck first requires a CT application image and at
 * least one axis. It then reads the FirmwareVariant elements from the device's custom device data,
 * turns each one into an AxisFirmwareLimits, sorts them by version, and uses a binary search to
 * pick the entry with the highest version not above the device's version. That entry's per-axis
 * internal and external sizes are multiplied by the axis counts and compared with its heap sizes.
 * Each case of missing data returns Passed with a message, and only exceeding a limit returns
 * Failed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using _3S.ElreVia.DeviceObject;
using FenveZa.Elrevia.Comms;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.OnlineRuleService;
using FenveZa.MachineControlStudio.OnlineRuleService.Environment;
using FenveZa.MachineControlStudio.OnlineRuleService.Rule;

namespace FenveZa.ElreVia.Comms.Firmware
{
    internal class AxisCountLimitOnlineRule : IOnlineDeviceRule
    {
        /// <summary>
        /// Device identification type codes counted as drive, encoder and virtual axes; devices of
        /// any other type are ignored.
        /// </summary>
        private const int PLCopenDriveAxisType = 45000;
        private const int PLCopenEncoderAxisType = 45001;
        private const int PLCopenVirtualAxisType = 45002;

        /// <summary>
        /// Fixed rule identity built once in the static constructor: a system-type rule with a
        /// constant Guid, with the final false passed as-is to RuleMetadata.
        /// </summary>
        private static readonly RuleMetadata _identity;

        static AxisCountLimitOnlineRule()
        {
            _identity = new RuleMetadata(new Guid("{D98DD7DE-406F-435E-A843-81C20CA26059}"),
                                         RuleType.System,
                                         "PLCopen Axis Count Limit",
                                         false);
        }


        /// <summary>
        /// Walks every device object below the given device, skips disabled ones and tallies each
        /// axis kind. It returns true when at least one axis was found, so the caller can pass
        /// early when there are none. For example, two enabled drive axes and one disabled virtual
        /// axis give 2, 0, 0 and true.
        /// </summary>
        private static bool TryGetPLCopenAxisCounts(IDeviceObject device, out int driveAxes, out int encoderAxes, out int virtAxes)
        {
            driveAxes = 0;
            encoderAxes = 0;
            virtAxes = 0;

            foreach (var child in ProjectHelper.FindAllObjectsBelow<IDeviceObject>(device))
            {
                if (child.Disable)
                {
                    continue;
                }

                if (child.DeviceIdentification.Type == PLCopenDriveAxisType)
                {
                    driveAxes += 1;
                }
                else if (child.DeviceIdentification.Type == PLCopenEncoderAxisType)
                {
                    encoderAxes += 1;
                }
                else if (child.DeviceIdentification.Type == PLCopenVirtualAxisType)
                {
                    virtAxes += 1;
                }
            }

            return driveAxes > 0 || encoderAxes > 0 || virtAxes > 0;
        }


        #region IOnlineDeviceRule Members

        /// <summary>
        /// Returns the shared static metadata built in the static constructor.
        /// </summary>
        public RuleMetadata Metadata
        {
            get { return _identity; }
        }

        /// <summary>
        /// This rule offers no automatic mitigation, so every call throws NotSupportedException.
        /// </summary>
        public void ExecuteMitigationCommand(IDeviceCommandEnvironment commandEnvionment, Guid commandId)
        {
            throw new NotSupportedException("There is no automatic mitigation for having too many PLCopen axes.");
        }

        public Result PerformCheck(IDeviceCheckingEnvironment checkEnvironment)
        {
            // The interpreter decides whether the device holds a CT application image and also
            // gives access to the device's custom device data.
            var interpreter = CoreHelper.GetSystemInstance<ICTDeviceInterpreter>();

            // Only CT Applications will have PLOpen axes.
            if (interpreter.GetCTProgramImageType(checkEnvironment.Device) != CTProgramImageType.CTApplicationImage)
            {
                return new Result(State.Passed, "PLCopen axes resources usage could not be checked.");
            }

            // Only applies if at least one PLCopen axis is configured in this application.
            int driveAxes, encoderAxes, virtAxes;
            if (!TryGetPLCopenAxisCounts(checkEnvironment.Device, out driveAxes, out encoderAxes, out virtAxes))
            {
                return new Result(State.Passed, "PLCopen axes resources usage could not be checked.");
            }

            // Open Custom Device Data for this application, fetch the limit-checking meta data.
            XmlDocument cddXmlDoc;
            var customDeviceDataElement = interpreter.GetCustomDeviceDataElement(checkEnvironment.Device, out cddXmlDoc);
            if (customDeviceDataElement == null)
            {
                return new Result(State.Passed, "PLCopen axes resources usage could not be checked.");
            }

            // SelectNodes returns an empty list when nothing matches. In that case limits stays
            // empty, the binary search finds no entry, and the check ends with the 'unknown in
            // firmware version' pass.
            var firmwareVariants = customDeviceDataElement.SelectNodes("./OnlineRules/AxisCountLimitOnlineRule/FirmwareVariant");
            if (firmwareVariants == null)
            {
                return new Result(State.Passed, "PLCopen axes resources usage could not be checked.");
            }

            // Gather the resource limits per firmware release - make sure they're ordered by ascending version.
            var limits = new List<AxisFirmwareLimits>(firmwareVariants.Count);
            foreach (var rawVariant in firmwareVariants)
            {
                // Each variant node is cast to XmlElement. A variant without a parsable
                // FirmwareVersion gets a null version, which CompareTo sorts before all others.
                var variant = new AxisFirmwareLimits((XmlElement) rawVariant);
                limits.Add(variant);
            }

            // Sorting with CompareTo puts the entries in ascending firmware version order, which
            // BinarySearch below depends on.
            limits.Sort();

            // Look up the device's firmware version and perform the check against it.
            var firmwareVersion = FirmwareHelper.GetOnlineFirmwareVersion(checkEnvironment.Device);
            if (firmwareVersion != null)
            {
                // The probe carries only the version and zeroed limits. CompareTo looks only at
                // versions, so a non-negative result is an entry with an equal version.
                var limitIndex = limits.BinarySearch(new AxisFirmwareLimits(firmwareVersion.Version));
                bool withinLimit;

                if (limitIndex >= 0)
                {
                    withinLimit = limits[limitIndex].IsWithinLimits(driveAxes, encoderAxes, virtAxes);
                }
                else
                {
                    // A negative result is the bitwise complement of the index of the first larger
                    // entry, so limitIndex - 1 is the highest entry below the device version. For
                    // example, with entries 1.0, 2.0 and 3.0 and a device at 2.5, BinarySearch
                    // returns ~2, limitIndex becomes 2, and the 2.0 limits apply.
                    limitIndex = ~limitIndex;
                    if (limitIndex > 0)
                    {
                        withinLimit = limits[limitIndex - 1].IsWithinLimits(driveAxes, encoderAxes, virtAxes);
                    }
                    else
                    {
                        // No entry sorts before the device version, so there is no limit to
                        // compare against and the check passes with this message.
                        string msg = string.Format("The memory usage of the configured PLCopen axes is unknown in firmware version {0}.", firmwareVersion.Version);
                        return new Result(State.Passed, msg);
                    }
                }

                if (withinLimit)
                {
                    return new Result(State.Passed, "The usage of PLCopen axes was within firmware-specific memory limits.");
                }
                else
                {
                    // This is the only path that fails the check.
                    return new Result(State.Failed, "The configured PLCopen axes require more memory than the current firmware supports.");
                }
            }
            else
            {
                return new Result(State.Passed, "PLCopen axes resources usage could not be checked.");
            }
        }

        #endregion


        /// <summary>
        /// Limits for one firmware version: a version key plus a heap size and per-axis sizes for
        /// internal and for external memory. Ordering uses the version only.
        /// </summary>
        private class AxisFirmwareLimits : IComparable<AxisFirmwareLimits>
        {
            private Version _firmwareVersion;

            private AxisSizes _internalLimits;
            private AxisSizes _externalLimits;

            /// <summary>
            /// Builds a search key for BinarySearch. Its limits are zero-filled and are never used
            /// in comparisons.
            /// </summary>
            public AxisFirmwareLimits(Version firmwareVersion)
            {
                _firmwareVersion = firmwareVersion;

                _internalLimits = new AxisSizes();
                _externalLimits = new AxisSizes();
            }

            /// <summary>
            /// Parses one FirmwareVariant element, finding each value by name anywhere among its
            /// descendants. A missing or unparsable version becomes null. A missing heap size
            /// defaults to Int32.MaxValue, so that memory is effectively unbounded. A missing axis
            /// element or size defaults to 0, so that axis kind costs nothing.
            /// </summary>
            public AxisFirmwareLimits(XmlElement rootElement)
            {
                _internalLimits = new AxisSizes();
                _externalLimits = new AxisSizes();

                var versionElement = rootElement.SelectSingleNode("descendant::FirmwareVersion") as XmlElement;
                if ((versionElement == null) || !Version.TryParse(versionElement.InnerText, out _firmwareVersion))
                {
                    _firmwareVersion = null;
                }

                _internalLimits.HeapSize = ParseElementValue(rootElement.SelectSingleNode("descendant::InternalHeapSize") as XmlElement, Int32.MaxValue);
                _externalLimits.HeapSize = ParseElementValue(rootElement.SelectSingleNode("descendant::ExternalHeapSize") as XmlElement, Int32.MaxValue);

                // AxisSizes is a struct held in fields, so its fields can be passed as out
                // arguments and are written in place.
                ParseAxisLimits(rootElement.SelectSingleNode("descendant::DriveAxis") as XmlElement, out _internalLimits.DriveAxisSize, out _externalLimits.DriveAxisSize);
                ParseAxisLimits(rootElement.SelectSingleNode("descendant::EncoderAxis") as XmlElement, out _internalLimits.EncoderAxisSize, out _externalLimits.EncoderAxisSize);
                ParseAxisLimits(rootElement.SelectSingleNode("descendant::VirtualAxis") as XmlElement, out _internalLimits.VirtualAxisSize, out _externalLimits.VirtualAxisSize);
            }

            /// <summary>
            /// Sums count times per-axis size separately for internal and for external memory, and
            /// requires each total to be at most its heap size. For example, internal sizes of 100
            /// (drive), 50 (encoder) and 20 (virtual) with counts 2, 1 and 3 give 200 + 50 + 60 =
            /// 310, which passes against an internal heap of 400.
            /// </summary>
            public bool IsWithinLimits(int driveAxes, int encoderAxes, int virtAxes)
            {
                int internalSize = (driveAxes * _internalLimits.DriveAxisSize) + (encoderAxes * _internalLimits.EncoderAxisSize) + (virtAxes * _internalLimits.VirtualAxisSize);
                int externalSize = (driveAxes * _externalLimits.DriveAxisSize) + (encoderAxes * _externalLimits.EncoderAxisSize) + (virtAxes * _externalLimits.VirtualAxisSize);
                return (internalSize <= _internalLimits.HeapSize) && !(externalSize > _externalLimits.HeapSize);
            }


            /// <summary>
            /// Parses the element text as an integer in the invariant culture, allowing only
            /// surrounding whitespace. A null element, or text with a sign, separators or other
            /// characters, yields the default.
            /// </summary>
            private static int ParseElementValue(XmlElement element, int defaultValue)
            {
                int retVal = 0;
                if ((element != null) && Int32.TryParse(element.InnerText, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture, out retVal))
                {
                    return retVal;
                }
                return defaultValue;
            }

            /// <summary>
            /// A missing axis element sets both sizes to 0. Otherwise InternalSize and ExternalSize
            /// are read separately, each defaulting to 0.
            /// </summary>
            private static void ParseAxisLimits(XmlElement axisTypeElement, out int internalSize, out int externalSize)
            {
                if (axisTypeElement == null)
                {
                    internalSize = 0;
                    externalSize = 0;
                    return;
                }

                internalSize = ParseElementValue((XmlElement)axisTypeElement.SelectSingleNode("descendant::InternalSize"), 0);
                externalSize = ParseElementValue((XmlElement)axisTypeElement.SelectSingleNode("descendant::ExternalSize"), 0);
            }


            #region IComparable<AxisFirmwareLimits> Members

            /// <summary>
            /// Null versions compare equal to each other and below any non-null version. Otherwise
            /// System.Version ordering applies: major, then minor, build and revision.
            /// </summary>
            public int CompareTo(AxisFirmwareLimits rhs)
            {
                if (_firmwareVersion == null)
                {
                    return (rhs._firmwareVersion == null) ? 0 : -1;
                }

                return (rhs._firmwareVersion == null) ? 1 : _firmwareVersion.CompareTo(rhs._firmwareVersion);
            }

            #endregion
        }

        /// <summary>
        /// Heap capacity and per-axis cost for one kind of memory, internal or external.
        /// </summary>
        private struct AxisSizes
        {
            public Int32 HeapSize;
            public int DriveAxisSize;
            public int EncoderAxisSize;
            public int VirtualAxisSize;
        }

    }
}
