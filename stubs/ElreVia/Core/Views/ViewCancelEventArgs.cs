// Stand-in for the host platform: the view that the frame is about to show; Cancel keeps it from opening.
namespace _3S.ElreVia.Core.Views
{
    public class ViewCancelEventArgs : ViewEventArgs
    {
        public ViewCancelEventArgs(IView view)
            : base(view)
        {
        }

        public bool Cancel { get; set; }
    }
}
