using System;
using System.Collections.Generic;
using System.ComponentModel;

using FenveZa.OfflineCyclicData.Controls.Links.ViewModel;
using FenveZa.OfflineCyclicData.Monitoring;
using FenveZa.OfflineCyclicData.ViewModel.Tooltips;
using System.Windows.Media;

namespace FenveZa.OfflineCyclicData.Utils
{
    /// <summary>
    /// This class used to determine the state and what the solution is
    /// </summary>
    public static class LinkStateHelper
    {
        /// <summary>
        /// Enum that represents the state for display purposes
        /// </summary>
        public enum E_STATE
        {
            [Description("Running")]
            GOOD,
            [Description("In Progress")]
            IN_PROGRESS,
            [Description("Error")]
            ERROR,
            [Description("None")]
            NONE
        }

        #region Bit map status
        /// <summary>
        /// Bit positions for cyclic link status
        /// </summary>
        private enum T_CYC_STATUS_BITS
        {
            /// <summary>Signal data update is running </summary>
            CYC_STATUS_RUNNING = 0,

            /// <summary>Communication time out. </summary>
            CYC_STATUS_TIMEOUT = 1,

            /// <summary> Data arrived late. </summary>
            CYC_STATUS_DATA_LATE = 2,

            /// <summary> Synchronisation lost. </summary>
            CYC_STATUS_SYNC_LOST = 3,

            /// <summary> Signals sent to each receiver are arriving at a different weighted average time</summary>
            CYC_STATUS_RECEIVER_LOST = 4,

            /// <summary> Receiver has changed its address since last computed</summary>
            CYC_STATUS_RECEIVER_ADDR_CHANGED = 5,

            /// <summary> New data has arrived.  </summary>
            CYC_STATUS_NEW_DATA = 6,

            /// <summary> Data arrived too early.  </summary>
            CYC_STATUS_DATA_EARLY = 7,

            /// <summary> This should never happen if firmware check carried out in the link configuration. Sent to transmitter if receiver is running different sync (based on address) from transmitter</summary>
            CYC_STATUS_RESYNC = 8,

            /// <summary> Processing AT demand</summary>
            CYC_STATUS_PROCESS_AT = 9,

            /// <summary> Device has been restarted while Application PLC was controlling link state - if link was running it is stopped. Restart it by re-enabling link in PLC</summary>
            CYC_STATUS_RESTART = 10,

            /// <summary> Network not available</summary>
            CYC_STATUS_NETWORK_DOWN = 11,

            /// <summary> Network configured but drive does not control the synchronisation</summary>
            CYC_STATUS_DRIVE_SYNC_LOST = 12
        }
        #endregion

        #region LinkState bit map status
        /// <summary>
        /// Identifier for cyclic link status
        /// </summary>
        enum T_LINK_API_STATE
        {
            /// <summary> Usused link</summary>
            LINK_STATE_NOT_IN_USE										= 0,

            /// <summary>  Link is stopped and link config is being edited, or new link added via set method</summary>
            LINK_STATE_EDIT												= 1,

            /// <summary> Link has been told to run so it is performing checks. This will occur if we add a new link with Enable to the set method </summary>
            LINK_STATE_VALIDATING										= 2,

            /// <summary> Link is running not in sync (op state) </summary>
            LINK_STATE_RUNNING__OP										= 3,

            /// <summary> Link is running and in sync (op state)</summary>
            LINK_STATE_RUNNING_SYNC__OP									= 4,

            /// <summary> Link state is in error</summary>
            LINK_STATE_IN_ERROR											= 5,

            /// <summary> Link will be removed after IfControlBits.Disable is called </summary>
            LINK_STATE_TO_DELETE										= 6,

            /// <summary>  Link is running not in sync (preop state)</summary>
            LINK_STATE_RUNNING__PREOP									= 7,

            /// <summary> Link is running and in sync (preop state) - need to be careful a new link cannot be created in this state because we have to delete and add the link that is in PreOp</summary>
            LINK_STATE_RUNNING_SYNC__PREOP								= 8,

            /// <summary> Link state is unknown because the link buffer not mapped - occurs on first monitoring</summary>
            LINK_STATE_UNKNOWN											= 9
        }
        #endregion

        #region Status description Ids
        /// <summary>
        /// Keys are the FaultID values set in StateIdToStateGroup; a renamed key there makes the
        /// lookup miss, and "None" maps to an empty message.
        /// </summary>
        public static Dictionary<string, string> FaultMessages = new Dictionary<string, string>
        {
            {"None","" },
            {"NoStatus","Unable to access status" },
            {"ConfigRejected","Configuration rejected" },
            {"NoNetwork","No network available" },
            {"WaitReceiver","Waiting for receiver" },
            {"DataTimeOut","Time out waiting for data" },
            {"WaitNewData","Waiting for new data" },
            {"DataLate","Data arrived late" },
            {"DataEarly","Data arrived too early" },
            {"SyncConfigError","Sync link configuration error" },
            {"NWSyncDriveError","Network can not synchronise drive" },
            {"SyncLost","Synchronisation from network lost" },
            {"NoClockSync","Clock can not synchronise" },
            {"NoLinkDevice","Link not available on device" },
            {"StatusMismatch","Status or comms error" },
            {"SyncPreop","Synchronisation in progress" }
        };

        /// <summary>
        /// Keys are the SolutionID values set in StateIdToStateGroup; both tables must be kept in
        /// step with that switch.
        /// </summary>
        public static Dictionary<string, string> SolutionMessages = new Dictionary<string, string>
        {
            {"None","" },
            {"CheckConnection","Check connection to device" },
            {"CheckFirmware","Check firmware version is latest" },
            {"DeviceDiff","Device different to that in project" },
            {"CheckDlLog","See download log for errors" },
            {"CheckNetworkIp","Check network is connected and ip address is valid" },
            {"RxMustAckData","The receiver must acknowledge before data is sent" },
            {"CheckTxTimeout","Check transmitter; increasing the timeout may be required" },
            {"IncTxDelay","Increase Network Delay on transmitter to allow more time through network" },
            {"ReduceTxDelay","Reduce Network Delay on the transmitter" },
            {"RetryConfig","Retry sending configuration" },
            {"SyncConflict","A conflict exists with controlling the drive synchronisation. Pr0.11.001 must be set to sync slot source" },
            {"CheckNetworkDevices","If problem persists check network between all devices and grandmaster" },
            {"ChgDelayMeasurement","Change Delay Measurement to 'P2P DELAY'" },
            {"DownloadConfig","Download the link configuration to the device or refer to menu 10 on the Ethernet module for Easy Mode" },
            {"RefreshCommsOrMonitor","Status conflict between link and device. Check connection to device and/or refresh monitor" },
            {"SyncInProg","Waiting for link to transition to operational state" }
        };
        #endregion

        /// <summary>
        /// Structure containing the state, the name of the fault, the name of the resolution & colour
        /// </summary>
        public struct T_STATE_GROUP
        {
            /// <summary>
            /// Display category; IN_PROGRESS is also used for warnings such as lost sync or a
            /// status mismatch.
            /// </summary>
            public E_STATE State;
            /// <summary>
            /// Key into FaultMessages.
            /// </summary>
            public string FaultID;
            /// <summary>
            /// Key into SolutionMessages.
            /// </summary>
            public string SolutionID;
            public SolidColorBrush StatusColour;
            /// <summary>
            /// Raw link state cast from the device value, or UNKNOWN when no link state was
            /// supplied.
            /// </summary>
            public CyclicLinkState GroupState;
        }


        /// <summary>
        /// Get the color corresponding to the status.
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static SolidColorBrush GetStatusColor(LinkStateHelper.E_STATE status)
        {
            // NONE and any other value give a transparent brush, so no indicator is drawn.
            switch (status)
            {
                case E_STATE.GOOD:
                    return BrushUtil.GetFromResources(IndicatorLevel.Good, true);
                case E_STATE.IN_PROGRESS:
                    return BrushUtil.GetFromResources(IndicatorLevel.Warning, true);
                case E_STATE.ERROR:
                    return BrushUtil.GetFromResources(IndicatorLevel.Error, true);
                default:
                    return System.Windows.Media.Brushes.Transparent;
            }
        }

        /// <summary>
        /// This finds a state based on the linkState.Id
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        private static T_STATE_GROUP StateIdToStateGroup(int Id, int? linkState)
        {
            // Every field is assigned on each path below, which a struct local needs before it can
            // be returned.
            T_STATE_GROUP group;
            if (linkState != null)
            {
                // The int is cast without a range check, so a value with no matching
                // CyclicLinkState member is kept as a bare number.
                group.GroupState = (CyclicLinkState)linkState;
            }
            else
            {
                group.GroupState = CyclicLinkState.Unknown;
            }

            // Ids 1 to 21 are produced by DetermineState; any other id, including 0, falls to the
            // default error with no fault text.
            switch (Id)
            {
                // Id 1 is set whenever comms are not connected.
                case 1:
                    {
                        group.State = E_STATE.ERROR;
                        group.FaultID = "NoStatus";
                        group.SolutionID = "CheckConnection";
                        group.StatusColour = BrushUtil.GetFromResources(IndicatorLevel.Error,false);
                        break;
                    }
                // Ids 2 and 5 both show as running; 2 comes from an operational device, 5 from a
                // link running in OP state.
                case 2:
                    {
                        group.State = E_STATE.GOOD;
                        group.FaultID = "None";
                        group.SolutionID = "None";
                        group.StatusColour = BrushUtil.GetFromResources(IndicatorLevel.Good, false);
                        break;
                    }
                case 3:
                    {
                        group.State = E_STATE.ERROR;
                        group.FaultID = "NoStatus";
                        group.SolutionID = "CheckFirmware";
                        group.StatusColour = BrushUtil.GetFromResources(IndicatorLevel.Error, false);
                        break;
                    }
                case 4:
                    {
                        group.State = E_STATE.ERROR;
                        group.FaultID = "NoStatus";
                        group.SolutionID = "DeviceDiff";
                        group.StatusColour = BrushUtil.GetFromResources(IndicatorLevel.Error, false);
                        break;
                    }
                case 5:
                    {
                        group.State = E_STATE.GOOD;
                        group.FaultID = "None";
                        group.SolutionID = "None";
                        group.StatusColour = BrushUtil.GetFromResources(IndicatorLevel.Good, false);
                        break;
                    }
                case 6:
                    {
                        group.State = E_STATE.ERROR;
                        group.FaultID = "ConfigRejected";
                        group.SolutionID = "CheckDlLog";
                        group.StatusColour = BrushUtil.GetFromResources(IndicatorLevel.Error, false);
                        break;
                    }
                case 7:
                    {
                        group.State = E_STATE.ERROR;
                        group.FaultID = "NoNetwork";
                        group.SolutionID = "CheckNetworkIp";
                        group.StatusColour = BrushUtil.GetFromResources(IndicatorLevel.Error, false);
                        break;
                    }
                case 8:
                    {
                        group.State = E_STATE.IN_PROGRESS;
                        group.FaultID = "WaitReceiver";
                        group.SolutionID = "RxMustAckData";
                        group.StatusColour = BrushUtil.GetFromResources(IndicatorLevel.Warning, false);
                        break;
                    }
                case 9:
                    {
                        group.State = E_STATE.ERROR;
                        group.FaultID = "DataTimeOut";
                        group.SolutionID = "CheckTxTimeout";
                        group.StatusColour = BrushUtil.GetFromResources(IndicatorLevel.Error, false);
                        break;
                    }
                // Id 10 is a transmitter that is not synchronised and has no receiver-lost bit; it
                // shows as in progress with no fault text.
                case 10:
                    {
                        group.State = E_STATE.IN_PROGRESS;
                        group.FaultID = "None";
                        group.SolutionID = "None";
                        group.StatusColour = BrushUtil.GetFromResources(IndicatorLevel.Warning, false);
                        break;
                    }
                case 11:
                    {
                        group.State = E_STATE.IN_PROGRESS;
                        group.FaultID = "WaitNewData";
                        group.SolutionID = "None";
                        group.StatusColour = BrushUtil.GetFromResources(IndicatorLevel.Warning, false);
                        break;
                    }
                case 12:
                    {
                        group.State = E_STATE.ERROR;
                        group.FaultID = "DataLate";
                        group.SolutionID = "IncTxDelay";
                        group.StatusColour = BrushUtil.GetFromResources(IndicatorLevel.Error, false);
                        break;
                    }
                case 13:
                    {
                        group.State = E_STATE.ERROR;
                        group.FaultID = "DataEarly";
                        group.SolutionID = "ReduceTxDelay";
                        group.StatusColour = BrushUtil.GetFromResources(IndicatorLevel.Error, false);
                        break;
                    }
                case 14:
                    {
                        group.State = E_STATE.ERROR;
                        group.FaultID = "SyncConfigError";
                        group.SolutionID = "RetryConfig";
                        group.StatusColour = BrushUtil.GetFromResources(IndicatorLevel.Error, false);
                        break;
                    }
                case 15:
                    {
                        group.State = E_STATE.ERROR;
                        group.FaultID = "NWSyncDriveError";
                        group.SolutionID = "SyncConflict";
                        group.StatusColour = BrushUtil.GetFromResources(IndicatorLevel.Error, false);
                        break;
                    }
                case 16:
                    {
                        group.State = E_STATE.IN_PROGRESS;
                        group.FaultID = "SyncLost";
                        group.SolutionID = "CheckNetworkDevices";
                        group.StatusColour = BrushUtil.GetFromResources(IndicatorLevel.Warning, false);
                        break;
                    }
                case 17:
                    {
                        group.State = E_STATE.ERROR;
                        group.FaultID = "NoClockSync";
                        group.SolutionID = "ChgDelayMeasurement";
                        group.StatusColour = BrushUtil.GetFromResources(IndicatorLevel.Error, false);
                        break;
                    }
                // Id 18 is the catch-all when no status rule matched.
                case 18:
                    {
                        group.State = E_STATE.IN_PROGRESS;
                        group.FaultID = "None";
                        group.SolutionID = "None";
                        group.StatusColour = BrushUtil.GetFromResources(IndicatorLevel.Warning, false);
                        break;
                    }
                case 19:
                    {
                        group.State = E_STATE.ERROR;
                        group.FaultID = "NoLinkDevice";
                        group.SolutionID = "DownloadConfig";
                        group.StatusColour = BrushUtil.GetFromResources(IndicatorLevel.Error, false);
                        break;
                    }
                case 20:
                    {
                        group.State = E_STATE.IN_PROGRESS;
                        group.FaultID = "StatusMismatch";
                        group.SolutionID = "RefreshCommsOrMonitor";
                        group.StatusColour = BrushUtil.GetFromResources(IndicatorLevel.Warning, false);
                        break;
                    }
                case 21:
                    {
                        group.State = E_STATE.IN_PROGRESS;
                        group.FaultID = "SyncPreop";
                        group.SolutionID = "SyncInProg";
                        group.StatusColour = BrushUtil.GetFromResources(IndicatorLevel.Warning, false);
                        break;
                    }
                // Unmapped ids show as an error with empty fault and solution text.
                default:
                    {
                        group.State = E_STATE.ERROR;
                        group.FaultID = "None";
                        group.SolutionID = "None";
                        group.StatusColour = BrushUtil.GetFromResources(IndicatorLevel.Error, false);
                        break;
                    }
            }

            return group;
        }

        /// <summary>
        /// User id to state
        /// </summary>
        /// <param name="stateGroupId"></param>
        /// <returns></returns>
        public static T_STATE_GROUP GetStateGroupById (int stateGroupId)
        {
            // No link state is passed, so GroupState is always UNKNOWN for groups fetched this
            // way.
            return StateIdToStateGroup(stateGroupId, null);
        }

        /// <summary>
        /// Returns the state of the link
        /// </summary>
        /// <param name="linkIsTx"></param>
        /// <returns></returns>
        public static T_STATE_GROUP DetermineState(bool deviceOperational, bool linkIsTx, bool linkIsSync, int linkState, int linkStatus, CommsState commsState, bool lateDataInc)
        {
            // 0 means no state has matched yet; the check after the main branches relies on this
            // value.
            int stateId = 0;
            // With these fixed values the firmware branch giving ids 3 and 4 and the clock branch
            // giving id 17 are never taken.
            bool b_fw_interface = true;
            bool b_fw_supports_2reg = true;
            bool b_regen = false;

            //determine state Id
            if (commsState != CommsState.Ok)
            {
                stateId = 1;
            }
            else if (!b_fw_interface)
            {
                if (b_fw_supports_2reg)
                {
                    stateId = 3;
                }
                else
                {
                    stateId = 4;
                }
            }
            else if (deviceOperational)
            {
                // Need to check here if the link is complete because following the warm boot 100403 adopts the status from the option slot which is link made (bit 1)
                // Device is running so set state based on link status reg (link running should be precondition for all other status)

                if (linkState == (int)T_LINK_API_STATE.LINK_STATE_NOT_IN_USE)               //link not in use
                {
                    // A link that is not in use is reported even when the device is operational.
                    stateId = 19; // "NoLinkDevice";
                }
                else if (linkIsSync && !linkIsTx && lateDataInc) //late data++ is only needed for rx
                {
                    stateId = 12; // "DataLate";
                }
                else
                {
                    stateId = 2; // "Ok";
                }
            }
            else
            {
                // Allow for status update to be late
                if ((linkState == (int)T_LINK_API_STATE.LINK_STATE_RUNNING__OP || linkState == (int)T_LINK_API_STATE.LINK_STATE_RUNNING_SYNC__OP) && (!lateDataInc))
                {
                    // A running link counts as good even if the device is not yet reported
                    // operational, unless the late data counter has gone up.
                    stateId = 5; // "Running";
                }
                else if (linkState == (int)T_LINK_API_STATE.LINK_STATE_EDIT || linkState == (int)T_LINK_API_STATE.LINK_STATE_IN_ERROR)
                {
                    stateId = 6; // "ConfigNotRun";
                }
                else if ((linkStatus & (1 << (int)T_CYC_STATUS_BITS.CYC_STATUS_NETWORK_DOWN)) != 0) // Use link status because it is downloaded to firmware
                {
                    // Set reg doesn't download the edit to the link, so if we reset the state, then it will
                    // set ok, and we cannot see the network down error message.  This allows us to have the
                    // graphical element, but to give the user more information about the state of the
                    // system.
                    // OP-POD - Just Report the error.
                    if (linkIsSync && commsState == CommsState.Ok && linkState == (int)T_LINK_API_STATE.LINK_STATE_RUNNING_SYNC__PREOP)
                    {
                        stateId = 21; //"SyncPreop";
                    }
                    else
                    {
                        stateId = 7; // "NoNetwork";
                    }
                }

                //the following statuses apply only when a link is not running
                else if (linkState == (int)T_LINK_API_STATE.LINK_STATE_NOT_IN_USE)      //link not in use
                {
                    stateId = 19; // "NoLinkDevice";
                }
                else if (linkIsTx)
                {
                    if ((linkStatus & (1 << (int)T_CYC_STATUS_BITS.CYC_STATUS_RECEIVER_LOST)) != 0)
                    {
                        stateId = 8; // "WaitingReceiver";
                    }
                    else if (!linkIsSync)
                    {
                        stateId = 10; // "TxWaitingNewData";
                    }
                }
                else //if rx
                {
                    // Bits are tested in order, so a timeout hides late, early and AT-processing
                    // bits that are set at the same time.
                    if ((linkStatus & (1 << (int)T_CYC_STATUS_BITS.CYC_STATUS_TIMEOUT)) != 0)
                    {
                        stateId = 9; //"DataTimeout";
                    }
                    else if (!linkIsSync)
                    {
                        stateId = 11; //"RxWaitingNewData";
                    }
                    else if (lateDataInc || (linkStatus & (1 << (int)T_CYC_STATUS_BITS.CYC_STATUS_DATA_LATE)) != 0)
                    {
                        stateId = 12; // "DataLate";
                    }
                    else if ((linkStatus & (1 << (int)T_CYC_STATUS_BITS.CYC_STATUS_DATA_EARLY)) != 0)
                    {
                        stateId = 13; // "DataEarly";
                    }
                    else if ((linkStatus & (1 << (int)T_CYC_STATUS_BITS.CYC_STATUS_PROCESS_AT)) != 0)
                    {
                        stateId = 14; //"SyncConfigError";
                    }
                }

            }

            //if the state has not been mapped and there is a candidate link device then check any more errors
            if (stateId == 0)
            {

                //Conflict - set this error regarldless of whether the fw_supports_2reg which will be no longer be supported in this future version
                if ((linkStatus & (1 << (int)T_CYC_STATUS_BITS.CYC_STATUS_DRIVE_SYNC_LOST)) != 0)
                {
                    stateId = 15; //"NWSyncDriveError";
                } 
                else if ((linkStatus & (1 << (int)T_CYC_STATUS_BITS.CYC_STATUS_SYNC_LOST)) != 0)
                {
                    stateId = 16; //"SyncLost";
                }

                //Clock repeater stuff
                else if (b_regen)
                {
                    stateId = 17; // "NoClockSync";
                }
                else if (linkState == (int)T_LINK_API_STATE.LINK_STATE_RUNNING_SYNC__PREOP)
                {
                    stateId = 21; // "SyncPreop";
                }

                //Catch all
                else
                {
                    stateId = 18; // "Unknown";
                }
            }

            return StateIdToStateGroup(stateId, linkState);
        }

        /// <summary>
        /// Errors outrank in-progress, and in-progress outranks OK; config errors outrank
        /// everything.
        /// </summary>
        public static C_STATUS DetermineConsolidatedStatus(bool configOk, bool? operational, int? txErrs, int? txInProgs, int? rxErrs, int? rxInProgs)
        {
            C_STATUS status;

            if (!configOk)
            {
                status.C_Status = ConsolidatedStatus.CONFIG_ERROR;
                status.C_StatusBrush = BrushUtil.GetFromResources(FenveZa.OfflineCyclicData.ViewModel.Tooltips.IndicatorLevel.Error, false);
                return status;
            }

            // Lifted comparisons on null ints are false, so null counts act as zero.
            if ((operational != null && operational == false) || txErrs > 0 || rxErrs > 0)
            {
                // Non-operational with no tx or rx errors falls through to the in-progress and OK
                // checks rather than returning an error.
                if (txErrs > 0 && rxErrs > 0)
                {
                    status.C_Status = ConsolidatedStatus.ERROR;
                    status.C_StatusBrush = BrushUtil.GetFromResources(FenveZa.OfflineCyclicData.ViewModel.Tooltips.IndicatorLevel.Error, false);
                    return status;
                }
                else if (txErrs > 0)
                {
                    status.C_Status = ConsolidatedStatus.ERROR_TX;
                    status.C_StatusBrush = BrushUtil.GetFromResources(FenveZa.OfflineCyclicData.ViewModel.Tooltips.IndicatorLevel.Error, false);
                    return status;
                }
                else if (rxErrs > 0)
                {
                    status.C_Status = ConsolidatedStatus.ERROR_RX;
                    status.C_StatusBrush = BrushUtil.GetFromResources(FenveZa.OfflineCyclicData.ViewModel.Tooltips.IndicatorLevel.Error, false);
                    return status;
                }

            }

            if (txInProgs > 0 || rxInProgs > 0)
            {
                if (txInProgs > 0 && rxInProgs > 0)
                {
                    status.C_Status = ConsolidatedStatus.IN_PROGRESS;
                    status.C_StatusBrush = BrushUtil.GetFromResources(FenveZa.OfflineCyclicData.ViewModel.Tooltips.IndicatorLevel.Warning, false);
                    return status;
                }
                else if (txInProgs > 0)
                {
                    status.C_Status = ConsolidatedStatus.IN_PROGRESS_TX;
                    status.C_StatusBrush = BrushUtil.GetFromResources(FenveZa.OfflineCyclicData.ViewModel.Tooltips.IndicatorLevel.Warning, false);
                    return status;
                }
                else if (rxInProgs > 0)
                {
                    status.C_Status = ConsolidatedStatus.IN_PROGRESS_RX;
                    status.C_StatusBrush = BrushUtil.GetFromResources(FenveZa.OfflineCyclicData.ViewModel.Tooltips.IndicatorLevel.Warning, false);
                    return status;
                }
            }

            // Only a null operational flag gives UNKNOWN; false with no counts reaches OK.
            if (operational == null)
            {
                status.C_Status = ConsolidatedStatus.UNKNOWN;
                status.C_StatusBrush = Brushes.LightGray;
            }
            else
            {
                status.C_Status = ConsolidatedStatus.OK;
                status.C_StatusBrush = BrushUtil.GetFromResources(FenveZa.OfflineCyclicData.ViewModel.Tooltips.IndicatorLevel.Good, false);
            }

            return status;
        }

        /// <summary>
        /// Result ids are cast to LogicalLinkState: 1 not in use, 2 running, 3 needs attention, 0
        /// undetermined.
        /// </summary>
        public static LogicalLinkState GetSimpleLinkState(bool configOk, bool linkIsTx, bool linkIsSync, int linkStatus)
        {
            int stateId = 0;

            if (!configOk)
            {
                stateId = 3;
            } 
            else if (linkIsTx)
            {
                 // linkStatus is compared against link state values here, not tested as status
                 // bits.
                 if (linkStatus == (int)T_LINK_API_STATE.LINK_STATE_RUNNING_SYNC__OP) //LINK_STATE_RUNNING_SYNC
                {
                    //Running Ok
                    stateId = 2;
                }
                else if (linkStatus == (int)T_LINK_API_STATE.LINK_STATE_NOT_IN_USE) //Link not in use
                {
                    //Not in use
                    stateId = 1;
                }
                else if (!linkIsSync)
                {
                    stateId = 2;
                }

            }
            else // Rx
            {
                if (linkStatus == (int)T_LINK_API_STATE.LINK_STATE_EDIT)
                    stateId = 3;
                else if (linkStatus == (int)T_LINK_API_STATE.LINK_STATE_NOT_IN_USE) //Link not in use
                    stateId = 1;
                else if (!linkIsSync) { 
                    stateId = 2;
                } 
                else 
                switch (linkStatus)
                {    
                case (int)T_LINK_API_STATE.LINK_STATE_VALIDATING:
                case (int)T_LINK_API_STATE.LINK_STATE_RUNNING__PREOP:
                case (int)T_LINK_API_STATE.LINK_STATE_UNKNOWN:
                    stateId = 3;
                    break;
                }
            }

            if (stateId == 0)
            {
                // Compares the whole value with the bit position 12, so it matches a link status
                // equal to 12, not the bit being set.
                if (linkStatus == (int)T_CYC_STATUS_BITS.CYC_STATUS_DRIVE_SYNC_LOST)
                    stateId = 3;
                else if (linkStatus == (int)T_LINK_API_STATE.LINK_STATE_RUNNING__OP)
                    stateId = 2;
                else if (linkStatus == (int)T_LINK_API_STATE.LINK_STATE_NOT_IN_USE) //Link not in use
                    stateId = 1;
            }
            // If nothing matched, 0 is returned as the LogicalLinkState.
            return (LogicalLinkState)stateId;
        }

    }
}
