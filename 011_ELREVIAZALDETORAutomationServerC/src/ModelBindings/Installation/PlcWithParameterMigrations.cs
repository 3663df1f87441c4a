/*
 * Pairs a PLC id with a set of setting ids; because it is a set, duplicate ids collapse into one
 * entry.
 */
using System.Collections.Generic;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Installation
{
    public class PlcWithParameterMigrations
    {
        public long Id { get; set; }
        public ISet<long> SettingsIgnoreList { get; set; }
    }
}
