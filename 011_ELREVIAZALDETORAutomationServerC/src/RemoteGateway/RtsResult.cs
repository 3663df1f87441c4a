namespace ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway
{
    /// <summary>
    /// CDS return code.
    /// </summary>
    public enum RtsResult : ushort
    {
        /// <summary>
        /// Enum is backed by ushort, so every code fits 0 to 65535 and the OEM range below ends
        /// exactly at ushort.MaxValue. Zero is the only success value; any other value is a failure
        /// or a pending state.
        /// </summary>
        ERR_OK = 0,
        /// <summary>
        /// General error
        /// </summary>
        ERR_FAILED = 1,
        /// <summary>
        /// Invalid parameter
        /// </summary>
        ERR_PARAMETER = 2,
        /// <summary>
        /// Service or function not initialized (e.g. not running)
        /// </summary>
        ERR_NOTINITIALIZED = 3,
        /// <summary>
        /// Incompatible versions
        /// </summary>
        ERR_VERSION = 4,
        /// <summary>
        /// Function aborted due to timeout
        /// </summary>
        ERR_TIMEOUT = 5,
        /// <summary>
        /// Not enough heap, buffers too small or other memory allocation problem
        /// </summary>
        ERR_NOBUFFER = 6,
        /// <summary>
        /// Cannot process request immediately
        /// </summary>
        ERR_PENDING = 10,
        /// <summary>
        /// No more requests possible
        /// </summary>
        ERR_NUMPENDING = 11,
        /// <summary>
        /// Function not implemented
        /// </summary>
        ERR_NOTIMPLEMENTED = 12,
        /// <summary>
        /// Reference or identifier pointing to nowhere, e.g. unexisting IEC object
        /// </summary>
        ERR_INVALIDID = 13,
        /// <summary>
        /// Table or buffer overflow, too many objects
        /// </summary>
        ERR_OVERFLOW = 14,
        /// <summary>
        /// Buffer too small
        /// </summary>
        ERR_BUFFERSIZE = 15,
        /// <summary>
        /// Sits between ERR_BUFFERSIZE and ERR_NOMEMORY, and the codes from 16 upward stay dense so
        /// the numbers match the runtime's own codes one to one.
        /// </summary>
        ERR_NO_OBJECT = 16,
        /// <summary>
        /// Restricted memory for object not sufficient, e.g. am - retain memory, non - retain memory etc.
        /// </summary>
        ERR_NOMEMORY = 17,
        /// <summary>
        /// Restricted memory for object not sufficient, e.g. am - retain memory, non - retain memory etc.
        /// </summary>
        ERR_NO_MEMORY = 17,
        /// <summary>
        /// ID already exists (its a duplicate)
        /// </summary>
        ERR_DUPLICATE = 18,
        /// <summary>
        /// Memory overwritten (block with bad signature found)
        /// </summary>
        ERR_MEMORY_OVERWRITE = 19,
        /// <summary>
        /// Indirect I/O static handle not resolvable
        /// </summary>
        ERR_INVALID_HANDLE = 20,
        /// <summary>
        /// End of object
        /// </summary>
        ERR_END_OF_OBJECT = 21,
        /// <summary>
        /// Change was executed without effect
        /// </summary>
        ERR_NO_CHANGE = 22,
        /// <summary>
        /// Interface to object not implemented
        /// </summary>
        ERR_INVALID_INTERFACE = 23,
        /// <summary>
        /// Function not supported
        /// </summary>
        ERR_NOT_SUPPORTED = 24,
        /// <summary>
        /// Incorrect access rights
        /// </summary>
        ERR_NO_ACCESS_RIGHTS = 25,
        /// <summary>
        /// Parameter is out of limits
        /// </summary>
        ERR_OUT_OF_LIMITS = 26,
        /// <summary>
        /// At least on list was not complete
        /// </summary>
        ERR_ENTRIES_REMAINING = 27,
        /// <summary>
        /// No valid session ID
        /// </summary>
        ERR_INVALID_SESSION_ID = 28,
        /// <summary>
        /// Exception occured
        /// </summary>
        ERR_EXCEPTION = 29,
        /// <summary>
        /// Firmware signature mismatch, general communication error with device, e.g. hash key for encryption differs on host and device
        /// </summary>
        ERR_SIGNATURE_MISMATCH = 30,
        /// <summary>
        /// Structure version mismatch (should be noted: STG only supports backward compatibility with structure version)
        /// </summary>
        ERR_VERSION_MISMATCH = 31,
        /// <summary>
        /// Datatype names do not match during bit access
        /// </summary>
        ERR_TYPE_MISMATCH = 32,
        /// <summary>
        /// Network node or object ID mismatch
        /// </summary>
        ERR_ID_MISMATCH = 33,
        /// <summary>
        /// Additional checksum does not fit, or general communication error with device 
        /// </summary>
        ERR_NO_CONSISTENCY = 34,
        /// <summary>
        /// Communication runs out of the update cycle
        /// </summary>
        ERR_NO_COMM_CYCLE = 35,
        /// <summary>
        /// Assigned task may not be suspended
        /// </summary>
        ERR_DONT_SUSPEND_TASK = 36,
        /// <summary>
        /// Couldn't lock memory region against modification
        /// </summary>
        ERR_MEMORY_LOCK_FAILED = 37,
        /// <summary>
        /// No valid license found
        /// </summary>
        ERR_LICENSE_MISSING = 38,
        /// <summary>
        /// Can't process requested operation (e.g. stop control from another location)
        /// </summary>
        ERR_OPERATION_DENIED = 39,
        /// <summary>
        /// Problems while reading or writing on the storage medium (FLASH, EEPROM) 
        /// </summary>
        ERR_DEVICE = 40,
        /// <summary>
        /// No more space on the logical target system
        /// </summary>
        ERR_DISK_FULL = 41,

        /// <summary>
        /// Codes 42 to 47 are left unassigned, so a value in that gap has no name and ToString
        /// returns the bare number.
        /// </summary>
        ERR_CRC_FAILED = 48,
        /// <summary>
        /// Follows ERR_CRC_FAILED; keep the numeric value fixed, because callers compare raw ushort
        /// codes received from the device.
        /// </summary>
        ERR_MEDIA_ERASE = 49,

        // -- CWS errors --
        ERR_FILE_ERROR = 50,

        /// <summary>
        /// Erroneous read request exceeds retain size
        /// </summary>
        ERR_NO_RETAIN_MEMORY = 51,

        // -- all "out of limits" error codes --
        ERR_OUT_OF_LIMITS_MIN = 52,

        /// <summary>
        /// ERR_OUT_OF_LIMITS_MIN and ERR_OUT_OF_LIMITS_MAX are individual codes next to the general
        /// ERR_OUT_OF_LIMITS at 26. They are not the bounds of a range.
        /// </summary>
        ERR_OUT_OF_LIMITS_MAX = 53,

        /// <summary>
        /// Buffer and supplied data counter not identical
        /// </summary>
        ERR_SIZE_MISMATCH = 54,

        /// <summary>
        /// Asynchronous request was stored, try again
        /// </summary>
        ERR_CALL_AGAIN = 55,
        /// <summary>
        /// No desire for action
        /// </summary>
        ERR_NOTHING_TO_DO = 56,
        /// <summary>
        /// Security checks like MD5 verification have been failed
        /// </summary>
        ERR_SECURITY_CHECKS_FAILED = 57,
        /// <summary>
        /// Invalid event sequence
        /// </summary>
        ERR_INVALID_SEQUENCE = 58,
        /// <summary>
        /// Reference is invalid
        /// </summary>
        ERR_INVALID_REFERENCE = 59,
        /// <summary>
        /// Conversion not successful
        /// </summary>
        ERR_CONVERSION_INCOMPLETE = 60,
        /// <summary>
        /// Too many retries in communication occurred
        /// </summary>
        ERR_TOO_MANY_RETRIES = 61,
        /// <summary>
        /// Alignment wrong
        /// </summary>
        ERR_ALIGNMENT = 62,

        // -- RtsAm ... --
        /// <summary>
        /// New password required, user should show PLC-SysPwChange dialog
        /// </summary>
        ERR_CHANGE_PASSWORD = 63,

        /// <summary>
        /// Current user is not unique in user management, user should show PLC-SysAuthenticate dialog
        /// </summary>
        ERR_REAUTHENTICATE = 64,

        /// <summary>
        /// No user is logged in, user should show Login dialog
        /// </summary>
        ERR_RELOGIN = 65,

        /// <summary>
        /// Invalid URL for command library settings
        /// </summary>
        ERR_INVALID_URL = 66,

        /// <summary>
        /// Specific node is in invalid state, e.g. redundancy mode not available on specific node
        /// </summary>
        ERR_INVALID_STATE = 67,

        /// <summary>
        /// Non target topology group user was used as SHA256 authentication user or vice versa. Error is signaled by Elrevia V3, if either GetServerVirtualIp is used with SHA256 authentication (due target topology group user is used internally)
        /// or GetZaldetorTargetSystemId with AM authentication (due non target topology group user is used internally)
        /// </summary>
        ERR_USER_MISMATCH = 68,

        /// <summary>
        /// Used by local broadcast activation, indicating that local user must be handled as not existing yet in order to exchange realm data through specific remote point of communication.
        /// </summary>
        ERR_NOT_READY_YET = 69,

        /// <summary>
        /// The codes from 70 to 75 have no summary, but they continue the dense user management
        /// block and must keep their values.
        /// </summary>
        ERR_ACTIVATE_USERMGMT = 70,

        ERR_NO_USERMGMT = 71,

        ERR_INVALID_ENCODING = 72,

        ERR_TARGET_MISMATCH = 73,

        ERR_CLIENT_IN_RO_MODE = 74,

        ERR_LICENSE_EXCEEDED = 75,

        // NET errors
        ERR_NET_FAILED = 256,
        /// <summary>
        /// Network codes start at 256 (0x100). Each subsystem owns its own block, for example SVC
        /// at 0x120, CLNT at 0x140, channel server at 0x180, channel client at 0x1A0 and gateway at
        /// 0x1C0.
        /// </summary>
        ERR_NET_NOTCONNECTED = 257,
        ERR_NET_MSGSIZE = 258,
        ERR_NET_NOROUTE = 259,
        ERR_NET_TIMEOUT = 260,
        ERR_NET_PKGINVALID = 261,
        ERR_NET_INVALIDADDR = 262,

        // SVC error codes
        ERR_SVC_PKGINVALID = 288,
        ERR_SVC_INVALIDSERVICE = 289,
        ERR_SVC_VERSION_MISMATCH = 290,

        // CLNT error codes
        ERR_CLNT_PKGINVALID = 320,

        // channel server error codes
        ERR_CHS_CHINVALID = 385,
        /// <summary>
        /// The channel server block begins at 385, not 384. ERR_CHS_NOTSERVER at 400 leaves 397 to
        /// 399 unused.
        /// </summary>
        ERR_CHS_TIMEOUT = 386,
        ERR_CHS_PROTOCOL = 387,
        ERR_CHS_CHECKSUM = 388,
        ERR_CHS_MODEHOST = 389,
        ERR_CHS_MODEPEER = 390,
        ERR_CHS_NUMCHANNELS = 391,
        ERR_CHS_CLOSED = 392,
        ERR_CHS_MESSAGESIZE = 393,
        ERR_CHS_REQNOTHANDLED = 394,
        ERR_CHS_SHUTDOWN = 395,
        ERR_CHS_ENCRYPTION_NOT_READY_YET = 396,

        ERR_CHS_NOTSERVER = 400,

        // NET channel client error codes
        ERR_CHC_CHINVALID = 417,
        /// <summary>
        /// The channel client codes mirror the channel server ones with an offset of 32. For
        /// example, ERR_CHS_TIMEOUT 386 plus 32 gives ERR_CHC_TIMEOUT 418.
        /// </summary>
        ERR_CHC_TIMEOUT = 418,
        ERR_CHC_PROTOCOL = 419,
        ERR_CHC_CHECKSUM = 420,
        ERR_CHC_MODEHOST = 421,
        ERR_CHC_MODEPEER = 422,
        ERR_CHC_NUMCHANNELS = 423,
        ERR_CHC_CLOSED = 424,
        ERR_CHC_MESSAGESIZE = 425,
        ERR_CHC_NOCHBUFFER = 426,

        // gateway error codes
        ERR_GW_INVALIDPKG = 448,
        ERR_GW_PROTOCOL = 449,
        ERR_GW_VERSION = 450,
        ERR_GW_NOAUTHMODULE = 451,
        ERR_GW_UNKNOWNCMD = 452,
        ERR_GW_REQCANCELED = 453,
        ERR_GW_REQUNKNOWN = 454,
        ERR_GW_CANCELFAILED = 455,
        ERR_GW_INVALIDCONN = 456,
        ERR_GW_NUMCONNECTIONS = 457,
        ERR_GW_PARAMETER_NOT_SUPPORTED = 458,
        ERR_GW_COMMAND_NOT_SUPPORTED = 459,
        ERR_GW_CLIENT_TIMEOUT = 460,
        ERR_GW_TIMEOUT = 461,

        // Simple sockets error codes
        ERR_SOCK_NOTINITIALIZED = 513,
        ERR_SOCK_NOTSOCKET = 514,
        ERR_SOCK_AFUNSUPPORTED = 515,
        ERR_SOCK_PROTOUNSUPPORTED = 516,
        ERR_SOCK_NOBUFFER = 517,
        ERR_SOCK_WOULDBLOCK = 518,
        ERR_SOCK_ADDRINUSE = 519,
        ERR_SOCK_ADDRNOTAVAILABLE = 520,
        ERR_SOCK_CONNREFUSED = 521,
        ERR_SOCK_TIMEDOUT = 522,
        ERR_SOCK_HOSTNOTFOUND = 523,
        ERR_SOCK_HOSTUNREACHABLE = 524,
        ERR_SOCK_ISCONNECTED = 525,
        ERR_SOCK_NOTCONNECTED = 526,
        ERR_SOCK_SHUTDOWN = 527,
        ERR_SOCK_MSGSIZE = 528,
        ERR_SOCK_CLOSED = 529,

        // level 7 error codes
        ERR_L7_TAG_MISSING = 768,
        ERR_L7_UNKNOWNCMDGROUP = 769,
        ERR_L7_UNKNOWNCMD = 770,
        ERR_L7_INCOMPLETE = 771,
        ERR_L7_PROTOCOLMISMATCH = 772,

        // binary tag error codes
        ERR_BTAG_TAGOVERLAP = 1024,
        ERR_BTAG_BUFFEROVERRUN = 1025,
        ERR_BTAG_MAXNESTINGDEPTH = 1026,
        ERR_BTAG_NOTAG = 1027,
        ERR_BTAG_NODATATAG = 1028,
        ERR_BTAG_NOCONTAINERTAG = 1029,
        ERR_BTAG_NOTTOPLEVEL = 1030,
        ERR_BTAG_ALIGNMENT = 1031,

        // application error codes
        ERR_APP_EXISTS = 1280,
        ERR_APP_NOT_EXIST = 1281,
        ERR_APP_INVALID_SESSIONID = 1282,
        ERR_APP_INVALID_DATAID = 1283,
        ERR_APP_NOT_LOADED = 1284,
        ERR_APP_NO_SESSIONID = 1285,
        ERR_APP_UNRESOLVED_REFERENCE = 1286,
        ERR_APP_SIGNATURE_MISMATCH = 1287,
        ERR_APP_LOAD_RETAIN_DATA_FAILED = 1288,
        ERR_APP_VERSION_MISMATCH = 1289,
        ERR_APP_RETAIN_MISMATCH = 1290,
        ERR_APP_SINGLECYCLE_ON_BREAKPOINT = 1291,
        ERR_APP_CREATE_BOOTPROJECT_FAILED = 1292,
        ERR_APP_BP_CONDITION_TOO_COMPLEX = 1293,
        ERR_APP_BP_BREAKPOINT_NOT_SET = 1294,
        ERR_APP_BP_INTERP_CODE_TOO_COMPLEX = 1295,
        ERR_APP_CREATE_BOOTPROJECT_FAILED_DISK_FULL = 1296,
        ERR_APP_LOADING_CINTEGRATION_MODULES = 1297,
        ERR_APP_DONT_INIT_AREA = 1298,
        ERR_APP_MAPPED_AREA_NOT_FOUND = 1299,
        ERR_APP_SIGNATURE_MISSING = 1300,
        ERR_APP_DECRYPTION_FAILED = 1301,
        ERR_APP_ENCRYPTION_MISSING = 1302,
        ERR_APP_SIGNATURE_AND_ENCRYPTION_MISSING = 1303,
        ERR_APP_BP_BREAKPOINT_NOT_DELETED = 1304,

        // SSL error codes
        ERR_TLS_INTERNAL = 1536,
        ERR_TLS_RAND_NOT_INIT = 1537,
        ERR_TLS_INVALID_SOCKETTYPE = 1538,
        ERR_TLS_ALREADY_STARTED = 1539,

        /// <summary>
        /// The TLS codes fall into sub-blocks 16 apart: general errors from 0x600, I/O states from
        /// 0x610 and certificate states from 0x620.
        /// </summary>
        ERR_TLS_CONNECTION_CLOSED = 1552,
        ERR_TLS_RETRY_OPERATION = 1553,
        ERR_TLS_IO_SYSTEM = 1554,
        /// <summary>
        /// WANT_READ and WANT_WRITE mean the TLS operation should be retried once the socket
        /// becomes readable or writable.
        /// </summary>
        ERR_TLS_WANT_READ = 1555,
        ERR_TLS_WANT_WRITE = 1556,

        ERR_TLS_CERT_INVALID = 1568,
        ERR_TLS_CERT_SELFSIGNED = 1569,
        ERR_TLS_CERT_EXPIRED = 1570,

        // Originally SSL error codes from OpenSSL. Cannot get the same numeric values as the original ones.The offset is 0x100.
        ERR_CERT_UNABLE_TO_GET_ISSUER_CERT = 1793,
        /// <summary>
        /// The certificate codes are laid out as 1792 plus the OpenSSL verify code. For example,
        /// 1793 is 1792 plus 1 and 1801 is 1792 plus 9.
        /// </summary>
        ERR_CERT_UNABLE_TO_GET_CRL = 1794,
        ERR_CERT_UNABLE_TO_DECRYPT_CERT_SIGNATURE = 1795,
        ERR_CERT_UNABLE_TO_DECRYPT_CRL_SIGNATURE = 1796,
        ERR_CERT_UNABLE_TO_DECODE_ISSUER_PUBLIC_KEY = 1797,
        ERR_CERT_SIGNATURE_FAILURE = 1798,
        ERR_CERT_CRL_SIGNATURE_FAILURE = 1799,
        ERR_CERT_NOT_YET_VALID = 1800,
        ERR_CERT_HAS_EXPIRED = 1801,
        ERR_CERT_CRL_NOT_YET_VALID = 1802,
        ERR_CERT_CRL_HAS_EXPIRED = 1803,
        ERR_CERT_ERROR_IN_CERT_NOT_BEFORE_FIELD = 1804,
        ERR_CERT_ERROR_IN_CERT_NOT_AFTER_FIELD = 1805,
        ERR_CERT_ERROR_IN_CRL_LAST_UPDATE_FIELD = 1806,
        ERR_CERT_ERROR_IN_CRL_NEXT_UPDATE_FIELD = 1807,
        ERR_CERT_OUT_OF_MEM = 1808,
        ERR_CERT_DEPTH_ZERO_SELF_SIGNED_CERT = 1809,
        ERR_CERT_SELF_SIGNED_CERT_IN_CHAIN = 1810,
        ERR_CERT_UNABLE_TO_GET_ISSUER_CERT_LOCALLY = 1811,
        ERR_CERT_UNABLE_TO_VERIFY_LEAF_SIGNATURE = 1812,
        ERR_CERT_CHAIN_TOO_LONG = 1813,
        ERR_CERT_REVOKED = 1814,
        ERR_CERT_INVALID_CA = 1815,
        ERR_CERT_PATH_LENGTH_EXCEEDED = 1816,
        ERR_CERT_INVALID_PURPOSE = 1817,
        ERR_CERT_UNTRUSTED = 1818,
        ERR_CERT_REJECTED = 1819,
        ERR_CERT_SUBJECT_ISSUER_MISMATCH = 1820,
        ERR_CERT_AKID_SKID_MISMATCH = 1821,
        ERR_CERT_AKID_ISSUER_SERIAL_MISMATCH = 1822,
        ERR_CERT_KEYUSAGE_NO_CERTSIGN = 1823,
        ERR_CERT_UNABLE_TO_GET_CRL_ISSUER = 1824,
        ERR_CERT_UNHANDLED_CRITICAL_EXTENSION = 1825,
        ERR_CERT_KEYUSAGE_NO_CRL_SIGN = 1826,
        ERR_CERT_UNHANDLED_CRITICAL_CRL_EXTENSION = 1827,
        ERR_CERT_INVALID_NON_CA = 1828,
        ERR_CERT_PROXY_PATH_LENGTH_EXCEEDED = 1829,
        ERR_CERT_KEYUSAGE_NO_DIGITAL_SIGNATURE = 1830,
        ERR_CERT_PROXY_CERTIFICATES_NOT_ALLOWED = 1831,
        ERR_CERT_INVALID_EXTENSION = 1832,
        ERR_CERT_INVALID_POLICY_EXTENSION = 1833,
        ERR_CERT_NO_EXPLICIT_POLICY = 1834,
        ERR_CERT_DIFFERENT_CRL_SCOPE = 1835,
        ERR_CERT_UNSUPPORTED_EXTENSION_FEATURE = 1836,
        ERR_CERT_UNNESTED_RESOURCE = 1837,
        ERR_CERT_PERMITTED_VIOLATION = 1838,
        ERR_CERT_EXCLUDED_VIOLATION = 1839,
        ERR_CERT_SUBTREE_MINMAX = 1840,
        ERR_CERT_UNSUPPORTED_CONSTRAINT_TYPE = 1841,
        ERR_CERT_UNSUPPORTED_CONSTRAINT_SYNTAX = 1842,
        ERR_CERT_UNSUPPORTED_NAME_SYNTAX = 1843,
        ERR_CERT_CRL_PATH_VALIDATION_ERROR = 1844,
        ERR_CERT_APPLICATION_VERIFICATION = 1845,
        /// <summary>
        ///  Certificate missing. Error is returned, if flag SL_CFG_MUST_RECEIVE_CERTIFICATE is set, but no certificate is received during SSL/TLS handshake
        /// </summary>
        ERR_CERT_MISSING = 1846,

        /// <summary>
        /// The last numbered certificate code; codes for PKCS12 handling start a separate block at
        /// 1872 (0x750).
        /// </summary>
        ERR_CERT_UNKNOWN_ERROR = 1847,

        // Errorcodes for PKCS12 handling
        ERR_P12_UNKNOWN_ERROR = 1872,
        ERR_P12_MAC_INVALID = 1873,
        ERR_P12_UNSUPPORTED_CIPHER = 1874,
        ERR_P12_UNSUPPORTED_DIGEST = 1875,
        ERR_P12_UNSUPPORTED_OPTION = 1876,
        ERR_P12_PARSE_ERROR = 1877,
        ERR_P12_KEY_NOMATCH = 1878,
        ERR_P12_NO_KEY = 1879,
        ERR_P12_NO_CERT = 1880,

        ERR_FT_FILE_SIZE_MISMATCH = 2048,
        ERR_FT_CRC_MISMATCH = 2049,

        ERR_IECVARACC_UNKNOWN_NODE_TYPE = 2304,
        ERR_IECVARACC_NO_CHILD_NODE = 2305,
        ERR_IECVARACC_CONFIG_CHANGED = 2306,
        ERR_IECVARACC_SYNC_CONSISTENCY_DENIED = 2307,

        // OPC UA edge gateway
        ERR_EDGE_INVALID_MESSAGEID = 2560,
        ERR_EDGE_INVALID_STATE = 2561,
        ERR_EDGE_SESSIONID_INVALID = 2562,
        ERR_EDGE_PKGINVALID = 2563,
        ERR_EDGE_NOBUFFER = 2564,
        ERR_EDGE_TIMEOUT = 2565,
        ERR_EDGE_VAR_MISMATCH = 2566,
        ERR_EDGE_PLC_NOT_CONNECTED = 2567,
        ERR_EDGE_PLC_NO_CYCLIC_LIST_DEFINED = 2568,
        ERR_EDGE_COMM_FATAL = 2569,

        // Redundancy
        ERR_REDU_TOO_TAGS = 2816,
        /// <summary>
        /// The redundancy codes share 2816 to 2818 with the first three digital signature codes
        /// below. Several names therefore resolve to the same value, and converting that value back
        /// to a name gives an arbitrary one of them.
        /// </summary>
        ERR_REDU_MEMORY = 2817,
        ERR_REDU_CLIENT_CREATION_ERR = 2818,

        // Digital_A_Signature_Errors
        ERR_DM_SIG_SIG_MALFORMED_SIGNERS = 2816,                 // the signature block contains no signersInfo structures
        /// <summary>
        /// These values duplicate the redundancy block, so a switch statement cannot have a case
        /// for both ERR_REDU_MEMORY and ERR_DM_SIG_SIG_MALFORMED_SIGNER.
        /// </summary>
        ERR_DM_SIG_SIG_MALFORMED_SIGNER = 2817,                     // the_ signature block contains an invalid signersInfo structure
        ERR_DM_SIG_SIG_MALFORMED_PUBLIC_KEY = 2818,                 // the signature block contains an invalid PublicKeyBlockRecord
        ERR_DM_SIG_SIG_MALFORMED_CERTIFICATE = 2819,                // the signature block contains an invalid CertificateBlockRecord
        ERR_DM_SIG_SIG_MALFORMED_SIGNATURE = 2820,                  // the signature block contains an invalid SignaturesBlockRecord
        ERR_DM_SIG_SIG_MALFORMED_DIGEST = 2821,                     // the signature block contains an invalid DigestsBlockRecord
        ERR_DM_SIG_SIG_MALFORMED_ADDITIONAL_ATTRIBUTE = 2822,       // the signature block contains an invalid AdditionalAttributeRecord
        ERR_DM_SIG_SIG_NO_SIGNERS = 2823,                           // the signature block contains no SignersInfoRecords
        ERR_DM_SIG_SIG_UNKNOWN_SIG_ALGORITHM = 2824,                // an unknown signature algorithm is used
        ERR_DM_SIG_SIG_UNKNOWN_ADDITIONAL_ATTRIBUTE = 2825,         // the signature block contains an unsupported additional attribute
        ERR_DM_SIG_SIG_VERIFY_ERROR = 2826,                         // a internal error occured during the verification of the signature block
        ERR_DM_SIG_SIG_DID_NOT_VERIFY = 2827,                       // the signature block could not be verified
        ERR_DM_SIG_SIG_NO_SIGNATURES = 2828,                        // no signatures are contained within the signature block
        ERR_DM_SIG_SIG_NO_SUPPORTED_SIGNATURES = 2829,              // the signature block does not contain any supported signatures
        ERR_DM_SIG_SIG_NO_CERTIFICATES = 2830,                      // the signature block does not contain any certificates
        ERR_DM_SIG_SIG_PUBLIC_KEY_MISMATCH_BETWEEN_CERTIFICATE_AND_SIGNATURES_RECORD = 2831,    // the public key part of the certificate record differs from the public key from the signatures
        ERR_DM_SIG_SIG_SIG_ALG_MISMATCH_BETWEEN_SIGNATURES_AND_DIGESTS_RECORDS = 2832,          // the signature algorithms of the signature and digest records differ
        ERR_DM_SIG_SIG_CFA_DIGEST_DID_NOT_VERIFY = 2833,
        ERR_DM_SIG_CFA_SIG_BLOCK_UNKNOWN_ENTRY_ID = 2834,           // the Device is not known in the configuration associated with the code

        /* 0x8000 - 0xFFFF _ OEM errors => FFh subfield in ResponseClassError* */
        ERR_OEM_START = 32768,
        /// <summary>
        /// Every value from 32768 to 65535 is treated as OEM-specific. Only the two bounds have
        /// names, so a range check is needed to classify these codes.
        /// </summary>
        ERR_OEM_END = 65535,

        // The names under which the gateway messages and the connector use codes of the list
        // above (same value), and the codes they use that the list lacks: those that a comment of
        // the connector numbers keep that number, the rest are numbered from the OEM range on.
        OK = ERR_OK,
        NoError = ERR_OK,
        Rts_Success = ERR_OK,
        Rts_UnspecificFailure = ERR_FAILED,
        Rts_NoAccess = ERR_NO_ACCESS_RIGHTS,
        Rts_ErrNet_Failed = ERR_NET_FAILED,
        Rts_ErrNet_Connect = ERR_NET_NOTCONNECTED,
        Rts_ErrNet_MsgSize = ERR_NET_MSGSIZE,
        Rts_ErrNet_NoRoute = ERR_NET_NOROUTE,
        Rts_ErrNet_Timeout = ERR_NET_TIMEOUT,
        Rts_ErrNet_Invalid_Pkg = ERR_NET_PKGINVALID,
        Rts_ErrCom_ProtocolID = ERR_CHC_PROTOCOL,
        Rts_Errcom_ChecksumError = ERR_CHC_CHECKSUM,
        Rts_NoResponse = 385,
        Rts_NotAvailable = 386,
        Rts_NoChannelsAvailable = 391,
        Rts_AnswerMissing = 392,
        Rts_Gateway_NotConnected = 417,
        Rts_DeviceLocked = 418,
        Rts_Locked = 424,
        Rts_Unknown_Device = 456,
        Rts_ConnectionNotAvailableRedis = 2567,
        Rts_ErrCom_Aborted = ERR_OEM_START + 1,
        Rts_Errcom_Session_Closed = ERR_OEM_START + 2,
        Rts_ErrCom_TLS_CertificateAllowsNoSigning = ERR_OEM_START + 3,
        Rts_ErrCom_TLS_CertificateAllowsNoKeyEncipherment = ERR_OEM_START + 4,
        Rts_ErrCom_TLS_UnsupportedCertificatePublicKey = ERR_OEM_START + 5,
        Rts_ErrCom_TLS_CompressionNowAllowed = ERR_OEM_START + 6,
        Rts_ErrCom_TLS_MacComputationFailed = ERR_OEM_START + 7,
        Rts_ErrCom_TLS_RecordLayerVersionMismatch = ERR_OEM_START + 8,
        Rts_ErrCom_TLS_SignatureError = ERR_OEM_START + 9,
        Rts_ErrCom_TLS_SignatureBufferol = ERR_OEM_START + 10,
        Rts_TooOldForMaintenanceApi = ERR_OEM_START + 11,
        ZALDETORGatewayOpenChannelConnectCalledMultipleTimesError = ERR_OEM_START + 12,
        ZALDETORGatewayOpenChannelTargetAlreadyConnected = ERR_OEM_START + 13,
        ZALDETORGatewayOpenChannelInvalidChannelHandleReceivedError = ERR_OEM_START + 14,
        ZALDETOR_GW_NOTCONN = ERR_OEM_START + 15,
        DebugSessionExisting = ERR_OEM_START + 16,
        ERR_DEBUG_SESSION_INACTIVE = ERR_OEM_START + 17,
        ONLINE_NOT_CONNECTED = ERR_OEM_START + 18,
        RTSERR_NONETWORKID = ERR_OEM_START + 19,
        eGWSTATE_CONNECTED = ERR_OEM_START + 20,
        eGWSTATE_NOTCONNECTED = ERR_OEM_START + 21,
    }

    /// <summary>
    /// Byte order used when encoding and decoding multi-byte values for a target. Intel means
    /// little-endian and Motorola means big-endian.
    /// </summary>
    public enum TargetByteOrder
    {
        /// <summary>
        /// The default value of the enum, so an uninitialized field reads as Unknown instead of a
        /// real byte order.
        /// </summary>
        Unknown = 0,
        Intel = 1,
        Motorola = 2,
    }
}
