// Stand-in for the host platform: a category (a page) of the message window.
using System.Drawing;

namespace _3S.ElreVia.Core.Messages
{
    public interface IMessageCategory
    {
        Icon Icon { get; }

        string Text { get; }
    }
}
