using _3S.ElreVia.Core.Components;
using System;

namespace ELREVIA.ZALDETOR.Connector
{
    /// <summary>
    /// Thrown if the user canceled a dialog for combining conflicts
    /// </summary>
    [ReleasedClass]
    public class ZALDETORUserCanceledException : Exception
    {
        /// <summary>
        /// Use this constructor when the cancel comes straight from a dialog and there is no
        /// underlying exception to keep.
        /// </summary>
        public ZALDETORUserCanceledException(string message) : base(message)
        {
        }

        /// <summary>
        /// The inner message is reused, so callers that only show Message see the original text.
        /// The inner exception stays reachable through InnerException. A null inner throws a
        /// NullReferenceException here, before the base constructor runs.
        /// </summary>
        public ZALDETORUserCanceledException(Exception inner) : base(inner.Message, inner)
        {
        }
    }
}
