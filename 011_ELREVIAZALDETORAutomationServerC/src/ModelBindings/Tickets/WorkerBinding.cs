/*
 * Worker bindings: the insert form holds a name, an email, a list of phone numbers, skills,
 * remarks, a status and a preferred language. The full form adds ID and whether the email has been
 * confirmed.
 */
using ELREVIA.ZALDETOR.AutomationServerCommon.Enums;
using System.Collections.Generic;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Tickets
{
    public class WorkerBindingForInsert
    {
        public string Name { get; set; }
        public string Email { get; set; }
        public List<string> PhoneNumbers { get; set; }
        public string Skills { get; set; }
        public string Remarks { get; set; }
        public WorkerStatus Status { get; set; }
        public string PreferredLanguage { get; set; }
    }

    public class WorkerBinding : WorkerBindingForInsert
    {
        public long ID { get; set; }
        public bool EmailConfirmed { get; set; }
    }
}
