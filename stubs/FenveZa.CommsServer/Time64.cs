// Stand-in for the maker's comms server library: a 64-bit time (seconds and nanoseconds) of the drive's cyclic-link messages.
namespace FenveZa.CommsServer
{
    public struct Time64
    {
        public Time64(uint seconds, uint nanoseconds)
        {
            Seconds = seconds;
            Nanoseconds = nanoseconds;
        }

        public uint Seconds { get; }

        public uint Nanoseconds { get; }

        public static Time64 FromMicroseconds(uint microseconds)
        {
            return new Time64(microseconds / 1000000u, microseconds % 1000000u * 1000u);
        }

        public override string ToString()
        {
            return $"{Seconds}.{Nanoseconds:D9} s";
        }
    }
}
