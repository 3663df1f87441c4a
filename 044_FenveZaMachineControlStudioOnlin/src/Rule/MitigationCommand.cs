/*
 * Holds one mitigation option for a Result: a Guid, a title and a description, all fixed at
 * construction, with ToString giving display text.
 */
using System;

namespace FenveZa.MachineControlStudio.OnlineRuleService.Rule
{
    public class MitigationCommand
    {
        Guid _id;
        string _title;
        string _description;

        public MitigationCommand(Guid id, string title, string description)
        {
            _id = id;
            _title = title;
            _description = description;
        }

        public Guid Id { get { return _id; } }
        public string Title { get { return _title; } }
        public string Description { get { return _description; } }

        public override string ToString()
        {
            // A blank description is dropped, so ("Reset", " ") shows "Reset" and ("Reset", "Clear
            // faults") shows "Reset: Clear faults".
            if(string.IsNullOrWhiteSpace(_description))
            {
                return _title;
            }
            else
            {
                return string.Format("{0}: {1}", _title, _description);
            }
        }
    }
}
