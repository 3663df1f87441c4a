using System;
using PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
// using _3S.ElreVia.Core.Tools; (not in the host stand-in; nothing of it is used)
// using _3S.ElreVia.Core.MessageServices; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Core.Messages;
// using _3S.ElreVia.DeviceIdentification; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.ObjectManagerUtilities;
using _3S.ElreVia.Utilities;
// using _3S.ElreVia.Controls; (not in the host stand-in; nothing of it is used)

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    internal static class AlarmConfigurationCommon
    {
        /// <summary>
        /// Accepts only an application that has no alarm configuration yet and is not itself nested
        /// in another application, and only while the alarms target setting is set.
        /// </summary>
        internal static bool AcceptsParentObject(IObject parentObject)
        {
            Boolean bAcceptsParent = false;
            if (parentObject is IApplicationObject)
            {
                Int32 nCountChildObjects = APEnvironment.ObjectMgrUtilities.GetChildObjectCount(parentObject, typeof(IAlarmConfigurationObject));
                bAcceptsParent = (nCountChildObjects == 0); // only one alarm configuration is allowed

                if (bAcceptsParent)
                {
                    IMetaObjectStub rootStub = APEnvironment.ObjectMgrUtilities.FindOwningObject(parentObject.MetaObject.ProjectHandle, parentObject.MetaObject.ObjectGuid, typeof(IApplicationObject));
                    bAcceptsParent = null == rootStub;
                }
            }
            // A parent that is not an application is already rejected here, so the target setting
            // check only matters for applications.
            if (bAcceptsParent)
            {
                bAcceptsParent = AlarmCommon.IsTargetSettingKeySet(parentObject, LocalTargetSettings.Alarms);
            }
            return bAcceptsParent;
        }

    }
}
