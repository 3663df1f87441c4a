/*
 * Creates drive user program task objects and configures them through a wizard page that the
 * factory owns and disposes. AcceptsParentObject runs first: it checks the parent, compares the
 * tasks already under the device with the tasks the device supports, and hands the device to the
 * wizard. ObjectCreated then copies the definition and default interval selected in the wizard
 * into the new task. It can also add a program unit under the application, together with a
 * matching reference in the task. Name, small icon and base name are taken from the standard task
 * factory so they match its values.
 */
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Properties;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using System;
using System.Windows.Forms;
using _3S.ElreVia.POUObject;
using _3S.ElreVia.TaskConfig;
using System.Drawing;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.Common.Guids;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.DeviceObject;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Commands.AddObject;
using System.Collections.ObjectModel;
using static _3S.ElreVia.Core.SystemInstances;
using _3S.ElreVia.Core;
using System.Collections.Generic;
using _3S.ElreVia.VarDeclObject;
using FenveZa.MachineControlStudio.Common;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    [TypeGuid("{22D01865-843E-472E-9021-00B99C576FA4}")]
    public class DupTaskObjectFactory : IObjectFactory, IDisposable
    {
        #region IObjectFactory Members

        /// <summary>
        /// Overriden method from IObjectFactory interface <see cref="_3S.ElreVia.Core.Objects.IObjectFactory.Create()"/>
        /// </summary>
        /// <returns></returns>
        public IObject Create()
        {
            // Instantiates DupTaskObject through the component manager using the type guid read
            // from its attribute.
            return ComponentManager.Singleton.CreateInstance<IObject>(DupTaskObject.TypeGuid);
        }

        /// <summary>
        /// Overriden method from IObjectFactory interface <see cref="_3S.ElreVia.Core.Objects.IObjectFactory.ObjectCreated"/>
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="guidObject"></param>
        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
            // The object is fetched for modification, and SetObject at the end writes it back.
            // Every change in between must happen on this instance.
            IMetaObject task = ObjectMgr.GetObjectToModify(nProjectHandle, guidObject);
            if (task == null)
            {
                throw new InvalidOperationException("Unable to retrieve task object");
            }

            // A direct cast throws InvalidCastException if the object is some other type; the null
            // check only catches a missing object.
            IDupTaskObject dupTask = (IDupTaskObject)task.Object;
            if (dupTask == null)
            {
                throw new InvalidOperationException("Unable to retrieve task object");
            }

            // With no selection in the wizard, the task is stored unchanged.
            if (_wizard.SelectedTask != null)
            {
                // Replacing the definition changes what KindOf and ToString report on the task.
                dupTask.CTTaskDefinition = _wizard.SelectedTask;
                dupTask.CTTaskDefinition.KindOfTask = _wizard.SelectedTask.KindOfTask;
                // The interval starts at the selected definition's default value.
                dupTask.Interval = _wizard.SelectedTask.IntervalDefinition.Default;
                if (_wizard.AutoGeneratePou)
                {
                    IPOUObject po = ComponentManager.Singleton.CreateInstance<IPOUObject>(ObjectGuids.Elrevia.POUObject);
                    // An invalid name shows an error and skips the POU, but the task itself is
                    // still stored below.
                    if (po.CheckName(_wizard.PouName))
                    {
                        ((ITextVarDeclObject)po.Interface).TextDocument.Text = string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.PouDefaultInterfaceText, _wizard.PouName);
                        // The POU goes under the application above the task. Without one, nothing
                        // is added and the selection stays set.
                        IApplicationObject application = ProjectHelper.FindObjectAbove<IApplicationObject>(dupTask);
                        if (application != null)
                        {
                            po.Implementation = _wizard.PouImplementationFactory.Create();
                            try
                            {
                                // Added at position -1 under a fresh guid, after which the POU is
                                // marked as always linked to drive user programming.
                                Guid pouGuid = ObjectMgr.AddObject(nProjectHandle, application.MetaObject.ObjectGuid, Guid.NewGuid(), po, _wizard.PouName, -1);
                                DeviceHelper.SetDUPLinkAlways(nProjectHandle, pouGuid, true);
                            }
                            catch (ObjectNameNotUniqueException)
                            {
                                // we just want to ditch the POU
                            }

                            // Need to create the POU reference
                            IPouObject opou = dupTask.CreatePOU(_wizard.PouName);
                            // The reference links the task to the POU by name, with an id from the
                            // task's own generator.
                            dupTask.POUs.Add(opou);

                            // The selection is cleared only on this path, once a POU reference has
                            // been added.
                            _wizard.SelectedTask = null;
                        }
                    }
                    else
                    {
                        Engine.MessageService.Error(
                            string.Format(
                                System.Globalization.CultureInfo.CurrentCulture,
                                Strings.DupTaskObjectFactory_InvaidNameNoTaskCreated,
                                _wizard.PouName));
                    }
                }
            }

            // The modified task is written back here, whichever branch was taken above.
            ObjectMgr.SetObject(task, true, null);
        }

        /// <summary>
        /// Overriden method from IObjectFactory interface <see cref="_3S.ElreVia.Core.Objects.IObjectFactory.Create(string[])"/>
        /// </summary>
        /// <param name="stBatchArguments"></param>
        /// <returns></returns>
        public IObject Create(string[] stBatchArguments)
        {
            // Batch arguments are ignored.
            return this.Create();
        }

        /// <summary>
        /// Overriden method from IObjectFactory interface <see cref="_3S.ElreVia.Core.Objects.IObjectFactory.AcceptsParentObject"/>
        /// </summary>
        /// <param name="parentObject"></param>
        /// <returns></returns>
        public bool AcceptsParentObject(IObject parentObject)
        {
            // Refuses the parent when the device already holds as many tasks as it supports. For
            // example, with 2 supported and 2 found it returns false; with 1 found it returns true
            // and gives the device to the wizard.
            bool retVal = DupTaskObject.IsAcceptableParentObject(parentObject);
            if (retVal)
            {
                IDeviceObject parentDevice = ProjectHelper.FindObjectAbove<IDeviceObject>(parentObject);
                // Counts every drive user program task anywhere below the device, not only those
                // under this parent.
                List<IDupTaskObject> foundTasks = new List<IDupTaskObject>(ProjectHelper.FindAllObjectsBelow<IDupTaskObject>(parentDevice));
                ReadOnlyCollection<ICTTaskDefinition> supportedTasks = CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().SupportedTasks(parentDevice);
                if (foundTasks.Count == supportedTasks.Count)
                {
                    return false;
                }

                _wizard.DeviceObject = parentDevice;
            }
            
            return retVal;
        }

        /// <summary>
        /// Overriden method from IObjectFactory interface <see cref="_3S.ElreVia.Core.Objects.IObjectFactory.Namespace"/>
        /// </summary>
        public Guid Namespace
        {
            get
            {
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Overriden method from IObjectFactory interface <see cref="_3S.ElreVia.Core.Objects.IObjectFactory.Name"/>
        /// </summary>
        public string Name
        {
            get
            {
                // Can't simply change this to use Properties../Resources as other functionality depends on these exact values
                // This must match the name of the TaskObject in the standard Elrevia factory
                return DupTaskObjectFactory.StandardTaskObjectFactory.Name;
            }
        }

        /// <summary>
        /// Overriden method from IObjectFactory interface <see cref="_3S.ElreVia.Core.Objects.IObjectFactory.Description"/>
        /// </summary>
        public string Description
        {
            get
            {
                // A literal text rather than a resource.
                return "User program task";
            }
        }

        /// <summary>
        /// Looked up from the factory manager on every access rather than cached.
        /// </summary>
        internal static IObjectFactory StandardTaskObjectFactory
        {
            get
            {
                return ObjectMgr.ObjectFactoryManager.GetFactory(ObjectGuids.Elrevia.TaskObjectFactory);
            }
        }

        /// <summary>
        /// Overriden method from IObjectFactory interface <see cref="_3S.ElreVia.Core.Objects.IObjectFactory.SmallIcon"/>
        /// </summary>
        public Icon SmallIcon
        {
            get
            {
                return DupTaskObjectFactory.StandardTaskObjectFactory.SmallIcon;
            }
        }

        public Icon LargeIcon
        {
            get
            {
                // Unlike SmallIcon, the large icon comes from this assembly's resources.
                return Properties.Resources.Task_32;
            }
        }

        /// <summary>
        /// Overriden method from IObjectFactory interface <see cref="_3S.ElreVia.Core.Objects.IObjectFactory.WizardPage"/>
        /// </summary>
        public Control WizardPage
        {
            get
            {
                // The same wizard instance serves as the page and holds the state shared between
                // AcceptsParentObject and ObjectCreated.
                return _wizard;
            }
        }

        /// <summary>
        /// Overriden method from IObjectFactory interface <see cref="_3S.ElreVia.Core.Objects.IObjectFactory.NameControl"/>
        /// </summary>
        public Control ObjectNameControl
        {
            get 
            {
                // The task list box inside the wizard takes the place of a name field.
                return _wizard.TaskListBox; 
            }
        }

        /// <summary>
        /// Overriden method from IObjectFactory interface <see cref="_3S.ElreVia.Core.Objects.IObjectFactory.ObjectBaseName"/>
        /// </summary>
        public string ObjectBaseName
        {
            get
            {
                return DupTaskObjectFactory.StandardTaskObjectFactory.ObjectBaseName;
            }
        }

        /// <summary>
        /// Overriden method from IObjectFactory interface <see cref="_3S.ElreVia.Core.Objects.IObjectFactory.ObjectType"/>
        /// </summary>
        public Type ObjectType
        {
            get 
            {
                return typeof(DupTaskObject);
            }
        }

        /// <summary>
        /// Overriden method from IObjectFactory interface <see cref="_3S.ElreVia.Core.Objects.IObjectFactory.EmbeddedObjectTypes"/>
        /// </summary>
        public Type[] EmbeddedObjectTypes
        {
            get 
            {
                return null;
            }
        }

        #endregion

        #region IDisposable Members
        /// <summary>
        /// Finalizer
        /// </summary>
        ~DupTaskObjectFactory()
        {
            // Passes false so the managed wizard is not touched during finalization.
            Dispose(false);
        }

        /// <summary>
        /// Clean up resources and objects
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Clean up resources and objects
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing after the first.
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
                if (_wizard != null)
                {
                    _wizard.Dispose();
                }
            }
            _disposed = true;
        }
        #endregion

        #region Private Members
        /// <summary>
        /// Each factory instance owns one wizard, which Dispose(true) releases.
        /// </summary>
        private CTTaskObjectFactoryWizardPage _wizard = new CTTaskObjectFactoryWizardPage();
        private bool _disposed;
        #endregion
    }
}
