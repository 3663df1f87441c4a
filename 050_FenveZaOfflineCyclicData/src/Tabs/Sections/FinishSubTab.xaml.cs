/*
 * Applies the wizard's settings to create the actual cyclic links of a sync section, then closes
 * the hosting window. The apply command calls CreateWizardLinks inside one undo compound action.
 * That method creates a sync publisher on the section master and a sync subscriber on each other
 * Sml device in the section, plus the master itself when loopback is on. When slave data is
 * enabled, it adds a non-sync publisher on each non-master device and a matching subscriber on the
 * master. For every link it creates, it copies mapping names and handler settings from the section
 * model. For every device with a sync link, CreateOrUpdatePositionTask sets or creates a Position
 * task whose interval is the master sample period.
 */
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.Common.WPF;
using FenveZa.OfflineCyclicData.Factories;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Links;
using FenveZa.OfflineCyclicData.Links.Mappings;
using FenveZa.OfflineCyclicData.Objects;
using FenveZa.OfflineCyclicData.ViewModel;
using System;
using System.Dynamic;
using System.Linq;
using System.Windows.Input;
using _3S.ElreVia.Core.Components;
using FenveZa.MachineControlStudio.Common.Guids;
using _3S.ElreVia.ImplementationObject;
using _3S.ElreVia.POUObject;
using _3S.ElreVia.VarDeclObject;

namespace FenveZa.OfflineCyclicData.Tabs.Sections
{
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.Core;
    using _3S.ElreVia.DeviceObject;
    using _3S.ElreVia.TaskConfig;

    /// <summary>
    /// Interaction logic for FinishSubTab.xaml
    /// </summary>
    public partial class FinishSubTab : SubTab
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FinishSubTab"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        public FinishSubTab(TabContext context, IWizardHostedControl hosted)
            : base(context)
        {
            // The host is required because both whether the command can run and the final window
            // close are delegated to it.
            if (hosted == null)
                throw new ArgumentNullException("hosted", "The host control is required to finsh the wizard and apply the settings entered.");
            InitializeComponent();
            Info = new TabInfo("TAB_Finish", "Finish", "Apply the configuration to create links between devices for data exchange.");
            _hosted = hosted;
            DataContext = this;
        }

        /// <summary>
        /// The command is created lazily on first access and then reused, so bindings always see
        /// the same instance.
        /// </summary>
        public ICommand ApplyWizardSettingsCommand { get { return _applyCommand ?? (_applyCommand = new DelegateCommand(OnApplyExecute, OnnApplyCanExecute)); } }

        private DelegateCommand _applyCommand;
        private IWizardHostedControl _hosted;

        private bool OnnApplyCanExecute(object obj)
        {
            // Whether the command is enabled depends solely on the host's CanSave result.
            return _hosted.CanSave();
        }

        private void OnApplyExecute(object obj)
        {
            // The window closes with a true result only when link creation reports success. On
            // failure, the wizard stays open.
            if (CreateWizardLinks())
                _hosted.CloseHostWindow(true);
        }

        private bool CreateWizardLinks()
        {
            // Sections that are not sync sections create nothing, and the method still returns
            // true, so the wizard closes.
            if (Section.IsSyncSection)
            {
                IUndoManager undoMgr = SystemInstances.ObjectMgr.GetUndoManager(Section.MetaObject.ProjectHandle);
                try
                {
                    // Grouping every object change into one compound action lets a single undo
                    // revert all created links and tasks. The finally block ends the action on
                    // every path, including the early false return.
                    undoMgr.BeginCompoundAction("WizardLinkCreation");
                    Guid sectionId = Section.MetaObject.ObjectGuid;
                    bool loopback = Section.MasterLoopback;

                    // The master is looked up by the section's SectionMaster guid. If no link
                    // device matches, nothing is created and the method still returns true.
                    var master = Network.LinkDevices.FirstOrDefault(ld => ld.MetaObject.ObjectGuid == Section.SectionMaster);
                    if (master != null)
                    {
                        // This is the only path that returns false. It reports an error and leaves
                        // the wizard open when the master has no sync publish link left.
                        if (!CyclicSysInstances.LinkManager.CanCreate(master.ReadObject, LinkDirection.Publish, LinkType.Synchronous))
                        {
                            SystemInstances.MessageService.Error(String.Format("{0} can not be the sync master. No publishing sync links remaining", master.ReadObject.FullDevicePathName), "NO_SYNC_MASTER");
                            return false;
                        }

                        // Each publisher gets a fresh id from the shared pool, and the non-sync
                        // publishers below draw their own ids from the same pool.
                        int linkid = (int)CyclicSysInstances.LinkIdPool.GetNextId();
                        ICyclicLink link = CyclicSysInstances.LinkManager.CreatePublisher(master.ReadObject, linkid, LinkType.Synchronous, Section.MasterSamplePeriod, Section.MasterMappings.ActiveMappings, sectionId);
                        if (link != null)
                        {
                            // The master's position task is set to the master sample period as
                            // soon as its publisher exists.
                            CreateOrUpdatePositionTask(master, Section.MasterSamplePeriod);
                            // The link manager returns a link object, but names are written
                            // through the device's own link wrapper, which is found by matching
                            // object guid.
                            var masterlink = master.Links.FirstOrDefault(l => l.MetaObject.ObjectGuid == link.MetaObject.ObjectGuid);
                            if (masterlink != null)
                            {
                                foreach (var mapping in Section.MasterMappings)
                                {
                                    // Mappings are matched by their Index position in the created
                                    // link. ElementAt throws if an index is beyond the link's
                                    // mapping count.
                                    masterlink.WriteObject.Mappings.ElementAt(mapping.Index).Name = mapping.Name;
                                }
                                foreach (var device in Network.LinkDevices.Where(ld => Section.SectionDevices.Contains(ld.MetaObject.ObjectGuid)))
                                {
                                    // The master subscribes to its own sync link only when
                                    // loopback is enabled, and every other section device always
                                    // qualifies.
                                    if (device != master || loopback)
                                    {
                                        // Devices whose download mode is not Sml get neither a
                                        // subscriber nor a cyclic publisher.
                                        if (device.ReadObject.DeviceCapabilities.DownloadMode == DownloadMode.Sml)
                                        {
                                            if (CyclicSysInstances.LinkManager.CanCreate(device.ReadObject, LinkDirection.Subscribe, LinkType.Synchronous))
                                            {
                                                // The subscriber is built from the master link's
                                                // write object. The shared link variable is reused,
                                                // so it now refers to this subscriber.
                                                link = CyclicSysInstances.LinkManager.CreateSubscriber(device.ReadObject, masterlink.WriteObject);
                                                if (link != null)
                                                {
                                                    CreateOrUpdatePositionTask(device, Section.MasterSamplePeriod);
                                                    var sublink = device.Links.FirstOrDefault(l => l.MetaObject.ObjectGuid == link.MetaObject.ObjectGuid);
                                                    if (sublink != null)
                                                    {
                                                        // Late-data and timeout behaviour is copied from the
                                                        // section's read model into each new subscriber,
                                                        // which includes the timeout computed on the errors
                                                        // tab.
                                                        sublink.WriteObject.LateDataHandler.Action = Section.ReadModel.LateDataHandler.Action;
                                                        sublink.WriteObject.LateDataHandler.EventDestination = Section.ReadModel.LateDataHandler.EventDestination;
                                                        sublink.WriteObject.LateDataHandler.EventType = Section.ReadModel.LateDataHandler.EventType;

                                                        sublink.WriteObject.TimeoutHandler.Action = Section.ReadModel.TimeoutHandler.Action;
                                                        sublink.WriteObject.TimeoutHandler.EventDestination = Section.ReadModel.TimeoutHandler.EventDestination;
                                                        sublink.WriteObject.TimeoutHandler.EventType = Section.ReadModel.TimeoutHandler.EventType;
                                                        sublink.WriteObject.TimeoutHandler.Timeout = Section.ReadModel.TimeoutHandler.Timeout;
                                                    }
                                                }

                                            }
                                            //if allowed cyclic slaves
                                            if (device != master && Section.SlaveMappings.ActiveMappings != 0 && CyclicSysInstances.LinkManager.CanCreate(device.ReadObject, LinkDirection.Publish, LinkType.NonSynchronous))
                                            {
                                                //creates the cyclic link
                                                linkid = (int)CyclicSysInstances.LinkIdPool.GetNextId();
                                                // The non-sync publisher uses the slave sample
                                                // period and the slave mapping count. It is created
                                                // only when slave data is enabled and the device can
                                                // still publish a non-sync link.
                                                ICyclicLink cyclicLink = CyclicSysInstances.LinkManager.CreatePublisher(device.ReadObject, linkid, LinkType.NonSynchronous, Section.SlavesSamplePeriod, Section.SlaveMappings.ActiveMappings, sectionId);
                                                if (cyclicLink != null)
                                                {
                                                    var slavelink = device.Links.FirstOrDefault(l => l.MetaObject.ObjectGuid == cyclicLink.MetaObject.ObjectGuid);
                                                    if (slavelink != null)
                                                    {
                                                        foreach (var mapping in Section.SlaveMappings)
                                                        {
                                                            // Slave mapping names are applied by index, in the
                                                            // same way as the master mappings above.
                                                            slavelink.WriteObject.Mappings.ElementAt(mapping.Index).Name = mapping.Name;
                                                        }

                                                        // The master subscribes to each slave's non-sync
                                                        // link. This subscriber receives the cyclic timeout
                                                        // handler settings rather than the sync ones.
                                                        link = CyclicSysInstances.LinkManager.CreateSubscriber(master.ReadObject, slavelink.ReadObject);
                                                        if (link != null)
                                                        {
                                                            var masterslavelink = master.Links.FirstOrDefault(l => l.MetaObject.ObjectGuid == link.MetaObject.ObjectGuid);
                                                            if (masterslavelink != null)
                                                            {
                                                                masterslavelink.WriteObject.TimeoutHandler.Action = Section.ReadModel.CyclicTimeoutHandler.Action;
                                                                masterslavelink.WriteObject.TimeoutHandler.EventDestination = Section.ReadModel.CyclicTimeoutHandler.EventDestination;
                                                                masterslavelink.WriteObject.TimeoutHandler.EventType = Section.ReadModel.CyclicTimeoutHandler.EventType;
                                                                masterslavelink.WriteObject.TimeoutHandler.Timeout = Section.ReadModel.CyclicTimeoutHandler.Timeout;
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // Ending the compound action in finally also closes it when an exception
                    // propagates out of the link calls.
                    undoMgr.EndCompoundAction();
                }
            }
            // Reached for non-sync sections, a missing master, and completed creation, which are
            // all treated as success.
            return true;
        }

        /// <summary>
        /// Makes sure the application of a device runs a Position task at the given period, given
        /// in microseconds. It updates existing Position tasks, and if there are none, it creates a
        /// new task together with a program object of the definition's default name.
        /// </summary>
        private void CreateOrUpdatePositionTask(LinkDeviceWrapper device, long sampleperiod)
        {
            LinkDeviceViewModel viewModel = new LinkDeviceViewModel(device, Section);
            // Devices whose view model has no application guid are skipped entirely.
            if (viewModel.ApplicationGuid != Guid.Empty)
            {
                var app = ProjectHelper.FindObjectBelow<ITaskConfigObject>(viewModel.ApplicationGuid);
                if (app != null)
                {
                    Boolean found = false;
                    var task = SystemInstances.ObjectMgr.GetMetaObjectStub(app.MetaObject.ProjectHandle, app.MetaObject.ObjectGuid);
                    // Every child of the task configuration is read, and each one that is a
                    // Position task is updated, not only the first.
                    foreach (var child in task.SubObjectGuids)
                    {
                        IMetaObject metaObject = SystemInstances.ObjectMgr.GetObjectToRead(task.ProjectHandle, child);
                        ICTTaskObject subTask = metaObject.Object as ICTTaskObject;
                        if (subTask != null && subTask.CTTaskDefinition.CTKindOfTask == CTKindOfTask.Position)
                        {
                            IMetaObject editTask = null;
                            try
                            {
                                // The modify copy is written back in the finally block, so it is
                                // saved even when setting the interval throws. Exceptions are
                                // swallowed, and the loop continues with the next child.
                                editTask = SystemInstances.ObjectMgr.GetObjectToModify(metaObject);
                                ICTTaskObject updatedTask = editTask.Object as ICTTaskObject;
                                if (updatedTask != null)
                                {
                                    // The interval is written as a time literal in microseconds: a
                                    // period of 1000 becomes "t#1000us".
                                    updatedTask.Interval = String.Format("t#{0}us", sampleperiod);
                                    found = true;
                                }
                                continue;

                            }
                            catch (Exception)
                            {
                                continue;
                            }
                            finally
                            {
                                if (editTask != null && editTask.IsToModify)
                                    SystemInstances.ObjectMgr.SetObject(editTask, true, "CodeCompilingMonitor");
                            }
                        }
                    }
                    // A new task is created only when no existing Position task was found. If the
                    // device supports no Position task definition, nothing is created.
                    if (!found)
                    {
                        INgaTaskObject newTask = SystemInstances.ObjectMgr.ObjectFactoryManager.GetFactory(ObjectGuids.Mcs.NgaTaskObjectFactory).Create() as INgaTaskObject;
                        // The definition is taken from the tasks supported by the device object
                        // above the application, choosing the first one of kind Position.
                        ICTTaskDefinition definition = CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().SupportedTasks(ProjectHelper.FindObjectAbove<IDeviceObject>(viewModel.ApplicationGuid)).FirstOrDefault(t => t.CTKindOfTask == CTKindOfTask.Position);
                        if (definition != null)
                        {
                            newTask.Priority = definition.Priority;
                            newTask.CTTaskDefinition = definition;
                            newTask.KindOf = definition.KindOfTask;
                            newTask.Interval = String.Format("t#{0}us", sampleperiod);
                            // The task gets a POU named after the definition's default name before
                            // it is added under the task configuration with a new guid.
                            IPouObject pou = newTask.CreatePOU(definition.DefaultName);
                            newTask.POUs.Add(pou);
                            SystemInstances.ObjectMgr.AddObject(app.MetaObject.ProjectHandle, app.MetaObject.ObjectGuid, System.Guid.NewGuid(), newTask, definition.DefaultName, -1);
                            IImplementationObjectFactory factory = ComponentManager.Singleton.CreateInstance<IImplementationObjectFactory>(ObjectGuids.Elrevia.StImplementationObjectFactory);
                            IPOUObject pouObj = ComponentManager.Singleton.CreateInstance<IPOUObject>(ObjectGuids.Elrevia.POUObject);
                            // The program object is built only when CheckName accepts the default
                            // name. Its declaration text is a PROGRAM block with an empty VAR
                            // section, and its implementation comes from the ST implementation
                            // factory.
                            if(pouObj.CheckName(definition.DefaultName))
                            {
                                ((ITextVarDeclObject)pouObj.Interface).TextDocument.Text = String.Format("PROGRAM {0}\nVAR \n \n \n END_VAR", definition.DefaultName);
                                pouObj.Implementation = factory.Create();
                                try
                                {
                                    // A name-not-unique exception is caught and ignored, so an
                                    // existing object with that name under the application is left
                                    // as it is.
                                    SystemInstances.ObjectMgr.AddObject(app.MetaObject.ProjectHandle, viewModel.ApplicationGuid, System.Guid.NewGuid(), pouObj, definition.DefaultName, -1);
                                }
                                catch (_3S.ElreVia.Core.Objects.ObjectNameNotUniqueException2)
                                {
                                }
                            }
                        }
                    }
                }
            }
        }

    }
}
