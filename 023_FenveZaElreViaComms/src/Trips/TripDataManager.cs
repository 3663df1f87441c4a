namespace FenveZa.ElreVia.Comms.Trips
{
    using System;
    using System.Collections.Generic;
    using FenveZa.ElreVia.Plugins.Common.Data;

    /// <summary>
    /// This class manages the trip data.
    /// </summary>
    public static class TripDataManager
    {
        /// <summary>
        /// Contains the collection of trip data for different devices.
        /// </summary>
        private static Dictionary<string, TripDataCollection> TripDataCollections;

        /// <summary>
        /// The node describing a default drive.
        /// </summary>
        private const string DefaultNode = "Default";

        /// <summary>
        /// Initializes static members of the <see cref="TripDataManager"/> class.
        /// </summary>
        static TripDataManager()
        {
            // If any collection fails to load, the exception is swallowed and the dictionary keeps
            // only the collections added before the failure.
            try
            {
                // Populated the Trip Data Collection
                TripDataCollections = new Dictionary<string, TripDataCollection>();

                foreach (var file in AdditionalDeviceDataManager.Files)
                {
                    foreach (var entries in file.Value)
                    {
                        // Only devices that list a "Trips" file get a collection; two such entries
                        // for the same device would make Add throw.
                        if (entries.FileId == "Trips")
                        {
                            TripDataCollections.Add(file.Key, new TripDataCollection(file.Key));
                        }
                    }
                }
            }
            catch (Exception)
            {
                // No trips found, meaning no trip data found. Trips are not supported on the returned device.
            }
        }

        /// <summary>
        /// Returns the caption representing the supplied trip code.
        /// If the device id is supported or unknown those tiles related to trip and sub-trip
        /// information will be blank.
        /// </summary>
        /// <param name="deviceId">The id of the device.</param>
        /// <param name="tripId">The trip code.</param>
        /// <returns>The caption describing the trip code.</returns>
        public static string GetTripCaption(string deviceId, int tripId)
        {
            if (TripDataCollections != null)
            {
                try
                {
                    // Unknown devices fall back to the "Default" collection; if that is also
                    // absent, the indexer throws and the catch below returns the fallback text.
                    return TripDataCollections.ContainsKey(deviceId)
                               ? TripDataCollections[deviceId].GetCaption(tripId)
                               : TripDataCollections[DefaultNode].GetCaption(tripId);
                }
                catch (Exception)
                {
                    // Make sure a missing entry does not bring down the caller.
                    return "Trip data missing";
                }
            }

            // Reached only if the static dictionary was never assigned.
            return "Trip data missing";
        }

        /// <summary>
        /// Returns the caption representing the supplied trip and sub trip code.
        /// If the device id is supported or unknown those tiles related to trip and sub-trip
        /// information will be blank.
        /// </summary>
        /// <param name="deviceId">The id of the device.</param>
        /// <param name="tripId">The trip code.</param>
        /// <param name="subtripId">The sub-trip code.</param>
        /// <param name="optioncode">The option code this trip exists within.</param>
        /// <returns>The caption describing the trip code.</returns>
        public static string GetTripCaption(string deviceId, int tripId, int subtripId, int optioncode = 0)
        {
            if (TripDataCollections != null)
            {
                try
                {
                    // Same fallback as the single-code overload, including the "Default" lookup.
                    return TripDataCollections.ContainsKey(deviceId)
                               ? TripDataCollections[deviceId].GetCaption(tripId, subtripId, optioncode)
                               : TripDataCollections[DefaultNode].GetCaption(tripId, subtripId, optioncode);
                }
                catch (Exception)
                {
                    // Make sure a missing entry does not bring down the caller.
                    return "Trip data missing";
                }
            }

            return "Trip data missing";
        }
    }
}
