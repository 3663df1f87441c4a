// Stand-in for the host platform: a category of the message storage (a tab of the message view).
namespace _3S.ElreVia.Core.Messages
{
    public interface IMessageCategory
    {
        string Text { get; }
    }
}
