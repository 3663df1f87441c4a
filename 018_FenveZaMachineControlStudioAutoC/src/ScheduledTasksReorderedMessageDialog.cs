/*
 * Supplies a suppressible warning dialog in the AutoCode group. It lists devices on which the
 * order of POUs within tasks may have changed and asks for those tasks to be checked. The list
 * constructor builds the bullet text once. Text then joins it between a fixed opening sentence and
 * a closing request.
 */
using System.Collections.Generic;
using System.Text;
using _3S.ElreVia.Core.Components;
using FenveZa.Elrevia.Customisation.MessageDialogs;
using FenveZa.MachineControlStudio.Common.Guids;

namespace FenveZa.MachineControlStudio.AutoCode
{
    [TypeGuid("{902735BC-C743-4C7B-AB67-42691ABCB9DF}")]
    public class ScheduledTasksReorderedMessageDialog : ISupressibleMessageDialog
    {
        /// <summary>
        /// Stays null with the parameterless constructor, and string concatenation in Text then
        /// adds nothing where the list would go.
        /// </summary>
        private string _deviceNames;
        public ScheduledTasksReorderedMessageDialog()
        {
        }
        /// <summary>
        /// A null list throws in the foreach. For ["PLC_A", "PLC_B"], the stored text is a blank
        /// line, " - PLC_A", " - PLC_B" and another blank line, each ended with
        /// Environment.NewLine.
        /// </summary>
        public ScheduledTasksReorderedMessageDialog(List<string> deviceNames)
        {
            StringBuilder builder = new StringBuilder();
            // The leading and trailing blank lines separate the list from the sentences that Text
            // places around it.
            builder.AppendLine();
            foreach (string s in deviceNames)
            {
                builder.AppendLine(" - " + s);
            }
            builder.AppendLine();
            this._deviceNames = builder.ToString();
        }

        public string Caption
        {
            get
            {
                return "Task Scheduling Reordered";
            }
        }
        public string Group
        {
            get
            {
                return "AutoCode";
            }
        }
        public MessageDialogStandardIcon Icon
        {
            get
            {
                return MessageDialogStandardIcon.Warning;
            }
        }
        public string Text
        {
            get
            {
                // The '\n' after the first sentence is followed by the list's own leading blank
                // line, so the device list starts one empty line below the sentence.
                return "Please note that the ordering of POUs within tasks on the following devices may have changed:"
                  + '\n' + _deviceNames +
                  "Please verify all tasks before downloading to these devices.";
            }
        }
    }
}
