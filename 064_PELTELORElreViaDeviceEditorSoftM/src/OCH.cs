using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using _3S.ElreVia.Controls;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.Engineering;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.LazyLoading;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.LanguageModel;
using _3S.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
    /// <summary>
    /// Online Communication Helper
    /// </summary>
    static class OCH
    {
        /// <summary>
        /// Create online varrefs for a list of "var, func" 
        /// </summary>
        public static IList<IOnlineVarRef> CreateWatches(IEnumerable<Tuple<string,OnlineVarRefEventHandler>> vars, ISMDeviceContext smc, string stDriveInstPath)
        {
            // Returned even when nothing could be watched, so callers always get a list to pass to
            // Suspend, Resume or ReleaseWatches; it is never null.
            List<IOnlineVarRef> result = new List<IOnlineVarRef>();
            // Without a device or a known application there is nothing to watch, so an empty list
            // comes back and no handler is called.
            if (smc.GetDevice(false) == null || smc.GetAppGuid() == Guid.Empty)
                return result;
            foreach( var var in vars )
            {
                // A variable that fails to resolve or watch is skipped, so the result can hold
                // fewer watches than vars were passed in.
                try
                {
                    // The variable is addressed by its full path, e.g. a drive path "Drive1" and
                    // member "wState" give "Drive1.wState".
                    IVarRef vr = VarReferenceHelper.GetVarReference(smc, stDriveInstPath + "." + var.Item1);
                    var ovr = ((IOnlineManager)APEnvironment.OnlineMgr).CreateWatch(vr);
                    // The handler is attached before the watch is added to the result, so every
                    // returned watch has its handler; the direct call below fills the display
                    // before any change arrives.
                    ovr.Changed += var.Item2;
                    result.Add(ovr);
                    // Initial invocation to set default values in the textboxes. If the watch cannot receive some values, e.g. if offline or the ovr has state <incompatible>, then we need to call with empty values
                    var.Item2(ovr); 
                }
                catch { }
            }
            return result;
        }

        /// <summary>
        /// Write online varref from axis struct
        /// </summary>
        public static bool WriteValue(string var, ISMDeviceContext smc, string stDriveInstPath, object o)
        {
            // Any failure while resolving, watching or writing is turned into a false return
            // instead of an exception.
            try
            {
                IVarRef vr = VarReferenceHelper.GetVarReference(smc, stDriveInstPath + "." + var);
                // The watch made here is only used to carry the prepared value into WriteVariables
                // and is never released in this method.
                var ovr = ((IOnlineManager)APEnvironment.OnlineMgr).CreateWatch(vr);
                ovr.PreparedValue = o;
                Guid appGuid = smc.GetAppGuid();
                var app = ((IOnlineManager)APEnvironment.OnlineMgr).GetApplication(appGuid);
                app.WriteVariables(new[]{ovr});
                return true;
            }
            catch
            { }
            return false;
        }

        /// <summary>
        /// Release a set of watches
        /// </summary>
        public static void ReleaseWatches(IEnumerable<IOnlineVarRef> ovrs)
        {
            foreach (var ovr in ovrs)
            {
                ovr.Release();
            }
        }

        /// <summary>
        /// Suspend monitoring of the IOnlineVarRefs
        /// </summary>
        public static void SuspendWatches(IEnumerable<IOnlineVarRef> ovrs)
        {
            foreach (var ovr in ovrs)
            {
                ovr.SuspendMonitoring();
            }
        }

        /// <summary>
        /// Resume monitoring of the IOnlineVarRefs
        /// </summary>
        public static void ResumeWatches(IEnumerable<IOnlineVarRef> ovrs)
        {
            foreach (var ovr in ovrs)
            {
                ovr.ResumeMonitoring();
            }
        }

        /// <summary>
        /// Translates the bCommunictionState value into 
        /// ErrorClass "Config","Communication","Fault" and 
        /// Description including blanks and descriptive state values
        /// </summary>
        public static string TranslateCommunicationState(IOnlineVarRef varRef)
        {
            // Only a ushort is translated; any other value type gives an empty string.
            if (varRef.Value.GetType() != typeof(ushort))
                return ""; //Unknown communication state
            StringBuilder translation = new StringBuilder();
            var state = (ushort)varRef.Value;
            switch (state)
            {
                //Config States
                case 0xFFFF:
                    translation.Append(Strings.CommunicationState_FFFF);
                    break;
                // The e >= 0 test always holds for a ushort; this case covers 0 to 9.
                case ushort e when e >= 0 && e < 10:
                    translation.Append(Strings.CommunicationState_0_9);
                    break;
                //Communication States
                case ushort e when e >= 10 && e < 20:
                    translation.Append(Strings.CommunicationState_10_19);
                    break;
                case ushort e when e >= 20 && e < 30:
                    translation.Append(Strings.CommunicationState_20_29);
                    break;
                //Error States
                case ushort e when e >= 80 && e < 89:
                    translation.Append(Strings.CommunicationState_80_89);
                    break;
                case ushort e when e >= 90 && e < 100:
                    translation.Append(Strings.CommunicationState_90);
                    break;
                case ushort e when e == 100:
                    translation.Append(Strings.CommunicationState_100);
                    break;
                case ushort e when e >= 200 && e <= 210:
                    translation.Append(Strings.CommunicationState_200_210);
                    break;
                case ushort e when e >= 1000:
                    translation.Append(Strings.CommunicationState_1000);
                    break;
                // Gaps such as 30 to 79, 101 to 199 and 211 to 999 reach this default.
                default:
                    translation.Append(Strings.CommunicationState_unknown);
                    break;
            }
            // The raw number is always appended, e.g. state 15 gives the 10-19 text followed by "
            // (15)".
            translation.AppendFormat(@" ({0})", state);
            return translation.ToString();
        }

        /// <summary>
        /// Translates the eAxisState into textual descriptions.
        /// Mind that AXIS_REF_SM3 results in strings in the varRef.Value. For AXIS_REF (and all other encoders) short integer values are reported.
        /// </summary>
        public static string TranslateAxisState(IOnlineVarRef varRef)
        {
            // SafeTransferMange return the eOnlineTextAxisState as text of the eOnlineAxisState
            object val = varRef.Value;
            // Axis states reported as short numbers are mapped to fixed English names; string
            // values are passed through unchanged.
            if (val.GetType() == typeof(short))
                switch ((short)val)
                {
                    case 0: return "power off";
                    case 1: return "errorstop";
                    case 2: return "stopping";
                    case 3: return "standstill";
                    case 4: return "discrete motion";
                    case 5: return "continuous motion";
                    case 6: return "synchronized motion";
                    case 7: return "homing";
                    default: return "<invalid>";
                }
            else if (val.GetType() == typeof(string))
                return (string)val;
            else
                return "<invalid type>";
        }

        /// <summary>
        /// Value to string value
        /// </summary>
        public static string VarRefValToStr(IOnlineVarRef varRef)
        {
            return varRef.Value.ToString();
        }

        /// <summary>
        /// Value to string value and hex value
        /// </summary>
        public static string VarRefValToStrAndHex(IOnlineVarRef varRef)
        {
            // The value must already be a uint, since the cast unboxes it; for 255 the result is
            // "255 [16#000000FF]".
            return string.Format("{0} [16#{0:X8}]", (uint)varRef.Value);
        }

        /// <summary>
        /// create filter func
        /// </summary>
        public static Func<IOnlineVarRef, string> StateFilter(Func<IOnlineVarRef, string> h)
        {
            return varRef =>
            {
                // Any state other than Ok is shown as "<State>" and h is not called, so h only
                // runs on watches in the Ok state.
                return varRef.State != VarRefState.Ok ? string.Format("<{0}>", varRef.State) : h(varRef);
            };
        }
    }
}
