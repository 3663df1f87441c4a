// Stand-in for the host platform: the view a frame event is about.
using System;

namespace _3S.ElreVia.Core.Views
{
    public class ViewEventArgs : EventArgs
    {
        public ViewEventArgs(IView view)
        {
            View = view;
        }

        public IView View { get; }
    }
}
