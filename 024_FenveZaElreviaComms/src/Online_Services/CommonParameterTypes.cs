/*
 * Defines public static string values naming shared parameters: start/stop and reinit, trip, trip
 * and sub-trip ids, user trip, an active flag and program status.
 */
using System;

namespace FenveZa.ElreVia.Comms.Online_Services
{
    public class CommonParameterTypes
    {
        public static String StartStop = "StartStopAndReinit";
        public static String Trip = "Trip";
        public static String TripId = "TripId";
        public static String SubTripId = "SubTripId";
        public static String UserTrip = "UserTrip";

        public static String IsActive = "IsActive";
        public static String ProgramStatus = "ProgramStatus";
    }
}
