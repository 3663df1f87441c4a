// Stand-in for the host platform: the host's own message service. The stand-in has no window to
// show a message in and no user to answer: each message goes to the error output (and is kept in
// Shown), and each prompt takes its default answer.
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{5B0E3F71-2C8D-4E6A-9B14-7D3A6C2E8F05}")]
    [SystemInterface("_3S.ElreVia.Core.IMessageService")]
    public class MessageService : IMessageService5, IMessageServiceWithKeys
    {
        /// <summary>The messages shown, in order, each as "Severity: text".</summary>
        public List<string> Shown { get; } = new List<string>();

        private void Show(string severity, string stMessage)
        {
            Shown.Add(severity + ": " + stMessage);
            Console.Error.WriteLine(severity + ": " + stMessage);
        }

        public void Error(string stMessage) => Show("Error", stMessage);

        public void Information(string stMessage) => Show("Information", stMessage);

        public void Warning(string stMessage) => Show("Warning", stMessage);

        public void Error(string stMessage, string stMessageKey, params object[] messageArguments) => Error(stMessage);

        public void Information(string stMessage, string stMessageKey, params object[] messageArguments) => Information(stMessage);

        public void Warning(string stMessage, string stMessageKey, params object[] messageArguments) => Warning(stMessage);

        public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs) => Error(stMessage);

        public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs) => Information(stMessage);

        public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs) => Warning(stMessage);

        public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) => Error(stMessage);

        public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) => Information(stMessage);

        public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) => Warning(stMessage);

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult)
        {
            Show("Prompt", stMessage + " -> " + defaultResult);
            return defaultResult;
        }

        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
        {
            selection = new bool[items?.Length ?? 0];
            return Prompt(stMessage, choice, defaultResult);
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey) => Prompt(stMessage, choice, defaultResult);

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, choice, defaultResult);

        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, items, choice, defaultResult, out selection);

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, choice, defaultResult);

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs) => Prompt(stMessage, choice, defaultResult);

        public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs) => Prompt(stMessage, items, choice, defaultResult, out selection);

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs) => Prompt(stMessage, choice, defaultResult);

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, choice, defaultResult);

        public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, items, choice, defaultResult, out selection);

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, choice, defaultResult);

        public void ResetStoredResult(string stStoredResultKey)
        {
        }

        public int MultipleChoicePrompt(string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey, params object[] messageArguments)
        {
            Show("Prompt", stMessage + " -> " + options[nInitialSelection]);
            return nInitialSelection;
        }

        public int MultipleChoicePromptWithDetails(string stMessage, string[] options, int nInitialSelection, bool bCancellable, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) =>
            MultipleChoicePrompt(stMessage, options, nInitialSelection, bCancellable, stMessageKey, messageArguments);
    }
}
