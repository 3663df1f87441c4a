// Stand-in for the host platform: a category of the message storage (one tab of the message view).
using System.Drawing;

namespace _3S.ElreVia.Core.Messages
{
    public interface IMessageCategory
    {
        string Text { get; }

        Icon Icon { get; }
    }
}
