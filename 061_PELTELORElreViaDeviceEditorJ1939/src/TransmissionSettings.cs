/*
 * Holds the transmission settings of a J1939 item as public fields and turns its mode into the
 * localized texts of Strings and back, so the mode can be shown and picked as text in a grid. The
 * getter maps each of four TransmissionMode values to its text. The setter compares a written text
 * with the same four texts. Both directions read the texts through Strings when they run, so they
 * always use the culture set at that moment.
 */
using System;
using _3S.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    public class TransmissionSettings
    {

        // enumeration for transmission modus
        public byte byDestination;
        /// <summary>
        /// Set through TransmissionModeString from the grid's display strings.
        /// </summary>
        public TransmissionMode eMode;
        public UInt32 uiCycleTimeFactor;


        /// <summary>
        /// Each read and each write asks Strings again, so a text read before Strings.Culture
        /// changes is compared with the new texts afterwards; it then matches none of them and
        /// eMode stays as it was.
        /// </summary>
        public string TransmissionModeString
        {
            get 
            {
                switch (eMode)
                {
                    case TransmissionMode.CHANGE_OF_STATE:
                        return Strings.TransmissionModeCoS;
                    case TransmissionMode.APPLICATION_TRIGGERED:
                        return Strings.TransmissionModeTriggered;
                    case TransmissionMode.CYCLIC:
                        return Strings.TransmissionModeCyclic;
                    case TransmissionMode.ON_REQUEST:
                        return Strings.TransmissionModeOnRequest; 
                    // A mode with no display string gives an empty string.
                    default:
                        return string.Empty;
                }
            }
            // The checks run in a different order from the getter's cases: CoS, Cyclic, OnRequest,
            // Triggered. If two localized texts were equal, the earlier check here would win, and
            // the later mode could not be set by text.
            set
            {
                // Matching is exact against the localized strings. An unknown string leaves eMode
                // unchanged, and null throws.
                if (value.Equals(Strings.TransmissionModeCoS))
                {
                        eMode = TransmissionMode.CHANGE_OF_STATE;
                        return;
                }

                else if (value.Equals(Strings.TransmissionModeCyclic))
                {
                        eMode = TransmissionMode.CYCLIC;
                        return; 
                }

                else if (value.Equals(Strings.TransmissionModeOnRequest))
                {
                        eMode = TransmissionMode.ON_REQUEST;
                        return;
                }

                else if (value.Equals(Strings.TransmissionModeTriggered))
                {
                    eMode = TransmissionMode.APPLICATION_TRIGGERED;
                    return;
                }
            }

        }

    }
}
