namespace ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway
{
    public enum MonitoringErrors : byte
    {
        /// <summary>
        /// Values are implicit from 0 up to MONITORING_ERR_FORCE_FAILED, in this exact order.
        /// Inserting or reordering members changes the byte codes. MONITORING_ERR_UNKNOWN is pinned
        /// at 0xFF apart from the rest.
        /// </summary>
        MONITORING_ERR_OK,
        MONITORING_ERR_INVALID_AREA,
        MONITORING_ERR_UNSUPPORTED_DATATYPE,
        MONITORING_ERR_SIZE_0,
        MONITORING_ERR_NOBP,
        MONITORING_ERR_INVALID_POINTER,
        MONITORING_ERR_NESTING_DEPTH,
        MONITORING_ERR_NO_CONSISTENCY,
        MONITORING_ERR_BUFFERSIZE_EXCEEDED,
        MONITORING_ERR_INVALID_INDEX,
        MONITORING_ERR_UNSUPPORTED_OPERATOR,
        MONITORING_ERR_OPERATION_DENIED,    ///< Monitoring exception -  breakpoint, watchdog reset, .....
        MONITORING_ERR_EXCEPTION,    ///< Expression exception -  e.g. out of boundaries
        MONITORING_ERR_STACK_OVERFLOW,  ///< Expression stack overflow
        MONITORING_ERR_STACK_UNDERFLOW,///< Expression stack underflow
        MONITORING_ERR_IOPARAM,///< I/O mapping function block instance has invalid parameters (CmpCANMaster)
        MONITORING_ERR_DIVISIONBYZERO,///< Divison by zero
        MONITORING_ERR_INVALIDBRANCHOFFSET,///< estore_x64 Invalid EcmdBranch offset
        MONITORING_ERR_NOAPP, ///<Application not determined
        MONITORING_ERR_WRONGFUNCTION, ///<Specified restore function not compatible to restore from a source
        MONITORING_ERR_FORCE_FAILED,
        MONITORING_ERR_UNKNOWN = 0xFF
    }
}
