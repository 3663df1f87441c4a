// Stand-in for the host platform: an online action on an application that is not logged in.
using System;

namespace _3S.ElreVia.Core.Online
{
    public class ApplicationNotLoggedInException : Exception
    {
        public ApplicationNotLoggedInException(string message) : base(message)
        {
        }
    }
}
