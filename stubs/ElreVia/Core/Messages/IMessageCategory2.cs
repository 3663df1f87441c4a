// Stand-in for the host platform: a message category with the second set of members.

namespace _3S.ElreVia.Core.Messages
{
    public interface IMessageCategory2 : IMessageCategory
    {
    }
}
