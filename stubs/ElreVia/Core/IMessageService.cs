// Stand-in for the host platform: one version of the MessageService interface.
using System;

namespace _3S.ElreVia.Core
{
    public interface IMessageService
    {
        void Error(string stMessage);

        void Error(string stMessage, string stMessageKey, params object[] messageArguments);

        void Information(string stMessage);

        void Warning(string stMessage);

        PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult);

        PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection);

        PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey);

        void ResetStoredResult(string stStoredResultKey);
    }
}
