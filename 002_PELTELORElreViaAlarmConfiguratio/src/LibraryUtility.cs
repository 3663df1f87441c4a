using System;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>The alarm manager library, which the generated code needs.</summary>
    internal static class LibraryUtility
    {
        internal const string ALARM_MANAGER_LIBRARY = "#AlarmManager";

        /// <summary>References the alarm manager library in the application's library manager, when it has one.</summary>
        internal static void TryToInsertAlarmManagerLibrary(int iProjectHandle, Guid guidApplication)
        {
            foreach (IObject obj in APEnvironment.ObjectMgrUtilities.GetAllObjects(iProjectHandle, typeof(ILibManObject), guidApplication))
            {
                IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToModify(iProjectHandle, obj.MetaObject.ObjectGuid);
                ((ILibManObject)metaObject.Object).AddLibrary(ALARM_MANAGER_LIBRARY);
                APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
                return;
            }
        }
    }
}
