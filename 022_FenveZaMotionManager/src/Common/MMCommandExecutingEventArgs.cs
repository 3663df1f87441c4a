/*
 * Carries the command about to run, along with the inherited Cancel flag that event handlers can
 * set.
 */
using System.ComponentModel;

namespace FenveZa.MotionManager.Common
{
    public class MMCommandExecutingEventArgs : CancelEventArgs
    {
        public MotionManagerCommand Command { get; }

        public MMCommandExecutingEventArgs(MotionManagerCommand command)
            : base()
        {
            Command = command;
        }
    }
}
