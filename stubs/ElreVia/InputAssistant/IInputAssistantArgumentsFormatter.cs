// Stand-in for the host platform: formats the arguments the input assistant inserts for a call.
namespace _3S.ElreVia.InputAssistant
{
    public interface IInputAssistantArgumentsFormatter
    {
    }
}
