// Stand-in for the host platform: the handler of an element's change.
namespace _3S.ElreVia.VisualElem
{
    public delegate void VisualElementChangedHandler(object sender, VisualElementChangedEventArgs e);
}
