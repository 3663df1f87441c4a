using System.Collections.Generic;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.NotificationActions
{
    /// <summary>Generates the function block of one notification action of an alarm class.</summary>
    internal interface IAlarmNotifableSTCodeGenerator
    {
        string FbName { get; }

        /// <summary>The name of the instance in the alarm class function block; iIndex is its place there.</summary>
        string GetInstanceName(int iIndex);

        string GenerateCode(List<List<string>> codeTables);
    }
}
