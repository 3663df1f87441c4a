/*
 * Waits on a task with optional progress and cancellation; the generic overload returns the task's
 * result, and only the non-generic one takes bThrowException.
 */
using System.Threading;
using System.Threading.Tasks;
using _3S.ElreVia.Core;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
    public interface IMessageLoopAwaiter
    {
        void AwaitMessageLoop(Task task, IProgressCallback progress = null, CancellationTokenSource tokenSource = null, bool bThrowException = true);
        TResult AwaitMessageLoop<TResult>(Task<TResult> task, IProgressCallback progress = null, CancellationTokenSource tokenSource = null);
    }
}
