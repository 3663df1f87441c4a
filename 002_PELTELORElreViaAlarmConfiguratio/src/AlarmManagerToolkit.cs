/*
 * Turns a text selection of alarm groups or alarm classes into the matching objects below an
 * application. It also gives other plug-ins the names of the code generated per alarm group. Both
 * Determine methods first collect the candidates of their kind, then hand them to one generic
 * parser. That parser returns the selected objects and either null or an error text listing the
 * names it could not find.
 */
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
            // Without an application there are no candidates, so every named group ends up in the
            // error text.
            IAlarmGroupObject[] groups = mosApplication == null ? new IAlarmGroupObject[0] : APEnvironment.ObjectMgrUtilities.GetAllObjects(mosApplication.ProjectHandle, typeof(IAlarmGroupObject), mosApplication.ObjectGuid).OfType<IAlarmGroupObject>().ToArray();
            return Determine(stAlarmGroups, groups, g => g.MetaObject.Name, Strings.AlarmGroupNotFound_Error, out alarmGroups, out bAllAlarmGroups);
        }

        public string DetermineAlarmClasses(string stAlarmClasses, IMetaObjectStub mosApplication, out IAlarmClassObject[] alarmClasses, out bool bAllAlarmClasses)
        {
            // Alarm class templates are not selectable and are filtered out before matching.
            IAlarmClassObject[] classes = mosApplication == null ? new IAlarmClassObject[0] : APEnvironment.ObjectMgrUtilities.GetAllObjects(mosApplication.ProjectHandle, typeof(IAlarmClassObject), mosApplication.ObjectGuid).OfType<IAlarmClassObject>().Where(c => !(c is IAlarmClassTemplateObject)).ToArray();
            return Determine(stAlarmClasses, classes, c => c.MetaObject.Name, Strings.AlarmClassOfSelectionNotFound_Error, out alarmClasses, out bAllAlarmClasses);
        }

        /// <summary>The objects a comma-separated selection names (all of them for ALL_VALUE); the error names those missing.</summary>
        private static string Determine<T>(string stSelection, T[] all, Func<T, string> name, string stNotFoundError, out T[] selection, out bool bAll) where T : class
        {
            // Only the exact, case-sensitive text "__All" selects everything; then all candidates
            // are returned and no error can arise.
            bAll = ALL_VALUE.Equals(stSelection);
            // A null or empty selection yields an empty array, bAll false and no error.
            if (bAll || string.IsNullOrEmpty(stSelection))
            {
                selection = bAll ? all : new T[0];
                return null;
            }
            List<T> selected = new List<T>();
            List<string> missing = new List<string>();
            foreach (string stEntry in stSelection.Split(','))
            {
                string stName = stEntry.Trim();
                // Skips empty entries and entries with exactly one dot; "A, B.C, D.E.F" looks up
                // only "A" and "D.E.F".
                if (stName.Length == 0 || (stName.IndexOf('.') != -1 && stName.IndexOf('.') == stName.LastIndexOf('.')))
                    continue;
                // Names match without regard to case, and the first candidate with that name wins.
                T found = all.FirstOrDefault(o => string.Equals(name(o), stName, StringComparison.OrdinalIgnoreCase));
                // A name given twice is added once, in the order of its first mention; unknown
                // names are collected for the error text.
                if (found == null)
                    missing.Add(stName);
                else if (!selected.Contains(found))
                    selected.Add(found);
            }
            selection = selected.ToArray();
            // The error text's {0} receives the missing names joined by ", ", for example "X, Y".
            return missing.Count == 0 ? null : string.Format(stNotFoundError, string.Join(", ", missing));
        }

        internal const string GENERATED_ALARM_GVL = "__Alm__GVL";

        public string GetGeneratedArrayName(IAlarmGroupObject alarmGroup) => GetGeneratedArrayName(alarmGroup, GENERATED_ALARM_GVL);

        public string GetGeneratedArrayName(IAlarmGroupObject alarmGroup, string stGeneratedAlarmGVL)
        {
            // For group "Motor" with the default list this gives
            // "__Alm__GVL.g_inst.gen_Inst_Motor_AlarmGroup.gen_ArrAllAlarmsAndEvents".
            return stGeneratedAlarmGVL + ".g_inst.gen_Inst_" + alarmGroup.MetaObject.Name + "_AlarmGroup.gen_ArrAllAlarmsAndEvents";
        }

        /// <summary>A group's instance is <c>__Alm__GVL.g_inst.gen_Inst_&lt;group&gt;_AlarmGroup</c>; its alarms and its events are arrays of that instance.</summary>
        public void GetGeneratedArraySubstrings(out string stAlarmVariablePrefix, out string stAlarmStubSuffix, out string stEventStubSuffix)
        {
            // Prefix plus group name plus one of the suffixes forms the path of that group's alarm
            // array or event array.
            stAlarmVariablePrefix = GENERATED_ALARM_GVL + ".g_inst.gen_Inst_";
            stAlarmStubSuffix = "_AlarmGroup.gen_ArrAllAlarms";
            stEventStubSuffix = "_AlarmGroup.gen_ArrAllEvents";
        }

        public int GetDefaultNumberLatchVars() => AlarmCommon.GetDefaultNumberLatchVars();
    }
}
