// Stand-in for the host platform: creates the messages window.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Views;

namespace _3S.ElreVia.MessageView
{
    [TypeGuid("{0B2F5D6E-8A93-4C17-B5E4-2D7A9C31F608}")]
    public class MessageViewFactory : IViewFactory
    {
        public IView Create() => new MessageView();
    }
}
