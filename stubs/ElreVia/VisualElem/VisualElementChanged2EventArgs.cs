// Stand-in for the host platform: an element changed, perhaps only in its size.
namespace _3S.ElreVia.VisualElem
{
    public class VisualElementChanged2EventArgs : VisualElementChangedEventArgs
    {
        public VisualElementChanged2EventArgs(object changedObject, bool resizeOnly)
        {
            ChangedObject = changedObject;
            ResizeOnly = resizeOnly;
        }

        public object ChangedObject { get; }

        public bool ResizeOnly { get; }
    }
}
