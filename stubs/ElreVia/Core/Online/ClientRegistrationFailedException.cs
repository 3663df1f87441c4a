// Stand-in for the host platform: the controller refused to register a visualization client.
using System;

namespace _3S.ElreVia.Core.Online
{
    public class ClientRegistrationFailedException : Exception
    {
        public ClientRegistrationFailedException()
        {
        }

        public ClientRegistrationFailedException(string message)
            : base(message)
        {
        }
    }
}
