// Stand-in for the host platform: one version of the Engine interface.
namespace _3S.ElreVia.Core
{
    public interface IEngine2 : IEngine
    {
        void SetMessageService(IMessageService messageService);
    }
}
