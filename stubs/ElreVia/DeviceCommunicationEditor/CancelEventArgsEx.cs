// Stand-in for the host platform: the arguments of a change that a listener may cancel, giving why.
using System;

namespace _3S.ElreVia.DeviceCommunicationEditor
{
    public class CancelEventArgsEx : EventArgs
    {
        /// <summary>Why a listener cancelled (null: not cancelled).</summary>
        public Exception Exception { get; private set; }

        public void Cancel(Exception exception) => Exception = exception;
    }
}
