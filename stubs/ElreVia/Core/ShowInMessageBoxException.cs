// Stand-in for the host platform: an error whose text the user is shown in a message box.
using System;

namespace _3S.ElreVia.Core
{
    public class ShowInMessageBoxException : Exception
    {
    }
}
