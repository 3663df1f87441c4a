/*
 * Replaces the host's standard task factory for devices whose program image type is
 * NextGenApplicationsModule, creating NgaTaskObject instances configured from a task-selection
 * wizard. The host first calls the replacement AcceptsParentObject, which checks the parent and
 * device and chooses the wizard page: a notice when the device's supported tasks are all present,
 * otherwise a new selection page bound to the device. WizardPage and ObjectNameControl expose that
 * choice, Create returns a blank task, and ObjectCreated copies the selected definition into the
 * stored task and can add and link a POU. Name, namespace, small icon and base name come from the
 * standard task factory.
 */
namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    using _3S.ElreVia.ApplicationObject;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.DeviceObject;
    using _3S.ElreVia.POUObject;
    using _3S.ElreVia.TaskConfig;
    using _3S.ElreVia.VarDeclObject;
    using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Commands.AddObject;
    using FenveZa.MachineControlStudio.Common.Guids;
    using FenveZa.MachineControlStudio.Common.Helpers;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;

    [TypeGuid(guidString: "{98300258-CD09-4998-91EB-A30598B52C75}")]
    /// <summary>
    /// Provides a custom factory for creating tasks for the CTMotionDeviceObject.
    /// </summary>
    public class NgaTaskObjectFactory : IObjectFactory, IStandardObjectFactoryReplacement, IDisposable
    {
        /// <summary>
        /// Set only by the replacement AcceptsParentObject when tasks remain; ObjectCreated and
        /// ObjectNameControl both read it and both handle it being null.
        /// </summary>
        private CTTaskObjectFactoryWizardPage _taskSelectionwizard;

        /// <summary>
        /// Null until AcceptsParentObject has chosen a page; WizardPage returns it as is.
        /// </summary>
        private Control _activeWizard;

        private bool _disposed;

        /// <summary>
        /// Shown when no more tasks can be added; it has no accept button, so the only way out is
        /// the cancel button, labelled OK.
        /// </summary>
        private DescriptionOnlyWizardControl _allTasksUsedWizard = new DescriptionOnlyWizardControl(
            showAcceptButton: false,
            showCancelButton: true,
            acceptButtonText: null,
            cancelButtonText: "OK");

        /// <summary>
        /// Looked up from the factory manager on every access, not cached.
        /// </summary>
        internal static IObjectFactory StandardTaskObjectFactory =>
            SystemInstances.
                ObjectMgr.
                ObjectFactoryManager.
                GetFactory(ObjectGuids.Elrevia.TaskObjectFactory);

        /// <summary>
        /// Initializes a new instance of the NgaTaskObjectFactory class.
        /// </summary>
        public NgaTaskObjectFactory()
        {
            this._allTasksUsedWizard.InformationLabelText = Properties.Resources.MaxTasksAdded;
        }

        #region IObjectFactory Members

        public IObject Create()
        {
            return new NgaTaskObject();
        }

        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
            // The task is fetched for modification and written back by SetObject at the end, so
            // every change below is applied to this meta object before it is stored.
            var taskMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(nProjectHandle, guidObject);
            if (taskMetaObject == null)
            {
                throw new InvalidOperationException(message: "Unable to retrieve task object");
            }

            // An object that is not an INgaTaskObject throws InvalidCastException here; the null
            // check only covers an empty Object.
            var taskObject = (INgaTaskObject)taskMetaObject.Object;
            if (taskObject == null)
            {
                throw new InvalidOperationException(message: "Unable to retrieve task object");
            }

            // Without a selection, the task is stored with its defaults.
            if (_taskSelectionwizard?.SelectedTask != null)
            {
                taskObject.Priority = this._taskSelectionwizard.SelectedTask.Priority;
                taskObject.CTTaskDefinition = this._taskSelectionwizard.SelectedTask;
                taskObject.KindOf = this._taskSelectionwizard.SelectedTask.KindOfTask;

                // The interval starts at the definition's default value.
                taskObject.Interval = taskObject.CTTaskDefinition.IntervalDefinition.Default;

                // For cyclic tasks the watchdog is switched off but preset from the interval; for
                // example, an interval of 10 gives a watchdog time of 10 in the task's interval
                // unit.
                if ((taskObject.Watchdog != null) && (taskObject.KindOf == KindOfTask.Cyclic))
                {
                    taskObject.Watchdog.Enabled = false;
                    taskObject.Watchdog.Time = taskObject.Interval;
                    taskObject.Watchdog.TimeUnit = taskObject.IntervalUnit;
                }

                if (_taskSelectionwizard.AutoGeneratePou)
                {
                    var pouObject = ComponentManager
                        .Singleton
                        .CreateInstance<IPOUObject>(
                            type: ObjectGuids.Elrevia.POUObject);

                    // An invalid POU name skips POU creation and reports an error, but the task is
                    // still saved below.
                    if (pouObject.CheckName(this._taskSelectionwizard.PouName))
                    {
                        // Set the default interface.
                        ((ITextVarDeclObject)pouObject.Interface).TextDocument.Text = string.Format(
                            CultureInfo.CurrentCulture,
                            Properties.Resources.PouDefaultInterfaceText,
                            this._taskSelectionwizard.PouName);

                        // The POU is placed under the application above the task; if none is
                        // found, nothing is added or linked and the selection is kept.
                        var application = ProjectHelper.FindObjectAbove<IApplicationObject>(taskObject);
                        if (application != null)
                        {
                            pouObject.Implementation = this._taskSelectionwizard.PouImplementationFactory.Create();
                            try
                            {
                                // The POU gets a new GUID and is passed -1 as its position.
                                SystemInstances.ObjectMgr.AddObject(
                                    proHandle: nProjectHandle,
                                    parentId: application.MetaObject.ObjectGuid,
                                    objectId: Guid.NewGuid(),
                                    obj: pouObject,
                                    objectName: this._taskSelectionwizard.PouName,
                                    nPosition: -1);
                            }
                            catch (ObjectNameNotUniqueException)
                            {
                                // A POU with this name already exists; the task is linked to it instead.
                            }

                            // Linking happens whether the POU was just added or already existed
                            // under that name.
                            var linkTask = taskObject.CreatePOU(this._taskSelectionwizard.PouName);
                            taskObject.POUs.Add(linkTask);

                            // Clearing the selection makes a later ObjectCreated call on this
                            // factory skip the configuration until a new task is chosen.
                            this._taskSelectionwizard.SelectedTask = null;
                        }
                    }
                    else
                    {
                        SystemInstances.Engine.MessageService.Error(string.Format(
                            CultureInfo.CurrentCulture,
                            Strings.NgaTaskObjectFactory_InvalidTaskNoneCreated,
                            this._taskSelectionwizard.PouName));
                    }
                }
            }

            // Runs whether or not a selection was made, so the task is always stored.
            SystemInstances.ObjectMgr.SetObject(taskMetaObject, true, null);
        }

        public IObject Create(string[] stBatchArguments) => ((IObjectFactory)this).Create();

        /// <summary>
        /// This factory is never offered directly; acceptance is decided by the
        /// standard object factory replacement.
        /// </summary>
        /// <param name="parentObject">Object to be check whether it accepts a parent object.</param>
        /// <returns>Always false.</returns>
        bool IObjectFactory.AcceptsParentObject(IObject parentObject)
        {
            // boolean value is false always
            return false;
        }

        /// <summary>
        /// Gets the namespace of this factory.
        /// </summary>
        public Guid Namespace => StandardTaskObjectFactory.Namespace;

        /// <summary>
        /// Gets the name of this factory.
        /// </summary>
        public string Name => StandardTaskObjectFactory.Name;

        /// <summary>
        /// Gets the description of this factory.
        /// </summary>
        public string Description => "Applications module task";

        /// <summary>
        /// Gets the small icon.
        /// </summary>
        public Icon SmallIcon => StandardTaskObjectFactory.SmallIcon;

        /// <summary>
        /// Gets the large icon.
        /// </summary>
        public Icon LargeIcon => FenveZa.Elrevia.Plugins.ApplicationsProgramming.Properties.Resources.Task_32;

        /// <summary>
        /// Gets a sequence of wizard pages for the creation of an object.
        /// </summary>
        public Control WizardPage => this._activeWizard;

        /// <summary>
        /// Gets the control for the input the object name.
        /// May be NULL when no name is required.
        /// </summary>
        public Control ObjectNameControl =>
            this._taskSelectionwizard == null
                ? new Control()
                : this._taskSelectionwizard.TaskListBox;

        /// <summary>
        /// Gets the base name of the object.
        /// </summary>
        public string ObjectBaseName => StandardTaskObjectFactory.ObjectBaseName;

        /// <summary>
        /// Gets the type of the object.
        /// </summary>
        public Type ObjectType => typeof(NgaTaskObject);

        /// <summary>
        /// Gets an array of all possible embedded object factories.
        /// </summary>
        public Type[] EmbeddedObjectTypes => null;

        #endregion IObjectFactory Members

        #region IDisposable Members

        ~NgaTaskObjectFactory()
        {
            this.Dispose(disposing: false);
        }

        public void Dispose()
        {
            this.Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// On an explicit Dispose the selection page is disposed; the finalizer path only marks the
        /// factory as disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this._disposed)
            {
                return;
            }

            if (disposing && (this._taskSelectionwizard != null))
            {
                this._taskSelectionwizard.Dispose();
            }

            this._disposed = true;
        }

        #endregion IDisposable Members

        #region IStandardObjectFactoryReplacement Members

        /// <summary>
        /// The host calls this in place of the IObjectFactory check, and it also prepares the
        /// wizard, so it must run before WizardPage or ObjectNameControl are read.
        /// </summary>
        bool IStandardObjectFactoryReplacement.AcceptsParentObject(IObject parentObject)
        {
            var result = NgaTaskObject.IsAcceptableParent(parentObject);
            if (result)
            {
                var deviceObject = ProjectHelper.FindObjectAbove<IDeviceObject>(parentObject);
                // Refuses parents whose device is not of the NextGenApplicationsModule image type,
                // even when NgaTaskObject accepts the parent.
                if (CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().GetCTProgramImageType(deviceObject)
                    != CTProgramImageType.NextGenApplicationsModule)
                {
                    return false;
                }

                // Compares the number of INgaTaskObject instances below the device with the number
                // of tasks the device supports; for example, 4 supported and 4 existing selects
                // the notice page.
                var existingTasks = new List<INgaTaskObject>(ProjectHelper.FindAllObjectsBelow<INgaTaskObject>(deviceObject));
                var supportedTasks = CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().SupportedTasks(deviceObject);

                if (existingTasks.Count == supportedTasks.Count)
                {
                    // All supported tasks have been created.
                    this._activeWizard = this._allTasksUsedWizard;
                }
                else
                {
                    // A new selection page is made on each accepted call and replaces any earlier
                    // one in the field.
                    this._taskSelectionwizard = new CTTaskObjectFactoryWizardPage
                    {
                        DeviceObject = deviceObject
                    };

                    this._activeWizard = this._taskSelectionwizard;
                }
            }

            return result;
        }

        /// <summary>
        /// Names the standard task factory as the one this factory stands in for.
        /// </summary>
        public Guid ReplacedObjectTypeGuid => ObjectGuids.Elrevia.TaskObjectFactory;
        #endregion
    }
}
