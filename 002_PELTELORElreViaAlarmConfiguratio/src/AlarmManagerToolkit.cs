using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>The alarm configuration's answers to other plug-ins, from the alarm groups below an application.</summary>
    [TypeGuid("{AAE8F3F3-62B7-4B7B-828B-62A9E5B4312C}")]
    public sealed class AlarmManagerToolkit : IAlarmManagerToolkit
    {
        internal const string ALL_VALUE = "__All";

        public string DetermineAlarmGroups(string stAlarmGroups, IMetaObjectStub mosApplication, out IAlarmGroupObject[] alarmGroups, out bool bAllAlarmGroups)
        {
            IAlarmGroupObject[] groups = mosApplication == null ? new IAlarmGroupObject[0] : APEnvironment.ObjectMgrUtilities.GetAllObjects(mosApplication.ProjectHandle, typeof(IAlarmGroupObject), mosApplication.ObjectGuid).OfType<IAlarmGroupObject>().ToArray();
            bAllAlarmGroups = ALL_VALUE.Equals(stAlarmGroups);
            if (bAllAlarmGroups || string.IsNullOrEmpty(stAlarmGroups))
            {
                alarmGroups = bAllAlarmGroups ? groups : new IAlarmGroupObject[0];
                return null;
            }
            List<IAlarmGroupObject> selected = new List<IAlarmGroupObject>();
            List<string> missing = new List<string>();
            foreach (string stEntry in stAlarmGroups.Split(','))
            {
                string stName = stEntry.Trim();
                if (stName.Length == 0 || (stName.IndexOf('.') != -1 && stName.IndexOf('.') == stName.LastIndexOf('.')))
                    continue;
                IAlarmGroupObject group = groups.FirstOrDefault(g => string.Equals(g.MetaObject.Name, stName, StringComparison.OrdinalIgnoreCase));
                if (group == null)
                    missing.Add(stName);
                else if (!selected.Contains(group))
                    selected.Add(group);
            }
            alarmGroups = selected.ToArray();
            return missing.Count == 0 ? null : string.Format(Strings.AlarmGroupNotFound_Error, string.Join(", ", missing));
        }
    }
}
