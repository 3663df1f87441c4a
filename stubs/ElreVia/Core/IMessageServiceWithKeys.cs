// Stand-in for the host platform: the message service whose messages carry a key (by which the
// user may silence them).
namespace _3S.ElreVia.Core
{
    public interface IMessageServiceWithKeys
    {
        void Error(string stMessage, string stMessageKey, params object[] messageArguments);

        void Information(string stMessage, string stMessageKey, params object[] messageArguments);

        void Warning(string stMessage, string stMessageKey, params object[] messageArguments);

        PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments);
    }
}
