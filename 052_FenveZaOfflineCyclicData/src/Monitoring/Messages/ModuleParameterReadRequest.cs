using FenveZa.CommsServer;

namespace FenveZa.OfflineCyclicData.Monitoring.Messages
{
    /// <summary>
    /// Parameter read request for module parameters to monitor
    /// </summary>
    internal class ModuleParameterReadRequest : ECMPReadWithTypeRequest
    {
        internal static ModuleParameterReadRequest Monitored()
        {
            // The order of parameters sets the indexes that GetParameterId uses to read the reply.
            var request = new ModuleParameterReadRequest
            {
                Parameters =
                {
                    new ParameterID(2, 3),
                    new ParameterID(9, 11),
                    new ParameterID(10, 4),
                    new ParameterID(10, 5),
                    new ParameterID(10, 6),
                    new ParameterID(10, 8),
                    new ParameterID(10, 9)
                }
            };

            return request;
        }

        internal static ModuleParameterReadRequest SingleRead()
        {
            //Add things here that are not regularly polled and we don't want or need to continuously poll
            var request = new ModuleParameterReadRequest
            {
                Parameters =
                {
                    new ParameterID(2, 11),
                    new ParameterID(11, 5)
                }
            };

            return request;
        }

        internal ParameterID GetParameterId(int index)
        {
            // Throws ArgumentOutOfRangeException when index is outside the request's parameter
            // list.
            return this.Parameters[index];
        }
    }
}
