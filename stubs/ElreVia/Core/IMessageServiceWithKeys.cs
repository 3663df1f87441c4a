// Stand-in for the host platform: the message service with prompts that remember their answer under a key.

namespace _3S.ElreVia.Core
{
    public interface IMessageServiceWithKeys : IMessageService5
    {
    }
}
