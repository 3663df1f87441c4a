using System;

namespace FenveZa.MachineControlStudio.Common.Guids
{
    /// <summary>
    /// Stores the GUIDs that represent the various drivers installed in the system.
    /// </summary>
    public static class DriverGuids
    {
        /// <summary>
        /// Stores GUIDs for MCSSP drivers.
        /// </summary>
        public static class Mcs
        {
            /// <summary>
            /// Comms driver that allows communication over the serial port
            /// (otherwise known as the com Port)
            /// </summary>
            public static readonly Guid ComPortDrv = new Guid("{263ED0C8-227D-42C8-8D8C-799650153CCC}");

            /// <summary>
            /// Notifies the DispatcherWrap device that the communications should go through the current gateway
            /// </summary>
            public static readonly Guid CmpRouter = new Guid("{E01C7410-13FD-4517-98DC-1443B56869EE}");


            /// <summary>
            /// Comms driver that allows communication over the SHM interface.
            /// </summary>
            public static readonly Guid ShmDrv = new Guid("{567A1430-D92E-46F9-87D5-7CBEC18C1186}");

            /// <summary>
            /// Comms driver that allows communication over a TCP connection.
            /// </summary>
            public static readonly Guid TcpDrv = new Guid("{296E4410-3145-48CD-A693-448C31857885}");

            /// <summary>
            /// Comms driver that allows communication over a UDP connection.
            /// </summary>
            public static readonly Guid UdpDrv = new Guid("{B97D5771-4048-4CCB-B883-E721F00B9691}");
        }
    }
}
