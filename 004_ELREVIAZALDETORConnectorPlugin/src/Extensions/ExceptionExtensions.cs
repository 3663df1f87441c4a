/*
 * Joins the message of an exception and of every inner exception, one message per line; without
 * multiline, line breaks become double spaces.
 */
using System;
using System.Text;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Extensions
{
    internal static class ExceptionExtensions
    {
        public static String ToHumanReadableString(this Exception ex, bool allowMultiline = true)
        {
            StringBuilder sb = new StringBuilder(ex.Message);
            while ((ex = ex.InnerException) != null)
            {
                sb.AppendLine();
                sb.AppendLine(ex.Message);
            }
            if (!allowMultiline)
                sb.RemoveNewLines();
            return sb.ToString();
        }
    }
}
