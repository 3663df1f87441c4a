/*
 * Keeps an application's visualization compile information consistent when its visualization mode
 * changes. Each public method opens a compound undo action and a lengthy-operation progress
 * callback, runs its steps, and in its finally block finishes the callback and ends the compound
 * action, so the edits undo as one step. Switching mode removes the language model of each direct
 * visual child of the application, resolves libraries, and puts the models back. Target mode then
 * sets compiler defines and adds a visu task, while integrated mode removes that task. The project
 * handle and application guid fixed at construction are the state every step shares.
 */
using System;

using PELTELOR.ElreVia;
using _3S.ElreVia.Core;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.LibManObject;

using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Helper class for updating the languange model if the visualization mode changed.
    /// </summary>
    class VisualModeHelper
    {
        /// <summary>
        /// Identify the application whose direct children are updated; they are set once in the
        /// constructor and never change.
        /// </summary>
        int _iProjectHandle;
        Guid _gdApplication;

        public VisualModeHelper(int iProjectHandle, Guid gdApplication)
        {
            _iProjectHandle = iProjectHandle;
            _gdApplication = gdApplication;

            // Checked only in debug builds: the guid must name an existing object whose type
            // implements IApplicationObject.
            Debug.Assert(APEnvironment.ObjectMgr.ExistsObject(iProjectHandle, gdApplication));
            Debug.Assert(typeof(IApplicationObject).IsAssignableFrom(
                APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, gdApplication).ObjectType));
        }

        /// <summary>
        /// Switch to "integrated" mode, i.e. generating visualization in the plc program instead of an external target. We have to reset compile defines and 
        /// the language model.
        /// </summary>
        public void SwitchToIntegratedMode()
        {
            // Stays null until StartLengthyOperation returns, so the finally block finishes only a
            // callback that was actually started.
            IProgressCallback callback = null;
            try
            {
                // Groups every change made below into one undo step; the matching
                // EndCompoundAction sits in the finally block so the pair stays balanced when a
                // step throws.
                APEnvironment.ObjectMgr.GetUndoManager(_iProjectHandle).BeginCompoundAction("Switch to integrated visu");
                callback = APEnvironment.Engine.StartLengthyOperation();
                callback.NextTask(
                    Strings.UpdatingVisuCompileInformation, 1, "");

                // Models are removed before libraries are resolved and put back afterwards, so
                // they are rebuilt against the loaded libraries.
                RemoveLanguageModel();
                AssureLibrariesLoaded(callback);

                // While an undo is replayed, the visu task change is already part of the undone
                // actions and must not be repeated.
                if (!APEnvironment.ObjectMgr.GetUndoManager(_iProjectHandle).InUndo)
                {
                    // remove visu task only on changing visu mode, not in undo situation
                    RemoveVisuTask();
                }

                // in cmd \save project as xxx\memory\primary project may be null
                if (APEnvironment.Engine.Projects.PrimaryProject != null)
                    AddLanguageModel(callback);
            }
            finally
            {
                if (callback != null)
                    callback.Finish();
                APEnvironment.ObjectMgr.GetUndoManager(_iProjectHandle).EndCompoundAction();
            }
        }

        /// <summary>
        /// Visu mode has been switched to target (respectively internal -> target or target -> internal).
        /// </summary>
        public void VisuModeMaySwitched()
        {
            IProgressCallback callback = null;
            try
            {
                // Only re-resolves libraries; language models, defines and the visu task are left
                // as they are.
                APEnvironment.ObjectMgr.GetUndoManager(_iProjectHandle).BeginCompoundAction("visu mode may switched");
                callback = APEnvironment.Engine.StartLengthyOperation();

                AssureLibrariesLoaded(callback);
            }
            finally
            {
                if (callback != null)
                    callback.Finish();
                APEnvironment.ObjectMgr.GetUndoManager(_iProjectHandle).EndCompoundAction();
            }
        }

        /// <summary>
        /// Visualization will be generated in an external target. We have to reset compile defines and the language model.
        /// </summary>
        public void SwitchToTargetMode()
        {
            IProgressCallback callback = null;
            try
            {
                APEnvironment.ObjectMgr.GetUndoManager(_iProjectHandle).BeginCompoundAction("Switch to target visu");
                callback = APEnvironment.Engine.StartLengthyOperation();

                RemoveLanguageModel();
                AssureLibrariesLoaded(callback);

                // Unlike integrated mode, no primary-project check guards this call.
                AddLanguageModel(callback);

                // Both defines are set after the models are put back and are set on every call.
                CheckSetCompilerDefineUseWStringInApplication();

                CheckSetCompilerDefineUseOverlayInApplication();

                // As in integrated mode, the task is added only outside an undo.
                if (!APEnvironment.ObjectMgr.GetUndoManager(_iProjectHandle).InUndo)
                {
                    AssureVisuTask();
                }
            }
            finally
            {
                if (callback != null)
                    callback.Finish();
                APEnvironment.ObjectMgr.GetUndoManager(_iProjectHandle).EndCompoundAction();
            }
        }

        /// <summary>
        /// Reports one progress step, then resolves libraries for the application and then again
        /// with an empty guid.
        /// </summary>
        void AssureLibrariesLoaded(IProgressCallback callback)
        {
            callback.NextTask(
                Strings.LoadingLibraries, 1, "");
            APEnvironment.LibraryLoader.ResolveAllLibraries(
                _iProjectHandle, _gdApplication);
            APEnvironment.LibraryLoader.ResolveAllLibraries(
                _iProjectHandle, Guid.Empty);
        }

        void CheckSetCompilerDefineUseWStringInApplication()
        {
            // No check is made here; the define is set unconditionally.
            Utilities.SetCompilerDefine(Utilities.VISU_USEWSTRING);
        }

        void CheckSetCompilerDefineUseOverlayInApplication()
        {
            Utilities.SetCompilerDefine(Utilities.GENERATE_OVERLAY_VISU);
        }

        void AssureVisuTask()
        {
            // Looks up the updater for this application; adds a visu task only if the updater
            // finds one is needed.
            VisuTaskUpdater visuTaskUpdater = VisuTaskUpdater.FromApplication(_iProjectHandle, _gdApplication);
            visuTaskUpdater.AddVisuTaskIfNeeded();
        }

        void RemoveVisuTask()
        {
            VisuTaskUpdater visuTaskUpdater = VisuTaskUpdater.FromApplication(_iProjectHandle, _gdApplication);
            visuTaskUpdater.RemoveVisuTask();
        }

        /// <summary>
        /// Puts language model for all visual children.
        /// </summary>
        void AddLanguageModel(IProgressCallback callback)
        {
            Debug.Assert(callback != null);
            // Per-object progress is reported only when the callback also implements
            // IProgressCallback2.
            IProgressCallback2 cb2 = callback as IProgressCallback2;
            IMetaObjectStub mosApplication = APEnvironment.ObjectMgr.GetMetaObjectStub(_iProjectHandle, _gdApplication);
            Guid[] aSubGuids = mosApplication.SubObjectGuids;
            // The task length counts all sub-objects, visual or not, and progress uses the index
            // into that full array; e.g. with 5 children where only indexes 1 and 4 are visual,
            // progress jumps to 1 and then 4 of 5.
            callback.NextTask(
                Strings.UpdatingVisuCompileInformation, aSubGuids.Length, "");
            for (int nIndex = 0; nIndex < aSubGuids.Length; nIndex++)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mosApplication.ProjectHandle, aSubGuids[nIndex]);
                if (IsVisualizationRelevantObject(mos.ObjectType))
                {
                    if (cb2 != null)
                        cb2.TaskProgressAbsolute(mos.Name, nIndex);
                    // Reads the object and hands it to the language model manager as its language
                    // model provider.
                    ILanguageModelProvider lmProvider =
                        APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object as ILanguageModelProvider;
                    APEnvironment.LanguageModelMgr.PutLanguageModel(lmProvider, false);
                }
            }
        }

        /// <summary>
        /// Mirrors AddLanguageModel without progress reporting; only direct children of the
        /// application are visited.
        /// </summary>
        void RemoveLanguageModel()
        {
            IMetaObjectStub mosApplication = APEnvironment.ObjectMgr.GetMetaObjectStub(_iProjectHandle, _gdApplication);
            foreach (Guid guidLMProvider in mosApplication.SubObjectGuids)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mosApplication.ProjectHandle, guidLMProvider);
                if (IsVisualizationRelevantObject(mos.ObjectType))
                {
                    APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(mos.ProjectHandle, mos.ObjectGuid);
                }
            }
        }

        /// <summary>
        /// A type is relevant when it implements IVisualObject or IVisualManagerObject; the same
        /// test picks the children in both AddLanguageModel and RemoveLanguageModel.
        /// </summary>
        bool IsVisualizationRelevantObject(Type type)
        {
            Debug.Assert(type != null);
            return (typeof(IVisualObject).IsAssignableFrom(type) 
                || typeof(IVisualManagerObject).IsAssignableFrom(type));
        }
    }
}
