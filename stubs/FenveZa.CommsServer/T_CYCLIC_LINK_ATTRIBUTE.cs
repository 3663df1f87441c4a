// Stand-in for the maker's comms server library: an attribute of a cyclic link that a drive reports.
namespace FenveZa.CommsServer
{
    public enum T_CYCLIC_LINK_ATTRIBUTE
    {
        CLLA_STATUS,
        CLLA_CURRENT_SOURCE_OUTPUT_ID,
        CLLA_CURRENT_DESTINATION_INPUT_ID,
        CLLA_CURRENT_DESTINATION_INPUT_OFFSET,
        CLLA_TO_SIZE,
        CLLA_FROM_SIZE,
        CLLA_OBJ_DESTINATION_INPUT_ID,
        CLLA_OBJ_DESTINATION_OFFSET,
        CLLA_OBJ_SOURCE_OUTPUT_ID,
        CLLA_OBJ_SOURCE_OFFSET,
        CLLA_OBJ_SOURCE_OFFSET_TO,
        CLLA_OBJ_DESTINATION_INPUT_ID_2,
        CLLA_OBJ_SOURCE_OUTPUT_ID_2,
        CLLA_TIMEOUT_MASK,
        CLLA_CPT_INT,
        CLLA_CPT_OVR_INT,
        CLLA_CPT_BYTERY_OVR,
        CLLA_CPT_FRAME,
        LinkStatus = CLLA_STATUS,
        State,
        Synchronised,
        TransportAddress,
        SamplePeriod,
        MotionEngineCycleOffset,
        LateDataCounter,
        TimeoutCounter,
        SyncLostCounter,
        ResyncCounter,
        ReceiverLostCounter,
        NetworkDownCounter,
    }
}
