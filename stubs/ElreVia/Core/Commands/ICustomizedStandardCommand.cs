// Stand-in for the host platform: replaces an existing command (OriginalCommandGuid); each member
// is given the original command to fall back on.
using System;
using System.Drawing;

namespace _3S.ElreVia.Core.Commands
{
    public interface ICustomizedStandardCommand : ICustomizedCommand
    {
        string[] CreateBatchArguments(bool bInvokedByContextMenu, IStandardCommand originalCommand);
    }
}
