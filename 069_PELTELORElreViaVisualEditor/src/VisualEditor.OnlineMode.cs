/*
 * Switches the visual editor between offline editing and live online display, and handles frame
 * reference editing and static element marking. Assigning OnlineState stores the state and, once a
 * window handle exists, runs AdaptOnlineMode. AdaptOnlineMode resolves the application and checks
 * that it is logged in, that the object is part of the build and which customization flags are
 * set. It then creates and logs in an OnlineRenderer whose monitoring timer uses DeriveUpdateRate,
 * hands over to the compound editor's web browser mode, or falls back to ChangeToOfflineMode.
 * SelectOnlineState picks the initial state, either automatically or through the online UI
 * services. ExecuteFrameSelection requires one selected frame, shows a dialog, applies the new
 * references as undoable actions and may enlarge the frame to its largest referenced
 * visualization.
 */
using _3S.ElreVia.VisualEditor;
namespace PELTELOR.ElreVia.VisualEditor
{
    using System;
    using PELTELOR.ElreVia;
    using _3S.ElreVia.Core.Messages;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.Core.Online;
    using _3S.ElreVia.DeviceObject;
    using _3S.ElreVia.ApplicationObject;
    using _3S.ElreVia.VisualElem;
    using _3S.ElreVia.OnlineUI;
    using _3S.ElreVia.LanguageModelUtilities;
    using _3S.ElreVia.Core;
    using PELTELOR.ElreVia.VisualElemRepository;
    using System.Linq;
    using _3S.ElreVia.VisualObject;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;

    using _3S.ElreVia.Controls.Common;

    using _3S.ElreVia.Core.LanguageModel;

    using _3S.ElreVia.OnlineExpressionInterpreter;

    using _3S.ElreVia.ObjectManagerUtilities;

    using PELTELOR.ElreVia.VisualEditor.Frameselection;

    using _3S.ElreVia.VisuGenerated;

    partial class VisualEditor
    {
        #region private methods

        /// <summary>
        /// Brings the editor into line with the current _onlineState. It either creates and logs in
        /// an OnlineRenderer or ends in ChangeToOfflineMode. bReconnect forces a new login even
        /// when already online and is also passed to the visibility delay check. Any exception
        /// becomes an error message in the message storage instead of propagating, so the
        /// OnlineState setter never sees a failure from here.
        /// </summary>
        private void AdaptOnlineMode(bool bReconnect)
        {
            try
            {
                GetObjectToRead();
                ApplicationState appState = ApplicationState.NotLoaded;
                Guid appGuid = GetOnlineAppGuid();
                // For a visualization with no parent object, the application chosen in the online
                // state replaces the one derived by GetOnlineAppGuid, provided one was chosen.
                if (APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, ObjectGuid).ParentObjectGuid == Guid.Empty)
                {
                    if (_onlineState.OnlineApplication != Guid.Empty)
                    {
                        appGuid = _onlineState.OnlineApplication; // we always have a unique application, therefore also for a pool device / pool visu         
                    }
                }

                // Every condition must hold: a known application, an online state that names no
                // application or the same one, the application being online, and the visualization
                // being instantiatable. Example: the online state names application A while
                // appGuid resolves to B, so bOnline is false and the editor goes offline at the
                // end.
                bool bOnline = appGuid != Guid.Empty
                    && (_onlineState.OnlineApplication == Guid.Empty || _onlineState.OnlineApplication == appGuid)
                    && Common.IsApplicationOnline(appGuid, ref appState) && IsInstantiatableVisualization();

                if (bOnline)
                {
                    IBuildProperty3 buildProp = null;
                    // The build property normally comes from _metaObject. During initialization
                    // _metaObject is still null, so the object is read from the object manager
                    // instead.
                    if (_metaObject != null)
                    {
                        buildProp = _metaObject.GetProperty(APEnvironment.BuildPropertyTypeGuid) as IBuildProperty3;
                    }
                    else // this can happen during init
                    {
                        buildProp = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid).GetProperty(APEnvironment.BuildPropertyTypeGuid) as IBuildProperty3;
                    }
                    // A visualization marked ExcludeFromBuildLocal is treated as not online and so
                    // reaches ChangeToOfflineMode below.
                    if (buildProp != null && buildProp.ExcludeFromBuildLocal)
                    {
                        bOnline = false;
                    }
                }

                if (appGuid != Guid.Empty && bOnline)
                {
                    // With the PreventOnlineMode customization the method returns before any
                    // renderer is created and before any offline switch, so the editor keeps its
                    // offline look. The second flag additionally blocks modifications.
                    if (((IEngine3)APEnvironment.Engine).OEMCustomization.HasValue("VisualEditor", "PreventOnlineMode"))
                    {
                        if (((IEngine3)APEnvironment.Engine).OEMCustomization.HasValue("VisualEditor", "PreventModificationsInOfflineLookingOnlineMode"))
                        {
                            _bPreventModifications = true;
                        }
                        // we stay offline, but we may not modifiy anything anymore
                        return;
                    }

                    // A delayed switch returns before the login block as well, so
                    // _onlineStateInfo.Online stays as it was until a later call.
                    if (_onlineVisiblityInfo.DelayAdaptOnlineMode(bReconnect))
                    {
                        // we delay changing the online mode until the editor is visible
                        return;
                    }

                    // A renderer bound to another application, or one that is no longer online, is
                    // not reused. Disposing it here lets the block below create a fresh one for
                    // appGuid.
                    if (_onlineRenderer != null && (_onlineRenderer.ApplicationGuid != appGuid || !_onlineRenderer.Online))
                    {
                        _onlineRenderer.Dispose();
                        _onlineRenderer = null;
                    }

                    if (_onlineRenderer == null)
                    {
                        if (Utilities.GenerateOverlayVisu)
                        {
                            // We need overlay visu:
                            // If the target has support for integrated visu then we are done here.
                            // Otherwise its visu is now a subvisu of TargetVisu and we change to webbrowser, because
                            // we cannot use the online renderer for subvisu online mode
                            VisualizationInstantiationHelper instHelper = new VisualizationInstantiationHelper( CurrentVisualMetaObject );

                            bool bIsTargetVisuLight = false;

                            ITargetVisuLight targetVisuLight = APEnvironment.CreateTargetVisuLight();
                            targetVisuLight.Initialize(ProjectHandle, appGuid);
                            bIsTargetVisuLight = targetVisuLight.IsTargetVisuLight();

                            // The web browser path is taken only when all three hold: no
                            // integrated visualization, not target visu light, and the
                            // visualization is instantiated on the target. In every other case
                            // execution falls through to creating an OnlineRenderer.
                            if (!Utilities.UsesIntegratedVisualization(ProjectHandle, appGuid)
                                && bIsTargetVisuLight == false && instHelper.IsVisualizationInstantiatedOnTarget(appGuid))
                            {
                                if (Utilities.GetCurrentVisuElemBaseVersion() >= new System.Version(3, 5, 16, 0))
                                {
                                    OnlineRenderer.SetAllowAnyStartVisuForProgrammingSystemClient(appGuid);
                                } 
                                _compoundEditor.SwitchToWebbrowserOnlineMode(appGuid);
                                return; // we are done for now ... this is asynchornous!  
                            }
                        }

                        // The new renderer takes over the offline renderer's semi-transparent
                        // drawing setting.
                        _onlineRenderer = new OnlineRenderer( appGuid, this );
                        _onlineRenderer.SemiTransparentDrawing = _offlineRenderer.SemiTransparentDrawing;
                    }
                }

                if (bOnline)
                {
                    // Login happens only when not yet online or on reconnect, so repeated calls
                    // with bReconnect false leave an active session untouched.
                    if (_onlineRenderer != null && (!_onlineStateInfo.Online || bReconnect))
                    {
                        try
                        {
                            CloseEdit();
                            _onlineRenderer.Login();
                            // onlineRenderer may be null
                            // (e.g. re-login during an ongoing login)
                            if (_onlineRenderer == null)
                            {
                                return;
                            }
                            // OnVisuConnectionError is attached after Login, and only if the
                            // renderer still exists after it.
                            _onlineRenderer.VisualizationError += OnVisuConnectionError;

                            // The monitoring tick is attached to the shared static scheduler at
                            // the derived interval. Online is set to true only after this
                            // succeeds.
                            int nTimeMs = DeriveUpdateRate();
                            s_scheduler.AttachToTimer(nTimeMs, OnMonitoringTick);
                            _onlineStateInfo.Online = true;
                            CurrentVisualElemList.SelectAll(false);
                        }
                        catch (ClientRegistrationFailedException ex)
                        {
                            // A failed client registration is only reported.
                            // _onlineStateInfo.Online stays false, and the Invalidate below still
                            // repaints.
                            APEnvironment.MessageStorage.AddMessage(new VisualMessageCategory(),
                                                                    new VisualMessage(Severity.Error, ex.Message));
                        }
                        Invalidate();
                    }
                }
                else
                {
                    // Every failed condition above ends here, including the local build exclusion.
                    ChangeToOfflineMode();
                }
            }
            catch (Exception ex)
            {
                // Exceptions anywhere in the switch, including from disposal or renderer creation,
                // are reported as error messages and leave the editor in whatever state it had
                // reached.
                APEnvironment.MessageStorage.AddMessage(new VisualMessageCategory(),
                                                new VisualMessage(Severity.Error, ex.Message));
            }
        }

        /// <summary>
        /// Overload for the current renderer, used by AdaptOnlineMode right after the login
        /// succeeded. It requires _onlineRenderer to be set.
        /// </summary>
        private int DeriveUpdateRate()
        {
            System.Diagnostics.Debug.Assert(_onlineRenderer != null, "_onlineRenderer != null");
            return DeriveUpdateRate(_onlineRenderer.ApplicationGuid);
        }

        /// <summary>
        /// Returns the monitoring interval in milliseconds for an application. It is
        /// MONITORING_UPDATE_TIME_MS unless the owning device's communication settings supply an
        /// accepted value.
        /// </summary>
        internal int DeriveUpdateRate( Guid appGuid )
        {
            // standard update rate      
            int nTimeMs = MONITORING_UPDATE_TIME_MS;

            Guid deviceGd = Guid.Empty;

            IMetaObjectStub mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, appGuid);
            // Walks up the parent chain from the application until an object of device type is
            // found or an object without a parent is reached.
            while (!typeof(IDeviceObject).IsAssignableFrom(mosApp.ObjectType))
            {
                if (mosApp.ParentObjectGuid != Guid.Empty)
                    mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(mosApp.ProjectHandle, mosApp.ParentObjectGuid);
                else
                    break;
            }

            // The type is checked again because the loop also ends at the root, where the stub
            // need not be a device. In that case deviceGd stays Guid.Empty.
            if (typeof(IDeviceObject).IsAssignableFrom(mosApp.ObjectType))
                deviceGd = mosApp.ObjectGuid;

            try
            {
                // Any failure while reading the device or its settings falls into the empty catch
                // below, and the default is kept.
                var devObj = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, deviceGd).Object as IDeviceObject;
                if (devObj != null && devObj.CommunicationSettings is ICommunicationSettings4)
                {
                    int nCommunicationDependentTimeMs = ((ICommunicationSettings4)devObj.CommunicationSettings).MonitoringIntervalMsec;
                    // Only values from 10 to 1000 ms in steps of 10 are taken. Examples: 250 is
                    // used and 1000 is used; 255 is not a multiple of 10, and 5 or 2000 are out of
                    // range, so all three keep the default.
                    if (nCommunicationDependentTimeMs >= 10 && nCommunicationDependentTimeMs <= 1000 && nCommunicationDependentTimeMs % 10 == 0)
                        nTimeMs = nCommunicationDependentTimeMs;
                }

            }
            catch
            { } // no communication settings available, keep default      

            return nTimeMs;
        }

        /// <summary>
        /// Reports whether any direct child of the given object is of a visual manager type. Only
        /// one level of children is checked.
        /// </summary>
        internal bool ContainsVisualManagerObject(Guid appGuid)
        {
            IMetaObjectStub metaObjApp = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, appGuid);
            foreach (Guid childGuid in metaObjApp.SubObjectGuids)
            {
                IMetaObjectStub metaObjChild = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObjApp.ProjectHandle, childGuid);
                if (typeof(IVisualManagerObject).IsAssignableFrom(metaObjChild.ObjectType))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// For an element sender, only that element's paint cache and scaled properties are
        /// invalidated. For any other sender, including null, the whole paint cache and the styles
        /// are invalidated. Either way the control repaints. Null event args take the path where
        /// bResizeOnly stays false.
        /// </summary>
        internal void OnVisualElementChanged(object sender, VisualElementChangedEventArgs e)
        {
            IVisualElem elem = sender as IVisualElem;
            if (elem != null)
            {
                bool bResizeOnly = false;

                VisualElementChanged2EventArgs e2 = e as VisualElementChanged2EventArgs;
                if (e2 != null)
                {
                    bResizeOnly = e2.ResizeOnly;

                    // Only resize-only changes are clamped, and only while the offline renderer
                    // limits elements to the device image.
                    if (bResizeOnly && _offlineRenderer.IsDeviceImageLimit)
                    {
                        // keep the element inside the device image        
                        CheckElementSize(elem);
                    }
                }

                _offlineRenderer.InvalidatePaintCache(elem, bResizeOnly);
                ScaledElementProperties.InvalidateElement(elem);
            }
            else
            {
                _offlineRenderer.InvalidatePaintCacheAndStyles();
            }
            Invalidate();
        }

        /// <summary>
        /// Shrinks an element whose top-left corner lies inside the device image, which starts at
        /// 0,0, so that its right and bottom edges end one pixel inside. Example: an 800×480 image
        /// and an element at (700,100) with size 150×50 give Right 850 ≥ 800, so the width becomes
        /// 800−700−1 = 99. Elements starting outside the image are left as they are.
        /// </summary>
        private void CheckElementSize(IVisualElem elem)
        {
            Rectangle rect = Rectangle.Empty;
            elem.GetRect(ref rect, true, false);
            Rectangle rectDeviceImage = Rectangle.Empty;
            rectDeviceImage.Size = _offlineRenderer.DeviceImageSize;
            if (rect.Left >= rectDeviceImage.Left
                && rect.Left < rectDeviceImage.Right
                && rect.Top >= rectDeviceImage.Top
                && rect.Top < rectDeviceImage.Bottom)
            {
                if (rect.Right >= rectDeviceImage.Right)
                {
                    rect.Width = rectDeviceImage.Right - rect.Left - 1;
                    elem.SetRect(rect.X, rect.Y, rect.Width, rect.Height);
                }
                if (rect.Bottom >= rectDeviceImage.Bottom)
                {
                    rect.Height = rectDeviceImage.Bottom - rect.Top - 1;
                    // The second SetRect carries the already clamped width as well, because rect
                    // was updated in place.
                    elem.SetRect(rect.X, rect.Y, rect.Width, rect.Height);
                }
            }
        }

        /// <summary>
        /// Subscribes to every element yielded by the flat wrapper over CurrentVisualElemList.
        /// DetachFromElementChanges walks the same list to undo it, so both must see the same
        /// element list.
        /// </summary>
        void AttachToElementChanges()
        {
            IFlatVisualElementList flatElems = APEnvironment.CreateFlatVisualElementWrapper();
            flatElems.Initialize( CurrentVisualElemList );
            foreach (IVisualElem elem in flatElems)
            {
                AttachToElement(elem);
            }
        }

        void DetachFromElementChanges()
        {
            IFlatVisualElementList flatElems = APEnvironment.CreateFlatVisualElementWrapper();
            flatElems.Initialize( CurrentVisualElemList );
            foreach (IVisualElem elem in flatElems)
            {
                DetachFromElement(elem);
            }
        }

        /// <summary>
        /// Writes the boolean member __StaticElementMember on each element that implements
        /// IVisualElem8. A normal element counts as static only if the painter leaves its flag set,
        /// it has no complex inputs, no input events, no standard input handling, no member
        /// constant with a non-empty expression and no user management access rights. HTML5
        /// elements are always marked non-static, and elements without IVisualElem8 get no member.
        /// </summary>
        void SaveStaticElementMembers()
        {
            string __StaticElementMember = "__StaticElementMember";
            IFlatVisualElementList flatElems = APEnvironment.CreateFlatVisualElementWrapper();
            flatElems.Initialize(CurrentVisualElemList);

            // remember for every element if it is statically paintable   
            var painter = APEnvironment.CreateGeneratedAssemblyBasedOfflinePainter();
            painter.Initialize(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
            bool bStatic = true;
            foreach (IVisualElem elem in flatElems)
            {
                // Reset for each element so that one element's result does not carry over to the
                // next.
                bStatic = true;
                IVisualElem8 elem8 = elem as IVisualElem8;
                if (elem8 != null)
                {
                    if (APEnvironment.VisualElementRepository.FindInstalledElement(elem8.TypeName) is IHtml5VisualElementIdentification)
                    {
                        // a html5 element needs special treatment,
                        // because its generated hierarchy does contain non static elements (other html5-elements)
                        IVisualElemMember staticElementMember = elem8.GetVisualElemMember(__StaticElementMember, true, bStatic);
                        if (staticElementMember != null)
                        {
                            staticElementMember.Value = false;
                        }
                    }
                    else
                    {
                        // The result kept from DrawElement is the ref flag, which the input checks
                        // below can only narrow further.
                        painter.DrawElement(elem, true, null, ByteOrder.SwappedBytes, ref bStatic);
                        bStatic = bStatic && (elem.InputConfiguration.ComplexInputs.Length == 0) && (elem.InputConfiguration.InputEvents.Length == 0) 
                            && !elem.InputConfiguration.StandardInputhandling;
                        if (bStatic)
                        {
                            // a constant with an expression prevents static rendering
                            foreach (IVisualElemMember member in elem8.MemberList)
                            {
                                // Any one member holding a constant with a non-empty expression is
                                // enough to make the element non-static. Empty or null expressions
                                // are ignored.
                                if (member.Value is IConstantWithOptionalExpression
                                    && !string.IsNullOrEmpty(((IConstantWithOptionalExpression)member.Value).Expression))
                                {
                                    bStatic = false;
                                    break;
                                }
                            }
                            // elements with user management access rights are not static
                            IVisualElem14 elem14 = elem as IVisualElem14;
                            if (elem14 != null)
                            {
                                if (elem14.UserMgmtAccesRights != null && elem14.UserMgmtAccesRights.Count > 0)
                                {
                                    bStatic = false;
                                }
                            }
                        }
                        // The member is written with the final flag whether it ended true or
                        // false.
                        IVisualElemMember visualElemMember = elem8.GetVisualElemMember(__StaticElementMember, true, bStatic);
                        if (visualElemMember != null)
                        {
                            visualElemMember.Value = bStatic;
                        }
                    }
                }
            }
        }

        void SaveFrameInterfaceNodeStates()
        {
            _compoundEditor.SaveFrameInterfaceNodeStates();
        }

        bool IsExcludedFromBuild()
        {
            return APEnvironment.LanguageModelMgr.IsExcludedFromBuild(ProjectHandle, ObjectGuid);
        }

        /// <summary>
        /// Any exception from the online manager counts as not logged in, just like a null
        /// application.
        /// </summary>
        bool IsOnlineApplication(Guid gdApp)
        {
            try
            {
                IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(gdApp);
                return app != null && app.IsLoggedIn;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Succeeds only when exactly one application object in the project is logged in. Zero, or
        /// two or more, give false and Guid.Empty. Every object of the project is scanned to find
        /// them.
        /// </summary>
        bool SingleApplicationOnline(int projectHandle, out Guid guidApp)
        {
            var candidatesForNonAppDependentVisu = APEnvironment.ObjectMgr.GetAllObjects(projectHandle).Select((gd) => APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, gd))
                                                                   .Where((mos) => typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                                                                   .Where((mos) => IsOnlineApplication(mos.ObjectGuid));
            if (candidatesForNonAppDependentVisu.Count() == 1)
            {
                guidApp = candidatesForNonAppDependentVisu.First().ObjectGuid;
                return true;
            }
            guidApp = Guid.Empty;
            return false;
        }

        /// <summary>
        /// Builds a dotted instance path from object names, device then application then
        /// visualization. For example device Dev, application App and visualization Visu give
        /// Dev.App.Visu. The visualization name always comes from this editor's own object.
        /// </summary>
        string DeriveVisualizationPath(int projectHandleApp, Guid guidApp)
        {
            var appMos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandleApp, guidApp);
            var deviceMos = APEnvironment.ObjectMgrUtilities.FindOwningObject(projectHandleApp, guidApp, typeof(IDeviceObject));
            var visuMos = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid);
            return string.Join(".", new string[] { deviceMos.Name, appMos.Name, visuMos.Name });
        }

        #endregion

        #region IHasOnlineMode        
        /// <summary>
        /// Chooses the online state when the editor goes online. A parentless, instantiatable,
        /// built visualization of the primary project takes a single logged-in application with
        /// integrated visualization directly, and otherwise defers to the UI services. All other
        /// visualizations use GetOnlineAppGuid, are online only if that application is online,
        /// never show a dialog and always return true.
        /// </summary>
        public bool SelectOnlineState(IOnlineUIServices uiServices, out OnlineState onlineState)
        {
            if (uiServices == null)
            {
                throw new ArgumentNullException("uiServices");
            }

            // -1 stands for no primary project, so no project handle matches it and both branches
            // below end offline.
            int nPrimaryHandle = APEnvironment.Engine.Projects.PrimaryProject != null ? APEnvironment.Engine.Projects.PrimaryProject.Handle : -1;
            if (APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, ObjectGuid).ParentObjectGuid == Guid.Empty
                && _nProjectHandle == nPrimaryHandle
                && IsInstantiatableVisualization() && !IsExcludedFromBuild())
            {
                Guid gdApp;
                if (SingleApplicationOnline(_nProjectHandle, out gdApp) && Utilities.UsesIntegratedVisualization(_nProjectHandle, gdApp))
                {
                    // this special case leads to a running visualization even if the optional online dialog is not used                 
                    onlineState = new OnlineState();
                    onlineState.InstancePath = DeriveVisualizationPath(_nProjectHandle, gdApp);
                    onlineState.OnlineApplication = gdApp;
                    return true;
                }

                return uiServices.SelectOnlineState(Editor.ProjectHandle, Editor.ObjectGuid, out onlineState);
            }

            try
            {
                // _duringSelectOnlineState is set only for this block and is cleared in finally,
                // even if a check throws.
                _duringSelectOnlineState = true;

                ApplicationState appState = ApplicationState.NotLoaded;
                Guid appGuid = GetOnlineAppGuid();
                if (appGuid != Guid.Empty && _nProjectHandle == nPrimaryHandle
                    && Common.IsApplicationOnline(appGuid, ref appState) && IsInstantiatableVisualization() && !IsExcludedFromBuild())
                {
                    onlineState = new OnlineState();
                    onlineState.OnlineApplication = appGuid;
                    onlineState.InstancePath = null;  // this is not known yet
                }
                else
                {
                    // start offline
                    onlineState = new OnlineState();
                    onlineState.OnlineApplication = Guid.Empty;
                    onlineState.InstancePath = null;
                }
            }
            finally
            {
                _duringSelectOnlineState = false;
            }
            return true;
        }

        public bool NotifyOnly()
        {
            // select onlinestate never shows an aditional dialog
            return true;
        }

        #endregion

        #region IHasOnlineMode
        bool IsInstantiatableVisualization()
        {
            if (_metaObject == null)
            {
                // none available during base init, so optimistic: default online parameters are possible
                return true;
            }
            // A child visualization whose parent holds no visual manager object is also treated as
            // instantiatable. Only otherwise does the instantiation helper decide.
            if (_metaObject.ParentObjectGuid != Guid.Empty)
            {
                if (!ContainsVisualManagerObject(_metaObject.ParentObjectGuid))
                {
                    return true;
                }
            }
            VisualizationInstantiationHelper instHelper = new VisualizationInstantiationHelper(_metaObject);
            return instHelper.IsInstantiatable();
        }

        /// <summary>
        /// A visualization without a parent object counts as a pool visualization.
        /// </summary>
        bool IsPoolVisualization()
        {
            // only in the constructor the _metaObject might be null. Therefore quickly get the required information directly from the object manager
            if (_metaObject != null)
            {
                return _metaObject.ParentObjectGuid == Guid.Empty;
            }
            else
            {
                return APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, ObjectGuid).ParentObjectGuid == Guid.Empty;
            }
        }

        public OnlineState OnlineState
        {
            get
            {
                return _onlineState;
            }
            set
            {
                // A new state is accepted only if it names no application, the visualization is a
                // pool visualization, or it names the application that GetOnlineAppGuid derives.
                // Any other value is ignored, leaving both the state and the caption unchanged.
                // AdaptOnlineMode runs only once the window handle exists.
                if (value.OnlineApplication == Guid.Empty || IsPoolVisualization() || GetOnlineAppGuid() == value.OnlineApplication)
                {
                    _onlineState = value;
                    if (IsHandleCreated)
                    {
                        AdaptOnlineMode(false);
                    }
                    APEnvironment.Engine.Frame.UpdateCaption(this);
                }
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Frame commands need exactly one selected element that is a frame and implements
        /// IVisualElem6. Zero or several selected elements disable them.
        /// </summary>
        internal bool CheckFrameCommandsEnabledState()
        {
            // no command available for multiselection
            IVisualElem[] elemToAdd = CurrentVisualElemList.SelectedElements;

            return elemToAdd.Length == 1 && elemToAdd[0] is IVisualElem6 && elemToAdd[0].IsFrame;
        }

        /// <summary>
        /// Enlarges the frame to the largest width and the largest height among those selected
        /// referenced visualizations that can be found, as one undoable action. Example: references
        /// of 300×200 and 250×400 give 300×400, even though neither has that size.
        /// </summary>
        internal void PerformResizeOfFrame(FrameSelectionEditor fse, IVisualElem6 elem6)
        {
            //do nothing if the handling is not isotropic
            if (elem6.GetVisualElemMember(ISOTROPIC_TYPE) != null)
            {
                Size newSize = Size.Empty;
                IVisualObjectSearchAlgorithms3 searchAlgorithmHelper = APEnvironment.CreateCachingVisualizationAlgorithmHelper();

                foreach (IVisualFrameReference refVisuEntry in fse.SelectedVisualizations)
                {
                    int visuRefProjectHandle = 0;
                    Guid visuRefGuid = Guid.Empty;
                    // References that cannot be resolved from this visualization's parent are
                    // skipped and do not affect the size.
                    if (searchAlgorithmHelper.FindVisualization(refVisuEntry.ReferencedVisualization, _metaObject.ProjectHandle, _metaObject.ParentObjectGuid, out visuRefProjectHandle, out visuRefGuid))
                    {
                        IMetaObject visuRefMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(visuRefProjectHandle, visuRefGuid);
                        System.Diagnostics.Debug.Assert(visuRefMetaObject.Object is IVisualObject);
                        IVisualObject visuObjectRef = visuRefMetaObject.Object as IVisualObject;

                        if (newSize == Size.Empty)
                        {
                            newSize = visuObjectRef.Size;
                        }
                        else
                        {
                            Size sizeFrameRef = visuObjectRef.Size;
                            newSize = new Size(Math.Max(newSize.Width, sizeFrameRef.Width), Math.Max(newSize.Height, sizeFrameRef.Height));
                        }
                    }
                }

                // If no referenced visualization was found, nothing changes.
                if (newSize != Size.Empty)
                {

                    int nTol = 4;
                    Rectangle rect = Rectangle.Empty;

                    IUndoableAction[] undoned = new IUndoableAction[1];
                    if (elem6 is IVisualElem13)
                    {
                        ((IVisualElem13)elem6).GetRect(ref rect, false, true, true);
                    }
                    else
                    {
                        elem6.GetRect(ref rect, false, true);
                    }

                    // The drag starts at the frame's current bottom-right corner and ends at its
                    // top-left plus the new size, so the top-left stays in place. Example: rect
                    // (10,20,100,50) with newSize 300×400 drags from (110,70) to (310,420).
                    Point ptBegin = new Point(rect.X + rect.Width, rect.Y + rect.Height);
                    Point ptEnd = new Point(rect.X + newSize.Width, rect.Y + newSize.Height);

                    // perform resize with ModifyPointVisualElemAction
                    ModifyPointVisualElemAction modifyPointVisualElem = new ModifyPointVisualElemAction(this, elem6.Id, ptBegin, ptEnd, nTol, ptBegin, ModifyPointAction.PointAsOffset);
                    // Redo applies the change at once. PerformUndoActions then receives the
                    // already applied action with false as its second argument, whereas
                    // ShowFrameSelectionEditor passes true.
                    modifyPointVisualElem.Redo();
                    undoned[0] = modifyPointVisualElem;
                    PerformUndoActions(undoned, false);
                    UpdatePropertyView();
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// True only if the visualization supports IVisualObject9 and has at least one standard
        /// frame interface entry.
        /// </summary>
        private bool ContainsHierarchicalProperties(IVisualObject frameVisu)
        {
            IVisualObject9 visuObj9 = frameVisu as IVisualObject9;
            return visuObj9 != null && visuObj9.FrameInterfaceConfiguration != null && visuObj9.FrameInterfaceConfiguration.StandardEntries.Any();
        }

        /// <summary>
        /// True if any interface variable is Write or ReadWrite. Read-only variables do not count,
        /// and an empty array gives false.
        /// </summary>
        private bool ContainsVariablesToParameterize(IVisualInterfaceVariable[] vars)
        {
            return vars.Any((v) => v.VariableType == Operator.Write || v.VariableType == Operator.ReadWrite);
        }

        internal void ExecuteFrameSelection(bool bFromInit)
        {
            IVisualElem[] ve = CurrentVisualElemList.SelectedElements;
            // Throws unless exactly one selected element is a frame. A second throw follows if
            // that element lacks IVisualElem6.
            if (ve.Length != 1 || !ve[0].IsFrame)
            {
                throw new System.InvalidOperationException(Strings.SingleSelectedFrameNecessary);
            }

            IVisualElem6 elem6 = ve[0] as IVisualElem6;
            if (elem6 == null)
            {
                throw new System.InvalidOperationException("Implementation of IVisualElem6 necessary");
            }

            IVisualFrameInfo frameInfo = elem6.FrameInformation;
            System.Diagnostics.Debug.Assert(frameInfo != null);

            // When called from initialization on a frame that already has content, only the
            // parameter update dialog is offered, and only for exactly one contained
            // visualization. Several contained visualizations then do nothing. In all other cases
            // the selection editor opens.
            if (frameInfo.ContainedVisualizations.Length > 0 && bFromInit)
            {
                if (frameInfo.ContainedVisualizations.Length == 1)
                {
                    // adjusting frame params
                    ShowUpdateFrameParametersDialog(elem6, frameInfo);
                }
            }
            else
            {
                ShowFrameSelectionEditor(elem6, frameInfo, bFromInit);
            }
        }

        /// <summary>
        /// Shows the frame selection dialog and keeps its size and position under a fixed dialog
        /// id. On OK the new references are applied as an undoable ChangeFrameReferencesAction.
        /// </summary>
        private void ShowFrameSelectionEditor(IVisualElem6 elem6, IVisualFrameInfo frameinfo, bool bFromInit)
        {
            // The dialog is opened in reference mode when the element name is Reference.
            FrameSelectionEditor fse = new FrameSelectionEditor(_metaObject.ProjectHandle, _metaObject.ObjectGuid, Utilities.GetFrameReferenceObjects(frameinfo), (elem6.ElementName).Equals("Reference"));

            //restore the dialog state with position
            Guid dlgId = new Guid(0xf4d34ba8, 0x2144, 0x4573, 0xb0, 0x5b, 0xfe, 0xc5, 0xec, 0x68, 0xe7, 0x41);
            DialogHelper.RestoreStateWithPosition(fse, dlgId);

            if (fse.ShowDialog(this) == DialogResult.OK)
            {
                //Store the last size of the dialog
                DialogHelper.StoreState(fse, dlgId);

                // If the object cannot be opened for modification, the dialog's selection is
                // dropped without any change.
                if (GetObjectToModify() == null)
                {
                    return;
                }

                PerformUndoActions(new IUndoableAction[] { new ChangeFrameReferencesAction(this, elem6.Id, fse.SelectedVisualizations) }, true);

                // Automatic resizing happens only on initialization and never for the
                // VisuFbTabControl type.
                if (!(elem6.TypeName).Equals("VisuFbTabControl") & bFromInit)
                {
                    PerformResizeOfFrame(fse, elem6);
                }
                // if we edit a tabcontrol frame and have changed the frame visus - we have to broadcast that this element has changed                   
                if (elem6.ElementName.Equals("TabControl"))
                {
                    if (bFromInit)
                    {
                        // The frame interface does not know the tab control. Because the hierarchical properties
                        // are installed for every frame interface I have to give the frame interface a chance to react
                        // and the only way is reload
                        Reload();
                    }
                    // Null event args make OnVisualElementChanged treat this as a full, non-resize
                    // change of the element.
                    OnVisualElementChanged(elem6, null);
                    UpdatePropertyView();
                    this.Invalidate();
                }
            }
        }
        #endregion
    }
}
