/*
 * Two multi-binding converters for link monitoring. StateAndCommsConverter shows an enum's
 * description while comms are Ok, and "No Comms" otherwise. SummarisedLinkStatusConverter collects
 * seven bound values and asks LinkStateHelper for a link state. It then stores that state on the
 * bound OnlineLinkSubPanel and returns the matching fault message.
 */
using System;
using System.ComponentModel;
using System.Windows.Data;
using FenveZa.OfflineCyclicData.Tabs.Panels;
using FenveZa.OfflineCyclicData.Utils;

namespace FenveZa.OfflineCyclicData.Converters
{
    class StateAndCommsConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns an empty string unless there are exactly two values, the first is an enum
            // and the second is a CommsState.
            if(values.Length == 2)
            {
                var enumValue = values[0] as Enum;
                if (enumValue != null)
                {
                    var comms = values[1];
                    if (comms is Monitoring.CommsState)
                    {
                        var commsState = (Monitoring.CommsState)comms;

                        if (commsState == Monitoring.CommsState.Ok)
                        {
                            return GetEnumDescription(enumValue);
                        }
                        else
                        {
                            return "No Comms";
                        }
                    }
                }
            }

            return string.Empty;
        }
       
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        internal static string GetEnumDescription(Enum enumObj)
        {
            // Only the first custom attribute on the enum field is checked. No attributes gives
            // the member name, a DescriptionAttribute gives its text, and any other attribute
            // gives an empty string. The value must match a named member, because GetField finds
            // no field for other values.
            var attribs = enumObj.GetType().GetField(enumObj.ToString()).GetCustomAttributes(false);
            if (attribs.Length == 0)
            {
                return enumObj.ToString();
            }
            var du = attribs[0] as DescriptionAttribute;
            if (du != null)
            {
                return du.Description;
            }
            return string.Empty;
        }
    }

    class SummarisedLinkStatusConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Expects seven values in a fixed order: show-inputs flag, show-outputs flag, comms
            // state and link status, then link state at index 5 and the panel at index 6. If any
            // checked value has the wrong type, the result is "No status detail available".
            if (values.Length == 7)
            {
                bool showInputs;
                bool showOutputs;
                
                var showInputsVal = values[0];
                if (showInputsVal is bool)
                {
                    showInputs = (bool)showInputsVal;
                }
                else
                {
                    return "No status detail available";
                }
                var showOutputsVal = values[1];
                if (showOutputsVal is bool)
                {
                    showOutputs = (bool)showOutputsVal;
                }
                else
                {
                    return "No status detail available";
                }

                var commsStateVal = values[2];
                Monitoring.CommsState commsState;
                if (commsStateVal is Monitoring.CommsState)
                {
                    commsState = (Monitoring.CommsState)commsStateVal;
                }
                else
                {
                    return "No status detail available";
                }

                var linkStatus = values[3] as Monitoring.LinkStatus;           
                if (linkStatus == null)
                {
                    return "No status detail available";
                }

                Monitoring.CyclicLinkState linkState;
                var linkStateVal = values[5];
                if (linkStateVal is Monitoring.CyclicLinkState)
                {
                    linkState = (Monitoring.CyclicLinkState)linkStateVal;
                }
                else
                {
                    return "No status detail available";
                }

                var strObj = values[6] as OnlineLinkSubPanel;
         
                if (strObj == null)
                {
                    return "No status detail available";
                }           

                // An Unknown comms state falls back to the state reported by the panel's own
                // device monitor.
                if (commsState == Monitoring.CommsState.Unknown)
                {
                    commsState = strObj.MonitoredLinkVm.DeviceMonitor.Operational.CommsState;
                }

                var state = LinkStateHelper.DetermineState(
                    showOutputs,
                    strObj.IsTransmitter,
                    linkStatus.IsSync,
                    (int)linkState,
                    linkStatus.RawValue,
                    commsState,
                    linkStatus.LateDataCounterIncremented);

                // Converting also writes the result onto the panel, so its LinkStateGroup is
                // refreshed whenever any bound value changes.
                strObj.LinkStateGroup = state;

                // FaultID indexes the message table, and a blank entry is shown as "N/A".
                var msg = LinkStateHelper.FaultMessages[state.FaultID];

                return string.IsNullOrWhiteSpace(msg) ? "N/A" : msg;
            }

            return "No status detail available";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
