// Stand-in for the host platform: which commands a context menu shows (true: the command's item is shown).
using System;

namespace _3S.ElreVia.Core.Views
{
    public delegate bool ContextMenuFilterCallback(Guid commandGuid);
}
