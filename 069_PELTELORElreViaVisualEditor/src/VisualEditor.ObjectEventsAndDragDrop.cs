/*
 * The VisualEditor control reacts to object events from the whole environment, loads visual
 * manager settings into its renderers, tracks the toolbox and property views, handles drag and
 * drop, and falls back from online to offline rendering. The object added, modified and removed
 * handlers check the type of the changed object and then refresh the toolbox, the styles, the
 * target display size or the control's painting. Transparency and font-size settings go from a
 * visual manager object, found relative to the edited object, into _offlineRenderer and, when
 * present, _onlineRenderer. OnHandleDestroyed removes the environment event handlers and forces
 * offline mode. A toolbox drop adds an element centered on the drop point, and a text drop changes
 * the selected element.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Options;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.ImagePool;
using _3S.ElreVia.LibManObject;
using _3S.ElreVia.OnlineUI;
using _3S.ElreVia.PropertyView;
using _3S.ElreVia.ToolBox;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualEditor.DnD;
using PELTELOR.ElreVia.VisualEditor.OfflinePainting;
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisualStyles;

using _3S.ElreVia.VisualEditor;
namespace PELTELOR.ElreVia.VisualEditor
{
    public partial class VisualEditor : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Handles changes to any object except the one shown in this editor. Each type check below
        /// is independent, so one changed object can trigger several refreshes.
        /// </summary>
        private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            if (e.ObjectGuid == _objectGuid && e.ProjectHandle == _nProjectHandle)
            {
                return;
            }

            // The stub is read once and reused by all of the following type checks.
            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            // A change to a library manager or a device object clears the tree builder held by the
            // VisualObjectManager singleton.
            if (typeof(ILibManObject).IsAssignableFrom(stub.ObjectType) || typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
            {
                VisualObjectManager.Singleton.ClearTreeBuilder();
            }

            if (typeof(IVisualObject).IsAssignableFrom(stub.ObjectType))
            {
                // The cached image of the changed visual object is dropped so it is rebuilt. The
                // toolbox is refreshed only when a visual object other than the one in _metaObject
                // changed.
                VisualObjectManager.Singleton.ClearManagedVisualObjectImage(stub.ProjectHandle, stub.ObjectGuid);
                if (_metaObject != null)
                {
                    if (stub.ProjectHandle != _metaObject.ProjectHandle || stub.ObjectGuid != _metaObject.ObjectGuid)
                    {
                        InvalidateToolBox();
                    }
                }
                this.Invalidate();
            }

            // A change to an image pool refreshes the toolbox, unless the object is named
            // "__VisualizationStyle".
            if (typeof(IImagePoolObject).IsAssignableFrom(stub.ObjectType) && !stub.Name.Equals("__VisualizationStyle"))
            {
                InvalidateToolBox();
            }

            if (typeof(IVisualManagerObject).IsAssignableFrom(stub.ObjectType))
            {
                // Styles are refreshed now and once more after 500 ms by a one-shot WinForms
                // timer. The Tick handler stops the timer in finally, so it fires once even when
                // InvalidateStyles throws. An error in the delayed run is shown only while the
                // control still has a window handle.
                InvalidateStyles();

                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
                timer.Interval = 500;
                timer.Tick += (timerSender, timerArgs) =>
                {
                    try
                    {
                        InvalidateStyles();
                    }
                    catch (Exception exception)
                    {
                        if (this.IsHandleCreated)
                        {
                            APEnvironment.MessageService.Error(exception.Message, "InvalidateStylesErrorHandling");
                        }
                    }
                    finally
                    {
                        timer.Stop();
                    }
                };
                timer.Start();

                // When GE_V35_6 holds, the changed visual manager's transparency and automatic
                // font-size reduction settings are applied to the renderers.
                if (CompilerVersions.GE_V35_6)
                {
                    IVisualManagerObject vmo = APEnvironment.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid).Object as IVisualManagerObject;
                    UpdateTransparencyValue(vmo);
                    CheckSettingAutoFontSizeReduction(vmo);
                }
            }

            // The same object is looked up again. For a device object whose IsInUpdate is set, the
            // target display size is reset. When GE_V35_6 holds, only transparency is reloaded,
            // from the visual manager found under that device.
            IMetaObjectStub modifiedStub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (typeof(IDeviceObject7).IsAssignableFrom(modifiedStub.ObjectType) && ((IDeviceObject7) APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid).Object).IsInUpdate)
            {
                _offlineRenderer.InvalidateTargetDisplaySize();
                if (CompilerVersions.GE_V35_6)
                {
                    Guid visualManagerGuid = Utilities.FindVisualManagerUnderDevice(e.ProjectHandle, e.ObjectGuid);
                    if (visualManagerGuid != Guid.Empty)
                    {
                        IVisualManagerObject vmo = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, visualManagerGuid).Object as IVisualManagerObject;
                        UpdateTransparencyValue(vmo);
                    }
                }
            }
        }

        /// <summary>
        /// Chooses where visual manager settings come from. With no edited object, semi-transparent
        /// drawing is the default. An object without a parent uses the visual manager of the
        /// project's single application. Any other object uses the visual manager under its parent.
        /// </summary>
        private void LoadSomeVisualManagerValues()
        {
            if (ObjectGuid == Guid.Empty)
            {
                LoadVisualManagerValuesForEmptyEditorGuid();
                return;
            }

            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, ObjectGuid);
            if (stub.ParentObjectGuid == Guid.Empty)
            {
                LoadVisualManagerValuesForGlobalVisus();
                return;
            }
            LoadVisualManagerValuesForApplicationVisus(stub);
        }

        /// <summary>
        /// With no edited object, both renderers default to semi-transparent drawing. The online
        /// renderer exists only in online mode, so it is updated only when present.
        /// </summary>
        private void LoadVisualManagerValuesForEmptyEditorGuid()
        {
            Debug.Assert(_offlineRenderer != null, "_offlineRenderer != null");
            _offlineRenderer.SemiTransparentDrawing = true;
            if (_onlineRenderer != null)
            {
                _onlineRenderer.SemiTransparentDrawing = true;
            }
        }

        private void LoadVisualManagerValuesForGlobalVisus()
        {
            // When GetSingleApplicationGuid returns Guid.Empty, this uses the same default as an
            // empty editor. Otherwise it uses that application's visual manager, and it leaves the
            // renderers unchanged when none is found.
            Guid applicationGuid = Utilities.GetSingleApplicationGuid(ProjectHandle);
            if (applicationGuid == Guid.Empty)
            {
                Debug.Assert(_offlineRenderer != null, "_offlineRenderer != null");
                _offlineRenderer.SemiTransparentDrawing = true;
                if (_onlineRenderer != null)
                {
                    _onlineRenderer.SemiTransparentDrawing = true;
                }
            }
            else
            {
                Guid visualManagerGuid = Utilities.FindVisualManager(ProjectHandle, applicationGuid);
                if (visualManagerGuid != Guid.Empty)
                {
                    IVisualManagerObject vmo = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, visualManagerGuid).Object as IVisualManagerObject;
                    UpdateTransparencyValue(vmo);
                    CheckSettingAutoFontSizeReduction(vmo);
                }
            }
        }

        private void LoadVisualManagerValuesForApplicationVisus(IMetaObjectStub mos)
        {
            // The visual manager is searched under the edited object's parent. If none is found,
            // the renderers keep their current settings.
            Guid visualManagerGuid = Utilities.FindVisualManager(ProjectHandle, mos.ParentObjectGuid);
            if (visualManagerGuid != Guid.Empty)
            {
                IVisualManagerObject vmo = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, visualManagerGuid).Object as IVisualManagerObject;
                UpdateTransparencyValue(vmo);
                CheckSettingAutoFontSizeReduction(vmo);
            }
        }

        private void CheckSettingAutoFontSizeReduction(IVisualManagerObject vmo)
        {
            if (Utilities.GetCurrentVisuElemsVersion() >= new Version(3, 5, 12, 0))
            {
                IVisualManagerObject10 vmo10 = vmo as IVisualManagerObject10;
                if (vmo10 != null && vmo10.FontSettings != null)
                {
                    if (vmo10.FontSettings.AutoFontSizeReduction)
                    {
                        if (_offlineRenderer.Data == null)
                        {
                            _offlineRenderer.Data = new VisuStateDataOffline();
                        }
                        IVisuStateData2 data = _offlineRenderer.Data as IVisuStateData2;
                        if (data != null)
                        {
                            data.AutoFontSizeReduction = true;
                        }
                    }
                    else if (_offlineRenderer.Data != null)
                    {
                        IVisuStateData2 data = _offlineRenderer.Data as IVisuStateData2;
                        if (data != null)
                        {
                            data.AutoFontSizeReduction = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Semi-transparency is possible when the target constraints provider reports support.
        /// Otherwise, it is possible when the application's current display variants include
        /// TargetVisu or WebVisu. Example: the target does not report support and the variants are
        /// TargetVisu only; the flag becomes true, so the renderers follow the view settings. With
        /// no support at all, both renderers are switched off.
        /// </summary>
        private void UpdateTransparencyValue(IVisualManagerObject vmo)
        {
            bool targetSupportsSemiTransparency = false;
            IAvailableTargetConstraintsProvider7 constraintsProvider = _targetConstraintsProvider as IAvailableTargetConstraintsProvider7;
            if (constraintsProvider != null)
            {
                targetSupportsSemiTransparency = constraintsProvider.SupportSemiTransparentDrawing;
            }

            bool displayVariantSupportsSemiTransparency = false;
            // Display variants are queried only when the target itself does not report support.
            // The application is the one that contains vmo.
            if (!targetSupportsSemiTransparency)
            {
                IVisualInformationService2 informationService = APEnvironment.CreateVisualizationInformationService();
                Guid applicationGuid = Utilities.GetApplicationGuid(vmo.MetaObject.ProjectHandle, vmo.MetaObject.ObjectGuid);
                EDisplayVariant displayVariants = informationService.GetCurrentDisplayVariants(vmo.MetaObject.ProjectHandle, applicationGuid);
                if ((displayVariants & EDisplayVariant.TargetVisu) != 0)
                {
                    displayVariantSupportsSemiTransparency = true;
                }
                if ((displayVariants & EDisplayVariant.WebVisu) != 0)
                {
                    displayVariantSupportsSemiTransparency = true;
                }
            }

            if (!targetSupportsSemiTransparency && !displayVariantSupportsSemiTransparency)
            {
                Debug.Assert(_offlineRenderer != null, "_offlineRenderer != null");
                _offlineRenderer.SemiTransparentDrawing = false;
                if (_onlineRenderer != null)
                {
                    _onlineRenderer.SemiTransparentDrawing = false;
                }
            }
            else if (vmo != null)
            {
                // If the view settings do not implement IVisualManagerViewSettings10, the
                // renderers keep their current transparency value.
                IVisualManagerViewSettings10 viewSettings = vmo.ViewSettings as IVisualManagerViewSettings10;
                if (viewSettings != null)
                {
                    Debug.Assert(_offlineRenderer != null, "_offlineRenderer != null");
                    _offlineRenderer.SemiTransparentDrawing = viewSettings.SemiTransparentDrawingActive;
                    if (_onlineRenderer != null)
                    {
                        _onlineRenderer.SemiTransparentDrawing = viewSettings.SemiTransparentDrawingActive;
                    }
                }
            }
        }

        /// <summary>
        /// Adding a web, target or HMI visualization or an image pool refreshes the toolbox, unless
        /// the object is named "__VisualizationStyle". It also resets the target display size and
        /// repaints. Unlike the other handlers, this one has no early return for the edited object.
        /// </summary>
        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (typeof(IWebVisualizationObject).IsAssignableFrom(stub.ObjectType) ||
                typeof(ITargetVisualizationObject).IsAssignableFrom(stub.ObjectType) ||
                typeof(IHMIVisualizationObject).IsAssignableFrom(stub.ObjectType) ||
                typeof(IImagePoolObject).IsAssignableFrom(stub.ObjectType))
            {
                if (!stub.Name.Equals("__VisualizationStyle"))
                {
                    InvalidateToolBox();
                }
                _offlineRenderer.InvalidateTargetDisplaySize();
                this.Invalidate();
            }
        }

        /// <summary>
        /// Works like OnObjectAdded for removals, and also covers IVisualObject. Removal of the
        /// edited object is ignored. Any exception from the refresh is swallowed and does not reach
        /// the code that raised the event.
        /// </summary>
        private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            if (e.MetaObject.ObjectGuid == _objectGuid && e.MetaObject.ProjectHandle == _nProjectHandle)
            {
                return;
            }

            if (e.MetaObject.Object is IWebVisualizationObject ||
                e.MetaObject.Object is ITargetVisualizationObject ||
                e.MetaObject.Object is IHMIVisualizationObject ||
                e.MetaObject.Object is IImagePoolObject ||
                e.MetaObject.Object is IVisualObject)
            {
                try
                {
                    if (!e.MetaObject.Name.Equals("__VisualizationStyle"))
                    {
                        InvalidateToolBox();
                    }
                    _offlineRenderer.InvalidateTargetDisplaySize();
                    this.Invalidate();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Clearing _editorCtx makes EditorContext build a new context on its next read. The
        /// elements of CurrentVisualObject are then reassigned for reading.
        /// </summary>
        private void InvalidateEditorContext()
        {
            _editorCtx = null;
            AssignToElementsForReading(CurrentVisualObject);
        }

        /// <summary>
        /// Built on first use and then cached. The style is derived from the diff object when
        /// _nProjectHandleForDiff is not -1 and _objectGuidForDiff is not empty; otherwise it comes
        /// from the edited object. The context always uses the edited object's handle and GUID. The
        /// style name output is not used.
        /// </summary>
        internal IVisualElemEditiorContext EditorContext
        {
            get
            {
                if (_editorCtx != null)
                {
                    return _editorCtx;
                }

                string styleName;
                IStyleUtilities2 styleUtilities = APEnvironment.CreateStyleUtilities();
                if (_nProjectHandleForDiff != -1 && _objectGuidForDiff != Guid.Empty)
                {
                    _editorCtx = new VisualElemEditorContext(ProjectHandle, ObjectGuid, styleUtilities.DeriveStyle(_nProjectHandleForDiff, _objectGuidForDiff, out styleName), _targetConstraints, _hotkeysProvider, CurrentHotkeysConfiguration);
                }
                else
                {
                    _editorCtx = new VisualElemEditorContext(ProjectHandle, ObjectGuid, styleUtilities.DeriveStyle(ProjectHandle, ObjectGuid, out styleName), _targetConstraints, _hotkeysProvider, CurrentHotkeysConfiguration);
                }
                return _editorCtx;
            }
        }

        /// <summary>
        /// The steps run in order. The element list is updated with the Style flag first, then the
        /// editor context is rebuilt, then the paint cache and styles are cleared, and finally the
        /// property view and control are refreshed. The debug asserts expect a valid project handle
        /// and an edited object.
        /// </summary>
        private void InvalidateStyles()
        {
            Debug.Assert(ProjectHandle >= 0, "ProjectHandle >= 0");
            Debug.Assert(ObjectGuid != Guid.Empty, "ObjectGuid != Guid.Empty");
            CurrentVisualElemList.Update(VisualUpdateFlags.Style);
            InvalidateEditorContext();
            _offlineRenderer.InvalidatePaintCacheAndStyles();
            UpdatePropertyView();
            this.Invalidate();
        }

        /// <summary>
        /// Removes the environment and object manager event handlers, tears down online rendering,
        /// and detaches from the property view and the toolbox tab event.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);

            APEnvironment.OptionStorage.OptionChanged -= OnOptionChanged;

            APEnvironment.VisualizationStylesRepository.InstallationChanged -= OnStylesInstallationChanged;

            APEnvironment.ObjectMgr.ObjectModified -= OnObjectModified;
            APEnvironment.ObjectMgr.ObjectAdded -= OnObjectAdded;
            APEnvironment.ObjectMgr.ObjectRemoved -= OnObjectRemoved;

            APEnvironment.Engine.Frame.ViewOpened -= OnFrameViewOpened;
            APEnvironment.Engine.Frame.ViewClosed -= OnFrameViewClosed;
            // ActiveViewChanged exists only on IFrame8, so its handler is removed only when the
            // frame implements that interface.
            if (APEnvironment.Engine.Frame is IFrame8)
            {
                ((IFrame8) APEnvironment.Engine.Frame).ActiveViewChanged -= OnFrameActiveViewChanged;
            }

            APEnvironment.OnlineMgr.AfterApplicationDownload -= OnAfterApplicationDownload;

            ChangeToOfflineMode();

            if (_propertyView != null)
            {
                ((IPropertyViewEx2)_propertyView).ChangedViewProperties -= this.OnPropertiesChanged;
                _propertyView = null;
            }
            if (_toolBoxView != null && _toolBoxView is IToolBoxView2)
            {
                ((IToolBoxView2)_toolBoxView).SelectedTabChanged -= VisualEditor_SelectedTabChanged;
            }
        }

        /// <summary>
        /// Mouse leave is ignored while the event queue is executing. Otherwise the
        /// element-creation helper receives OnMouseLeave at (0, 0), and the control repaints when
        /// the helper reports a change.
        /// </summary>
        private void OnLeaveVisualEditor(object sender, EventArgs e)
        {
            if (!_eventQueue.Executing)
            {
                if (_createElemByMouse != null && _createElemByMouse.HandleMouseOnCreate(this, MessageType.OnMouseLeave, 0, 0))
                {
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// True only when a meta object is loaded and still exists in the object manager. An
        /// InvalidProjectHandleException yields false instead of being thrown.
        /// </summary>
        private bool CanAccessCurrentObject
        {
            get
            {
                try
                {
                    return _metaObject != null && APEnvironment.ObjectMgr.ExistsObject(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
                }
                catch (InvalidProjectHandleException)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Null arguments throw. The first toolbox view and the first IPropertyViewEx2 view to open
        /// are adopted. Later ones are ignored while one is held.
        /// </summary>
        private void OnFrameViewOpened(object sender, ViewEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }
            if (e.View == null)
            {
                throw new ArgumentException("e.View is null.");
            }

            if (e.View is IToolBoxView && _toolBoxView == null)
            {
                _toolBoxView = (IToolBoxView) e.View;
            }
            // The property view that opens shows the selected elements' properties and hands their changes here.
            if (e.View is IPropertyViewEx2 && _propertyView == null)
            {
                _propertyView = (IPropertyView) e.View;
                ((IPropertyViewEx2)_propertyView).ChangedViewProperties += this.OnPropertiesChanged;
            }
        }

        /// <summary>
        /// Releases the held view when it closes. The property change handler is removed before the
        /// reference is dropped, so the closed view no longer calls back.
        /// </summary>
        private void OnFrameViewClosed(object sender, ViewEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }
            if (e.View == null)
            {
                throw new ArgumentException("e.View is null.");
            }

            if (e.View == _toolBoxView)
            {
                _toolBoxView = null;
            }
            if (e.View == _propertyView)
            {
                ((IPropertyViewEx2)_propertyView).ChangedViewProperties -= this.OnPropertiesChanged;
                _propertyView = null;
            }
        }

        /// <summary>
        /// Drops are refused in online mode. Copy is offered when the data holds a toolbox item or
        /// a string. A non-empty string also selects the element under the cursor as the drop
        /// target. An empty string still offers Copy but selects nothing.
        /// </summary>
        private void OnDragEnter(object sender, DragEventArgs e)
        {
            if (IsOnline()) { e.Effect = DragDropEffects.None; return; }
            string value = StringFromDataObject(e.Data);
            if (ToolBoxItemFromDataObject(e.Data) != null || value != null)
            {
                e.Effect = DragDropEffects.Copy;
            }
            if (!string.IsNullOrEmpty(value))
            {
                SelectElementDuringDrag(e);
            }
        }

        /// <summary>
        /// Repeats the OnDragEnter logic on every move, so the selection follows the cursor.
        /// </summary>
        private void OnDragOver(object sender, DragEventArgs e)
        {
            if (IsOnline()) { e.Effect = DragDropEffects.None; return; }
            string value = StringFromDataObject(e.Data);
            if (ToolBoxItemFromDataObject(e.Data) != null || value != null)
            {
                e.Effect = DragDropEffects.Copy;
            }
            if (!string.IsNullOrEmpty(value))
            {
                SelectElementDuringDrag(e);
            }
        }

        /// <summary>
        /// Has two independent paths for the same data: a toolbox item creates an element, and a
        /// string value changes the single selected element. Both can run on one drop.
        /// </summary>
        private void OnDragDrop(object sender, DragEventArgs e)
        {
            if (IsOnline())
            {
                return;
            }
            VisualElemToolBoxItem tbItem = ToolBoxItemFromDataObject(e.Data) as VisualElemToolBoxItem;
            if (tbItem != null)
            {
                // The new element is taken as the last one in the list after AddVisualElement
                // succeeds. If GetObjectToModify then returns null, the method returns early,
                // skipping the pointer tool reset and the string path.
                if (AddVisualElement(new VisualElementCreatorByToolboxItem(tbItem), null, true, true))
                {
                    if (GetObjectToModify() == null)
                    {
                        return;
                    }

                    IVisualElem addedOne = CurrentVisualElemList[CurrentVisualElemList.Count - 1];
                    // The drop coordinates are in screen space. forceOffset is true, so the
                    // element is centered on the drop point even without a device image limit.
                    DragOffsetElemWithLimitations(addedOne, e.X, e.Y, true);
                    SelectAll(false);
                    // The new element becomes the only selection, and the first selected one where
                    // IVisualElem15 is supported.
                    addedOne.Selected = true;

                    if (addedOne is IVisualElem15)
                    {
                        ((IVisualElem15) addedOne).FirstSelected = true;
                    }

                    this.Focus();
                    GroupOrUngroupIfNecessary(ShiftPressed);
                    UpdatePropertyView();
                    this.Invalidate();
                }
                // The pointer tool is selected again after each toolbox drop, even when adding the
                // element failed.
                SelectPointerTool(tbItem);
            }

            string newValue = StringFromDataObject(e.Data);
            if (!string.IsNullOrEmpty(newValue))
            {
                IVisualElem[] selectedElements = CurrentVisualElemList.SelectedElements;
                // The value is applied only when exactly one element is selected, the drop point
                // lies inside its rectangle, and validation accepts it. Validation may rewrite
                // newValue through ref. The screen point is converted to client coordinates of
                // Control and then to canvas coordinates.
                if (selectedElements.Length == 1)
                {
                    var pDropPoint = new Point(e.X, e.Y);
                    var pDropPointInCanvasReference = Control.PointToClient(pDropPoint);
                    Point p = PointToCanvas(pDropPointInCanvasReference);
                    Rectangle rect = new Rectangle();
                    selectedElements[0].GetRect(ref rect);
                    if (rect.Contains(p) && DnDManager.Instance.ValidateDraggedValue(e.Data, _metaObject, ref newValue))
                    {
                        // The change is applied as an undo action. A null action means nothing
                        // changed, so no refresh follows.
                        IUndoableAction action = DnDManager.Instance.ModifyElement(this, selectedElements[0], newValue);
                        if (action != null)
                        {
                            IUndoableAction[] actions = new IUndoableAction[] { action };

                            PerformUndoActions(actions, true);
                            OnVisualElementChanged(selectedElements[0], null);
                            UpdatePropertyView();
                            this.Invalidate();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns the element's bounds in canvas coordinates. Guard rejects a null element.
        /// </summary>
        private Rectangle GetElemRect(IVisualElem elem)
        {
            Guard.NotNull(elem, "elem");
            Rectangle rectangle = Rectangle.Empty;
            elem.GetRect(ref rectangle);
            return rectangle;
        }
        ///
        /// <summary>
        /// Bewegt das Element an die angegebene Position. Das Element wird so bewegt, dass die Mitte auf der Sollposition landet.
        /// Moving offset is limited to allow visu elem to stay inside device image. The exceeding part is cut off.
        /// </summary>
        ///
        /// <param name="elem">
        /// Element to be moved.
        /// </param>
        /// <param name="xDestPos">
        /// X-Coordinate of the destination position in screen coordinates.
        /// </param>
        /// <param name="yDestPos">
        /// Y-Coordinate of the destination position in screen coordinates.
        /// </param>
        /// <param name="forceOffset">
        /// If true, element will be moved even if movement without limitations would result in offset of zero pixels.
        /// </param>
        private void DragOffsetElemWithLimitations(IVisualElem elem, int xDestPos, int yDestPos, bool forceOffset)
        {
            // The destination is first adjusted by the renderer for the zoom factor, then
            // converted from screen to client to canvas. The offset moves the element's center to
            // that point. Example: rect X=10 and Width=40 give a center of 30; a canvas X of 100
            // gives xOffset 70.
            Guard.NotNull(elem, "elem");

            Rectangle rect = GetElemRect(elem);
            _offlineRenderer.OffsetCoordinates(ref xDestPos, ref yDestPos, _fZoomFactor, false);

            var destPoint = new Point(xDestPos, yDestPos);
            var destPointInCanvasRef = Control.PointToClient(destPoint);
            var destPointInCanvas = PointToCanvas(destPointInCanvasRef);

            int xOffset = destPointInCanvas.X - (rect.X + rect.Width/2);
            int yOffset = destPointInCanvas.Y - (rect.Y + rect.Height/2);

            OffsetElemWithLimitations(elem, xOffset, yOffset, forceOffset);
        }

        ///
        /// <summary>
        /// Shifts the current element using the specified distance. Moving offset is limited to allow visu elem to stay inside device image. The exceeding part is cut off.
        /// </summary>
        ///
        /// <param name="elem">
        /// Element to be moved.
        /// </param>
        /// <param name="xOffset">
        /// The horizontal distance to shift the element.
        /// </param>
        /// <param name="yOffset">
        /// The vertical distance to shift the element.
        /// </param>
        /// <param name="forceOffset">
        /// If true, element will be moved even if movement without limitations would result in offset of zero pixels.
        /// </param>
        private void OffsetElemWithLimitations(IVisualElem elem, int xOffset, int yOffset, bool forceOffset)
        {
            // Example with an 800-wide device image at the origin and an element with Left 10 and
            // Right 60. An xOffset of -30 becomes Max(-10, -30) = -10. An xOffset of 760 gives 820
            // >= 800, so 820-800+1 = 21 is subtracted, leaving 739 and putting Right at 799.
            Guard.NotNull(elem, "elem");

            bool offsetChanged = false;
            if (_offlineRenderer.IsDeviceImageLimit)
            {
                Rectangle elemRect = GetElemRect(elem);

                Rectangle deviceImageRect = Rectangle.Empty;
                deviceImageRect.Size = _offlineRenderer.DeviceImageSize;

                // Clamping applies only when the element is smaller than the device image in both
                // width and height. Otherwise the offset stays as given.
                if ((elemRect.Width < deviceImageRect.Width) && (elemRect.Height < deviceImageRect.Height))
                {
                    // Negative offsets are limited so the left and top edges stay inside the
                    // device image.
                    xOffset = Math.Max(deviceImageRect.Left - elemRect.Left, xOffset);
                    if ((elemRect.Right + xOffset) >= deviceImageRect.Right)
                    {
                        xOffset -= ((elemRect.Right + xOffset) - deviceImageRect.Right + 1);
                    }

                    yOffset = Math.Max(deviceImageRect.Top - elemRect.Top, yOffset);
                    if ((elemRect.Bottom + yOffset) >= deviceImageRect.Bottom)
                    {
                        yOffset -= ((elemRect.Bottom + yOffset) - deviceImageRect.Bottom + 1);
                    }
                    offsetChanged = true;
                }
            }

            // Without a device image limit, or with an element too large to clamp, the element
            // moves only when forceOffset is set. Its cached paint commands are invalidated after
            // the move.
            if (forceOffset || offsetChanged)
            {
                elem.Offset(xOffset, yOffset);
                InvalidateCachedPaintCommands(elem);
            }
        }

        /// <summary>
        /// When the OEM customization has both VisualEditor values, _bPreventModifications is
        /// cleared. With overlay generation, the compound editor switches its browser to offline.
        /// Otherwise the online renderer is torn down in order: child controls cleared, monitoring
        /// tick detached, input control hidden and disposed, error handler removed, logout,
        /// disposal, and finally the online flag cleared. Without an online renderer, nothing is
        /// torn down.
        /// </summary>
        private void ChangeToOfflineMode()
        {
            if (APEnvironment.Engine.OEMCustomization.HasValue("VisualEditor", "PreventOnlineMode") && APEnvironment.Engine.OEMCustomization.HasValue("VisualEditor", "PreventModificationsInOfflineLookingOnlineMode"))
            {
                _bPreventModifications = false;
            }

            if (Utilities.GenerateOverlayVisu)
            {
                _compoundEditor.SwitchToWebbrowserOfflineMode();
            }
            else if (_onlineRenderer != null)
            {
                ClearControls();

                s_scheduler.DetachFromTimer(new VisualScheduler.TimerTickDelegate(OnMonitoringTick));
                if (_onlineRenderer.InputControl != null)
                {
                    _onlineRenderer.InputControl.Hide();
                    _onlineRenderer.InputControl.Dispose();
                    _onlineRenderer.InputControl = null;
                }
                _onlineRenderer.VisualizationError -= OnVisuConnectionError;
                _onlineRenderer.LoggedOut();
                _onlineRenderer.Dispose();
                _onlineRenderer = null;
                _onlineStateInfo.Online = false;

                this.Invalidate();
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // basic invalidation of VisualEditor
            this.Invalidate();

            // special invalidation for runtime specific simulation - no event for simulation kernel!
            if (_onlineRenderer != null)
            {
                // The online renderer is marked for a first invalidation and gets a size-changed
                // event, because the simulation kernel raises no such event itself.
                SetFirstInvalidation();
                _onlineRenderer.SpecialEventQueue.SizeChanged();
            }
        }

        /// <summary>
        /// While a logout is pending, this tick checks whether the editor's online application is
        /// stopped; if so, it adapts the online mode and clears the flag. If the flag is still set
        /// after the time limit, the editor goes offline and skips rendering. Otherwise the
        /// renderer is refreshed when a primary project exists, and errors are reported as a
        /// warning and an exception message.
        /// </summary>
        private void OnMonitoringTick()
        {
            if (_bLogoutOnNextMonitoringTick)
            {
                ApplicationState appState = 0;
                Guid guid = GetOnlineAppGuid();
                if ((guid != Guid.Empty) && (_onlineState.OnlineApplication == guid) && Common.IsApplicationOnline(guid, ref appState) && (appState == ApplicationState.stop))
                {
                    _bLogoutOnNextMonitoringTick = false;
                    AdaptOnlineMode(true);
                }
            }

            // Example: with a start of 10000 and a TickCount of 12001, the difference is 2001,
            // which is more than 2000, so the editor switches offline.
            if (_bLogoutOnNextMonitoringTick && ((Utilities.TickCount - _lLogoutOnNextMonitoringTickStartTime) > 2000))
            {
                _bLogoutOnNextMonitoringTick = false;
                ChangeToOfflineMode();
                return;
            }

            try
            {
                Debug.Assert(_onlineRenderer != null);
                if (APEnvironment.Engine.Projects.PrimaryProject != null)
                {
                    _onlineRenderer.Invalidate(true);
                }
            }
            catch (Exception exception)
            {
                APEnvironment.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Warning, "Error during Updating the Visualisation:"));
                APEnvironment.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Exception, exception.Message));
            }
        }

        /// <summary>
        /// Works only when the edited object exists and _objectCopy is null. A parent that is an
        /// application yields its GUID. A parent of another type yields Guid.Empty. An object
        /// without a parent yields the primary project's active application, or Guid.Empty when
        /// there is no primary project.
        /// </summary>
        private Guid GetOnlineAppGuid()
        {
            if (APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, _objectGuid) && _objectCopy == null)
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid);
                Debug.Assert(stub != null);
                if (stub.ParentObjectGuid != Guid.Empty)
                {
                    stub = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, stub.ParentObjectGuid);
                    if (typeof(_3S.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(stub.ObjectType))
                    {
                        return stub.ObjectGuid;
                    }
                }
                else
                {
                    IProject project = APEnvironment.Engine.Projects.PrimaryProject;
                    if (project == null)
                    {
                        return Guid.Empty;
                    }
                    return project.ActiveApplication;
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Sets _bFirstInvalidation. OnSizeChanged calls this before queuing the size change for
        /// the online renderer.
        /// </summary>
        public void SetFirstInvalidation()
        {
            _bFirstInvalidation = true;
        }
    }
}
