using FenveZa.ElreVia.Plugins.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Axis;
using FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Models;
using FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Util;
using FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Properties;
using _3S.ElreVia.TaskConfig;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.LibManObject;
using _3S.ElreVia.PropertyView;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen
{
    /// <summary>
    /// Various helper methods for the PLCopen device support.
    /// </summary>
    public static class HelperMethods
    {
        /// <summary>
        /// The name of the parameter that governs the cyclic control loop rate.
        /// </summary>
        public const string CycleRateParameterName = "CycleRate";

        /// <summary>
        /// The name of the PML task created by the device to call position control loop code.
        /// </summary>
        public const string PLCopenPositionTaskName = "PLCopenPositionTask";

        /// <summary>
        /// The name of the PML task created by the device to call comms timeout code.
        /// </summary>
        public const string PLCopenCommsEventTaskName = "CTPLCopenController.CyclicLinkTimeoutEvent";

        /// <summary>
        /// A constant padding value for error providers to ensure that they don't overlap with other UI controls.
        /// </summary>
        public const int ErrorProviderPadding = 6;

        /// <summary>
        /// Freewheeling interval, in string format.
        /// </summary>
        public const string FreewheelingIntervalString = "t#ms";

        /// <summary>
        /// A value of 2^30 - 1 as a double.
        /// </summary>
        public static readonly double Power30Double = Math.Pow(2, 30) - 1;

        /// <summary>
        /// A value of 2^31 - 1 as a double.
        /// </summary>
        public static readonly double Power31Double = Math.Pow(2, 31) - 1;

        /// <summary>
        /// A value of 2^30 - 1 as a decimal.
        /// </summary>
        public static readonly decimal Power30Decimal = new decimal(Power30Double);

        /// <summary>
        /// A value of 2^31 - 1 as a decimal.
        /// </summary>
        public static readonly decimal Power31Decimal = new decimal(Power31Double);

        /// <summary>
        /// Creates the parameter if it does not exist and sets its value.
        /// </summary>
        /// <param name="axisObjId">The object ID for the axis set to create the variable in.</param>
        /// <param name="parameterId">The ID of the parameter.</param>
        /// <param name="name">The name.</param>
        /// <param name="onlineAccess">The access rights when the project is online.</param>
        /// <param name="offlineAccess">The access rights when the project is offline.</param>
        /// <param name="channelType">The channel type for the parameter.</param>
        /// <param name="type">The datatype of the parameter.</param>
        /// <param name="value">The intialised value.</param>
        public static void CreateParameter(Guid axisObjId, long parameterId, string name, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string type, string value)
        {
            // The change runs through TryModifyObject so the parameter set is edited on a writable
            // copy of the axis object.
            CoreHelper.TryModifyObject(axisObjId, (deviceInfo) =>
            {
                // Only the first connector's host parameter set is used. A non-device object gives
                // null, and then nothing is added or set.
                IParameterSet parameterSet = (deviceInfo.Object as IDeviceObject)?.Connectors[0].HostParameterSet;

                if (parameterSet != null && !parameterSet.Contains(parameterId))
                {
                    parameterSet.AddParameter(parameterId, name, onlineAccess, offlineAccess, channelType, type);
                }

                // This also runs for an existing parameter, so the value is overwritten, but only
                // when it differs.
                SetParameterStringValue(parameterSet, parameterId, value);
            });
        }

        /// <summary>
        /// Returns the AxisType corresponding to this device type.
        /// </summary>
        public static AxisType DeviceTypeToAxisType(this int deviceType)
        {
            // Device types 45000 to 45003 map to axis kinds; any other value throws.
            switch (deviceType)
            {
                case 45000: return AxisType.Drive;
                case 45001: return AxisType.Encoder;
                case 45002: return AxisType.Virtual;
                case 45003: return AxisType.Remote;
                default: throw new ArgumentException("This axis type is not supported.", nameof(deviceType));
            }
        }

        /// <summary>
        /// Generates a list of PropertyViews to display the settings needed to apply to an external motion controller
        /// to match the position on the axis.
        /// </summary>
        /// <param name="configModel">Model containing the settings that have been applied to this axis.</param>
        /// <param name="timeInterval">Time interval for the position control loop.</param>
        /// <param name="autoDecimalPlaces">Suggested number of decimal places for rounding.</param>
        /// <returns>A list of PropertyViewNodes that can be added to a PropertyView tab.</returns>
        public static IPropertyViewNode[] GeneratePropertyViewNodes(FeedbackScalingParameterModel configModel, IecTimeInterval timeInterval, out int autoDecimalPlaces)
        {
            try
            {
                bool isMemoryLimited = false;
                // Without a task interval, one millisecond is used so that the later divisions
                // stay finite; the maxima that depend on the interval are then shown as not
                // available.
                double timeFreewheel = timeInterval == null ? 1 : (double)timeInterval.TotalMilliseconds();
                // MotorPositionBits gives counts per turn as a power of two. Example: 16 bits give
                // 65536 counts.
                double motorPositions = Math.Pow(2, (double)configModel.MotorPositionBits);
                double gearRatio1 = configModel.GearingHidden ? 1 : (double)configModel.GearInputTurns;
                double finalLoadRatio = (double)configModel.LoadTurns;
                double motorPostiionCommon = motorPositions * gearRatio1 * finalLoadRatio;
                double Numerator_Ratio_1 = motorPostiionCommon;
                double userPositions_UU = (double)configModel.UserUnits;
                double gearRatio2 = configModel.GearingHidden ? 1 : (double)configModel.GearOutputTurns;
                double numerator_FinalRatio_UU = userPositions_UU * gearRatio2;
                // secRat is motor counts per user unit after gearing; its base-10 logarithm
                // rounded away from zero gives the suggested decimal places. Example: 65536 counts
                // per 1 unit gives log10 about 4.82, so 5 places.
                double secRat = motorPostiionCommon / numerator_FinalRatio_UU;
                autoDecimalPlaces = configModel.AutoCalculateDecimalPlaces ? (int)Math.Round(Math.Log10(secRat), 0, MidpointRounding.AwayFromZero) : 0;

                // common_DP_Calc equals configModel.DecimalPlaces again, because it is the log10
                // of 10^DecimalPlaces.
                double decimalPlaces = Math.Pow(10, (double)configModel.DecimalPlaces);
                double common_DP_Calc = Math.Log10(decimalPlaces);

                double numerator_FinalRatio_UU_AEP = numerator_FinalRatio_UU * decimalPlaces;
                double denominator_FinalRatio_PU_AEP = motorPostiionCommon / numerator_FinalRatio_UU_AEP;
                // isMemoryLimited is always false here, so the scale factor is 2^0 = 1 and the
                // ratios are not rescaled.
                double scaleFactor_FinalRatio = Math.Pow(2, isMemoryLimited ? Math.Floor(Math.Log(denominator_FinalRatio_PU_AEP, 2)) : 0);
                double slaveDenominator_FinalRatio_PU_AEP = scaleFactor_FinalRatio * numerator_FinalRatio_UU_AEP;
                // The larger of the two terms becomes the dividend for a Euclidean GCD; with equal
                // terms both take the same value and the loop still ends.
                double cp1 = slaveDenominator_FinalRatio_PU_AEP > Numerator_Ratio_1 ? slaveDenominator_FinalRatio_PU_AEP : Numerator_Ratio_1;
                double cs1 = slaveDenominator_FinalRatio_PU_AEP < Numerator_Ratio_1 ? slaveDenominator_FinalRatio_PU_AEP : Numerator_Ratio_1;
                double n1 = Math.Floor(cp1 / cs1);
                double r1 = cp1 - (n1 * cs1);
                // Euclid's algorithm on doubles: cp1 ends as the greatest common divisor. Example:
                // terms 4096 and 1000 reduce through 96, 40, 16, 8 to a GCD of 8. Exact only while
                // both terms stay whole numbers below 2^53.
                while (cs1 > 0)
                {
                    cp1 = cs1;
                    cs1 = r1;
                    n1 = cs1 == 0 ? 0 : Math.Floor(cp1 / cs1);
                    // When cs1 becomes zero, n1 and r1 are forced to zero so the loop ends without
                    // dividing by zero.
                    r1 = n1 == 0 ? 0 : cp1 - (n1 * cs1);
                }

                double dualLoopRatioGcd = cp1;

                // Dividing both terms by their GCD gives the smallest whole-number ratio. Example:
                // 4096 and 1000 with GCD 8 become 512 and 125.
                double modifiedNumerator_Ratio_1 = Numerator_Ratio_1 / dualLoopRatioGcd;
                double modifiedDenominator_3 = slaveDenominator_FinalRatio_PU_AEP / dualLoopRatioGcd;

                double userUnits_FO = (double)configModel.DualLoopUserUnits;
                double numerator_FinalRatio_UU_FO = scaleFactor_FinalRatio * userUnits_FO * Math.Pow(10, common_DP_Calc);
                double encTurns_FO = (double)configModel.DualLoopEncoderTurns;
                double encCounts_FO = Math.Pow(2, (double)configModel.DualLoopPositionBits);
                double encCountsCommon = encTurns_FO * encCounts_FO;
                // The same Euclidean reduction is run on the dual-loop user units and the encoder
                // counts.
                double cp2 = numerator_FinalRatio_UU_FO > encCountsCommon ? numerator_FinalRatio_UU_FO : encCountsCommon;
                double cs2 = numerator_FinalRatio_UU_FO < encCountsCommon ? numerator_FinalRatio_UU_FO : encCountsCommon;
                double n2 = Math.Floor(cp2 / cs2);
                double r2 = cp2 - (n2 * cs2);
                while (cs2 > 0)
                {
                    cp2 = cs2;
                    cs2 = r2;
                    n2 = cs2 == 0 ? 0 : Math.Floor(cp2 / cs2);
                    r2 = n2 == 0 ? 0 : cp2 - (n2 * cs2);
                }

                double dualLoopFinalRatioGCD = cp2;

                double modifiedNumerator_FinalRatio_UU_FO = numerator_FinalRatio_UU_FO / dualLoopFinalRatioGCD;
                double modifiedDenominator_4 = encCountsCommon / dualLoopFinalRatioGCD;

                double modNum1 = modifiedNumerator_Ratio_1;
                double modDen3 = modifiedDenominator_3;

                // With the dual loop hidden, the slave ratio is the inverse of the output ratio
                // (modDen3 over modNum1); otherwise the dual-loop ratio is used.
                double finalNumeratorToUse = configModel.DualLoopHidden ? modDen3 : modifiedNumerator_FinalRatio_UU_FO;
                double finalDenominatorToUse = configModel.DualLoopHidden ? modNum1 : modifiedDenominator_4;

                // numeratorFinalGCD is the reduced ratio as a single value, and every velocity,
                // acceleration and jerk conversion below scales with it.
                double numeratorFinalGCD = modNum1 / modDen3;

                double velocityConversion_PU_per_msSquare = (60) * Math.Pow(10, 9) * (0.0001) * (numeratorFinalGCD) / (motorPositions);
                double velocityConversion_rpm_per_msSquare = velocityConversion_PU_per_msSquare * (10000) / Math.Pow(2, 14); 
                double velocityConversion_revPerMin_per_msSquare = Power31Double * velocityConversion_rpm_per_msSquare;

                double velocityConversion_PU_per_ms = (60) * (1000 * 1000) * (numeratorFinalGCD) / (1000) / (motorPositions);
                double velocityConversion_rpm_per_1msAndLoopInterval = velocityConversion_PU_per_ms;
                double velocityConversion_rpm_per_5mSAnd50mS = velocityConversion_PU_per_ms * (16000 / Math.Pow(2, 14));
                double velocityConversion_rpm_per_20mSAnd50mS = velocityConversion_rpm_per_1msAndLoopInterval / (Math.Pow(2, 14) / 10000 * (10) / timeFreewheel);

                double velocityConversion_x16000_revPerMin_per_5mSAnd50mS = Power31Double * velocityConversion_rpm_per_5mSAnd50mS;
                double velocityConversion_x16000_revPerMin_per_20mSAnd50mS = Power31Double * velocityConversion_rpm_per_20mSAnd50mS;

                double velocityConversion_PU_per_msAndPuMs = (numeratorFinalGCD) * (60) * (1000) * (0.01) / (motorPositions);
                double velocityConversion_rpm_per_puMsSquare = velocityConversion_PU_per_msAndPuMs;
                double velocityConversion_rpmPmS_per_5mSAnd50mS = velocityConversion_PU_per_msAndPuMs / (Math.Pow(2, 14) / 16000 * 10 / timeFreewheel);
                double velocityConversion_rpmPmT100_per_20mSAnd50mS = velocityConversion_PU_per_msAndPuMs / (Math.Pow(2, 14) / 10000 * (100) / Math.Pow(timeFreewheel, 2));

                double velocityConversion_revPerMin_per_msSquare_2 = Power31Double * velocityConversion_rpmPmS_per_5mSAnd50mS;
                double velocityConversion_revPerMin_per_msSquare_3 = Power31Double * velocityConversion_rpmPmT100_per_20mSAnd50mS;

                double velocityConversion_PU_per_milisecondSquared_r = (Math.Pow(10, 9)) * (0.0001) * (numeratorFinalGCD) / (motorPositions);
                double velocityConversion_rpm_per_milisecondSquared_r = velocityConversion_PU_per_milisecondSquared_r * (10000) / Math.Pow(2, 14);
                double velocityConversion_x31_revPerMin_per_milisecondSquared_r = Power31Double * velocityConversion_rpm_per_milisecondSquared_r;

                double velocityConversion_PU_per_milisecond = (Math.Pow(10, 6)) * (numeratorFinalGCD) / (1000) / (motorPositions);
                double velocityConversion_rpm_per_milisecond = velocityConversion_PU_per_milisecond;
                double velocityConversion_rpm_per_milisecond_r = velocityConversion_PU_per_milisecond * (16000 / Math.Pow(2, 14));
                double velocityConversion_rpm_per_milisecond_ms = velocityConversion_rpm_per_milisecond / (Math.Pow(2, 14) / 10000 * (10) / timeFreewheel);
                double velocityConversion_x31_revPerMin_per_milisecond = Power31Double * velocityConversion_rpm_per_milisecond_r;
                double velocityConversion_x31_revPerMin_per_milisecond_r = Power31Double * velocityConversion_rpm_per_milisecond_ms;

                double velocityConversion_PU_per_milisecondAndPU_Per_Second = (numeratorFinalGCD) * (1000) * (0.01) / (motorPositions);
                double velocityConversion_rpm_per_milisecond_m = velocityConversion_PU_per_milisecondAndPU_Per_Second;
                double velocityConversion_rpm_per_milisecond_ms2 = velocityConversion_PU_per_milisecondAndPU_Per_Second / (Math.Pow(2, 14) / 16000 * (10) / timeFreewheel);
                double velocityConversion_rpm_per_milisecond_mss = velocityConversion_PU_per_milisecondAndPU_Per_Second / (Math.Pow(2, 14) / 10000 * (100) / Math.Pow(timeFreewheel, 2));

                double velocityConversion_x31_revPerMin_per_milisecond_s = Power31Double * velocityConversion_rpm_per_milisecond_ms2;
                double velocityConversion_x31_revPerMin_per_milisecond_ss = Power31Double * velocityConversion_rpm_per_milisecond_mss;

                // These resolutions are one over 10^DecimalPlaces, divided by a further 0.1, 0.001
                // or 0.00001 for speed, acceleration and jerk. Example: 3 places give 0.001, 0.01,
                // 1 and 100.
                decimal unitResolutionLin = (decimal)((1) / ((1) * Math.Pow(10, common_DP_Calc) * scaleFactor_FinalRatio));
                decimal velocityResolutionLin = (decimal)((1) / ((0.1) * Math.Pow(10, common_DP_Calc) * scaleFactor_FinalRatio));
                decimal accelerationResolutionLin = (decimal)((1) / ((0.001) * Math.Pow(10, common_DP_Calc) * scaleFactor_FinalRatio));
                decimal jerkResolutionLin = (decimal)((1) / ((0.00001) * Math.Pow(10, common_DP_Calc) * scaleFactor_FinalRatio));

                string decimalPlacesString = string.Format("F{0}", configModel.DecimalPlaces);
                string jerkResolution, maximumJerk, accelerationResolution, maximumAcceleration, velocityResolution, maximumVelocity, velocityUnits, accelerationUnits, jerkUnits, slaveNumeratorUnits, slaveDenominatorUnits, outputNumeratorUnits, outputDenominatorUnits, outputJerkUnits, outputAccelerationUnits, outputVelocityUnits;
                // Linear axes report in poles per second and rotary axes in rpm. Each branch fills
                // every output string, so all of them are assigned before use.
                if (configModel.IsLinear)
                {
                    if (configModel.EnableSRamps)
                    {
                        jerkResolution = velocityConversion_PU_per_milisecondSquared_r.ToString(decimalPlacesString);
                        maximumJerk = velocityConversion_x31_revPerMin_per_milisecondSquared_r.ToString(decimalPlacesString);
                        accelerationResolution = velocityConversion_rpm_per_milisecond.ToString(decimalPlacesString);
                        if (timeInterval == null)
                        {
                            maximumAcceleration = Resources.na;
                            maximumVelocity = Resources.na;
                        }
                        else
                        {
                            maximumAcceleration = velocityConversion_x31_revPerMin_per_milisecond_r.ToString(decimalPlacesString);
                            maximumVelocity = velocityConversion_x31_revPerMin_per_milisecond_ss.ToString(decimalPlacesString);
                        }
                        velocityResolution = velocityConversion_rpm_per_milisecond_m.ToString(decimalPlacesString);
                    }
                    else
                    {
                        jerkResolution = "-";
                        maximumJerk = "-";
                        accelerationResolution = velocityConversion_PU_per_milisecond.ToString(decimalPlacesString);
                        maximumAcceleration = velocityConversion_x31_revPerMin_per_milisecond.ToString(decimalPlacesString);
                        velocityResolution = velocityConversion_PU_per_milisecondAndPU_Per_Second.ToString(decimalPlacesString);
                        if (timeInterval == null)
                        {
                            maximumVelocity = Resources.na;
                        }
                        else
                        {
                            maximumVelocity = velocityConversion_x31_revPerMin_per_milisecond_s.ToString(decimalPlacesString);
                        }
                    }

                    outputJerkUnits = "poles/s³";
                    outputAccelerationUnits = "poles/s²";
                    outputVelocityUnits = "poles/s";
                }
                else
                {
                    if (configModel.EnableSRamps)
                    {
                        jerkResolution = velocityConversion_PU_per_msSquare.ToString(decimalPlacesString);
                        maximumJerk = velocityConversion_revPerMin_per_msSquare.ToString(decimalPlacesString);
                        accelerationResolution = velocityConversion_rpm_per_1msAndLoopInterval.ToString(decimalPlacesString);
                        velocityResolution = velocityConversion_rpm_per_puMsSquare.ToString(decimalPlacesString);

                        if (timeInterval == null)
                        {
                            maximumAcceleration = Resources.na;
                            maximumVelocity = Resources.na;
                        }
                        else
                        {
                            maximumAcceleration = velocityConversion_x16000_revPerMin_per_20mSAnd50mS.ToString(decimalPlacesString);
                            maximumVelocity = velocityConversion_revPerMin_per_msSquare_3.ToString(decimalPlacesString);
                        }
                    }
                    else
                    {
                        jerkResolution = "-";
                        maximumJerk = "-";
                        accelerationResolution = velocityConversion_PU_per_ms.ToString(decimalPlacesString);
                        maximumAcceleration = velocityConversion_x16000_revPerMin_per_5mSAnd50mS.ToString(decimalPlacesString);
                        velocityResolution = velocityConversion_PU_per_msAndPuMs.ToString(decimalPlacesString);
                        if (timeInterval == null)
                        {
                            maximumVelocity = Resources.na;
                        }
                        else
                        {
                            maximumVelocity = velocityConversion_revPerMin_per_msSquare_2.ToString(decimalPlacesString);
                        }
                    }

                    outputJerkUnits = "rpm/s²";
                    outputAccelerationUnits = "rpm/s";
                    outputVelocityUnits = "rpm";
                }

                // A null units name is replaced by an empty string so the displayed values carry
                // no trailing "null".
                string userUnits = configModel.UserUnitsName ?? "";
                velocityUnits = string.Format(Resources.UserUnitsPerSecond, configModel.UserUnitsName) ?? "";
                accelerationUnits = string.Format(Resources.UserUnitsPerSecond2, configModel.UserUnitsName) ?? "";
                jerkUnits = string.Format(Resources.UserUnitsPerSecond3, configModel.UserUnitsName) ?? "";
                slaveNumeratorUnits = configModel.UserUnitsName ?? "";
                slaveDenominatorUnits = Resources.EncoderCounts;
                outputNumeratorUnits = Resources.EncoderCounts;
                outputDenominatorUnits = configModel.UserUnitsName ?? "";

                // The position maximum is (2^31 - 1) times the resolution, capped by the rollover
                // limit when rollover is on and that limit is smaller.
                var maxPU32 = Power31Decimal * unitResolutionLin;
                if (configModel.EnableRollover && configModel.RollOverLimit < maxPU32)
                {
                    maxPU32 = configModel.RollOverLimit;
                }

                var propertyViewNodeItemFactory = CoreHelper.CreateInstanceSafe<IPropertyViewNodeItemFactory>(ObjectGuids.Elrevia.PropertyViewNodeItemFactory);

                var rootNode = propertyViewNodeItemFactory.CreatePropertyViewNode();
                rootNode.Item = propertyViewNodeItemFactory.CreatePropertyViewItem();

                var parentNode = propertyViewNodeItemFactory.CreatePropertyViewItem();
                parentNode.Name = "Input Resolution and Limits";
                parentNode.Type = PropertyViewType.Info;
                var parentViewNode = propertyViewNodeItemFactory.CreatePropertyViewNode();
                parentViewNode.Item = parentNode;
                rootNode.AppendChild(parentViewNode);

                var childNode = propertyViewNodeItemFactory.CreatePropertyViewItem();
                childNode.Name = "Position";
                childNode.Type = PropertyViewType.Info;
                var childViewNode = propertyViewNodeItemFactory.CreatePropertyViewNode();
                childViewNode.Item = childNode;
                parentViewNode.AppendChild(childViewNode);

                var grandChildNode = propertyViewNodeItemFactory.CreatePropertyViewItem();
                grandChildNode.Name = "Resolution";
                grandChildNode.Access = PropertyViewAccess.ReadOnly;
                grandChildNode.Type = PropertyViewType.String;
                grandChildNode.DataObject = $"{unitResolutionLin.ToString(CultureInfo.InvariantCulture)} {userUnits}";
                grandChildNode.Category = "Input Resolution and Limits";
                var grandChildViewNode = propertyViewNodeItemFactory.CreatePropertyViewNode();
                grandChildViewNode.Item = grandChildNode;
                childViewNode.AppendChild(grandChildViewNode);

                grandChildNode = propertyViewNodeItemFactory.CreatePropertyViewItem();
                grandChildNode.Name = "Maximum";
                grandChildNode.Access = PropertyViewAccess.ReadOnly;
                grandChildNode.Type = PropertyViewType.String;
                grandChildNode.DataObject = $"{maxPU32.ToString(CultureInfo.InvariantCulture)} {userUnits}";
                grandChildNode.Category = "Input Resolution and Limits";
                grandChildViewNode = propertyViewNodeItemFactory.CreatePropertyViewNode();
                grandChildViewNode.Item = grandChildNode;
                childViewNode.AppendChild(grandChildViewNode);

                childNode = propertyViewNodeItemFactory.CreatePropertyViewItem();
                childNode.Name = "Speed";
                childNode.Type = PropertyViewType.Info;
                childViewNode = propertyViewNodeItemFactory.CreatePropertyViewNode();
                childViewNode.Item = childNode;
                parentViewNode.AppendChild(childViewNode);

                grandChildNode = propertyViewNodeItemFactory.CreatePropertyViewItem();
                grandChildNode.Name = "Resolution";
                grandChildNode.Access = PropertyViewAccess.ReadOnly;
                grandChildNode.Type = PropertyViewType.String;
                grandChildNode.DataObject = $"{velocityResolutionLin.ToString(CultureInfo.InvariantCulture)} {velocityUnits}";
                grandChildNode.Category = "Input Resolution and Limits";
                grandChildViewNode = propertyViewNodeItemFactory.CreatePropertyViewNode();
                grandChildViewNode.Item = grandChildNode;
                childViewNode.AppendChild(grandChildViewNode);

                grandChildNode = propertyViewNodeItemFactory.CreatePropertyViewItem();
                grandChildNode.Name = "Maximum";
                grandChildNode.Access = PropertyViewAccess.ReadOnly;
                grandChildNode.Type = PropertyViewType.String;
                grandChildNode.DataObject = $"{(Power31Decimal * velocityResolutionLin).ToString(CultureInfo.InvariantCulture)} {velocityUnits}";
                grandChildNode.Category = "Input Resolution and Limits";
                grandChildViewNode = propertyViewNodeItemFactory.CreatePropertyViewNode();
                grandChildViewNode.Item = grandChildNode;
                childViewNode.AppendChild(grandChildViewNode);

                childNode = propertyViewNodeItemFactory.CreatePropertyViewItem();
                childNode.Name = "Acceleration/Deceleration";
                childNode.Type = PropertyViewType.Info;
                childViewNode = propertyViewNodeItemFactory.CreatePropertyViewNode();
                childViewNode.Item = childNode;
                parentViewNode.AppendChild(childViewNode);

                grandChildNode = propertyViewNodeItemFactory.CreatePropertyViewItem();
                grandChildNode.Name = "Resolution";
                grandChildNode.Access = PropertyViewAccess.ReadOnly;
                grandChildNode.Type = PropertyViewType.String;
                grandChildNode.DataObject = $"{accelerationResolutionLin.ToString(CultureInfo.InvariantCulture)} {accelerationUnits}";
                grandChildNode.Category = "Input Resolution and Limits";
                grandChildViewNode = propertyViewNodeItemFactory.CreatePropertyViewNode();
                grandChildViewNode.Item = grandChildNode;
                childViewNode.AppendChild(grandChildViewNode);

                grandChildNode = propertyViewNodeItemFactory.CreatePropertyViewItem();
                grandChildNode.Name = "Maximum";
                grandChildNode.Access = PropertyViewAccess.ReadOnly;
                grandChildNode.Type = PropertyViewType.String;
                grandChildNode.DataObject = $"{(Power31Decimal * accelerationResolutionLin).ToString(CultureInfo.InvariantCulture)} {accelerationUnits}";
                grandChildNode.Category = "Input Resolution and Limits";
                grandChildViewNode = propertyViewNodeItemFactory.CreatePropertyViewNode();
                grandChildViewNode.Item = grandChildNode;
                childViewNode.AppendChild(grandChildViewNode);

                childNode = propertyViewNodeItemFactory.CreatePropertyViewItem();
                childNode.Name = "Jerk";
                childNode.Type = PropertyViewType.Info;
                childViewNode = propertyViewNodeItemFactory.CreatePropertyViewNode();
                childViewNode.Item = childNode;
                parentViewNode.AppendChild(childViewNode);

                grandChildNode = propertyViewNodeItemFactory.CreatePropertyViewItem();
                grandChildNode.Name = "Resolution";
                grandChildNode.Access = PropertyViewAccess.ReadOnly;
                grandChildNode.Type = PropertyViewType.String;
                grandChildNode.DataObject = $"{jerkResolutionLin.ToString(CultureInfo.InvariantCulture)} {jerkUnits}";
                grandChildNode.Category = "Input Resolution and Limits";
                grandChildViewNode = propertyViewNodeItemFactory.CreatePropertyViewNode();
                grandChildViewNode.Item = grandChildNode;
                childViewNode.AppendChild(grandChildViewNode);

                grandChildNode = propertyViewNodeItemFactory.CreatePropertyViewItem();
                grandChildNode.Name = "Maximum";
                grandChildNode.Access = PropertyViewAccess.ReadOnly;
                grandChildNode.Type = PropertyViewType.String;
                grandChildNode.DataObject = $"{(Power31Decimal * jerkResolutionLin).ToString(CultureInfo.InvariantCulture)} {jerkUnits}";
                grandChildNode.Category = "Input Resolution and Limits";
                grandChildViewNode = propertyViewNodeItemFactory.CreatePropertyViewNode();
                grandChildViewNode.Item = grandChildNode;
                childViewNode.AppendChild(grandChildViewNode);

                parentNode = propertyViewNodeItemFactory.CreatePropertyViewItem();
                parentNode.Name = "Output Resolution and Limits";
                parentNode.Type = PropertyViewType.Info;
                parentViewNode = propertyViewNodeItemFactory.CreatePropertyViewNode();
                parentViewNode.Item = parentNode;
                rootNode.AppendChild(parentViewNode);

                childNode = propertyViewNodeItemFactory.CreatePropertyViewItem();
                childNode.Name = "Speed";
                childNode.Type = PropertyViewType.Info;
                childViewNode = propertyViewNodeItemFactory.CreatePropertyViewNode();
                childViewNode.Item = childNode;
                parentViewNode.AppendChild(childViewNode);

                grandChildNode = propertyViewNodeItemFactory.CreatePropertyViewItem();
                grandChildNode.Name = "Resolution";
                grandChildNode.Access = PropertyViewAccess.ReadOnly;
                grandChildNode.Type = PropertyViewType.String;
                grandChildNode.DataObject = $"{velocityResolution} {outputVelocityUnits}";
                grandChildNode.Category = "Output Resolution and Limits";
                grandChildViewNode = propertyViewNodeItemFactory.CreatePropertyViewNode();
                grandChildViewNode.Item = grandChildNode;
                childViewNode.AppendChild(grandChildViewNode);

                grandChildNode = propertyViewNodeItemFactory.CreatePropertyViewItem();
                grandChildNode.Name = "Maximum";
                grandChildNode.Access = PropertyViewAccess.ReadOnly;
                grandChildNode.Type = PropertyViewType.String;
                grandChildNode.DataObject = $"{maximumVelocity} {outputVelocityUnits}";
                grandChildNode.Category = "Output Resolution and Limits";
                grandChildViewNode = propertyViewNodeItemFactory.CreatePropertyViewNode();
                grandChildViewNode.Item = grandChildNode;
                childViewNode.AppendChild(grandChildViewNode);

                childNode = propertyViewNodeItemFactory.CreatePropertyViewItem();
                childNode.Name = "Acceleration/Deceleration";
                childNode.Type = PropertyViewType.Info;
                childViewNode = propertyViewNodeItemFactory.CreatePropertyViewNode();
                childViewNode.Item = childNode;
                parentViewNode.AppendChild(childViewNode);

                grandChildNode = propertyViewNodeItemFactory.CreatePropertyViewItem();
                grandChildNode.Name = "Resolution";
                grandChildNode.Access = PropertyViewAccess.ReadOnly;
                grandChildNode.Type = PropertyViewType.String;
                grandChildNode.DataObject = $"{accelerationResolution} {outputAccelerationUnits}";
                grandChildNode.Category = "Output Resolution and Limits";
                grandChildViewNode = propertyViewNodeItemFactory.CreatePropertyViewNode();
                grandChildViewNode.Item = grandChildNode;
                childViewNode.AppendChild(grandChildViewNode);

                grandChildNode = propertyViewNodeItemFactory.CreatePropertyViewItem();
                grandChildNode.Name = "Maximum";
                grandChildNode.Access = PropertyViewAccess.ReadOnly;
                grandChildNode.Type = PropertyViewType.String;
                grandChildNode.DataObject = $"{maximumAcceleration} {outputAccelerationUnits}";
                grandChildNode.Category = "Output Resolution and Limits";
                grandChildViewNode = propertyViewNodeItemFactory.CreatePropertyViewNode();
                grandChildViewNode.Item = grandChildNode;
                childViewNode.AppendChild(grandChildViewNode);

                // Output jerk rows are only added when S-ramps are enabled, because otherwise the
                // jerk strings are "-".
                if (configModel.EnableSRamps)
                {
                    childNode = propertyViewNodeItemFactory.CreatePropertyViewItem();
                    childNode.Name = "Jerk";
                    childNode.Type = PropertyViewType.Info;
                    childViewNode = propertyViewNodeItemFactory.CreatePropertyViewNode();
                    childViewNode.Item = childNode;
                    parentViewNode.AppendChild(childViewNode);

                    grandChildNode = propertyViewNodeItemFactory.CreatePropertyViewItem();
                    grandChildNode.Name = "Resolution";
                    grandChildNode.Access = PropertyViewAccess.ReadOnly;
                    grandChildNode.Type = PropertyViewType.String;
                    grandChildNode.DataObject = $"{jerkResolution} {outputJerkUnits}";
                    grandChildNode.Category = "Output Resolution and Limits";
                    grandChildViewNode = propertyViewNodeItemFactory.CreatePropertyViewNode();
                    grandChildViewNode.Item = grandChildNode;
                    childViewNode.AppendChild(grandChildViewNode);

                    grandChildNode = propertyViewNodeItemFactory.CreatePropertyViewItem();
                    grandChildNode.Name = "Maximum";
                    grandChildNode.Access = PropertyViewAccess.ReadOnly;
                    grandChildNode.Type = PropertyViewType.String;
                    grandChildNode.DataObject = $"{maximumJerk} {outputJerkUnits}";
                    grandChildNode.Category = "Output Resolution and Limits";
                    grandChildViewNode = propertyViewNodeItemFactory.CreatePropertyViewNode();
                    grandChildViewNode.Item = grandChildNode;
                    childViewNode.AppendChild(grandChildViewNode);
                }

                parentNode = propertyViewNodeItemFactory.CreatePropertyViewItem();
                parentNode.Name = "Final Ratios";
                parentNode.Type = PropertyViewType.Info;
                parentViewNode = propertyViewNodeItemFactory.CreatePropertyViewNode();
                parentViewNode.Item = parentNode;
                rootNode.AppendChild(parentViewNode);

                childNode = propertyViewNodeItemFactory.CreatePropertyViewItem();
                childNode.Name = "Slave Numerator";
                childNode.Access = PropertyViewAccess.ReadOnly;
                childNode.Type = PropertyViewType.String;
                childNode.DataObject = $"{((decimal)finalNumeratorToUse).ToString(CultureInfo.InvariantCulture)} {slaveNumeratorUnits}";
                childNode.Category = "Final Ratios";
                childViewNode = propertyViewNodeItemFactory.CreatePropertyViewNode();
                childViewNode.Item = childNode;
                parentViewNode.AppendChild(childViewNode);

                childNode = propertyViewNodeItemFactory.CreatePropertyViewItem();
                childNode.Name = "Slave Denominator";
                childNode.Access = PropertyViewAccess.ReadOnly;
                childNode.Type = PropertyViewType.String;
                childNode.DataObject = $"{((decimal)finalDenominatorToUse).ToString(CultureInfo.InvariantCulture)} {slaveDenominatorUnits}";
                childNode.Category = "Final Ratios";
                childViewNode = propertyViewNodeItemFactory.CreatePropertyViewNode();
                childViewNode.Item = childNode;
                parentViewNode.AppendChild(childViewNode);

                childNode = propertyViewNodeItemFactory.CreatePropertyViewItem();
                childNode.Name = "Output Numerator";
                childNode.Access = PropertyViewAccess.ReadOnly;
                childNode.Type = PropertyViewType.String;
                childNode.DataObject = $"{((decimal)modNum1).ToString(CultureInfo.InvariantCulture)} {outputNumeratorUnits}";
                childNode.Category = "Final Ratios";
                childViewNode = propertyViewNodeItemFactory.CreatePropertyViewNode();
                childViewNode.Item = childNode;
                parentViewNode.AppendChild(childViewNode);

                childNode = propertyViewNodeItemFactory.CreatePropertyViewItem();
                childNode.Name = "Output Denominator";
                childNode.Access = PropertyViewAccess.ReadOnly;
                childNode.Type = PropertyViewType.String;
                childNode.DataObject = $"{((decimal)modDen3).ToString(CultureInfo.InvariantCulture)} {outputDenominatorUnits}";
                childNode.Category = "Final Ratios";
                childViewNode = propertyViewNodeItemFactory.CreatePropertyViewNode();
                childViewNode.Item = childNode;
                parentViewNode.AppendChild(childViewNode);
                
                // A single root node is returned, and the three groups hang below it as its
                // children.
                return new[] { rootNode };
            }
            catch
            {
                autoDecimalPlaces = 0;
                return Array.Empty<IPropertyViewNode>();
            }
        }

        /// <summary>
        /// Get the version of PLCopen axis management library used on an axis.
        /// </summary>
        /// <param name="axisId">The IObject.MetaObject.ObjectGuid of the device.</param>
        /// <returns>Returns the Version if the version is contained in a valid version string.  Otherwise, it will return a zeroed version.</returns>
        public static Version GetAxisDdfVersion(Guid axisId)
        {
            var deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(
                APEnvironment.PrimaryProjectHandle,
                axisId).Object as IDeviceObject;

            if (deviceObject == null)
            {
                return new Version(0, 0);
            }

            // A device version string that cannot be parsed is reported as 0.0, the same as a
            // missing device.
            if (!Version.TryParse(deviceObject.DeviceIdentification.Version, out var axisDdfVersion))
            {
                return new Version(0, 0);
            }

            return axisDdfVersion;
        }

        /// <summary>
        /// Gets a list of all the axis devices in the project.
        /// </summary>
        /// <returns>A list of all axis devices.</returns>
        public static List<AxisSettings> GetAxisDevices(Guid axisPoolObjectId)
        {
            IDeviceObject mciMaster = GetMCiRtmoeMaster(axisPoolObjectId);
            // Type 45004 devices are excluded here; they are counted as controllers in
            // GetAvailableControllerIDs.
            var drives = ProjectHelper.FindAllObjectsBelow<IDeviceObject>(axisPoolObjectId)?.Where(d => !d.Disable && d.DeviceIdentification.Type != 45004);
            // Only direct children of the master (depth 1) are treated as controllers.
            var controllers = mciMaster != null ? ProjectHelper.FindAllObjectsBelow<IDeviceObject>(mciMaster, 1)?.Where(d => !d.Disable) : Enumerable.Empty<IDeviceObject>();
            var axisDevices = new List<AxisSettings>();

            if (drives != null)
            {
                foreach (var drive in drives)
                {
                    // The pattern match skips devices for which FromDeviceObject gives no
                    // settings.
                    if (AxisSettings.FromDeviceObject(drive) is AxisSettings axisDevice)
                    {
                        axisDevices.Add(axisDevice);
                    }
                }
            }
            if (controllers != null)
            {
                foreach (var controller in controllers)
                {
                    var drive = ProjectHelper.FindObjectBelow<IDeviceObject>(controller);
                    // For a controller, only its first device below is considered, and only if it
                    // is an enabled type 45000 drive.
                    if (drive != null && !drive.Disable && drive.DeviceIdentification.Type == 45000)
                    {
                        axisDevices.Add(AxisSettings.FromDeviceObject(drive));
                    }
                }
            }
            return axisDevices;
        }

        /// <summary>
        /// Gets the Version of Plcopen Motion Library on an IDeviceObject.
        /// </summary>
        /// <param name="deviceObject">DeviceObject on which the library is resolved.</param>
        /// <returns>Version of the library, if the library is found and a version number is specified.
        /// Otherwise, a Version(0,0 ) is returned.</returns>
        public static Version GetPlcopenLibraryVersion(IDeviceObject deviceObject)
        {
            return GetPlcopenLibraryVersion(deviceObject.MetaObject.ObjectGuid);
        }

        /// <summary>
        /// Gets the Version of Plcopen Motion Library on an IDeviceObject.
        /// </summary>
        /// <param name="objectId">ObjectId of an object for which underlying library is resolved.</param>
        /// <returns>Version of the library, if the library is found and a version number is specified.
        /// Otherwise a Version(0,0 ) is returned.</returns>
        public static Version GetPlcopenLibraryVersion(Guid objectId)
        {
            return GetLibraryVersion(objectId, "ctplcopenmotion");
        }

        /// <summary>
        /// Gets the Version of Plcopen Controller Library on an IDeviceObject.
        /// </summary>
        /// <param name="objectId">ObjectId of an object for which underlying library is resolved.</param>
        /// <returns>Version of the library, if the library is found and a version number is specified.
        /// Otherwise a Version(0,0 ) is returned.</returns>
        public static Version GetPLCopenControllerLibVersion(Guid objectId)
        {
            return GetLibraryVersion(objectId, "ctplcopencontroller");
        }

        /// <summary>
        /// Gets the Version of the library from a given IDeviceObject.
        /// </summary>
        /// <param name="objectId">ObjectId of an object for which underlying library is resolved.</param>
        /// <param name="libraryNameIdentifier">The name fragment of the library to be resolved,
        /// converted to lower case.</param>
        /// <returns>Version of the library, if the library is found and a version number is specified.
        /// Otherwise a Version(0,0 ) is returned.</returns>
        public static Version GetLibraryVersion(Guid objectId, string libraryNameIdentifier)
        {
            Guid rootDeviceObjectId = GetRootDeviceObjectId(objectId);

            if (rootDeviceObjectId == Guid.Empty)
            {
                return new Version(0, 0);
            }

            var libman = ProjectHelper.FindObjectBelow<ILibManObject>(rootDeviceObjectId);
            // The first library whose lower-cased name contains the fragment wins, so the fragment
            // has to be given in lower case.
            var pcmotionLib = libman?.GetAllLibraries(false).FirstOrDefault(
                l => l.Name.ToLower().Contains(libraryNameIdentifier));
            var placeholder = pcmotionLib as IPlaceholderLibManItem;

            // Only placeholder libraries carry an effective resolution; a direct library reference
            // also gives 0.0.
            if (placeholder?.EffectiveResolution == null)
            {
                return new Version(0, 0);
            }

            return placeholder.EffectiveResolution.Version;
        }

        /// <summary>
        /// If this axis is part of an MCi axis pool, finds the MCi master device object.
        /// </summary>
        /// <param name="axisPoolConnectorGuid">The axis pool connector GUID for the axis.</param>
        /// <returns>The MCi master device object.</returns>
        public static IDeviceObject GetMCiRtmoeMaster(Guid axisPoolConnectorGuid)
        {
            Guid deviceObjectId = GetRootDeviceObjectId(axisPoolConnectorGuid);
            // The search looks for a type 110 device below the root and then a type 42005 device
            // below that. Null is returned if either is absent.
            IDeviceObject mciDevice = ProjectHelper.FindAllObjectsBelow<IDeviceObject>(deviceObjectId)?.FirstOrDefault(e => e.DeviceIdentification.Type == 110);
            if (mciDevice != null)
            {
                return ProjectHelper.FindAllObjectsBelow<IDeviceObject>(mciDevice)?.FirstOrDefault(e => e.DeviceIdentification.Type == 42005);
            }

            return null;
        }

        /// <summary>
        /// Gets the object ID of the device object above the given object.
        /// </summary>
        /// <param name="objectGuid">The object to start searching from.</param>
        /// <returns>The object ID of the device object, or an empty GUID if none is found.</returns>
        public static Guid GetRootDeviceObjectId(Guid objectGuid)
        {
            var objectOfInterest = ProjectHelper.FindObjectAbove<IDeviceObject>(objectGuid);
            return objectOfInterest?.MetaObject.ObjectGuid ?? Guid.Empty;
        }

        /// <summary>
        /// Retrieves the tasks that this device's objects are scheduled under.
        /// </summary>
        /// <param name="deviceObject">The device object to start searching from.</param>
        /// <param name="isRootObject">Whether the device object is a root device object.</param>
        /// <returns>A list of tasks with their intervals and schedule counts.</returns>
        public static Dictionary<Guid, Tuple<string, int>> GetScheduledTasks(IDeviceObject deviceObject, bool isRootObject)
        {
            Dictionary<Guid, Tuple<string, int>> scheduledTasks = new Dictionary<Guid, Tuple<string, int>>();

            // Get the task configuration for this device via the root object GUID, as the configuration is always below the root device object.
            IEnumerable<ICTTaskObject> taskObjects = ProjectHelper.FindAllObjectsBelow<ICTTaskObject>(ProjectHelper.FindObjectIdBelow<ITaskConfigObject>(isRootObject ? deviceObject.MetaObject.ObjectGuid : GetRootDeviceObjectId(deviceObject.MetaObject.ObjectGuid)));

            if (taskObjects != null)
            {
                foreach (var taskObject in taskObjects)
                {
                    // Count is how many times the position task POU is called in this task; a
                    // count above one is reported as MultipleCalls.
                    int count = taskObject.POUs.Cast<IPouObject>().Count(p => p.Name == PLCopenPositionTaskName);
                    if (count > 0)
                    {
                        // The interval is normalised to IEC "t#" form. Example: "4" with unit "ms"
                        // gives "t#4ms". A freewheeling task with no interval gives "t#ms".
                        scheduledTasks.Add(taskObject.MetaObject.ObjectGuid, new Tuple<string, int>(taskObject.Interval.ToLowerInvariant().StartsWith("t#") ? taskObject.Interval : "t#" + taskObject.Interval + taskObject.IntervalUnit, count));
                    }
                }
            }

            return scheduledTasks;
        }

        /// <summary>
        /// Gets the name of the user units, from the connector.
        /// </summary>
        /// <param name="connector">The connector.</param>
        /// <returns>The value.</returns>
        public static string GetUserUnitsName(IConnector connector)
        {
            // Parameter 450000000 holds the units name; surrounding quotes and spaces are trimmed.
            return connector.HostParameterSet.Contains(450000000L) ? connector.HostParameterSet.GetParameter(450000000L).Value.Trim('\'', ' ', '"') : "user units";
        }

        /// <summary>
        /// Converts a bitmap to grayscale.
        /// </summary>
        /// <param name="original">The original bitmap.</param>
        /// <returns>The bitmap in grayscale.</returns>
        public static Bitmap MakeGrayscale(Bitmap original)
        {
            if (original == null)
            {
                return null;
            }

            //create a blank bitmap the same size as original
            Bitmap newBitmap = new Bitmap(original.Width, original.Height);

            //get a graphics object from the new image
            Graphics g = Graphics.FromImage(newBitmap);

            //create the grayscale ColorMatrix
            System.Drawing.Imaging.ColorMatrix colorMatrix = new System.Drawing.Imaging.ColorMatrix(
                new float[][]
                {
                    new float[] {.3f, .3f, .3f, 0, 0},
                    new float[] {.59f, .59f, .59f, 0, 0},
                    new float[] {.11f, .11f, .11f, 0, 0},
                    new float[] {0, 0, 0, 1, 0},
                    new float[] {0, 0, 0, 0, 1}
                });

            //create some image attributes
            System.Drawing.Imaging.ImageAttributes attributes = new System.Drawing.Imaging.ImageAttributes();

            //set the color matrix attribute
            attributes.SetColorMatrix(colorMatrix);

            //draw the original image on the new image
            //using the grayscale color matrix
            g.DrawImage(
                original,
                new Rectangle(0, 0, original.Width, original.Height), //destination rectangle
                0,
                0, //upper-left corner of source rectangle
                original.Width, //width of source rectangle
                original.Height, //height of source rectangle
                GraphicsUnit.Pixel,
                attributes);

            //dispose the Graphics object
            g.Dispose();

            return newBitmap;
        }

        /// <summary>
        /// Scales the numerator and denominator by the decimal places and reduces them by their greatest common divisor. At the calling
        /// level, if this code returns FALSE then an alarm should be given or hard code limits to be applied in the control loop.
        /// </summary>
        /// <param name="numerator">The initial numerator value.</param>
        /// <param name="denominator">The initial denominator value.</param>
        /// <param name="decimalPlaces">The number of decimal places the numerator and denominator need to be scaled by.</param>
        /// <param name="scaledNumerator">The scaled numerator.</param>
        /// <param name="scaledDenominator">The scaled denominator.</param>
        /// <returns>Indicator of whether the scaled values to be within an integer value range, i.e. True by default, unless
        /// it is not possible to reduce the numerator and/or denominator values to standard int32 range.</returns>
        public static bool ScaleValues(decimal numerator, decimal denominator, int decimalPlaces, out decimal scaledNumerator, out decimal scaledDenominator)
        {
            decimal gcd;

            // Scaling first turns decimal fractions into whole numbers. Example: 1.5 and 0.25 at 2
            // places become 150 and 25.
            numerator *= (decimal)Math.Pow(10, decimalPlaces);
            denominator *= (decimal)Math.Pow(10, decimalPlaces);

            // The truncated copies are what get divided and also drive the GCD loop, so fractions
            // left over after scaling are dropped.
            scaledNumerator = Math.Truncate(numerator);
            scaledDenominator = Math.Truncate(denominator);
            numerator = scaledNumerator;
            denominator = scaledDenominator;

            // Euclid's algorithm; when the loop ends, denominator holds the GCD. Example: 150 and
            // 25 give 25, so the result is 6 and 1.
            while (numerator != 0)
            {
                var temp = numerator;
                numerator = denominator % numerator;
                denominator = temp;
            }

            gcd = denominator;

            // If both inputs are zero the GCD is zero, so the division is skipped.
            if (gcd != 0)
            {
                scaledNumerator /= gcd;
                scaledDenominator /= gcd;
            }

            // Only the upper bound is checked; negative values count as in range.
            var valueRange = scaledNumerator <= int.MaxValue && scaledDenominator <= int.MaxValue;

            return valueRange;
        }

        /// <summary>
        /// Selects an item in the ComboBox based on an index.
        /// </summary>
        /// <param name="comboBox">The combo box object to apply the selection to.</param>
        /// <param name="index">The index of the value to select.</param>
        public static void SetComboBoxSelectedIndex(ComboBox comboBox, int index)
        {
            if (comboBox == null)
            {
                return;
            }

            if (comboBox.Items.Count == 0)
            {
                return;
            }

            // Out-of-range indexes are clamped to the first or last item rather than throwing.
            if (index < 0)
            {
                comboBox.SelectedIndex = 0;
                return;
            }

            if (index >= comboBox.Items.Count)
            {
                comboBox.SelectedIndex = comboBox.Items.Count - 1;
                return;
            }

            comboBox.SelectedIndex = index;
        }

        /// <summary>
        /// Selectves an item in a ComboBox based on a value.
        /// </summary>
        /// <param name="comboBox">The combo box object to apply the selection to.</param>
        /// <param name="value">The item's value to select.</param>
        public static void SetComboBoxSelectedItem(this ComboBox comboBox, int value)
        {
            // Items must all be ComboBoxEntry, or Cast throws; an unmatched value leaves the
            // selection unchanged.
            var comboBoxEntry = comboBox.Items.Cast<ComboBoxEntry>().FirstOrDefault((c) => c.Value == value);
            if (comboBoxEntry != null)
            {
                comboBox.SelectedItem = comboBoxEntry;
            }
        }

        /// <summary>
        /// Setups spinner data type decimal.
        /// </summary>
        /// <param name="spinner">The spinner object reference, to which set values are to be applied.</param>
        /// <param name="min">The minimum value at Spinner.</param>
        /// <param name="max">The maximum value at Spinner.</param>
        /// <param name="dp">Decimal Places value at spinner.</param>
        /// <param name="setDPandInc">if true, value of min, max, dp and inc will get set  on spinner.</param>
        public static void SetupSpinner(this NumericUpDown spinner, decimal min, decimal max, ToolTip toolTip, IConnector con, long paramId, decimal dp = 0, bool setDPandInc = false)
        {
            if (spinner == null)
            {
                return;
            }

            // In Windows Forms, setting Minimum above the current Maximum also raises Maximum, so
            // min must be set before max.
            spinner.Minimum = min;
            spinner.Maximum = max;

            if (setDPandInc)
            {
                SetSpinnerDecimalPlaces(spinner, dp);
            }

            string toolTipPrfx = "PARAMETER LIMITS";
            if (con != null)
            {
                string paramDesc = GetParameterDescription(con, paramId);

                if (!String.IsNullOrWhiteSpace(paramDesc))
                {
                    toolTipPrfx = paramDesc;
                }
            }

            // The "N" format uses the same number of decimal places as the spinner, with group
            // separators for the current culture.
            string decimals = "N" + dp.ToString(CultureInfo.CurrentCulture);

            SetToolTip(toolTip, spinner, toolTipPrfx + "\n\nMinimum: " + min.ToString(decimals) + "\nMaximum: " + max.ToString(decimals), 30000);
        }

        /// <summary>
        /// Setups spinner data type integer.
        /// </summary>
        /// <param name="spinner">The spinner object reference, to which set values are to be applied.</param>
        /// <param name="min">The minimum value at Spinner.</param>
        /// <param name="max">The maximum value at Spinner.</param>
        /// <param name="dp">Decimal Places value at spinner.</param>
        /// <param name="setDPandInc">if true, value of min, max, dp and inc will get set  on spinner.</param>
        public static void SetupSpinner(this NumericUpDown spinner, double min, double max, ToolTip toolTip, IConnector con, long paramId, decimal dp = 0, bool setDPandInc = false)
        {
            SetupSpinner(spinner, (decimal)min, (decimal)max, toolTip, con, paramId, dp, setDPandInc);
        }

        /// <summary>
        /// Sets the spinner value.
        /// </summary>
        /// <param name="spinner">The spinner.</param>
        /// <param name="value">The value.</param>
        public static void SetSpinnerValue(this NumericUpDown spinner, decimal value)
        {
            if (spinner == null)
            {
                return;
            }

            // NumericUpDown throws if Value is set outside Minimum and Maximum, so the value is
            // clamped first.
            if (value < spinner.Minimum)
            {
                spinner.Value = spinner.Minimum;
                return;
            }

            if (value > spinner.Maximum)
            {
                spinner.Value = spinner.Maximum;
                return;
            }

            spinner.Value = value;
        }

        /// <summary>
        /// Sets the spinner value and sets the data in the ViewModel.
        /// </summary>
        /// <param name="spinner">The spinner.</param>
        /// <param name="value">The value.</param>
        public static void SetSpinnerValue(this NumericUpDown spinner, AbstractViewModel model, string valueName, bool notNil = true)
        {
            if (spinner == null || model == null)
            {
                return;
            }

            PropertyInfo propInfo = model.GetType().GetProperty(valueName);
            decimal value;

            // With notNil false, zero is used instead of the model's value.
            if (notNil == false)
            {
                value = 0;
            }
            else
            {
                // The property must hold a decimal; a different boxed type makes the unboxing cast
                // throw.
                value = (decimal)(propInfo?.GetValue(model, null) ?? 0m);
            }
            if (value < spinner.Minimum)
            {
                spinner.Value = spinner.Minimum;
                // When clamping, the clamped value is written back so that the model agrees with
                // the spinner.
                propInfo?.SetValue(model, spinner.Minimum, null);
                return;
            }

            if (value > spinner.Maximum)
            {
                spinner.Value = spinner.Maximum;
                propInfo?.SetValue(model, spinner.Maximum, null);
                return;
            }

            spinner.Value = value;
        }

        /// <summary>
        /// Sets the spinner decimal places.
        /// </summary>
        /// <typeparam name="T">Type of decimal places - required byte.</typeparam>
        /// <param name="spinner">The spinner object reference, to which set values are to be applied.</param>
        /// <param name="decimalPlaces">The decimal places.</param>
        public static void SetSpinnerDecimalPlaces<T>(NumericUpDown spinner, T decimalPlaces)
        {
            try
            {
                spinner.DecimalPlaces = Convert.ToInt32(decimalPlaces);
                // The increment is one unit in the last decimal place. Example: 2 places give
                // 0.01.
                spinner.Increment = (decimal)(1 / Math.Pow(10, spinner.DecimalPlaces));
            }
            catch (Exception)
            {
                // Do nothing.
            }
        }

        /// <summary>
        /// Retrieves the value of a boolean parameter.
        /// </summary>
        /// <param name="connector">The connector.</param>
        /// <param name="parameterId">The parameter id.</param>
        /// <param name="defaultValue">The default value to use if the value could not be resolved.</param>
        /// <returns>The value.</returns>
        public static bool GetParameterBooleanValue(IConnector connector, long parameterId, bool defaultValue)
        {
            bool value;
            if (connector != null && connector.HostParameterSet?.Contains(parameterId) == true)
            {
                // An unparseable value gives false, not defaultValue.
                bool.TryParse(connector.HostParameterSet.GetParameter(parameterId).Value, out value);
            }
            else
            {
                value = defaultValue;
            }

            return value;
        }

        /// <summary>
        /// Retrieves the value of a decimal or integer parameter.
        /// </summary>
        /// <param name="connector">The connector.</param>
        /// <param name="parameterId">The parameter id.</param>
        /// <param name="defaultValue">The default value to use if the value could not be resolved.</param>
        /// <returns>The value.</returns>
        public static decimal GetParameterDecimalValue(IConnector connector, long parameterId, decimal defaultValue)
        {
            return GetParameterDecimalValue(connector?.HostParameterSet, parameterId, defaultValue);
        }

        /// <summary>
        /// Retrieves the value of a decimal or integer parameter.
        /// </summary>
        /// <param name="paramSet">The parameter set.</param>
        /// <param name="parameterId">The parameter id.</param>
        /// <param name="defaultValue">The default value to use if the value could not be resolved.</param>
        /// <returns>The value.</returns>
        public static decimal GetParameterDecimalValue(IParameterSet paramSet, long parameterId, decimal defaultValue)
        {
            decimal value;
            if (paramSet != null && paramSet.Contains(parameterId))
            {
                // An unparseable value gives 0, not defaultValue; parsing uses the invariant
                // culture.
                decimal.TryParse(paramSet.GetParameter(parameterId).Value, NumberStyles.Number, CultureInfo.InvariantCulture, out value);
            }
            else
            {
                value = defaultValue;
            }

            return value;
        }

        /// <summary>
        /// Retrieves the description of a parameter.
        /// </summary>
        /// <param name="connector">The connector.</param>
        /// <param name="parameterId">The parameter id.</param>
        /// <returns>The description.</returns>
        public static string GetParameterDescription(IConnector connector, long parameterId)
        {
            if (connector != null && connector.HostParameterSet?.Contains(parameterId) == true)
            {
                return connector.HostParameterSet.GetParameter(parameterId).Description;
            }

            return null;
        }

        /// <summary>
        /// Retrieves the value of a string parameter.
        /// </summary>
        /// <param name="connector">The connector.</param>
        /// <param name="parameterId">The parameter id.</param>
        /// <param name="defaultValue">The default value to use if the value could not be resolved.</param>
        /// <returns>The value.</returns>
        public static string GetParameterStringValue(IConnector connector, long parameterId, string defaultValue)
        {
            return GetParameterStringValue(connector.HostParameterSet, parameterId, defaultValue);
        }

        /// <summary>
        /// Retrieves the value of a string parameter.
        /// </summary>
        /// <param name="connector">The connector.</param>
        /// <param name="parameterId">The parameter id.</param>
        /// <param name="defaultValue">The default value to use if the value could not be resolved.</param>
        /// <param name="hadQuotes">Whether the parameter had quotes.</param>
        /// <returns>The value.</returns>
        public static string GetParameterStringValue(IConnector connector, long parameterId, string defaultValue, out bool hadQuotes)
        {
            return GetParameterStringValue(connector.HostParameterSet, parameterId, defaultValue, out hadQuotes);
        }

        /// <summary>
        /// Retrieves the value of a string parameter.
        /// </summary>
        /// <param name="paramSet">The parameter set.</param>
        /// <param name="parameterId">The parameter id.</param>
        /// <param name="defaultValue">The default value to use if the value could not be resolved.</param>
        /// <returns>The value.</returns>
        public static string GetParameterStringValue(IParameterSet paramSet, long parameterId, string defaultValue)
        {
            bool hadQuotes;
            return GetParameterStringValue(paramSet, parameterId, defaultValue, out hadQuotes);
        }

        /// <summary>
        /// Retrieves the value of a string parameter.
        /// </summary>
        /// <param name="paramSet">The parameter set.</param>
        /// <param name="parameterId">The parameter id.</param>
        /// <param name="defaultValue">The default value to use if the value could not be resolved.</param>
        /// <param name="hadQuotes">Whether the parameter had quotes.</param>
        /// <returns>The value.</returns>
        public static string GetParameterStringValue(IParameterSet paramSet, long parameterId, string defaultValue, out bool hadQuotes)
        {
            // A null defaultValue with a missing parameter makes StartsWith throw.
            var value = paramSet != null && paramSet.Contains(parameterId) ? paramSet.GetParameter(parameterId).Value : defaultValue;

            // Only single quotes are detected and stripped.
            hadQuotes = value.StartsWith("'") && value.EndsWith("'");
            return value.Trim('\'');
        }

        /// <summary>
        /// Gets the state of scheduling for the device.
        /// </summary>
        /// <param name="connectorObject">The connector object.</param>
        /// <param name="isRootObject">Whether the device object is a root device object.</param>
        /// <param name="taskNames">Name of the task or tasks.</param>
        /// <param name="timeInterval">The time interval.</param>
        /// <param name="taskGuid">The task's IObject ObjectGuid.</param>
        /// <returns>The scheduling state.</returns>
        public static SchedulingState GetSchedulingState(IDeviceObject connectorObject, bool isRootObject, out string taskNames, out IecTimeInterval timeInterval, out Guid taskGuid)
        {
            taskNames = null;
            timeInterval = null;
            taskGuid = Guid.Empty;

            Dictionary<Guid, Tuple<string, int>> scheduledTasks = GetScheduledTasks(connectorObject, isRootObject);

            // The checks run in order of priority: no task, several tasks, several calls,
            // freewheeling, an unparseable interval, and then an interval that is too fast.
            if (scheduledTasks.Count == 0)
            {
                return SchedulingState.NotScheduled;
            }
            else if (scheduledTasks.Count > 1)
            {
                taskNames = string.Join(", ", scheduledTasks.Keys.Select(k => APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.PrimaryProjectHandle, k).Name));
                return SchedulingState.MultipleTasks;
            }

            taskGuid = scheduledTasks.Keys.First();
            taskNames = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.PrimaryProjectHandle, taskGuid).Name;

            if (scheduledTasks[taskGuid].Item2 > 1)
            {
                return SchedulingState.MultipleCalls;
            }

            // Freewheeling
            if (scheduledTasks[taskGuid].Item1.ToLower() == FreewheelingIntervalString)
            {
                return SchedulingState.Freewheeling;
            }

            if (!IecTimeInterval.TryParse(scheduledTasks[taskGuid].Item1, out timeInterval))
            {
                return SchedulingState.Invalid;
            }
            else if (timeInterval.TotalMicroseconds() <= 500)
            {
                return SchedulingState.TooFast;
            }
            // Finally, if we get this far, we're correct.
            return SchedulingState.Correct;
        }

        /// <summary>
        /// Sets the parameter value as a bool, to be stored as a string.
        /// </summary>
        /// <param name="connector">The connector.</param>
        /// <param name="parameterId">The parameter id.</param>
        /// <param name="value">The value.</param>
        public static void SetParameterBooleanValue(IConnector connector, long parameterId, bool value)
        {
            SetParameterBooleanValue(connector.HostParameterSet, parameterId, value);
        }

        /// <summary>
        /// Sets the parameter value as a bool, to be stored as a string.
        /// </summary>
        /// <param name="paramSet">The parameter set.</param>
        /// <param name="parameterId">The parameter id.</param>
        /// <param name="value">The value.</param>
        public static void SetParameterBooleanValue(IParameterSet paramSet, long parameterId, bool value)
        {
            // Booleans are stored in upper case, "TRUE" and "FALSE".
            SetParameterStringValue(paramSet, parameterId, value.ToString().ToUpper());
        }

        /// <summary>
        /// Sets the parameter value as a decimal, to be stored as a string.
        /// </summary>
        /// <param name="connector">The connector.</param>
        /// <param name="parameterId">The parameter id.</param>
        /// <param name="value">The value.</param>
        public static void SetParameterDecimalValue(IConnector connector, long parameterId, decimal value)
        {
            SetParameterDecimalValue(connector.HostParameterSet, parameterId, value);
        }

        /// <summary>
        /// Sets the parameter value as a decimal, to be stored as a string.
        /// </summary>
        /// <param name="paramSet">The parameter set.</param>
        /// <param name="parameterId">The parameter id.</param>
        /// <param name="value">The value.</param>
        public static void SetParameterDecimalValue(IParameterSet paramSet, long parameterId, decimal value)
        {
            SetParameterStringValue(paramSet, parameterId, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Sets the parameter value as a string.
        /// </summary>
        /// <param name="connector">The connector.</param>
        /// <param name="parameterId">The parameter id.</param>
        /// <param name="value">The value.</param>
        public static void SetParameterStringValue(IConnector connector, long parameterId, string value)
        {
            SetParameterStringValue(connector.HostParameterSet, parameterId, value);
        }

        /// <summary>
        /// Sets the parameter value as a string.
        /// </summary>
        /// <param name="paramSet">The parameter set.</param>
        /// <param name="parameterId">The parameter id.</param>
        /// <param name="value">The value.</param>
        public static void SetParameterStringValue(IParameterSet paramSet, long parameterId, string value)
        {
            // Writing only when the value differs avoids needless change notifications; a missing
            // parameter is silently ignored.
            if (paramSet != null && paramSet.Contains(parameterId) && paramSet.GetParameter(parameterId).Value != value)
            {
                paramSet.GetParameter(parameterId).Value = value;
            }
        }

        /// <summary>
        /// Sets the tool tip.
        /// </summary>
        /// <param name="toolTip">The tool tip.</param>
        /// <param name="ctrl">The CTRL.</param>
        /// <param name="tipText">The tip text.</param>
        /// <param name="popDelay">The pop delay.</param>
        public static void SetToolTip(ToolTip toolTip, Control ctrl, string tipText, int popDelay = 30000)
        {
            // The tip is cleared first so that the new text replaces the old one. The popDelay
            // argument is not applied.
            toolTip.SetToolTip(ctrl, string.Empty);
            toolTip.SetToolTip(ctrl, tipText);
        }

        /// <summary>
        /// Determine whether the current device is a FastDrive product.
        /// </summary>
        /// <param name="deviceIdentification">The device identification.</param>
        /// <returns>True if the device supports PLCopen; otherwise, False.</returns>
        public static bool FastDriveSupportsPLCopen(IDeviceIdentification deviceIdentification)
        {
            return !DeviceHelper.IsDeviceElevator(deviceIdentification);
        }

        /// <summary>
        /// Try to get an IEditorView ancestor of the given Control.
        /// </summary>
        /// <param name="page">The Control on which this method is run. Expected to not be null.</param>
        /// <param name="ancestor">In the TRUE case, set to the discovered IEditorView ancestor of page. Expected not to be null in that case, either. In a FALSE case, set to NULL.</param>
        /// <returns>True if and only if an IEditorView ancestor was found and stored in ancestor. Determines usage of ancestor.</returns>
        private static bool TryGetAncestorEditor(Control page, out IEditorView ancestor)
        {
            Control p = page;
            while (p != null)
            {
                ancestor = p as IEditorView;
                if (ancestor == null)
                {
                    p = p.Parent;
                }
                else
                {
                    return true;
                }
            }
            ancestor = null;
            return false;
        }

        /// <summary>
        /// Update the properties view if the current axis edit view is in front.
        /// </summary>
        /// <param name="propertyView">The properties view.</param>
        /// <param name="updatingPage">The page requesting the update.</param>
        public static void UpdatePropertiesView(this IPropertyViewEx3 propertyView, IAxisEditorPage updatingPage)
        {
            IFrame frame = APEnvironment.Engine.Frame;
            // The property view is refreshed only when this page's editor is the one in front.
            if (propertyView != null && TryGetAncestorEditor(updatingPage as Control, out IEditorView thisEditorView) && frame.EditorViewInFront == thisEditorView)
            {
                propertyView.CheckEditorViewInFront();
                propertyView.SetPropertyModelProvider(updatingPage);
                propertyView.UpdateModel();
            }
        }

        /// <summary>
        /// Gets the hexadecimal string value from a given decimal value.
        /// </summary>
        /// <param name="decValueString">The decimal value in converted from string.</param>
        /// <param name="prefix">The prefix to use.</param>
        /// <param name="hexValueString">The value in hexadecimal notation.</param>
        /// <returns>True, if value can be converted else false.</returns>
        public static bool GetHexStringFromDecimal(string decValueString, string prefix, out string hexValueString)
        {
            if (long.TryParse(decValueString, out long parameterIntValue))
            {
                // Example: "255" with prefix "0x" gives "0xFF". Unparseable input gives the prefix
                // followed by "0" and false.
                hexValueString = prefix + parameterIntValue.ToString("x").ToUpper();
                return true;
            }
            hexValueString = prefix + "0";
            return false;
        }

        /// <summary>
        /// Gets Available Controller IDs to be displayed in the controller Id combo-box.
        /// </summary>
        /// <param name="con">The Axispool Connector for the Controller.</param>
        /// <param name="ignoreCurrent">Option to Ignore Current ControllerID.</param>
        /// <returns>List of Controller IDs as available in Axis Pool.</returns>
        public static List<string> GetAvailableControllerIDs(IConnector con, bool ignoreCurrent = false)
        {
            var activeControllerIds = new List<string>();
            // With ignoreCurrent, Guid.Empty matches no device, so the current controller's ID
            // also counts as taken.
            Guid currentControllerId = ignoreCurrent ? Guid.Empty : con.GetDeviceObject().MetaObject.ObjectGuid;
            var axisDevices = ProjectHelper.FindAllObjects<IDeviceObject>().Where(d => d.DeviceIdentification.Type == 45004 && d.MetaObject.ObjectGuid != currentControllerId);
            foreach (var ax in axisDevices)
            {
                var controllerId = GetParameterStringValue(ax.Connectors[0], 450040000L, "0");
                if (controllerId != "0")
                {
                    activeControllerIds.Add(controllerId);
                }
            }
            // Parameter 450040004 gives the highest controller ID; the list runs from 1 to that
            // value, minus the IDs already used.
            string maxVal = con.HostParameterSet.GetParameter(450040004L).Value ?? "10";
            var ctrlIdRange = new List<string>();
            for (int i = 1; i <= int.Parse(maxVal); i++)
            {
                ctrlIdRange.Add(i.ToString());
            }
            return ctrlIdRange.Except(activeControllerIds).ToList();
        }
    }
}
