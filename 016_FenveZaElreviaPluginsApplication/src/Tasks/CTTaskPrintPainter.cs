/*
 * Turns a task object into plain text once, at construction, and prints that text page by page.
 * BuildString writes the priority, kind, interval, watchdog settings and POU names one line each.
 * The text is wrapped in a single StringReader that PrintPage hands to PrintHelper on every call,
 * so its read position is shared across pages.
 */
using _3S.ElreVia.Core.Printing;
using _3S.ElreVia.Utilities;
using System;
using System.IO;
using System.Drawing;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Tasks
{
    class CTTaskPrintPainter : IPrintPainter
    {
        private StringReader _reader;

        internal CTTaskPrintPainter(ICTTaskObject taskObject)
        {
            if (taskObject == null)
            {
                throw new ArgumentNullException("TaskObject");
            }

            var output = new LStringBuilder();
            BuildString(output, taskObject);

            _reader = new StringReader(output.ToString());
        }

        private const string itemSpacer = "     ";

        private void BuildString(LStringBuilder sb, ICTTaskObject task)
        {
            sb.AppendLine("Priority: " + task.Priority);
            // When the task has no definition, the null-conditional yields null and the line reads
            // just "Type: ".
            sb.AppendLine("Type: " + task.CTTaskDefinition?.KindOfTask);

            // The interval line is skipped for a null or empty interval. Otherwise the value leads
            // the line: an interval of "10" gives "10", five spaces, "Interval Unit: " and the
            // unit.
            if (!String.IsNullOrEmpty(task.Interval))
            {
                sb.AppendLine(task.Interval + itemSpacer + "Interval Unit: " + task.IntervalUnit);
            }
            if (task.Watchdog != null)
            {
                sb.AppendLine("Watchdog: " + (task.Watchdog.Enabled ? "Active" : "Inactive"));
                // Time and sensitivity are printed only for an enabled watchdog; a disabled one
                // gets only its status line.
                if (task.Watchdog.Enabled)
                {
                    sb.AppendLine("Watchdog Time: " + task.Watchdog.Time + itemSpacer + 
                        "Unit: " + task.Watchdog.TimeUnit);
                    sb.AppendLine("Watchdog Sensitivity: " + task.Watchdog.Sensitivity);
                }
            }
            else
            {
                sb.AppendLine("Watchdog: N/A");
            }

            sb.AppendLine("POUs:");
            // A null POU list makes the comparison false (null is not greater than 0), so it
            // prints "None" just as an empty list does.
            if (task.POUs?.Count > 0)
            {
                foreach (var pou in task.POUs)
                {
                    sb.AppendLine(itemSpacer + pou.Name);
                }
            }
            else
            {
                sb.AppendLine(itemSpacer + "None");
            }
        }

        /// <summary>
        /// Print the next page to the printer graphics object.
        /// </summary>
        /// <param name="g">The printer graphics.</param>
        /// <param name="pageRect">The size of the page in 1/100 inch.</param>
        /// <param name="nConsumedHeight">The height of the printed content on the page.</param>
        /// <returns>True means end of the print.</returns> 
        public bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight)
        {
            return PrintHelper.PrintPage(g, pageRect, out nConsumedHeight, _reader);
        }
    }
}
