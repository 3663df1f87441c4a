/*
 * Subscribes to the global object manager and language model events in its constructor, so the
 * checks start as soon as an instance is created. Additions and modifications are filtered down to
 * device objects, while removals and builds always run the check.
 */
using System;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorJ1939.Errors;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// Runs the configuration checks (ConfigChecker.PrecompileCheck) whenever a device of a project
    /// is added, changed or removed, and before each build.
    /// </summary>
    public class J1939Notification
    {
        public J1939Notification()
        {
            APEnvironment.ObjectMgr.ObjectAdded += OnObjectAdded;
            APEnvironment.ObjectMgr.ObjectModified += OnObjectModified;
            APEnvironment.ObjectMgr.ObjectRemoved += OnObjectRemoved;
            APEnvironment.LanguageModelMgr.BeforeCompile += OnBeforeCompile;
        }

        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            if (IsDevice(e.ProjectHandle, e.ObjectGuid))
                ConfigChecker.PrecompileCheck();
        }

        private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            if (IsDevice(e.ProjectHandle, e.ObjectGuid))
                ConfigChecker.PrecompileCheck();
        }

        private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            // No IsDevice filter is applied here, so every removal runs the check, whether or not
            // the object was a device.
            ConfigChecker.PrecompileCheck();
        }

        private void OnBeforeCompile(object sender, CompileEventArgs e)
        {
            ConfigChecker.PrecompileCheck();
        }

        private static bool IsDevice(int nProjectHandle, Guid objectGuid)
        {
            try
            {
                // Any failure while reading the object, such as an unknown handle or guid, counts
                // as "not a device" and skips the check.
                return APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object is IDeviceObject;
            }
            catch
            {
                return false;
            }
        }
    }
}
