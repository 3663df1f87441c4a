using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.TaskConfig;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Tasks
{
    /// <summary>
    /// Editor selector so that the task editor is used in favour of the standard one.
    /// </summary>
    [TypeGuid("{844390A1-6828-4086-B7B9-A660CB0A3013}")]
    public class CTTaskObjectEditorViewFactorySelector : ICustomizedEditorViewFactorySelector
    {
        /// <summary>
        /// The static constructor hooks the paste check once per process, the first time this type
        /// is touched, so the handler stays registered for as long as the process runs.
        /// </summary>
        static CTTaskObjectEditorViewFactorySelector()
        {
            // Prevent copying of Task objects, as this can produce tasks that
            // are not recognised as Tasks correctly.
            ObjMgr.ObjectAdding += OnObjectMgrObjectAdding;
        }

        private static IObjectManager ObjMgr
        {
            get { return _3S.ElreVia.Core.SystemInstances.ObjectMgr; }
        }

        /// <summary>
        /// Only pastes are checked: ObjectAddingEventArgs3 carries the pasted object. New tasks
        /// made any other way are never cancelled here.
        /// </summary>
        private static void OnObjectMgrObjectAdding(object sender, ObjectAddingEventArgs e)
        {
            //Would be nice to use a layer of abstraction here too, but the early nature of files being parsed makes it difficult to do so
            var addedObject = (e as ObjectAddingEventArgs3)?.PastedObject?.Object as ICTTaskObject;
            if (addedObject?.CTTaskDefinition != null)
            {
                var parentObj = ObjMgr.GetObjectToRead(e.ProjectHandle, e.ParentObjectGuid).Object as ITaskConfigObject;
                if (parentObj != null)
                {
                    // A match on InternalName means the pasted task duplicates one already under
                    // the parent, so the add is cancelled. Tasks with no definition are skipped on
                    // both sides.
                    foreach (var task in parentObj.Tasks.OfType<ICTTaskObject>())
                    {
                        if (task.CTTaskDefinition != null && task.CTTaskDefinition.InternalName == addedObject.CTTaskDefinition.InternalName)
                        {
                            // The loop does not break, so several matches can call Cancel more
                            // than once.
                            e.Cancel(new Exception("Task objects can not be copied and pasted."));
                        }
                    }
                }
            }
        }

        #region ICustomizedEditorViewFactorySelector Members

        /// <summary>
        /// For task objects, every factory other callbacks chose is dropped, which leaves
        /// NgaTaskEditorFactory as the only editor.
        /// </summary>
        public void EditEditorViewFactoryList(IList<Guid> editorViewFactoryGuids, Type objectType,
            Type[] embeddedObjectTypes)
        {
            // only for CTTask objects
            if (!typeof (ICTTaskObject).IsAssignableFrom(objectType))
            {
                return;
            }

            editorViewFactoryGuids.Clear();

            // get the task editor
            Guid gd =
                ((TypeGuidAttribute) typeof (NgaTaskEditorFactory).GetCustomAttributes(typeof (TypeGuidAttribute), false)[0])
                .Guid;
            editorViewFactoryGuids.Add(gd);
        }

        #endregion
    }
}
