using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Views;
using System;
using System.Windows.Forms;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.SystemEventHandlers
{
    /// <summary>
    /// Local event listener for changes in the active view
    /// </summary>
    [SystemInterface("FenveZa.Elrevia.Plugins.ApplicationsProgramming.SystemEventHandlers.OnActiveViewChange")]
    [TypeGuid("{D5035950-20FE-40EB-8C6D-653EE08AAF30}")]
    internal class OnActiveViewChange : BaseSystemEventHandler
    {
        #region Properties
        /// <summary>
        /// Both accessors re-read the engine on every use, so they yield null rather than throw
        /// when the engine or frame lacks the newer interface.
        /// </summary>
        private IEngine10 Engine
        {
            get { return SystemInstances.Engine as IEngine10; }
        }

        private IFrame15 Frame
        {
            get { return SystemInstances.Engine.Frame as IFrame15; }
        }

        #endregion

        #region Implementation of BaseSystemEventHandler

        /// <summary>
        /// Init method of IApplicationSystemEventListener
        /// </summary>
        internal override void Init()
        {
            // The frame's view events are hooked only after UIReady fires, because the frame may
            // not be usable while the IDE is still starting.
            if (Engine != null)
                Engine.UIReady += OnEngineUIReady;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Event fired when the IDE UI is completely loaded and initialised
        /// </summary>
        private void OnEngineUIReady()
        {
            if (Frame != null)
                Frame.ActiveViewChanged += OnFrameActiveViewChanged;
        }

        /// <summary>
        /// Event fired when a user changes the active view
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnFrameActiveViewChanged(object sender, EventArgs e)
        {
            // Any failure is swallowed so that a view switch can never raise an error into the
            // IDE.
            try
            {
                // Only a view whose control is named "TaskConfigEditor" goes on; any other view
                // returns before the monitor tab is touched.
                var uc = (Frame.ActiveView as IView) as UserControl;
                if (uc == null || uc.Name != "TaskConfigEditor")
                {
                    // View diagram is not active, if we set the monitor tab that task monitor will render causing maximum CPU spikes, so we return here.
                    return;
                }

                var editor = (Frame.ActiveView as IView) as IEditor;
                if (editor != null)
                {
                    var obj = editor.GetObjectToRead();
                    if (obj != null)
                    {
                        var app = FenveZa.MachineControlStudio.Common.Helpers.ProjectHelper.FindObjectAbove<ICTApplication>(obj);
                        if (app != null)
                        {
                            // The tab is a private field of the editor control read by reflection,
                            // so renaming that field makes this null and the monitor is skipped
                            // without notice.
                            var monitorTab = FenveZa.MachineControlStudio.Common.Helpers.ReflectionHelper.GetField<TabPage>(uc, "_monitorTab");
                            if (monitorTab != null)
                            {
                                // The old monitor is cleared before a fresh one is added, so each
                                // activation leaves exactly one monitor bound to the current
                                // application's GUID.
                                var oldControls = new Control[monitorTab.Controls.Count];
                                monitorTab.Controls.CopyTo(oldControls, 0);
                                monitorTab.Controls.Clear();
                                foreach (var oldControl in oldControls)
                                    oldControl.Dispose();
                                monitorTab.Controls.Add(new Tasks.TaskMonitorControl(app.ApplicationGuid));
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
