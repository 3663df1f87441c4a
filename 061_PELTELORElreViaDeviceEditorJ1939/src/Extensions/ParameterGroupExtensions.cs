/*
 * Classifies parameter groups by type and PGN, picking out those the J1939 communication stack
 * handles itself, such as address claim, acknowledge and the DM1 and DM2 diagnostic messages.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Extensions
{
    public static class ParameterGroupExtensions
    {
        public static bool IsPgManagedByCommunicationStack(this DAOLayer.ParameterGroup pg)
        {
            // Type and PGN must both match: a broadcast group with PGN 0xEE00 returns false.
            if (pg.Type == DAOLayer.ParameterGroup.PGType.P2P && pg.uiPGN == 0xEE00) //P2P Address Claim
                return true;
            else if (IsDM1Message(pg))
                return true;
            else if (IsDM2Message(pg))
                return true;
            else if (pg.Type == DAOLayer.ParameterGroup.PGType.P2P && pg.uiPGN == 0xE800) //P2P Acknowledge -> Only required for single frame broadcasts, which is typically no device data
                return true;
            return false;
        }

        public static bool IsDM1Message(this DAOLayer.ParameterGroup pg)
        {
            // Only broadcast groups count, so a point-to-point group with PGN 65226 is not treated
            // as DM1.
            if (pg.Type == DAOLayer.ParameterGroup.PGType.BROADCAST && pg.uiPGN == 65226)
                return true;
            return false;
        }

        public static bool IsDM2Message(this DAOLayer.ParameterGroup pg)
        {
            if (pg.Type == DAOLayer.ParameterGroup.PGType.BROADCAST && pg.uiPGN == 65227)
                return true;
            return false;
        }
    }
}
