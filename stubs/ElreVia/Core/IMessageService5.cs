// Stand-in for the host platform: one version of the MessageService interface (multiple choice).
using System;

namespace _3S.ElreVia.Core
{
    public interface IMessageService5 : IMessageService3
    {
        int MultipleChoicePrompt(string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey, params object[] messageArguments);

        int MultipleChoicePromptWithDetails(string stMessage, string[] options, int nInitialSelection, bool bCancellable, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments);
    }
}
