namespace FenveZa.ElreVia.Comms.Trips
{
    /// <summary>
    /// Represents a trip entry with date, time and sub-trip details.
    /// </summary>
    public interface IEnhancedTrip : IBasicTrip
    {
        /// <summary>
        /// Gets the date of the trip.
        /// </summary>
        string Date { get; }

        /// <summary>
        /// Gets the time of the trip.
        /// </summary>
        string Time { get; }

        /// <summary>
        /// Gets the sub-trip code.
        /// </summary>
        int SubTrip { get; }

        /// <summary>
        /// Gets the caption of the sub-trip.
        /// </summary>
        string SubStripCaption { get; }
    }
}
