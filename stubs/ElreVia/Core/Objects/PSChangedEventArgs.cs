// Stand-in for the host platform: the changes of the project structure made by one action.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public class PSChangedEventArgs : EventArgs
    {
        public PSChangedEventArgs(IPSChange[] changes)
        {
            Changes = changes;
        }

        public IPSChange[] Changes { get; }
    }
}
