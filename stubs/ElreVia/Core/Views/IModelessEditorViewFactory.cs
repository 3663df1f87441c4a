// Stand-in for the host platform: an editor view factory whose editors open beside the others.
namespace _3S.ElreVia.Core.Views
{
    public interface IModelessEditorViewFactory : IEditorViewFactory
    {
    }
}
