// Stand-in for the host platform: one version of the MessageService interface.
namespace _3S.ElreVia.Core
{
    public interface IMessageService5 : IMessageService3
    {
    }
}
