// Stand-in for the host platform: the handler of an undo manager's action events.
namespace _3S.ElreVia.Core.Objects
{
    public delegate void UndoEventHandler(object sender, UndoEventArgs e);
}
