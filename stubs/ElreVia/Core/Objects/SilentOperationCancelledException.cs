// Stand-in for the host platform: an operation the user cancelled; the host shows no message for it.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public class SilentOperationCancelledException : Exception
    {
        public SilentOperationCancelledException()
        {
        }

        public SilentOperationCancelledException(Exception innerException)
            : base(innerException?.Message, innerException)
        {
        }
    }
}
