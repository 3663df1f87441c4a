using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// One SMP connection entry; the range comments give the allowed bounds.
    /// </summary>
    class SMPConnection
    {
        public SMPConnection()
        {
        }

        internal List<uint> liConnections = new List<uint>();

        internal long lParameterID = 0x00000000;
        internal uint uiTelegrampType = 0x00000000;
        internal ushort uiConnectionInstance = 0x0000;					// darf insgesamt nur einmal vorkommen
        internal ushort uiConnectionSetup = 0x0000;					// align 16 Bit
        internal ushort uiConnectionNumber = 0x0000;					// besonders wichtig
        internal ushort uiLengthOfConnection = 0x0000;				// Min ist 4, Max ist 258
        internal uint uiProducerCycleTime = 0x00000000;				// PT
        internal ushort uiAllowedDataLosses = 0x0000;					// Anzahl der erlaubten auffall
        internal ushort uiAssignedConnection = 0x0000;				// darf für jeden Slave nur einmal vorkommen
        internal ushort uiMinLengthOfContainer = 4;				// Muß für ParameterSet 92 bei V1.1 mit 4 angegeben sein
        internal ushort uiMaxLengthOfContainer = 258;			// 258 Maximal
    }
}
