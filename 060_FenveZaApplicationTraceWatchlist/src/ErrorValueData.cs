/*
 * Placeholder value that carries an error message instead of a value. It holds no value, cannot be
 * toggled or shown as an enum, and displays the message wrapped in angle brackets.
 */
namespace FenveZa.Application.TraceWatchlist
{
    using System;

    class ErrorValueData : ValueDataBase
    {
        private string _message;

        public ErrorValueData(TraceWatchItem traceWatchItem, string message)
            : base(traceWatchItem, null, false, false)
        {
            // A message is required because ToString embeds it in the displayed text.
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }
            _message = message;
        }

        public override bool IsEnum
        {
            get
            {
                return false;
            }
        }

        public override bool Toggleable
        {
            get
            {
                return false;
            }
        }

        public override string ToString()
        {
            // For example, the message "no connection" is displayed as "<no connection>".
            return "<" + _message + ">";
        }
    }
}
