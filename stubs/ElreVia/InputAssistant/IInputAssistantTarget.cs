// Stand-in for the host platform: what the input assistant fills (its argument formatters and categories).
namespace _3S.ElreVia.InputAssistant
{
    public interface IInputAssistantTarget
    {
        IInputAssistantCategory[] GetInputAssistantCategories();

        void InputAssistantCompleted(string stText);

        bool IsEnabled { get; }
    }
}
