using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    /// <summary>
    /// Listens for application objects added to the project. 
    /// Adds the task configuration object to DUP and NGA applications. 
    /// </summary>
    internal class CTDeviceCreatedListener
    {
        /// <summary>
        /// Initialises the helper.
        /// Registers with the object manager events.
        /// </summary>
        public static void Initialise()
        {
            // Static subscription that is never removed; calling this twice makes each added
            // object handled twice.
            SystemInstances.ObjectMgr.ObjectAdded += OnObjectMgrObjectAdded;
        }

        /// <summary>
        /// Called when [object MGR object added].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ObjectEventArgs"/> instance containing the event data.</param>
        private static void OnObjectMgrObjectAdded(object sender, ObjectEventArgs e)
        {
            var addedEvent = e as ObjectAddedEventArgs;
            if (addedEvent == null) return;

            // Pasted applications are skipped, so a task configuration is added only to newly
            // created ones.
            if (addedEvent.PastedObject != null) return;

            var m = SystemInstances.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
            var app = m?.Object as ICTApplication;

            if (app == null) return;

            var undoManager = SystemInstances.ObjectMgr.GetUndoManager(e.ProjectHandle) as IUndoManager6;
            // During undo or redo an application is added again with its earlier children, so
            // adding a task configuration would duplicate it.
            if (undoManager != null && undoManager.InUndo) return;

            // DUP is checked before NGA, so an object matching both only receives the DUP task
            // configuration.
            if (m.Object is DupApplicationObject)
            {
                // add task cofiguration
                DeviceHelper.AddTaskConfigObjectToApplication(m.ObjectGuid, m.ProjectHandle);
            }
            else if (m.Object is NgaApplicationObject)
            {
                // add task cofiguration
                DeviceHelper.AddTaskConfigObjectToNGAApplication(m.ObjectGuid, m.ProjectHandle);
            }
        }
    }
}
