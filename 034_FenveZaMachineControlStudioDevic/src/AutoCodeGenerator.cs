/*
 * Generates PLC code and configuration for the PLCopen axes found under one monitored device, as
 * an auto-code plug-in driven by the host through the generator interface. Initialize creates the
 * primary monitored object, and every other member uses it to find the root device, the
 * application, the axes and the remote axis controller. BeforeGenerate then records whether any
 * remote axis exists. That flag decides where the init program is scheduled and whether the axis
 * heap program is required. GenerateCode writes Structured Text declarations and bodies into the
 * supplied programs and may renumber axis offset parameters, while GenerateGlobalsConfigEntries
 * maps each axis to a reference type and GetBuildMessages collects per-axis and project-level
 * warnings and errors. The axis list is recomputed on every access rather than cached.
 */
using FenveZa.Elrevia.Customisation.MessageDialogs;
using FenveZa.ElreVia.Plugins.Common;
using FenveZa.MachineControlStudio.AutoCode;
using FenveZa.MachineControlStudio.AutoCode.RequiredObjects;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Axis;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.LibManObject;
using _3S.ElreVia.POUObject;
using _3S.ElreVia.STObject;
using _3S.ElreVia.TaskConfig;
using _3S.ElreVia.VarDeclObject;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen
{
    /// <summary>
    /// AutoCode generator for ProfileAxis
    /// </summary>
    public class AutoCodeGenerator : IAutoCodeGenerator, IDisposable
    {
        /// <summary>
        /// Destructor
        /// </summary>
        ~AutoCodeGenerator()
        {
            Dispose();
        }

        #region Unique Object IDs

        /// <summary>
        /// Init POU
        /// </summary>
        private static readonly Guid InitPouUniqueId = new Guid("{01CE26E9-3EEA-4D40-AD2C-A99E8D9F5994}");

        /// <summary>
        /// Scan POU
        /// </summary>
        private static readonly Guid ScanPouUniqueId = new Guid("{6FBBC735-172D-4A33-8728-84B6E1C16ECB}");

        /// <summary>
        /// Event POU
        /// </summary>
        private static readonly Guid EventPouUniqueId = new Guid("{63DCF06A-B473-40ED-8E97-480C257C556C}");

        /// <summary>
        /// InitAxisHeap POU
        /// </summary>
        private static readonly Guid InitAxisHeapPouUniqueId = new Guid("{01028B65-3F33-4518-ADD1-EB844E3E6C4D}");

        /// <summary>
        /// AxisController POU
        /// </summary>
        private static readonly Guid AxisControllerUniquePouId = new Guid("{0E6D9C92-1C35-4E9E-8588-F92A8E6B4A7C}");

        #endregion

        #region Constants

        /// <summary>
        /// Names given to the generated init and axis-heap programs and to the freewheeling
        /// controller program requested in RequiredObjects.
        /// </summary>
        private const string InitPouName = @"PLCopen_Init";
        private const string InitAxisHeapPou = @"AxisHeap_Init";
        private const string FwAxisControllerPou = @"AxisController_FW";
        /// <summary>
        /// Closes the VAR block that every generated declaration opens after its PROGRAM line, so
        /// each declaration reads PROGRAM name, VAR, optional variables, END_VAR.
        /// </summary>
        private const string ClosingPouDeclText = "\nEND_VAR\n";

        /// <summary>
        /// Parameter identifiers looked up in axis parameter sets: GenerateCode rewrites the offset
        /// one, the two slot ones feed the encoder slot check, the linked-axis one feeds the
        /// linked-axis check and the homing one feeds the too-fast sample rate warning in
        /// GetBuildMessages.
        /// </summary>
        private const long OffsetParameterId = 450000053L;
        private const long EncoderEncoderSlotId = 450010004L;
        private const long FeedbackEncoderSlotId = 450000012L;
        private const long LinkedAxisConfigurationId = 450000043L;
        private const long HomingParameterId = 450000003L;
        /// <summary>
        /// Compared with a device's identification type to count the enabled drive devices under
        /// the drive root.
        /// </summary>
        private const int DriveDeviceType = 45000;

        #endregion

        /// <summary>
        /// Returns a list of all <see cref="AxisSettings"/>
        /// </summary>
        private System.Collections.Generic.List<AxisSettings> AxisDevices =>
            HelperMethods.GetAxisDevices(PrimaryMonitoredObject.ObjectId);

        private IAutoCodeFactories Factories => APEnvironment.AutoCodeManager.Factories;

        private IRemoteAxisControllerManager RAControllerManager => APEnvironment.RemoteAxisControllerManager;

        /// <summary>
        /// Searches below the root device of the primary object for the library manager and returns
        /// Guid.Empty when no root is found; because it is recomputed on each read,
        /// SecondaryMonitoredObjects performs the lookup twice when a manager exists.
        /// </summary>
        private Guid LibraryManagerId
        {
            get
            {
                var rootObjId = HelperMethods.GetRootDeviceObjectId(PrimaryMonitoredObject.ObjectId);

                return rootObjId != Guid.Empty
                    ? ProjectHelper.FindObjectIdBelow<ILibManObject>(rootObjId)
                    : Guid.Empty;
            }
        }

        /// <summary>
        /// Resolved anew on each access, so GenerateCode keeps it in a local to use one instance
        /// for both the controller program and the init block.
        /// </summary>
        private IDeviceObject RemoteAxisController => RAControllerManager.GetRemoteAxisController(PrimaryMonitoredObject.ObjectId);

        private IDeviceObject MCiRTMoEMaster => HelperMethods.GetMCiRtmoeMaster(PrimaryMonitoredObject.ObjectId);

        /// <summary>
        /// Set only by BeforeGenerate, so until that call has run it stays false and
        /// RequiredObjects schedules the init program before PLC logic and leaves out the axis heap
        /// program.
        /// </summary>
        private bool HasRemoteAxis { get; set; }

        #region IAutoCodeGenerator

        /// <summary>
        /// Gets an ObjectId of current application object or an empty GUID if the object cannot be found.
        /// </summary>
        public Guid ApplicationObjectId => ProjectHelper.FindObjectIdBelow<IApplicationObject>(HelperMethods.GetRootDeviceObjectId(this.PrimaryMonitoredObject.ObjectId));

        /// <summary>
        /// Does this generator support an AutoCode online change
        /// </summary>
        public bool AllowOnlineChange => false;

        /// <summary>
        /// Gets the Id of this AutoCode generator
        /// </summary>
        public Guid CodeGeneratorId =>
            new Guid("{FAC32483-5B4F-4487-82AD-BA37FDE88DAA}");

        /// <summary>
        /// Gets the enabled state of this AutoCode generator.
        /// </summary>
        public bool Enabled => AxisDevices.Any();

        /// <summary>
        /// Gets the <see cref="IAutoCodeGenerator"/> <see cref="IMonitoredObject"/>; Multi Instance.
        /// </summary>
        public IMonitoredObject PrimaryMonitoredObject { get; private set; }

        /// <summary>
        /// Gets the <see cref="IAutoCodeGenerator"/> Child <see cref="IMonitoredObject"/>s; Multi Instance.
        /// </summary>
        public List<IMonitoredObject> SecondaryMonitoredObjects
        {
            get
            {
                // Gathers the further objects the host should watch for this generator: the
                // library manager, every task below the root device, and the MCi master when one
                // is found.
                var monitoredObjects = new List<IMonitoredObject>();

                if (LibraryManagerId != Guid.Empty)
                {
                    monitoredObjects.Add(APEnvironment.AutoCodeManager.Factories.CreateMonitoredObject(LibraryManagerId, 0, 0));
                }

                var taskMetaObjectsAbove = ProjectHelper.FindAllObjectIdsBelow<ITaskObject>(HelperMethods.GetRootDeviceObjectId(PrimaryMonitoredObject.ObjectId));

                // Guards against a null search result; an empty sequence simply adds nothing.
                if (taskMetaObjectsAbove != null)
                {
                    monitoredObjects.AddRange(taskMetaObjectsAbove.Select(objId =>
                        APEnvironment.AutoCodeManager.Factories.CreateMonitoredObject(objId, 0, 0)));
                }

                if (MCiRTMoEMaster != null)
                {
                    // The MCi master is registered with a last argument of 2, where the library
                    // manager and the tasks use 0.
                    monitoredObjects.Add(APEnvironment.AutoCodeManager.Factories.CreateMonitoredObject(MCiRTMoEMaster.MetaObject.ObjectGuid, 0, 2));
                }

                return monitoredObjects;
            }
        }

        /// <summary>
        /// Gets the <see cref="List{IRequiredObject}"/>s.
        /// </summary>
        public List<IRequiredObject> RequiredObjects => new List<IRequiredObject>{
            APEnvironment.AutoCodeManager.Factories.CreateRequiredLibraryCallNgaObject(ScanPouUniqueId,
                "PLCopenPositionTask",
                "Position",
                TaskPosition.BeforePlcLogic,
                1),
            APEnvironment.AutoCodeManager.Factories.CreateRequiredScheduledCodeNgaObject(
                InitAxisHeapPouUniqueId,
                RequiredCodeObjectType.Program,
                InitAxisHeapPou,
                false,
                "Initial",
                TaskPosition.BeforePlcLogic,
                0,
                RemoteAxisObjectsRequired),
            APEnvironment.AutoCodeManager.Factories.CreateRequiredScheduledCodeNgaObject(
                InitPouUniqueId,
                RequiredCodeObjectType.Program,
                InitPouName,
                false,
                "Initial",
                HasRemoteAxis ? TaskPosition.AfterPlcLogic : TaskPosition.BeforePlcLogic),
            APEnvironment.AutoCodeManager.Factories.CreateRequiredScheduledCodeNgaObject(
                AxisControllerUniquePouId,
                RequiredCodeObjectType.Program,
                FwAxisControllerPou,
                false,
                "Freewheeling",
                TaskPosition.BeforePlcLogic,
                0,
                AxisControllerObjectsRequired),
            APEnvironment.AutoCodeManager.Factories.CreateRequiredLibraryCallNgaObject(
                EventPouUniqueId, //Event3
                "CTPLCopenController.CyclicLinkTimeoutEvent", //CyclicLinkTimeout
                "Event3",
                TaskPosition.BeforePlcLogic,
                1,
                AxisControllerObjectsRequired)
        };

        /// <summary>
        /// Determines whether the <see cref="IRequiredObject"/>s that only apply to remote axes are required
        /// </summary>
        /// <returns>True if a remote axis exists in the project, otherwise false</returns>
        public bool RemoteAxisObjectsRequired()
        {
            // RequiredObjects passes this to the axis-heap entry as a method reference, not as a
            // fixed value, so the answer reflects the flag from the most recent BeforeGenerate
            // whenever it is asked.
            return HasRemoteAxis;
        }

        /// <summary>
        /// Determines whether the <see cref="IRequiredObject"/>s that only apply to remote axis controllers are required
        /// </summary>
        /// <returns>True if an axis controller is found, otherwise false</returns>
        public bool AxisControllerObjectsRequired()
        {
            bool selected;
            // Both the manager's return value and its out flag must be true; the controller itself
            // is discarded here. The same test gates the freewheeling controller program and the
            // Event3 timeout call in RequiredObjects.
            var hasController = RAControllerManager.HasAxisController(PrimaryMonitoredObject.ObjectId, out _, out selected) && selected;
            return hasController;
        }

        /// <summary>
        /// Gets called after Generation has finished.
        /// </summary>
        /// <param name="generatorState">The generator state.</param>
        public void AfterGenerate(object generatorState)
        {
            // nothing to do.
        }

        /// <summary>
        /// Gets called before Generation begins.
        /// </summary>
        /// <returns>An object holding the generator state.</returns>
        public object BeforeGenerate()
        {
            // The project counts as having a remote axis when any axis reports the Remote type;
            // the returned state object is null because the only state kept is HasRemoteAxis.
            HasRemoteAxis = AxisDevices.Any(a => a.AxisType == AxisType.Remote);
            return null;
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Generates the code into the provided PO.
        /// </summary>
        /// <param name="generatorState">The generator state.</param>
        /// <param name="objects">The objects.</param>
        /// <returns>
        /// Returns <c>true</c> if code changed otherwise <c>false</c>.
        /// </returns>
        public bool GenerateCode(object generatorState, Dictionary<Guid, IMetaObject> objects)
        {
            // The init program must be in the dictionary, since its indexer is used without
            // ContainsKey; if its object is not a POU, nothing is written and false is returned.
            var initPou = objects[InitPouUniqueId].Object as IPOUObject;

            if (initPou == null)
            {
                return false;
            }

            // Filled only when the controller program is generated, then reused for the init block
            // further down.
            IDeviceObject raController = null;

            // The axis-heap and controller programs appear only when the host judged them
            // required, so their keys are checked first. A present key holding a non-POU ends the
            // whole generation with false, before the init program is written.
            if (objects.ContainsKey(InitAxisHeapPouUniqueId))
            {
                var initAxisHeap = objects[InitAxisHeapPouUniqueId].Object as IPOUObject;

                if (initAxisHeap == null)
                {
                    return false;
                }

                // The heap body passes the address of the declared AxisHeap array to
                // UpdateAxisHeapLocation.
                var initAxisHeapBody = new StringBuilder("UpdateAxisHeapLocation(ADR(AxisHeap));");
                var initAxisHeapDeclaration = new StringBuilder($"PROGRAM {initAxisHeap.MetaObject.Name}\nVAR\n");
                initAxisHeapDeclaration.Insert(0, "{attribute 'PerformanceCache'}\n");
                var remoteCount = AxisDevices.Count(a => a.AxisType == AxisType.Remote);

                // Sizes the heap from the remote axis count: with 3 remote axes the upper bound is
                // (ProfileAxisSize * 3) / 4 in PLC integer arithmetic. An array [0..N] holds N+1
                // elements, so with no remote axes the bound is 0 and one element remains.
                initAxisHeapDeclaration.Append($"	AxisHeap: ARRAY [0..((PLCOpen_GCL.ProfileAxisSize * {remoteCount}) / 4)] OF UDINT;");
                // The whole declaration and body text are replaced, so anything previously in the
                // generated program is overwritten on every run.
                initAxisHeapDeclaration.Append(ClosingPouDeclText);(initAxisHeap.Interface as ITextVarDeclObject).TextDocument.Text = initAxisHeapDeclaration.ToString();
                (initAxisHeap.Implementation as ISTImplementationObject).TextDocument.Text = initAxisHeapBody.ToString();
            }

            if (objects.ContainsKey(AxisControllerUniquePouId))
            {
                var axisControllerPou = objects[AxisControllerUniquePouId].Object as IPOUObject;

                if (axisControllerPou == null)
                {
                    return false;
                }

                var freeWheelingImplementation = new StringBuilder();
                var freeWheelingDeclaration = new StringBuilder($"PROGRAM {axisControllerPou.MetaObject.Name}\nVAR\n");
                raController = RemoteAxisController;
                // The body calls the remote axis controller by its object name and then
                // PLCOpenLocalCommsTask; its declaration stays an empty VAR block.
                freeWheelingImplementation.Append($"{raController.MetaObject.Name}();\nPLCOpenLocalCommsTask();");

                freeWheelingDeclaration.Append(ClosingPouDeclText);
                (axisControllerPou.Interface as ITextVarDeclObject).TextDocument.Text = freeWheelingDeclaration.ToString();
                (axisControllerPou.Implementation as ISTImplementationObject).TextDocument.Text =
                    freeWheelingImplementation.ToString();
            }

            var initImplementation = new StringBuilder();
            // The init declaration also stays an empty VAR block; all generated content goes into
            // the body.
            var initDeclaration = new StringBuilder($"PROGRAM {initPou.MetaObject.Name}\nVAR\n");

            if (objects.ContainsKey(AxisControllerUniquePouId))
            {
                // The controller's init block leads the init body; the ?? fetches the controller
                // again only if the cached value is null.
                initImplementation.Append($"{RAControllerManager.GenerateInitImplementationBlock(raController ?? RemoteAxisController)}\n\n");
            }

            // Gives each non-virtual axis whose offset is still 0 the lowest number from 1 to 99
            // not already used by axes under the same parent; for example, used values {1, 2, 4}
            // yield 3. If all 99 are taken, First throws InvalidOperationException.
            foreach (var device in AxisDevices.Where(d => d.AxisType != AxisType.Virtual && d.PersistOffsetParameter == 0))
            {
                var usedParams = HelperMethods.GetAxisDevices(device.ParentObjectId).Where(c => c.PersistOffsetParameter > 0).Select(c => c.PersistOffsetParameter);
                var newParam = Enumerable.Range(1, 99).Except(usedParams).First();

                // Only axes whose parameter set contains the offset parameter are changed; the
                // value is written to the first connector's host parameter set through
                // TryModifyObject.
                if (device.ParameterSet.Contains(OffsetParameterId))
                {
                    CoreHelper.TryModifyObject(device.ObjectId, deviceInfo =>
                    {
                        HelperMethods.SetParameterDecimalValue((deviceInfo.Object as IDeviceObject)?.Connectors[0].HostParameterSet, OffsetParameterId, newParam);
                    });
                }
            }

            // Read after the assignment loop, from a fresh AxisDevices call.
            var nonVirtual = AxisDevices.Where(x => x.AxisType != AxisType.Virtual).ToList();

            // If two or more non-virtual axes share an offset value, the whole list is renumbered
            // by position; for example, three axes all at 1 become 1, 2 and 3. An axis lacking the
            // parameter still uses up its position, so gaps can appear.
            if (nonVirtual.GroupBy(x => x.PersistOffsetParameter).Where(g => g.Count() > 1).Any())
            {
                for (var i = 0; i < nonVirtual.Count; i++)
                {
                    if (nonVirtual[i].ParameterSet.Contains(OffsetParameterId))
                    {
                        // Copies the index into a per-iteration local, because a lambda capturing
                        // the shared loop variable i would see its final value instead.
                        var x = i + 1;
                        CoreHelper.TryModifyObject(nonVirtual[i].ObjectId, deviceInfo =>
                        {
                            HelperMethods.SetParameterDecimalValue((deviceInfo.Object as IDeviceObject)?.Connectors[0].HostParameterSet,
                                OffsetParameterId, x);
                        });
                    }
                }

                // The dialog is shown once after the renumbering, not once per axis.
                APEnvironment.MessageDialogManager.ShowDialog(new OffsetParameterChangeMessageDialog());
            }

            // Ordering by a boolean descending puts remote axes first, and LINQ ordering is
            // stable, so the other axes keep their listed order. Each block is headed by a comment
            // with the axis name, and a null name or a null block becomes empty text.
            foreach (var device in AxisDevices.OrderByDescending(a => a.AxisType == AxisType.Remote))
            {
                initImplementation.AppendLine("//" + device.Name);
                initImplementation.AppendLine(device.GenerateImplementationBlock(device.Name ?? "") ?? "");
                initImplementation.AppendLine();
            }

            initDeclaration.Append(ClosingPouDeclText);
            (initPou.Interface as ITextVarDeclObject).TextDocument.Text = initDeclaration.ToString();
            (initPou.Implementation as ISTImplementationObject).TextDocument.Text = initImplementation.ToString();

            // True is returned whenever the init program is reached, without comparing the new
            // text against the previous text.
            return true;
        }

        /// <summary>
        /// Generates the globals config entries for the axis controller and all axes of this device.
        /// </summary>
        /// <param name="generatorState">The generator state.</param>
        /// <returns>
        /// The globals config entries.
        /// </returns>
        /// <remarks>
        /// The method has _generatorState as a parameter for informational purposes, and is not used.
        /// </remarks>
        public List<IGlobalsConfigEntry> GenerateGlobalsConfigEntries(object generatorState)
        {
            var globalsConfigEntries = new List<IGlobalsConfigEntry>();

            // Adds the controller's global entry only when the manager finds a controller for the
            // primary object and reports it as present.
            if (RAControllerManager.HasAxisController(PrimaryMonitoredObject.ObjectId, out var raCtrl, out var raCtrlExists) && raCtrlExists)
            {
                globalsConfigEntries.Add(Factories.CreateGlobalsConfigEntry(raCtrl.MetaObject.ObjectGuid, "",
                    "CTPLCopenController.AxisController", true));
            }

            foreach (var device in AxisDevices)
            {
                // Remote axes share the drive reference type; an axis type outside these four
                // cases gets no reference entry but still contributes its IO entries below.
                switch (device.AxisType)
                {
                    case AxisType.Encoder:
                        globalsConfigEntries.Add(Factories.CreateGlobalsConfigEntry(device.ObjectId, "",
                            "AXIS_REF_ENCODER", true));
                        break;
                    case AxisType.Virtual:
                        globalsConfigEntries.Add(Factories.CreateGlobalsConfigEntry(device.ObjectId, "",
                            "AXIS_REF_VIRTUAL", true));
                        break;
                    case AxisType.Drive:
                        globalsConfigEntries.Add(Factories.CreateGlobalsConfigEntry(device.ObjectId, "",
                            "AXIS_REF_DRIVE", true));
                        break;
                    case AxisType.Remote:
                        globalsConfigEntries.Add(Factories.CreateGlobalsConfigEntry(device.ObjectId, "",
                            "AXIS_REF_DRIVE", true));
                        break;
                }

                globalsConfigEntries.AddRange(device.GenerateIoConfigEntries());
            }

            return globalsConfigEntries;
        }

        /// <summary>
        /// Generates the source code of the GlobalsConfigMappingEntry file that is associated with the
        /// configuration file.
        /// </summary>
        /// <param name="generatorState">The generator state.</param>
        /// <returns>
        /// Always <c>null</c>.
        /// </returns>
        public List<IGlobalsConfigMappingEntry> GenerateGlobalsConfigMappingEntries(object generatorState)
        {
            return null;
        }

        /// <summary>
        /// Gets the build messages for this generator.
        /// </summary>
        /// <returns>The build messages.</returns>
        public Dictionary<IMessageCategory, List<IMessage>> GetBuildMessages()
        {
            var messages = new Dictionary<IMessageCategory, List<IMessage>>();

            // Project-level messages go into this compiler category, which is added below if no
            // axis supplied it, so the later indexed adds always find the key.
            var catCompiler = CoreHelper.CreateMessageCategoryInstanceSafe(MessageCategoryGuids.Elrevia.CompilerMessageCategory);

            // Merges each axis's messages by category, creating a list the first time a category
            // appears; axes that return null add nothing.
            foreach (var device in AxisDevices)
            {
                var subList = device.GetBuildMessages();

                if (subList != null)
                {
                    foreach (var cat in subList.Keys)
                    {
                        if (!messages.ContainsKey(cat))
                        {
                            messages.Add(cat, new List<IMessage>());
                        }

                        messages[cat].AddRange(subList[cat]);
                    }
                }
            }

            if (!messages.ContainsKey(catCompiler))
            {
                messages.Add(catCompiler, new List<IMessage>());
            }

            // The drive root is the parent of the device containing the application; if either
            // lookup fails, the value is Guid.Empty and both the drive count and the slot checks
            // are skipped.
            var driveRootId =
                    ProjectHelper.FindObjectAbove<IDeviceObject>(ApplicationObjectId)?.MetaObject
                        ?.ParentObjectGuid ?? Guid.Empty;

            if (driveRootId != Guid.Empty)
            {
                // Counts enabled devices below the drive root whose identification type equals
                // DriveDeviceType; more than one raises a single warning on the drive root.
                var drives = ProjectHelper.FindAllObjectsBelow<IDeviceObject>(driveRootId)
                    .Count(d => d.Disable == false && d.DeviceIdentification.Type == DriveDeviceType);

                if (drives > 1)
                {
                    messages[catCompiler].Add(new BuildMessage(Properties.Resources.MultipleDriveAxis, Severity.Warning,
                        APEnvironment.PrimaryProjectHandle,
                        driveRootId));
                }

                var driveObject = APEnvironment.ObjectMgrOrNull?.GetObjectToRead(APEnvironment.PrimaryProjectHandle, driveRootId)?.Object as IDeviceObject;
                // Finds the first connector of the drive root that implements the option-module
                // interface; when there is none, the value is null and the slot check is skipped.
                var optionConnector = driveObject?.Connectors.Cast<IConnector>()
                .FirstOrDefault(c =>
                    ProjectHelper.CheckConnectorForInterface(c, CTIdentifiers.OptionModuleConnectorInterface));



                foreach (var axis in AxisDevices)
                {
                    if ((axis.AxisType == AxisType.Encoder || axis.AxisType == AxisType.Drive))
                    {
                        // Encoder axes read the encoder-slot parameter and drive axes read the
                        // feedback one, defaulting to 0 when it is missing.
                        var encoderSlot = HelperMethods.GetParameterDecimalValue(axis.ParameterSet, axis.AxisType == AxisType.Encoder ? EncoderEncoderSlotId : FeedbackEncoderSlotId, decimal.Zero);
                        // Uses decimal arithmetic: slot 5 gives (5-1)/2-1 = 1; slot 6 gives 2.5-1
                        // = 1.5, rounded up to 2; the default 0 gives -1.5, rounded up to -1,
                        // which can never exceed an adapter count.
                        var slot = Math.Ceiling((encoderSlot - 1)/2 - 1);

                        // Warns when the option connector has fewer adapters than the computed
                        // slot; a slot value of 99 or a missing option connector skips the check.
                        if(encoderSlot != 99 && optionConnector != null && optionConnector.Adapters.Count < slot)
                        {
                            messages[catCompiler].Add(new BuildMessage(String.Format(Properties.Resources.InvalidEncoderSlot, axis.Name, slot), Severity.Warning,
                                            APEnvironment.PrimaryProjectHandle,
                                            axis.ObjectId));
                            }
                        }
                    
                }
            }

            foreach (var axis in AxisDevices)
            {
                // Non-drive axes may name a linked axis; a name matching no axis in this
                // generator's list is reported as an error, and an empty or whitespace name is not
                // checked.
                if ((axis.AxisType != AxisType.Drive))
                {
                    var matchName = HelperMethods.GetParameterStringValue(axis.ParameterSet,
                        LinkedAxisConfigurationId, string.Empty);

                    if (!string.IsNullOrWhiteSpace(matchName) && AxisDevices.All(d=>d.Name!=matchName))
                        {
                        messages[catCompiler].Add(new BuildMessage(String.Format(Properties.Resources.InvalidLinkedAxis,matchName), Severity.Error,
                                    APEnvironment.PrimaryProjectHandle,
                                    axis.ObjectId));
                    }
                }
            }



            /*
             * Check to see if cycle time is compatible with drive nvram sample rate setting.
             */
            var appObject =
                ProjectHelper.FindObjectAbove<IDeviceObject>(ApplicationObjectId);

            if (appObject != null)
            {
                // Reads the scheduling state of the device above the application, along with the
                // task name used in the message texts; only the too-fast state warns per axis
                // rather than on the device.
                var state = HelperMethods.GetSchedulingState(appObject, true, out var taskName, out var timeInterval, out var timeTaskId);
                switch (state)
                {
                    case SchedulingState.NotScheduled:
                        messages[catCompiler].Add(new BuildMessage(
                            Properties.Resources.SampleRate_UnScheduled,
                            Severity.Warning,
                            APEnvironment.PrimaryProjectHandle,
                            appObject.MetaObject.ObjectGuid));
                        break;

                    case SchedulingState.MultipleTasks:
                        messages[catCompiler].Add(new BuildMessage(
                            string.Format(Properties.Resources.SampleRate_MultipleTasks, taskName),
                            Severity.Warning,
                            APEnvironment.PrimaryProjectHandle,
                            appObject.MetaObject.ObjectGuid));
                        break;

                    case SchedulingState.MultipleCalls:
                        messages[catCompiler].Add(new BuildMessage(
                            string.Format(Properties.Resources.SampleRate_MultipleCalls, taskName),
                            Severity.Warning,
                            APEnvironment.PrimaryProjectHandle,
                            appObject.MetaObject.ObjectGuid));
                        break;

                    case SchedulingState.Freewheeling:
                        messages[catCompiler].Add(new BuildMessage(
                            string.Format(Properties.Resources.SampleRate_ScheduledFree, taskName),
                            Severity.Warning,
                            APEnvironment.PrimaryProjectHandle,
                            appObject.MetaObject.ObjectGuid));
                        break;

                    case SchedulingState.Invalid:
                        messages[catCompiler].Add(new BuildMessage(
                            Properties.Resources.SampleRate_ScheduledInvalid,
                            Severity.Warning,
                            APEnvironment.PrimaryProjectHandle,
                            appObject.MetaObject.ObjectGuid));
                        break;

                    case SchedulingState.TooFast:
                        // Adds two warnings for each axis whose homing parameter parses as true;
                        // values that fail to parse count as false.
                        foreach (var axis in AxisDevices.Where(a => a.ParameterSet.Contains(HomingParameterId)
                                                                       && bool.TryParse(a.ParameterSet.GetParameter(HomingParameterId).Value, out var homeOnStart)
                                                                       && homeOnStart))
                        {
                            messages[catCompiler].Add(new BuildMessage(
                                String.Format(Properties.Resources.SampleRate_HomingTooFast_SRamps, taskName),
                                Severity.Warning,
                                APEnvironment.PrimaryProjectHandle, axis.ObjectId));

                            messages[catCompiler].Add(new BuildMessage(
                                String.Format(Properties.Resources.SampleRate_HomingStopTooFast_SRamps, taskName),
                                Severity.Warning, APEnvironment.PrimaryProjectHandle, axis.ObjectId));
                        }

                        break;

                    case SchedulingState.Correct:
                        break;

                    default:
                        // Any state not listed above throws instead of passing silently.
                        throw new ArgumentOutOfRangeException();
                }

                // Runs regardless of the scheduling state and warns on the device when the PLCopen
                // library version is below the minimum for persisted reset mode.
                if (HelperMethods.GetPlcopenLibraryVersion(ApplicationObjectId) < MinimumVersions.ResetModePersist_Library)
                {
                    messages[catCompiler].Add(new BuildMessage(
                        Properties.Resources.PersistenceNotSupported,
                        Severity.Warning,
                        APEnvironment.PrimaryProjectHandle,
                        appObject.MetaObject.ObjectGuid));
                }
            }

            return messages;
        }

        /// <summary>
        /// Gets the Parameter access entries.
        /// </summary>
        public Dictionary<Guid, IEnumerable<IAutoCodeParameter>> GetParameterAccessEntries()
        {
            return null;
        }

        /// <summary>
        /// Initializes the generator with the master object Id.
        /// </summary>
        /// <param name="masterObjectId">The master object identifier.</param>
        /// <returns>
        /// Returns <c>true</c> the initialization has succeeded otherwise <c>false</c>.
        /// </returns>
        public bool Initialize(Guid masterObjectId)
        {
            // Every other member derives its ids from this object, so Initialize has to run before
            // any other member is read.
            PrimaryMonitoredObject =
                APEnvironment.AutoCodeManager.Factories.CreateMonitoredObject(masterObjectId, 0, 1);

            // Succeeds only when an application exists below the root device and a task
            // configuration exists below that application.
            return ApplicationObjectId != Guid.Empty &&
                   ProjectHelper.FindObjectBelow<ITaskConfigObject>(ApplicationObjectId) != null;
        }

        #endregion IAutoCodeGenerator
    }
}
