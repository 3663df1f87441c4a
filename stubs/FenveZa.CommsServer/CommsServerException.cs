// Stand-in for the maker's comms server library: thrown when a comms user cannot be used.
using System;

namespace FenveZa.CommsServer
{
    public class CommsServerException : Exception
    {
        public CommsServerException() : base("The comms user could not be started.")
        {
        }
    }
}
