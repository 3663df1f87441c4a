// Stand-in for the host platform: the engine's new-online-dialog namespace. Parts import it, but none calls a type from
// it yet; this empty class only makes the namespace known.
namespace _3S.ElreVia.Core.Engine.NewOnlineDialog
{
    internal static class NewOnlineDialogNamespace
    {
    }
}
