/*
 * Copies selected visual elements to the clipboard and pastes them back, and also provides
 * selection helpers, trace and XY chart packet assignment, and the size commands. CopyToClipboard
 * writes each selected element and its hotkeys into a binary archive and stores the bytes on the
 * clipboard. Paste reads those bytes back. PasteFromStream, TryPasteFromStream and PasteObjectLoad
 * then filter each loaded element for a light target, give it fresh identities, offset and select
 * it, and add it, all inside one compound undo action. Two fields carry state from one paste to
 * the next: _iPasteOffset grows with repeated pastes into the same editor, and _gdLastPastedVisu
 * records the editor that received the last paste.
 */
using _3S.ElreVia.VisualEditor;
namespace PELTELOR.ElreVia.VisualEditor {
    public partial class VisualEditor : System.Windows.Forms.UserControl, IVisualEditor3, IVisualEditor2, IVisualEditor, _3S.ElreVia.Core.Views.IEditorView, _3S.ElreVia.Core.Views.IView, _3S.ElreVia.Core.Objects.IEditor, _3S.ElreVia.PropertyView.IPropertyViewModelProvider4, _3S.ElreVia.PropertyView.IPropertyViewModelProvider3, _3S.ElreVia.PropertyView.IPropertyViewModelProvider2, _3S.ElreVia.PropertyView.IPropertyViewModelProvider, _3S.ElreVia.OnlineUI.IHasOnlineMode2, _3S.ElreVia.OnlineUI.IHasOnlineMode, _3S.ElreVia.ToolBox.IHasTagToolBoxItems, _3S.ElreVia.ToolBox.IHasToolBoxItems2, _3S.ElreVia.ToolBox.IHasToolBoxItems, _3S.ElreVia.Core.Objects.IGenericInterfaceExtensionProvider, _3S.ElreVia.Core.Views.IKeyHandlingView, IVisualElemListProvider, _3S.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic2, _3S.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic, _3S.ElreVia.Core.Views.INotifyOnVisibilityChanged, _3S.ElreVia.PropertyView.IPropertyViewModelProviderSaveWhenFocusedConditionally, IVisualEditorCopyPasteCounter, _3S.ElreVia.PropertyView2.IPropertyView2Support {
        /// <summary>
        /// Pastes only when the clipboard holds a byte array and there is an object to modify. All
        /// pasted elements form one compound undo step named Paste, and the finally block closes
        /// that step even if loading throws. Any exception, including a failure to read the
        /// clipboard, is caught by the outer catch, so the command then does nothing.
        /// </summary>
        private void Paste() {
                try {
                    System.Windows.Forms.IDataObject data = System.Windows.Forms.Clipboard.GetDataObject();
                    _3S.ElreVia.Core.Objects.IMetaObject obj = GetObjectToModify();
                    if (data != null && data.GetDataPresent(typeof(byte[])) && obj != null) {
                        try {
                            _undoMgr.BeginCompoundAction("Paste");
                            this.SetUseNonCompactElementId();
                            _3S.ElreVia.Utilities.ChunkedMemoryStream stream = new _3S.ElreVia.Utilities.ChunkedMemoryStream((byte[])data.GetData(typeof(byte[])));
                            // Clearing the selection first means that afterwards only the newly
                            // pasted elements, which PasteObjectLoad marks as selected, are
                            // selected.
                            this.CurrentVisualElemList.SelectAll(false);
                            this.PasteFromStream(stream);
                            stream.Close();
                            // The list content, property view, scroll extent and painting are
                            // refreshed once after all elements are loaded, not once per element.
                            this.CurrentVisualElemList.Update(_3S.ElreVia.VisualElem.VisualUpdateFlags.Content);
                            this.UpdatePropertyView();
                            this.UpdateAutoScroll(System.Drawing.Rectangle.Empty);
                            this.Invalidate();
                        } finally {
                            _undoMgr.EndCompoundAction();
                        }
                    }
                } catch {
                }
            }
        /// <summary>
        /// Delete is available exactly when at least one element is selected.
        /// </summary>
        private bool CanDelete {
                get {
                    return HasSelectedElements();
                }
            }
        private void Delete() {
                DeleteSelectedElements();
            }
        private bool CanSelectAll {
                get {
                    // PR1826: Check via element list wether there are more than just 
                    // background and foreground in the list.
                    return this.CurrentVisualElemList.Count > 1;
                }
            }
        /// <summary>
        /// Handler for the select-all command; it always selects everything and then runs the
        /// installed-elements check on the new selection.
        /// </summary>
        private void SelectAll() {
                this.CurrentVisualElemList.SelectAll(true);
                this.CheckSelectionForInstalledElements();
            }
        /// <summary>
        /// With false the selection is only cleared and the installed-elements check is skipped;
        /// both cases repaint.
        /// </summary>
        public void SelectAll(bool bAll) {
                this.CurrentVisualElemList.SelectAll(bAll);
                if (bAll == true)
                    this.CheckSelectionForInstalledElements();
                this.Invalidate();
            }
        /// <summary>
        /// Makes elem the only selected element; elem must not be null. Calling Update after
        /// Invalidate processes the pending repaint immediately instead of waiting for the next
        /// paint message.
        /// </summary>
        public void SelectVisualElem(_3S.ElreVia.VisualElem.IVisualElem elem) {
                CurrentVisualElemList.SelectAll(false);
                elem.Selected = true;
                this.Invalidate();
                this.Update();
            }
        /// <summary>
        /// Returns the packet container stored in the element's Trace member. It returns null when
        /// the element matches neither the element name nor the type name, when the member is
        /// missing or its value is null, or when the value is of another type.
        /// </summary>
        private _3S.ElreVia.VisualElem.ITraceMgrPacketContainer GetTraceMgrPacketContainerIfElemIsTraceElement(_3S.ElreVia.VisualElem.IVisualElem elem) {
                _3S.ElreVia.VisualElem.ITraceMgrPacketContainer container = null;
                // Trace == 4.5 name, VisuFbElemRuntimeTrace == 4.0 name
                if ("Trace".Equals(elem.ElementName) || "VisuFbElemRuntimeTrace".Equals(elem.TypeName)) {
                    _3S.ElreVia.VisualElem.IVisualElemMember member = elem.GetVisualElemMember("Trace");
                    if (member != null) {
                        if (member.Value != null) {
                            if (member.Value is _3S.ElreVia.VisualElem.ITraceMgrPacketContainer) {
                                container = (_3S.ElreVia.VisualElem.ITraceMgrPacketContainer)member.Value;
                            }
                        }
                    }
                }
                return container;
            }
        /// <summary>
        /// Collects the distinct packet names of all trace elements in the edited visualization,
        /// using the dictionary as a set with null values. The result is empty when there is no
        /// object to modify or the object is not an IVisualObject6.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, object> CollectAllTracePacketNames() {
                System.Collections.Generic.Dictionary<string, object> htPaketNamesFound = new System.Collections.Generic.Dictionary<string, object>();
                _3S.ElreVia.Core.Objects.IMetaObject obj = this.GetObjectToModify();
                if (obj != null && obj.Object is _3S.ElreVia.VisualObject.IVisualObject) {
                    _3S.ElreVia.VisualObject.IVisualObject6 visu6obj = obj.Object as _3S.ElreVia.VisualObject.IVisualObject6;
                    if (visu6obj != null) {
                        foreach (_3S.ElreVia.VisualElem.IVisualElem elem in visu6obj.GetVisualElems((_3S.ElreVia.VisualObject.EVisualElemType)255)) {
                            _3S.ElreVia.VisualElem.ITraceMgrPacketContainer container = GetTraceMgrPacketContainerIfElemIsTraceElement(elem);
                            if (container != null) {
                                if (container.Packet != null) {
                                    if (container.Packet.PacketName != null) {
                                        string packetName = container.Packet.PacketName;
                                        // Several trace elements can share a packet name; each
                                        // name is stored only once.
                                        if (htPaketNamesFound.ContainsKey(packetName) == false) {
                                            htPaketNamesFound.Add(packetName, null);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return htPaketNamesFound;
            }
        /// <summary>
        /// Creates a binary archive reader on the stream and a light-target checker bound to the
        /// current meta object. Without a meta object the checker is null, and
        /// HandleTargetVisuLight then filters nothing. Exceptions during loading are swallowed. The
        /// restriction flag is passed by reference, so elements skipped before a failure still
        /// trigger the information message.
        /// </summary>
        private void PasteFromStream(System.IO.Stream stream) {
                if (stream == null)
                    throw new System.ArgumentNullException("stream");
                _3S.ElreVia.Core.Objects.IArchiveReader reader = APEnvironment.CreateBinaryArchiveReader();
                bool bTargetVisuLightRestriction = false;
                _3S.ElreVia.VisualElem.ITargetVisuLight itvl = APEnvironment.CreateTargetVisuLight();
                if (_metaObject != null) {
                    itvl.Initialize(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
                } else {
                    itvl = null;
                }
                System.Diagnostics.Debug.Assert(reader != null);
                reader.Initialize(stream);
                try {
                    this.TryPasteFromStream(reader, ref bTargetVisuLightRestriction, itvl);
                } catch (System.Exception) {
                }
                if (bTargetVisuLightRestriction) {
                    string errorMessage = Strings.NotSupportedForTargetVisuLight_Error;
                    APEnvironment.MessageService.Information(errorMessage, "VisualEditor_Paste");
                }
            }
        /// <summary>
        /// Loads archived objects one by one until Load returns null and passes each to
        /// PasteObjectLoad. Only the first object gets bFirstTime, so the paste offset grows at
        /// most once per paste. After each object the guid of the active compound editor is stored
        /// in _gdLastPastedVisu, or Guid.Empty when the active view is not a compound editor; the
        /// next paste compares against it.
        /// </summary>
        private void TryPasteFromStream(_3S.ElreVia.Core.Objects.IArchiveReader reader, ref bool bTargetVisuLightRestriction, _3S.ElreVia.VisualElem.ITargetVisuLight itvl) {
                System.Collections.Generic.Dictionary<string, object> htTracePacketNames = null;
                CompoundVisualEditor editor = ((_3S.ElreVia.Core.IEngine)APEnvironment.Engine).Frame.ActiveView as CompoundVisualEditor;
                bool bFirstTime = true;
                // InternClipboardGUID ...PR1551: do not paste duplicates when paste occurs several times on the same visu.
                for (object loadObj = reader.Load(); loadObj != null; loadObj = reader.Load()) {
                    PasteObjectLoad(ref bTargetVisuLightRestriction, itvl, htTracePacketNames, editor, bFirstTime, loadObj);
                    bFirstTime = false;
                    _gdLastPastedVisu = editor?.ObjectGuid ?? System.Guid.Empty;
                }
                this.CheckSelectionForInstalledElements();
            }
        /// <summary>
        /// Accepts either a bare element or a VisuEditorClipboardData wrapper that carries hotkeys
        /// and the source editor guid; any other object leaves elem null and nothing is added. A
        /// wrapper counts as a same-editor paste when it came from the active editor or when the
        /// previous paste went there. Example, starting from an offset of 0: copying in editor A
        /// and pasting there twice offsets the copies by 10 and then by 20.
        /// </summary>
        private void PasteObjectLoad(ref bool bTargetVisuLightRestriction, _3S.ElreVia.VisualElem.ITargetVisuLight itvl, System.Collections.Generic.IDictionary<string, object> htTracePacketNames, CompoundVisualEditor compoundVisualEditor, bool bFirstTime, object objLoad) {
                bool bIgnoreElement = false, bRemoveElementProperties = false;
                _3S.ElreVia.VisualElem.IVisualElem elem = null;
                _3S.ElreVia.VisualObject.IHotkeyInput[] hotkeys = null;
                bool bPasteInSameEditor = false;
                // PR1672: Paste elemens that do not implement IArchivable support.
                if (objLoad is _3S.ElreVia.VisualElem.IVisualElem) {
                    elem = (_3S.ElreVia.VisualElem.IVisualElem)objLoad;
                } else if (objLoad is VisuEditorClipboardData) {
                    VisuEditorClipboardData clipboardData = (VisuEditorClipboardData)objLoad;
                    elem = clipboardData.VisualElement;
                    hotkeys = clipboardData.Hotkeys;
                    bPasteInSameEditor = clipboardData.EditorGuid == compoundVisualEditor?.ObjectGuid || (_gdLastPastedVisu != System.Guid.Empty && _gdLastPastedVisu == compoundVisualEditor?.ObjectGuid);
                }
                this.HandleFirstTimeCall(bFirstTime, bPasteInSameEditor);
                HandleTargetVisuLight(ref bTargetVisuLightRestriction, itvl, ref bIgnoreElement, ref bRemoveElementProperties, elem);
                // Fresh identities must be assigned before the element is added. AddHotkeys comes
                // last because its action is keyed by the Id that RecursiveUpdateGuidsAndNames
                // assigns.
                if (elem != null && !bIgnoreElement) {
                    // CR2234
                    elem.OwningObjectGuid = GetObjectToRead().ObjectGuid;
                    RecursiveUpdateGuidsAndNames(elem);
                    RemoveElementProperties(itvl, bRemoveElementProperties, elem);
                    // Shifts the element right and down by the accumulated paste offset; the last
                    // argument is true only when the offset is nonzero.
                    OffsetElemWithLimitations(elem, _iPasteOffset, _iPasteOffset, _iPasteOffset != 0);
                    elem.Selected = true;
                    // PR3186: It was not possible to copy and paste a VisuElemCntRoute (or EnumRoute) element
                    // in the same visualization and route because no content defined error. This problem also 
                    // exists in the ELREVIA V3 version in the visualization editor and only happened if switching 
                    // between visualizations, else it worked because the current sfclist was retained (see JIRA CDS-41656).
                    this.UpdateElementProperties(elem);
                    this.HandleTraceElement(htTracePacketNames, elem);
                    this.AddVisualElement(null, elem, false, false);
                    this.AddHotkeys(elem, hotkeys);
                }
            }
        /// <summary>
        /// Removes every member that the light target does not support. Walking from the end keeps
        /// the indexes of unvisited members stable while Remove shrinks the list. The flag is set
        /// only for a non-null checker and an element implementing IVisualElem5, so the itvl call
        /// and the cast rely on that.
        /// </summary>
        private static void RemoveElementProperties(_3S.ElreVia.VisualElem.ITargetVisuLight itvl, bool bRemoveElementProperties, _3S.ElreVia.VisualElem.IVisualElem elem) {
                if (bRemoveElementProperties) {
                    _3S.ElreVia.VisualElem.IVisualElemMemberList vml = ((_3S.ElreVia.VisualElem.IVisualElem5)elem).MemberList;
                    for (int i = vml.Count - 1; i >= 0; --i) {
                        _3S.ElreVia.VisualElem.IVisualElemMember vm = vml[i];
                        if (!itvl.IsSupportedElementMember(elem, vm.Id, false)) {
                            vml.Remove(vm);
                        }
                    }
                }
            }
        /// <summary>
        /// Gives a pasted trace element a packet name of the form &lt;visualization
        /// name&gt;_Trace&lt;n&gt; that is not yet in use, then records it so that later names
        /// avoid it. n starts at the number of known names plus one and counts up past collisions.
        /// Example: visualization Visu with names Visu_Trace1 and Visu_Trace3 starts at n = 3,
        /// which collides, so Visu_Trace4 is chosen.
        /// </summary>
        private void HandleTraceElement(System.Collections.Generic.IDictionary<string, object> htTracePacketNames, _3S.ElreVia.VisualElem.IVisualElem elem) {
                _3S.ElreVia.VisualElem.ITraceMgrPacketContainer container = this.GetTraceMgrPacketContainerIfElemIsTraceElement(elem);
                if (container != null) {
                    // When no name set is passed in, the names are collected from the edited
                    // visualization here.
                    if (htTracePacketNames == null) {
                        htTracePacketNames = CollectAllTracePacketNames();
                    }
                    if (container.Packet != null) {
                        int i = htTracePacketNames.Count + 1;
                        string stPacketName = string.Format("{0}_Trace{1}", _metaObject.Name, i);
                        while (htTracePacketNames.ContainsKey(stPacketName)) {
                            ++i;
                            stPacketName = string.Format("{0}_Trace{1}", _metaObject.Name, i);
                        }
                        container.Packet.PacketName = stPacketName;
                        htTracePacketNames.Add(stPacketName, null);
                    }
                }
            }
        /// <summary>
        /// Attaches the copied hotkeys to the pasted element through an undoable action keyed by
        /// the element Id. Nothing happens when there are no hotkeys or the element does not
        /// implement IVisualElem6.
        /// </summary>
        private void AddHotkeys(_3S.ElreVia.VisualElem.IVisualElem elem, _3S.ElreVia.VisualObject.IHotkeyInput[] hotkeys) {
                if (hotkeys != null) {
                    _3S.ElreVia.VisualElem.IVisualElem6 elem6 = elem as _3S.ElreVia.VisualElem.IVisualElem6;
                    if (elem6 != null) {
                        this.PerformUndoActions(new _3S.ElreVia.Core.Objects.IUndoableAction[] { new AddHotkeysAction(this, hotkeys, elem6.Id) }, true);
                    }
                }
            }
        /// <summary>
        /// Brings a pasted element up to date for this editor through whichever optional element
        /// interfaces it implements; each step is skipped when the interface is absent.
        /// </summary>
        private void UpdateElementProperties(_3S.ElreVia.VisualElem.IVisualElem elem) {
                _3S.ElreVia.VisualElem.IVisualElem15 elem15 = elem as _3S.ElreVia.VisualElem.IVisualElem15;
                if (elem15 != null) {
                    // PR4068: Set the FirstSelected property to true if the nothing has been selected before pasting
                    // the element.
                    if (this.CurrentVisualElemList.SelectionCount == 0) {
                        elem15.FirstSelected = true;
                    }
                }
                _3S.ElreVia.VisualElem.IVisualElem4 elem4 = elem as _3S.ElreVia.VisualElem.IVisualElem4;
                // PR4170: First issue the update so the elem has the correct language model guid that we can read in the add/redo call.
                if (elem4 != null) {
                    elem4.UpdateElementSpecificLanguageModelGuids();
                }
                // PR4814: Set library version to actual version.
                _3S.ElreVia.VisualElem.IVisualElem21 elem21 = elem as _3S.ElreVia.VisualElem.IVisualElem21;
                if (elem21 != null) {
                    elem21.UpdateElementVersion(Utilities.GetCurrentVisuElemBaseVersion());
                }
            }
        /// <summary>
        /// For a light target, decides whether to drop the element because its name is unsupported,
        /// or to keep it and mark it for member stripping because some member is unsupported. Both
        /// cases set the restriction flag that later shows the message. Nothing happens when the
        /// checker is null, the target is not a light target, or elem is null. The loop below only
        /// sets flags; RemoveElementProperties does the removal.
        /// </summary>
        private static void HandleTargetVisuLight(ref bool bTargetVisuLightRestriction, _3S.ElreVia.VisualElem.ITargetVisuLight itvl, ref bool bIgnoreElement, ref bool bRemoveElementProperties, _3S.ElreVia.VisualElem.IVisualElem elem) {
                if (itvl != null && itvl.IsTargetVisuLight() && elem != null) {
                    string stName = VisualEditor.GetElementName(elem);

                    bool bSupported = itvl.IsSupportedElement(stName);
                    if (!bSupported) {
                        bTargetVisuLightRestriction = true;
                        bIgnoreElement = true;
                    } else {
                        _3S.ElreVia.VisualElem.IVisualElem5 elem5 = elem as _3S.ElreVia.VisualElem.IVisualElem5;
                        if (elem5 != null) {
                            _3S.ElreVia.VisualElem.IVisualElemMemberList vml = elem5.MemberList;
                            for (int j = 0; j < vml.Count; ++j) {
                                _3S.ElreVia.VisualElem.IVisualElemMember vm = vml[j];
                                bSupported = itvl.IsSupportedElementMember(elem, vm.Id, false);
                                if (!bSupported) {
                                    bTargetVisuLightRestriction = true;
                                    bRemoveElementProperties = true;
                                }
                            }
                        }
                    }
                }
            }
        /// <summary>
        /// Raises the paste offset by 10 only for the first object of a paste, and only when that
        /// paste goes into the same editor. Repeated pastes therefore do not land exactly on top of
        /// earlier copies.
        /// </summary>
        private void HandleFirstTimeCall(bool bFirstTime, bool bPasteInSameEditor) {
                if (bFirstTime &
                    bPasteInSameEditor) {
                    // PR1551: only apply offset when pasted in same editor/dialog.
                    _iPasteOffset += 10;
                }
            }
        /// <summary>
        /// Returns the name used for light-target support checks. Shape elements with an
        /// m_StaticType member map their shape code to a display name, for example VISU_ST_CIRCLE
        /// to Ellipse. A code not in the list gives an empty string. Elements without that member,
        /// or with a null value, use ElementName.
        /// </summary>
        private static string GetElementName(_3S.ElreVia.VisualElem.IVisualElem elem) {
                string stName = string.Empty;
                // VisuElemLineMember
                _3S.ElreVia.VisualElem.IVisualElemMember vemStaticType = elem.GetVisualElemMember("m_StaticType");
                if (vemStaticType != null && vemStaticType.Value != null) {
                    string stShape = vemStaticType.Value.ToString();
                    if (stShape == "VISU_ST_RECTANGLE")
                        stName = "Rectangle";
                    else if (stShape == "VISU_ST_ROUNDRECT")
                        stName = "Rounded Rectangle";
                    else if (stShape == "VISU_ST_CIRCLE")
                        stName = "Ellipse";
                    else if (stShape == "VISU_ST_LINE")
                        stName = "Line";
                    else if (stShape == "VISU_PT_POLYGON")
                        stName = "Polygon";
                    else if (stShape == "VISU_PT_POLYLINE")
                        stName = "Polyline";
                    else if (stShape == "VISU_PT_POLYBEZIERS")
                        stName = "Curve";
                } else {
                    stName = elem.ElementName;
                }
                return stName;
            }
        /// <summary>
        /// Gives the element a new Guid and the visualization's current unique instance name, so a
        /// pasted copy never shares identity with its source. The Id is reset to -1 and is replaced
        /// by UniqueId only when the visualization implements IVisualObject3.
        /// </summary>
        private void RecursiveUpdateGuidsAndNames(_3S.ElreVia.VisualElem.IVisualElem elem) {
                System.Diagnostics.Debug.Assert(elem != null);
                this.DevelopmentVersionAssertion(CurrentVisualMetaObject.IsToModify);
                elem.Identification = System.Guid.NewGuid();
                elem.InstanceName = CurrentVisualObject.UniqueIdentifier;
                // 2943 ff (only in compound-variant where VisuElems are in database?)
                if (elem is _3S.ElreVia.VisualElem.IVisualElem6) {
                    ((_3S.ElreVia.VisualElem.IVisualElem6)elem).Id = -1;
                    if (CurrentVisualObject is _3S.ElreVia.VisualObject.IVisualObject3) {
                        ((_3S.ElreVia.VisualElem.IVisualElem6)elem).Id = UniqueId;
                    }
                }
                _3S.ElreVia.VisualElem.IVisualElem5 elemNested;
                _3S.ElreVia.VisualElem.IVisualElem[] elemChilds;
                // Children of nested elements receive the same treatment recursively, at any
                // depth.
                if (Utilities.IsNestedElement(elem, out elemNested, out elemChilds)) {
                    foreach (_3S.ElreVia.VisualElem.IVisualElem child in elemChilds) {
                        this.RecursiveUpdateGuidsAndNames(child);
                    }
                }
            }
        /// <summary>
        /// The condition is checked only when the main window title ends with the prerelease
        /// suffix; otherwise it is ignored.
        /// </summary>
        private void DevelopmentVersionAssertion(bool bCondition) {
                // if the app title contains "PRERELEASE" then perform an assertion
                if (APEnvironment.FrameForm.Text.EndsWith("(PRERELEASE VERSION - NOT FOR RESALE!)")) {
                    System.Diagnostics.Debug.Assert(bCondition);
                }
            }
        /// <summary>
        /// Serializes each selected element, in the order SelectedElements returns them, together
        /// with its hotkeys into a Unicode binary archive, then puts the bytes on the clipboard. If
        /// saving one element fails, an error message is shown and the loop continues with the next
        /// element.
        /// </summary>
        public void CopyToClipboard() {
                _3S.ElreVia.Utilities.ChunkedMemoryStream stream = new _3S.ElreVia.Utilities.ChunkedMemoryStream();
                _3S.ElreVia.Core.Objects.IArchiveWriter writer = APEnvironment.CreateBinaryArchiveWriter();
                System.Diagnostics.Debug.Assert(writer != null);
                writer.Initialize(stream, System.Text.Encoding.Unicode);
                //PR3092: Use sorted list of selected elements.
                _3S.ElreVia.VisualElem.IVisualElem[] selectedVisualElems = CurrentVisualElemList.SelectedElements;
                foreach (_3S.ElreVia.VisualElem.IVisualElem elem in selectedVisualElems) {
                    _3S.ElreVia.VisualObject.IHotkeyInput[] hotkeys = null;
                    _3S.ElreVia.VisualElem.IVisualElem6 elem6 = elem as _3S.ElreVia.VisualElem.IVisualElem6;
                    _3S.ElreVia.VisualElem.IVisualElem13 elem13 = elem as _3S.ElreVia.VisualElem.IVisualElem13;
                    System.Drawing.Rectangle saveElemRect = new System.Drawing.Rectangle();
                    System.Drawing.Rectangle currElemRect = new System.Drawing.Rectangle();
                    // The element is moved temporarily by the difference between the rectangle
                    // from the call with the extra true flag and the rectangle from the call
                    // without it, so the saved data holds the position of the first rectangle. The
                    // move is reversed after saving. Example: left edges at X 40 and 30 give a
                    // shift of +10 before saving and -10 after.
                    if (elem13 != null) {
                        elem13.GetRect(ref saveElemRect, true, true, true);
                        elem13.GetRect(ref currElemRect, true, true);
                        elem13.Offset(saveElemRect.X - currElemRect.X, saveElemRect.Y - currElemRect.Y);
                    }
                    // Hotkeys are collected only when a hotkey configuration exists and the
                    // element implements IVisualElem6; an empty list is stored as null.
                    if (CurrentHotkeysConfiguration != null) {
                        if (elem6 != null) {
                            System.Collections.Generic.List<_3S.ElreVia.VisualObject.IHotkeyInput> elemHotkeys
                                = Utilities.GetHotkeysForElement(CurrentHotkeysConfiguration, elem6.Id, true);
                            if (elemHotkeys.Count > 0) {
                                hotkeys = elemHotkeys.ToArray();
                            }
                        }
                    }
                    VisuEditorClipboardData data = new VisuEditorClipboardData(elem, hotkeys);
                    try {
                        writer.Save(data);
                    } catch (System.Exception) {
                        // PR4336: inform user about internal error on copy
                        APEnvironment.MessageService.Error(Strings.VisualEditor_InternalErrorWhileCopying, "VisualEditor_InternalErrorWhileCopying");
                    }
                    if (elem13 != null) {
                        elem13.Offset(-(saveElemRect.X - currElemRect.X), -(saveElemRect.Y - currElemRect.Y));
                    }
                }
                stream.Close();
                // The array is read after Close; ToArray still returns the buffered bytes.
                // Named as the byte array's type, the form Paste asks for (Mono keeps no unnamed array).
                System.Windows.Forms.Clipboard.SetDataObject(new System.Windows.Forms.DataObject(typeof(byte[]).FullName, stream.ToArray()), true);
            }
        /// <summary>
        /// Replaces the trace packet held in the member named stVisualElemMember of the single
        /// selected element. It acts only when there is an object to modify, exactly one element is
        /// selected and that member holds a packet container. The action records the old and the
        /// new packet, is applied at once by Redo and is then passed to PerformUndoActions so that
        /// it can be undone.
        /// </summary>
        internal void SetPacket(_3S.ElreVia.VisualElem.ITraceMgrPacket packet, string stVisualElemMember) {
                _3S.ElreVia.Core.Objects.IMetaObject obj = GetObjectToModify();
                if (obj != null) {
                    _3S.ElreVia.VisualElem.IVisualElem[] elements = this.CurrentVisualElemList.SelectedElements;
                    if (elements != null && 1 == elements.Length) {
                        // 1 element selected
                        _3S.ElreVia.VisualElem.IVisualElemMember member = elements[0].GetVisualElemMember(stVisualElemMember);
                        _3S.ElreVia.VisualElem.ITraceMgrPacketContainer cntPacketContainer = null;
                        if (member != null) {
                            if (member.Value != null) {
                                cntPacketContainer = member.Value as _3S.ElreVia.VisualElem.ITraceMgrPacketContainer;
                            }
                        }
                        if (cntPacketContainer != null) {
                            _3S.ElreVia.Core.Objects.IUndoableAction[] out_action = new _3S.ElreVia.Core.Objects.IUndoableAction[1];
                            ModifyTraceMgrPacketContainerAction action = new ModifyTraceMgrPacketContainerAction(this, this.FindElementId(elements[0]), stVisualElemMember, cntPacketContainer.Packet, packet);
                            action.Redo();
                            out_action[0] = action;
                            this.PerformUndoActions(out_action, false);
                            this.UpdatePropertyView();
                            this.Invalidate();
                        }
                    }
                }
            }
        /// <summary>
        /// Follows the same flow as SetPacket, but for an XY chart properties packet container and
        /// with its own undoable action type.
        /// </summary>
        internal void SetXYChartPacket(_3S.ElreVia.VisualElem.IXYChartPropertiesPacket packet, string stVisualElemMember) {
                _3S.ElreVia.Core.Objects.IMetaObject obj = GetObjectToModify();
                if (obj != null) {
                    _3S.ElreVia.VisualElem.IVisualElem[] elements = this.CurrentVisualElemList.SelectedElements;
                    if (elements != null && 1 == elements.Length) // 1 element selected
                    {
                        _3S.ElreVia.VisualElem.IVisualElemMember member = elements[0].GetVisualElemMember(stVisualElemMember);
                        _3S.ElreVia.VisualElem.IXYChartPropertiesPacketContainer cntPacketContainer = null;
                        if (member != null) {
                            if (member.Value != null) {
                                cntPacketContainer = member.Value as _3S.ElreVia.VisualElem.IXYChartPropertiesPacketContainer;
                            }
                        }
                        if (cntPacketContainer != null) {
                            _3S.ElreVia.Core.Objects.IUndoableAction[] out_action = new _3S.ElreVia.Core.Objects.IUndoableAction[1];
                            ModifyXYChartPacketContainerAction action = new ModifyXYChartPacketContainerAction(this, this.FindElementId(elements[0]), stVisualElemMember, cntPacketContainer.Packet, packet);
                            action.Redo();
                            out_action[0] = action;
                            this.PerformUndoActions(out_action, false);
                            this.UpdatePropertyView();
                            this.Invalidate();
                        }
                    }
                }
            }
        // PR4132: Size to grid command
        public void ChangeSize(VisualCommandType vcType) {
                // Resizes or grid-snaps the selected elements, using the first selected element as
                // the reference rectangle, and passes all applied actions to PerformUndoActions at
                // the end. SizeToGrid needs two array slots per element, one for the move and one
                // for the resize; the other commands need one. Indexing the first element requires
                // at least one selected element.
                if (this.GetObjectToModify() == null)
                    return;
                // make Undo
                int count = 0;
                int IDAction = 4;
                int undoCount = 0;
                System.Drawing.Rectangle mainRect = System.Drawing.Rectangle.Empty;
                System.Drawing.Rectangle elemRect = System.Drawing.Rectangle.Empty;
                _3S.ElreVia.Core.Objects.IUndoableAction[] actions
                    = new _3S.ElreVia.Core.Objects.IUndoableAction[vcType == VisualCommandType.SizeToGrid ?
                        CurrentVisualElemList.SelectionCount * 2 : CurrentVisualElemList.SelectionCount];
                _3S.ElreVia.VisualElem.IVisualElem[] selectedVisualElems = this.CurrentVisualElemList.SelectedElements;
                // 1. get rect from first selected elem
                _3S.ElreVia.VisualElem.IVisualElem13 elem13 = selectedVisualElems[0] as _3S.ElreVia.VisualElem.IVisualElem13;
                if (elem13 != null) {
                    elem13.GetRect(ref mainRect, false, true, true);
                } else {
                    selectedVisualElems[0].GetRect(ref mainRect, false, true);
                }
                count = 0;
                foreach (_3S.ElreVia.VisualElem.IVisualElem elem in selectedVisualElems) {
                    // For the make-same commands the reference element itself is skipped, and
                    // every other element keeps its top-left corner and moves its bottom-right
                    // corner. Example: with a 100 by 40 reference and an element at (10,10) sized
                    // 50 by 20, MakeSameWidth moves the corner from (60,30) to (110,30).
                    if (vcType == VisualCommandType.MakeSameWidth || vcType == VisualCommandType.MakeSameHeigth || vcType == VisualCommandType.MakeSameWidthAndHeigth) // Make same Size
                    {
                        if (count == 0) {
                            count++;
                            continue;
                        }
                        elem13 = elem as _3S.ElreVia.VisualElem.IVisualElem13;
                        if (elem13 != null) {
                            elem13.GetRect(ref elemRect, false, true, true);
                        } else {
                            elem.GetRect(ref elemRect, false, true);
                        }
                        count++;
                        System.Drawing.Point p0 = new System.Drawing.Point(elemRect.X + elemRect.Width, elemRect.Y + elemRect.Height);
                        System.Drawing.Point p1;
                        if (vcType == VisualCommandType.MakeSameWidth) {
                            p1 = new System.Drawing.Point(elemRect.X + mainRect.Width, elemRect.Y + elemRect.Height);
                        } else if (vcType == VisualCommandType.MakeSameHeigth) {
                            p1 = new System.Drawing.Point(elemRect.X + elemRect.Width, elemRect.Y + mainRect.Height);
                        } else {
                            p1 = new System.Drawing.Point(elemRect.X + mainRect.Width, elemRect.Y + mainRect.Height);
                        }
                        // The action moves Point1 from p0 to p1; Redo applies it now and the
                        // stored action makes it undoable.
                        ModifyPointVisualElemAction do_action0 = new ModifyPointVisualElemAction(this,
                            this.FindElementId(elem), p0, p1, IDAction, p0,
                                                               _3S.ElreVia.VisualElem.ModifyPointAction.ModifyPointPoint1);
                        do_action0.Redo();
                        actions[undoCount++] = do_action0;
                    } else if (vcType == VisualCommandType.SizeToGrid) // resize relative to grid
                      {
                        // Snaps the top-left corner to the nearest grid point with a move, then
                        // snaps the bottom-right corner with a resize. position / grid * grid
                        // gives the lower grid line, and the upper line is used only when it is
                        // strictly closer, so ties round down. Example with grid 10 and a
                        // rectangle at X 14, Y 27, width 33, height 18: the move is (-4,+3) to
                        // (10,30), then the corner (43,48) snaps to (40,50).
                        int iGrid = OptionHelper.GridSize;
                        int iDiffMoveX = 0, iDiffMoveY = 0, iDiffTemp;
                                                elem13 = elem as _3S.ElreVia.VisualElem.IVisualElem13;
                        if (elem13 != null) {
                            elem13.GetRect(ref elemRect, false, true, true);
                        } else {
                            elem.GetRect(ref elemRect, false, true);
                        }
                        // X
                        int iTempPos = elemRect.X + iDiffMoveX;
                        int iEndGridPos = iTempPos / iGrid * iGrid;
                        if ((iTempPos - iEndGridPos) > ((iEndGridPos + iGrid) - iTempPos))
                            iTempPos = iEndGridPos + iGrid;
                        else
                            iTempPos = iEndGridPos;
                        iDiffTemp = (iTempPos - elemRect.X);
                        iDiffMoveX += iDiffTemp;
                        // Y
                        iTempPos = elemRect.Y + iDiffMoveY;
                        iEndGridPos = iTempPos / iGrid * iGrid;
                        if ((iTempPos - iEndGridPos) > ((iEndGridPos + iGrid) - iTempPos))
                            iTempPos = iEndGridPos + iGrid;
                        else
                            iTempPos = iEndGridPos;
                        iDiffTemp = iTempPos - elemRect.Y;
                        iDiffMoveY += iDiffTemp;
                        // move elem to grid (if relevant)
                        if (iDiffMoveX != 0 || iDiffMoveY != 0) {
                            MoveVisualElemAction do_internal = new MoveVisualElemAction(this, this.FindElementId(elem), new System.Drawing.Point(elemRect.X, elemRect.Y),
                                                                      new System.Drawing.Point(elemRect.X + iDiffMoveX, elemRect.Y + iDiffMoveY));
                            do_internal.Redo();
                            actions[undoCount++] = do_internal;
                        }
                        // move p0 to grid
                        elemRect.X += iDiffMoveX;
                        elemRect.Y += iDiffMoveY;
                        System.Drawing.Point p0 = new System.Drawing.Point(elemRect.X + elemRect.Width, elemRect.Y + elemRect.Height);
                        System.Drawing.Point p1 = new System.Drawing.Point();
                        iTempPos = elemRect.X + elemRect.Width;
                        iEndGridPos = iTempPos / iGrid * iGrid;
                        if ((iTempPos - iEndGridPos) > ((iEndGridPos + iGrid) - iTempPos))
                            iTempPos = iEndGridPos + iGrid;
                        else
                            iTempPos = iEndGridPos;
                        p1.X = iTempPos;
                        // Y
                        iTempPos = elemRect.Y + elemRect.Height;
                        iEndGridPos = iTempPos / iGrid * iGrid;
                        if ((iTempPos - iEndGridPos) > ((iEndGridPos + iGrid) - iTempPos))
                            iTempPos = iEndGridPos + iGrid;
                        else
                            iTempPos = iEndGridPos;
                        p1.Y = iTempPos;
                        // Do Action ----> Grid resize
                        ModifyPointVisualElemAction do_action0 = new ModifyPointVisualElemAction(this,
                            this.FindElementId(elem), p0, p1, IDAction, p0,
                                                               _3S.ElreVia.VisualElem.ModifyPointAction.ModifyPointPoint1);
                        do_action0.Redo();
                        actions[undoCount++] = do_action0;
                    }
                }
                // add Undo
                this.PerformUndoActions(actions, false);
                this.UpdatePropertyView();
                this.Invalidate();
            }
    }
}
