namespace FenveZa.ElreVia.Comms.Trips
{
    /// <summary>
    /// Represents a basic trip entry.
    /// </summary>
    public interface IBasicTrip
    {
        /// <summary>
        /// Gets the trip number.
        /// </summary>
        int TripNumber { get; }

        /// <summary>
        /// Gets the trip id.
        /// </summary>
        int TripId { get; }

        /// <summary>
        /// Gets the caption of the trip.
        /// </summary>
        string Caption { get; }
    }
}
