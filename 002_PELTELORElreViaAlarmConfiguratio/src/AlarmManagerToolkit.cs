using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>The alarm configuration's answers to other plug-ins, from the alarm groups below an application.</summary>
    [TypeGuid("{AAE8F3F3-62B7-4B7B-828B-62A9E5B4312C}")]
    public sealed class AlarmManagerToolkit : IAlarmManagerToolkit3, IAlarmManagerToolkit2, IAlarmManagerToolkit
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

        public string DetermineAlarmClasses(string stAlarmClasses, IMetaObjectStub mosApplication, out IAlarmClassObject[] alarmClasses, out bool bAllAlarmClasses)
        {
            IAlarmClassObject[] classes = mosApplication == null ? new IAlarmClassObject[0] : APEnvironment.ObjectMgrUtilities.GetAllObjects(mosApplication.ProjectHandle, typeof(IAlarmClassObject), mosApplication.ObjectGuid).OfType<IAlarmClassObject>().Where(c => !(c is IAlarmClassTemplateObject)).ToArray();
            bAllAlarmClasses = ALL_VALUE.Equals(stAlarmClasses);
            if (bAllAlarmClasses || string.IsNullOrEmpty(stAlarmClasses))
            {
                alarmClasses = bAllAlarmClasses ? classes : new IAlarmClassObject[0];
                return null;
            }
            List<IAlarmClassObject> selected = new List<IAlarmClassObject>();
            List<string> missing = new List<string>();
            foreach (string stEntry in stAlarmClasses.Split(','))
            {
                string stName = stEntry.Trim();
                if (stName.Length == 0 || (stName.IndexOf('.') != -1 && stName.IndexOf('.') == stName.LastIndexOf('.')))
                    continue;
                IAlarmClassObject alarmClass = classes.FirstOrDefault(c => string.Equals(c.MetaObject.Name, stName, StringComparison.OrdinalIgnoreCase));
                if (alarmClass == null)
                    missing.Add(stName);
                else if (!selected.Contains(alarmClass))
                    selected.Add(alarmClass);
            }
            alarmClasses = selected.ToArray();
            return missing.Count == 0 ? null : string.Format(Strings.AlarmClassOfSelectionNotFound_Error, string.Join(", ", missing));
        }

        internal const string GENERATED_ALARM_GVL = "__Alm__GVL";

        public string GetGeneratedArrayName(IAlarmGroupObject alarmGroup) => GetGeneratedArrayName(alarmGroup, GENERATED_ALARM_GVL);

        public string GetGeneratedArrayName(IAlarmGroupObject alarmGroup, string stGeneratedAlarmGVL)
        {
            return stGeneratedAlarmGVL + ".g_inst.gen_Inst_" + alarmGroup.MetaObject.Name + "_AlarmGroup.gen_arrpAlarms";
        }

        /// <summary>A group's instance is <c>__Alm__GVL.g_inst.gen_Inst_&lt;group&gt;_AlarmGroup</c>; its alarms and its events are arrays of that instance.</summary>
        public void GetGeneratedArraySubstrings(out string stAlarmVariablePrefix, out string stAlarmStubSuffix, out string stEventStubSuffix)
        {
            stAlarmVariablePrefix = GENERATED_ALARM_GVL + ".g_inst.gen_Inst_";
            stAlarmStubSuffix = "_AlarmGroup.gen_arrAlarms";
            stEventStubSuffix = "_AlarmGroup.gen_arrEvents";
        }

        public int GetDefaultNumberLatchVars() => AlarmCommon.GetDefaultNumberLatchVars();
    }
}
