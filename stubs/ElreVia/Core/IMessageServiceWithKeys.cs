// Stand-in for the host platform: the message service with prompts that remember their answer under a key.

namespace _3S.ElreVia.Core
{
    public interface IMessageServiceWithKeys : IMessageService5
    {
        void Error(string stMessage, string stMessageKey, params object[] messageArguments);

        void Information(string stMessage, string stMessageKey, params object[] messageArguments);

        void Warning(string stMessage, string stMessageKey, params object[] messageArguments);

        PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments);
    }
}
