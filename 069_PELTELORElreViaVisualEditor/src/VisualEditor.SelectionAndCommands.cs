/*
 * Loads, reloads and saves the edited visual object, converts between the property-view selection
 * and encoded source positions, and handles the standard edit commands. Reload and Save set flags
 * that make a Reload started during either one return at once. GetSelection packs the single
 * selected element and property node into a long position plus a short edit offset. Select unpacks
 * such a position, selects the element and drives the property view to the matching node, retrying
 * once when the edit offset does not read back unchanged. Standard commands are dispatched by
 * command Guid to the undo manager, clipboard helpers, delete and select-all, and all are reported
 * unavailable while an online application is set.
 */
extern alias VisualElemPart;
using _3S.ElreVia.VisualEditor;
namespace PELTELOR.ElreVia.VisualEditor
{
    using _3S.ElreVia.Core;
    using _3S.ElreVia.Core.LanguageModel;
    using _3S.ElreVia.Core.Messages;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.Core.OnlineHelp;
    using _3S.ElreVia.Core.Views;
    using _3S.ElreVia.Controls.Controls;
    using _3S.ElreVia.OnlineUI;
    using _3S.ElreVia.PropertyView;
    using _3S.ElreVia.PropertyView2;
    using _3S.ElreVia.ToolBox;
    using _3S.ElreVia.Utilities;
    using _3S.ElreVia.VisualElem;
    using _3S.ElreVia.VisualObject;
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using IConversionForVariableEditorFactory = VisualElemPart::PELTELOR.ElreVia.VisualElem.IConversionForVariableEditorFactory;

    public partial class VisualEditor : UserControl, IVisualEditor3, IVisualEditor2, IVisualEditor, IEditorView, IView, IEditor, IPropertyViewModelProvider4, IPropertyViewModelProvider3, IPropertyViewModelProvider2, IPropertyViewModelProvider, IHasOnlineMode2, IHasOnlineMode, IHasTagToolBoxItems, IHasToolBoxItems2, IHasToolBoxItems, IGenericInterfaceExtensionProvider, IKeyHandlingView, IVisualElemListProvider, IHasAssociatedOnlineHelpTopic2, IHasAssociatedOnlineHelpTopic, _3S.ElreVia.Core.Views.INotifyOnVisibilityChanged, IPropertyViewModelProviderSaveWhenFocusedConditionally, IVisualEditorCopyPasteCounter, IPropertyView2Support
    {
        #region reload, save

        /// <summary>
        /// Re-reads the edited object and refreshes rendering and the property view, bringing the
        /// element list up to date first when it reports that it needs an update.
        /// </summary>
        public void Reload()
        {
            // Guards against re-entry, for example when a reload is triggered while DoSave is
            // writing the object back.
            if (_bDuringSave || _bDuringReload)
            {
                return;
            }
            _bDuringReload = true;
            // Forgets the property-view selection ids recorded before this reload.
            _lastPropertyViewSelectedIds = null;
            // Ends any edit still pending in the property view before the held object reference is
            // dropped or re-read.
            EndPropertyViewEdit(true);
            // A held meta object is expected to be read-only here, not checked out for
            // modification, and is simply released; when none is held, GetObjectToRead is called
            // instead.
            if (_metaObject != null)
            {
                Debug.Assert(!_metaObject.IsToModify);
                _metaObject = null;
            }
            else
            {
                GetObjectToRead();
            }
            try
            {
                // Updating the list needs the object checked out for modification; if that fails,
                // a warning goes to the message storage and the list is shown without the update.
                if (CurrentVisualElemList.IsToUpdate(default(VisualUpdateFlags)))
                {
                    if (GetObjectToModify() == null)
                    {
                        string message = Strings.AutomaticUpdateFailedDueToModificationProblem;
                        APEnvironment.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Warning, message));
                    }
                    else
                    {
                        try
                        {
                            // While Update runs, list-wide change listening is detached and each
                            // element of the flat list is attached individually; the finally block
                            // undoes this even if Update throws, so the listeners always end in
                            // their usual list-wide state.
                            DetachFromElementChanges();
                            IFlatVisualElementList flatList = APEnvironment.CreateFlatVisualElementWrapper();
                            flatList.Initialize(CurrentVisualElemList);
                            foreach (IVisualElem elem in flatList)
                            {
                                AttachToElement(elem);
                            }
                            CurrentVisualElemList.Update(default(VisualUpdateFlags));
                        }
                        finally
                        {
                            IFlatVisualElementList flatList = APEnvironment.CreateFlatVisualElementWrapper();
                            flatList.Initialize(CurrentVisualElemList);
                            foreach (IVisualElem elem in flatList)
                            {
                                DetachFromElement(elem);
                            }
                            AttachToElementChanges();
                        }
                    }
                }
                // Paint cache, styles and target display size are invalidated so the next paint
                // recomputes them; the property view is refreshed only when one exists.
                _offlineRenderer.InvalidatePaintCacheAndStyles();
                _offlineRenderer.InvalidateTargetDisplaySize();
                this.Invalidate();
                if (_propertyView != null)
                {
                    UpdatePropertyView();
                }
            }
            finally
            {
                // Reset in finally so an exception does not leave later reloads blocked by the
                // guard above.
                _bDuringReload = false;
            }
        }

        public int SelectionCount
        {
            get
            {
                return CurrentVisualElemList.SelectionCount;
            }
        }

        public Guid ObjectGuid
        {
            get
            {
                return _objectGuid;
            }
        }

        /// <summary>
        /// Points the editor and its offline renderer at another object; the meta object is not
        /// loaded here, only released.
        /// </summary>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            // Listening to element changes is detached only when the held meta object is checked
            // out for modification, before the reference is dropped.
            if (_metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
            {
                DetachFromElementChanges();
            }
            _metaObject = null;
            _offlineRenderer.ProjectHandle = nProjectHandle;
            _offlineRenderer.ObjectGuid = objectGuid;
            _offlineRenderer.DetermineParentObject();
        }

        /// <summary>
        /// Loads the object immediately as a read copy and optionally works on a clone; the diff
        /// project handle and guid are stored separately from the edited ones.
        /// </summary>
        internal void SetObjectDirect(int nProjectHandle, Guid objectGuid, bool bCopy, int nProjectHandleForDiff, Guid objectGuidForDiff)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            _metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
            _objectCopy = (IVisualObject)_metaObject.Object;
            IElementIdsAutomaticallyCorrected idsCorrected = _objectCopy as IElementIdsAutomaticallyCorrected;
            // Ids are made unique only while the object's flag is still false; the flag then takes
            // the result of MakeUniqueIds, so once that returns true the correction is not run
            // again on later loads.
            if (idsCorrected != null && !idsCorrected.ElementIdsAutomaticallyCorrected)
            {
                idsCorrected.ElementIdsAutomaticallyCorrected = Utilities.MakeUniqueIds(_objectCopy);
            }
            if (bCopy)
            {
                // With bCopy, _objectCopy refers to the clone instead of the object returned by
                // the object manager.
                _objectCopy = (IVisualObject)((ICloneable)_objectCopy).Clone();
            }
            _nProjectHandleForDiff = nProjectHandleForDiff;
            _objectGuidForDiff = objectGuidForDiff;
            _offlineRenderer.ProjectHandle = nProjectHandle;
            _offlineRenderer.ObjectGuid = objectGuid;
            _offlineRenderer.DetermineParentObject();
        }

        public int ProjectHandle
        {
            get
            {
                return _nProjectHandle;
            }
        }

        /// <summary>
        /// Writes the object back through the object manager; apart from saving frame interface
        /// node states, it does nothing unless the held meta object is checked out for
        /// modification.
        /// </summary>
        internal void DoSave(bool bCommit, object editor)
        {
            SaveFrameInterfaceNodeStates();
            if (_metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
            {
                try
                {
                    // When ids had to be corrected, an information message naming the object is
                    // added before saving.
                    if (Utilities.MakeUniqueIds(_metaObject.Object as IVisualObject))
                    {
                        APEnvironment.MessageStorage.AddMessage(VisualMessageCategory.Singleton, new VisualMessage(Severity.Information, string.Format(Strings.VisuAutomaticIdCorrection, _metaObject.Name), _metaObject.ObjectGuid, _metaObject.ProjectHandle));
                    }
                    DetachFromElementChanges();
                    if (APEnvironment.VisualProfileMgr.ActiveProfile != null)
                    {
                        // Static element members are saved only when a visual profile is active.
                        SaveStaticElementMembers();
                    }
                    IVisualObject8 visualObject = _metaObject.Object as IVisualObject8;
                    if (visualObject != null)
                    {
                        visualObject.BeforeSetObject(bCommit);
                    }
                }
                finally
                {
                    // SetObject sits in finally so the object is always handed back, even if one
                    // of the preparation steps above throws.
                    APEnvironment.ObjectMgr.SetObject(_metaObject, bCommit, editor);
                }
                _offlineRenderer.InvalidatePaintCacheAndStyles();
                // After SetObject, the meta object must no longer be checked out for modification;
                // it is then released.
                Debug.Assert(!APEnvironment.ObjectMgr.IsObjectToModify(_metaObject), "!IsToModify");
                _metaObject = null;
            }
        }

        /// <summary>
        /// Sets _bDuringSave around DoSave so that a Reload arriving meanwhile returns early; the
        /// compound editor is passed as the saving editor.
        /// </summary>
        public void Save(bool bCommit)
        {
            try
            {
                _bDuringSave = true;
                DoSave(bCommit, _compoundEditor);
            }
            finally
            {
                _bDuringSave = false;
            }
        }

        #endregion

        #region selection, positions

        /// <summary>
        /// Yields a position only when the property view supports IPropertyViewEx3 and exactly one
        /// element and one property node are selected; in every other case nPosition is -1 and
        /// nLength is 0.
        /// </summary>
        public void GetSelection(out long nPosition, out int nLength)
        {
            IPropertyViewEx3 propertyView = _propertyView as IPropertyViewEx3;
            if (propertyView != null)
            {
                IPropertyViewNode[] selectedNodes = propertyView.GetSelectedNodes();
                IVisualElem[] selectedElements = CurrentVisualElemList.SelectedElements;
                if (selectedElements.Length == 1 && selectedNodes.Length == 1)
                {
                    IVisualElem2 elem = (IVisualElem2)selectedElements[0];
                    IVisualSourcePosition2 pos = APEnvironment.CreateVisualSourcePosition();
                    Debug.Assert(pos != null, "pos != null");
                    IVisualElem6 elem6 = selectedElements[0] as IVisualElem6;
                    // The element number is the element's Id when it implements IVisualElem6,
                    // otherwise its index in the list; either is truncated to short.
                    if (elem6 != null)
                    {
                        pos.SetElementNumber((short)elem6.Id);
                    }
                    else
                    {
                        pos.SetElementNumber((short)CurrentVisualElemList.FindElement(selectedElements[0]));
                    }
                    IPropertyViewNode3 node3 = selectedNodes[0] as IPropertyViewNode3;
                    // The node's edit position offset is split into an offset and a length; only
                    // the low 16 bits of the offset go into the combined position below.
                    long nEditPosition = propertyView.GetEditPositionOffset(selectedNodes[0], 1);
                    int nOffset = 0;
                    ControlPositionHelper.SplitPosition(nEditPosition, out nOffset, out nLength);
                    ITypeNode typeNode = elem.GetTypeNodeByObject(selectedNodes[0]);
                    // Type-node positions are checked first: variables with conversion set the
                    // sub-value-conversion flag when edited through the conversion editor factory,
                    // constants with an optional expression set the sub-value flag for sub-value
                    // nodes, and anything else records only the type node id.
                    if (typeNode != null)
                    {
                        if (selectedNodes[0].Item.DataObject is IVariableWithConversion)
                        {
                            IVisualSourcePosition6 pos6 = (IVisualSourcePosition6)pos;
                            pos6.SetTypeNodeId(typeNode.IdNumber);
                            if (selectedNodes[0].Item.EditorFactory is IConversionForVariableEditorFactory)
                            {
                                pos6.IsSubValueConversion = true;
                            }
                            nPosition = PositionHelper.CombinePosition(pos6.Position, (short)nOffset);
                            return;
                        }
                        if (selectedNodes[0].Item.DataObject is IConstantWithOptionalExpression)
                        {
                            IVisualSourcePosition9 pos9 = (IVisualSourcePosition9)pos;
                            pos9.SetTypeNodeId(typeNode.IdNumber);
                            if (selectedNodes[0].Item.Type == PropertyViewType.SubValue)
                            {
                                pos9.IsSubValue = true;
                            }
                            nPosition = PositionHelper.CombinePosition(pos9.Position, (short)nOffset);
                            return;
                        }
                        pos.SetTypeNodeId(typeNode.IdNumber);
                        nPosition = PositionHelper.CombinePosition(pos.Position, (short)nOffset);
                        return;
                    }
                    // Input actions are encoded as a compiled, configured-input position holding
                    // the event and action numbers.
                    if (selectedNodes[0].Item.DataObject is IInputActionData)
                    {
                        IInputActionData actionData = (IInputActionData)selectedNodes[0].Item.DataObject;
                        pos.SetCompilePosition(true);
                        pos.SetConfiguredInput(true);
                        pos.ConfiguredInputEventNr = actionData.EventNr;
                        pos.ConfiguredInputActionNr = actionData.ActionNr;
                        // The upper 16 bits of the offset become the action data; for example
                        // nOffset 0x00030005 gives nActionData 3, while the short offset combined
                        // below is 5.
                        int nActionData = (int)(nOffset & 0xFFFF0000L) >> 16;
                        pos.ConfiguredInputActionData = nActionData;
                        nPosition = PositionHelper.CombinePosition(pos.Position, (short)nOffset);
                        return;
                    }
                    // Nodes with these two ids use additional element positions 1 and 0; if the
                    // position object lacks IVisualSourcePosition10, the method falls through to
                    // the -1 result.
                    if (node3 != null && node3.GetId() == "BringToForeground")
                    {
                        IVisualSourcePosition10 pos10 = pos as IVisualSourcePosition10;
                        if (pos10 != null)
                        {
                            pos10.SetAdditionalElementPosition((ushort)1);
                            nPosition = PositionHelper.CombinePosition(pos10.Position, (short)nOffset);
                            return;
                        }
                    }
                    else if (node3 != null && node3.GetId() == "AnimationDuration")
                    {
                        IVisualSourcePosition10 pos10 = pos as IVisualSourcePosition10;
                        if (pos10 != null)
                        {
                            pos10.SetAdditionalElementPosition((ushort)0);
                            nPosition = PositionHelper.CombinePosition(pos10.Position, (short)nOffset);
                            return;
                        }
                    }
                    else if (elem.InstanceName != null)
                    {
                        pos.SetElementName(true);
                        nPosition = PositionHelper.CombinePosition(pos.Position, (short)nOffset);
                        return;
                    }
                }
            }
            nPosition = -1L;
            nLength = 0;
        }

        /// <summary>
        /// InternSelect returns false when the edit offset written to the property view reads back
        /// differently; it is tried exactly once more and the second result is ignored.
        /// </summary>
        public void Select(long nPosition, int nLength)
        {
            if (!InternSelect(nPosition, nLength))
            {
                InternSelect(nPosition, nLength);
            }
        }

        /// <summary>
        /// Decodes a position from GetSelection, selects its element and, where a matching property
        /// node is found, selects that node and applies the edit offset and length.
        /// </summary>
        private bool InternSelect(long nPosition, int nLength)
        {
            bool bResult = true;
            bool bSkipOffsetCheck = false;
            IVisualSourcePosition8 pos = APEnvironment.CreateVisualSourcePosition();
            long nElementPosition = 0L;
            short nShortOffset = 0;
            // The low short of nPosition is the edit offset; the rest is loaded into the
            // source-position object to read the element number and flags.
            PositionHelper.SplitPosition(nPosition, out nElementPosition, out nShortOffset);
            int nOffset = nShortOffset;
            pos.Position = nElementPosition;
            short nElementNumber = pos.ElementNumber;
            // A non-negative element number in a non-empty list selects an element after clearing
            // the current selection; otherwise only a background position is handled.
            if (nElementNumber >= 0 && CurrentVisualElemList.Count > 0)
            {
                this.Focus();
                CurrentVisualElemList.SelectAll(false);
                IVisualElem elem = null;
                IVisualElem parentElem = null;
                // Elements with ids are looked up by id, which also yields a parent element;
                // otherwise the number is used as an index and ignored when out of range.
                if (CurrentVisualElemList[0] is IVisualElem6)
                {
                    FindElementById(nElementNumber, out elem, out parentElem);
                }
                else if (nElementNumber < CurrentVisualElemList.Count)
                {
                    elem = CurrentVisualElemList[nElementNumber];
                }
                if (elem != null && elem.DescriptionTree != null)
                {
                    // The returned root node is discarded; the call runs before any of the node
                    // lookups below.
                    elem.GetPropertyRootNode();
                }
                IPropertyViewNode node = null;
                if (elem != null)
                {
                    // For compiled positions the user may be asked to update array-based table
                    // data before the node is located.
                    if (pos.CompilePosition)
                    {
                        UpdateArrayBasedElementsIfNecessary(elem);
                    }
                    ushort nSpecificPosition = 0;
                    elem.Selected = true;
                    IVisualElem15 elem15 = elem as IVisualElem15;
                    if (elem15 != null)
                    {
                        elem15.FirstSelected = true;
                    }
                    IVisualSourcePosition10 pos10 = pos as IVisualSourcePosition10;
                    if (pos.IsTypeNodePosition)
                    {
                        short nTypeNodeId = pos.TypeNodeId;
                        // A type node id of -1 selects no node; an element whose type is not
                        // installed is deselected again.
                        if (nTypeNodeId != -1)
                        {
                            Debug.Assert(nTypeNodeId < 4096);
                            if (Utilities.IsElementInstalled(elem.TypeName))
                            {
                                IComplexInput complexInput = null;
                                ITypeNode typeNode = FindTypeNodeById(elem, nTypeNodeId, out complexInput);
                                if (typeNode != null)
                                {
                                    IVisualSourcePosition9 pos9 = (IVisualSourcePosition9)pos;
                                    // For sub-value positions the lookup id is the CRC id with bit
                                    // 44 set (the mask keeps bits 44 to 47); for example CRC id
                                    // 0x1234 becomes 0x100000001234.
                                    if (pos9.IsSubValueConversion || pos9.IsSubValue)
                                    {
                                        long nMask = 0xF00000000000L;
                                        long nId = typeNode.CRCIdNumber;
                                        nId |= 0x100000000000L & nMask;
                                        node = elem.GetPropertyNodeAsObject(nId) as IPropertyViewNode;
                                    }
                                    else if (complexInput == null)
                                    {
                                        node = elem.GetPropertyNodeAsObject(typeNode.CRCIdNumber) as IPropertyViewNode;
                                    }
                                    else
                                    {
                                        // Type nodes that belong to a complex input are resolved
                                        // through the complex input when it supports
                                        // IComplexInput4, otherwise no node is found.
                                        IComplexInput4 complexInput4 = complexInput as IComplexInput4;
                                        if (complexInput4 != null)
                                        {
                                            node = complexInput4.GetPropertyViewNode(typeNode.CRCIdNumber);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                elem.Selected = false;
                            }
                        }
                    }
                    else if (pos.ConfiguredInput)
                    {
                        int nEventNr = pos.ConfiguredInputEventNr;
                        int nActionNr = pos.ConfiguredInputActionNr;
                        // The input configuration is taken from the parent element when the id
                        // lookup found one, otherwise from the element itself.
                        IVisualElem inputElem = parentElem ?? elem;
                        IInputConfiguration inputConfiguration = inputElem.InputConfiguration;
                        // Event and action numbers outside the configuration's ranges leave node
                        // null, so only the element ends up selected.
                        if (nEventNr >= 0 && nEventNr < inputConfiguration.InputEvents.Length && nActionNr >= 0 && nActionNr < inputConfiguration.InputEvents[nEventNr].Actions.Count())
                        {
                            IInputAction action = inputConfiguration.InputEvents[nEventNr].Actions[nActionNr];
                            node = inputElem.GetPropertyNodeAsObject(action) as IPropertyViewNode;
                            // The low 6 bits of the raw position are moved into bits 16 and up of
                            // the offset, where GetSelection reads the action data from; for
                            // example 3 with offset 5 gives 0x00030005.
                            int nActionData = (int)(nPosition & 63L);
                            nOffset |= nActionData << 16;
                        }
                    }
                    else if (pos.ElementName)
                    {
                        Debug.Assert(elem.InstanceName != null);
                        node = elem.GetPropertyNodeAsObject(elem.InstanceName) as IPropertyViewNode;
                    }
                    else if (pos.IsElementSpecificPosition(ref nSpecificPosition))
                    {
                        // A trace element selects its "Trace" type node with length 0, so no edit
                        // offset is applied.
                        IVisualElemMember member = elem.GetVisualElemMember("Trace");
                        if (member != null && member.Value is ITraceMgrPacketContainer)
                        {
                            foreach (ITypeNode typeNode in elem.DescriptionTree.TypeNodes)
                            {
                                if ("Trace".Equals(typeNode.CompletePath))
                                {
                                    node = elem.GetPropertyNodeAsObject(typeNode.CRCIdNumber) as IPropertyViewNode;
                                    nLength = 0;
                                    break;
                                }
                            }
                        }
                        string strXYChart = "XYChart";
                        member = elem.GetVisualElemMember(strXYChart);
                        // An XY chart reports the position to the configurator and selects its
                        // node only when the position lies on a configuration page; the offset
                        // read-back check is then skipped.
                        if (member != null && member.Value is IXYChartPropertiesPacketContainer)
                        {
                            IXYChartConfigurator2 configurator = APEnvironment.XYChartConfigurator;
                            configurator.SetPositionError(nSpecificPosition);
                            bool bInConfigPage = configurator.IsInConfigPage(nSpecificPosition);
                            foreach (ITypeNode typeNode in elem.DescriptionTree.TypeNodes)
                            {
                                if (bInConfigPage && strXYChart.Equals(typeNode.CompletePath))
                                {
                                    node = elem.GetPropertyNodeAsObject(typeNode.CRCIdNumber) as IPropertyViewNode;
                                    bSkipOffsetCheck = true;
                                    break;
                                }
                            }
                        }
                    }
                    else if (pos10 != null && pos10.IsAdditionalElementPosition() && Utilities.IsElementInstalled(elem.TypeName))
                    {
                        node = FindPropertyViewNodeById(elem, pos10.PropertyViewNodeId);
                    }
                    if (node != null)
                    {
                        // Shows the property view, brings the editor view to the front, refreshes
                        // the model and selects the node before the edit offset is set.
                        IPropertyViewEx3 propertyView = AssurePropertyViewShown() as IPropertyViewEx3;
                        if (propertyView != null)
                        {
                            propertyView.CheckEditorViewInFront();
                            propertyView.UpdateModel();
                            propertyView.ChangeSelection(new IPropertyViewNode[] { node });
                            try
                            {
                                if (nLength > 0)
                                {
                                    // The offset and length are written and read back; a mismatch
                                    // makes the result false so that Select tries again.
                                    propertyView.SetEditPositionOffset(node, 1, ControlPositionHelper.CombinePosition(nOffset, nLength), false);
                                    if (!bSkipOffsetCheck && propertyView.GetEditPositionOffset(node, 1) != ControlPositionHelper.CombinePosition(nOffset, nLength))
                                    {
                                        bResult = false;
                                    }
                                }
                            }
                            catch (ArgumentOutOfRangeException)
                            {
                            }
                        }
                    }
                }
                this.Invalidate();
            }
            else if (pos.VisuBackground)
            {
                OpenBackgroundEditor(pos);
            }
            return bResult;
        }

        /// <summary>
        /// Offline only, asks whether array-based data of the selected element should be updated,
        /// and if the user agrees, saves, reloads and renews the object's language model.
        /// </summary>
        private void UpdateArrayBasedElementsIfNecessary(IVisualElem selElem)
        {
            if (!IsOnline())
            {
                bool bUpdated = false;
                // An element named "Table" of type "VisuFbElemTable" uses an updater from the
                // environment; every other element goes through the static check and the editor's
                // own updater instance.
                if ("Table".Equals(selElem.ElementName) && "VisuFbElemTable".Equals(selElem.TypeName))
                {
                    ITableElementDataArrayUpdater updater = APEnvironment.CreateDataArrayComplexPropertyChangeListener();
                    // The prompt defaults to No, so nothing changes unless the user explicitly
                    // confirms.
                    if (updater != null && updater.HasArrayDeclarationChanged(selElem, _metaObject.ObjectGuid) && PromptResult.Yes == APEnvironment.MessageService.Prompt(Strings.UpdateDataArray_Question, PromptChoice.YesNo, PromptResult.No, "VisualEditor_UpdateDataArray_Question_Prompt"))
                    {
                        updater.UpdateDataArray(selElem, _metaObject.ObjectGuid);
                        bUpdated = true;
                    }
                }
                else if (TableElementDataArrayUpdater.HasArrayDeclarationChanged(selElem, _metaObject.ObjectGuid) && PromptResult.Yes == APEnvironment.MessageService.Prompt(Strings.UpdateDataArray_Question1, PromptChoice.YesNo, PromptResult.No, "VisualEditor_UpdateDataArray_Question1_Prompt"))
                {
                    _tableElementDataArrayUpdater.UpdateDataArray(selElem, _metaObject.ObjectGuid);
                    bUpdated = true;
                }
                if (bUpdated)
                {
                    // After an update, the object is committed and reloaded, and the stored
                    // language model is replaced with the one the object provides, if any.
                    Save(true);
                    Reload();
                    APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
                    ILanguageModelProvider languageModelProvider = _metaObject.Object as ILanguageModelProvider;
                    if (languageModelProvider != null)
                    {
                        APEnvironment.LanguageModelMgr.PutLanguageModel(languageModelProvider, false);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the background dialog for the current object, preselecting the color or image page
        /// according to pos, and applies the result on OK.
        /// </summary>
        public void OpenBackgroundEditor(IVisualSourcePosition8 pos)
        {
            IVisualObject visualObject = CurrentVisualObject;
            IBackgroundSettings background = ((IVisualElemList3)visualObject.VisualElemList).Background;
            BackgroundEditor backgroundEditor = new BackgroundEditor();
            backgroundEditor.Initialize(this, visualObject.MetaObject.ProjectHandle, visualObject.MetaObject.ObjectGuid, background);
            if (pos != null)
            {
                if (pos.IsVisuBackgroundColor)
                {
                    backgroundEditor.SelectColorPicker();
                }
                else if (pos.IsVisuBackgroundImage)
                {
                    backgroundEditor.SelectImageEditorControl();
                }
            }
            if (backgroundEditor.ShowDialog(this) == DialogResult.OK)
            {
                // Changes are applied only if the object can be checked out for modification;
                // otherwise the dialog result is dropped.
                if (GetObjectToModify() == null)
                {
                    return;
                }
                // The background settings are read again from CurrentVisualObject after the object
                // is obtained for modification, rather than reusing the earlier reference.
                background = ((IVisualElemList3)CurrentVisualObject.VisualElemList).Background;
                background.BackgroundBitmapId = backgroundEditor.BackgroundBitmapId;
                background.BackgroundColor = backgroundEditor.BackgroundColor;
                // Named color and gradient settings are written only when the background supports
                // IBackgroundSettings2.
                IBackgroundSettings2 background2 = background as IBackgroundSettings2;
                if (background2 != null)
                {
                    background2.NamedBackgroundColor = backgroundEditor.BackgroundNamedColor;
                }
                background.UseBackgroundBitmap = backgroundEditor.UseBackgroundBitmap;
                background.UseBackgroundColor = backgroundEditor.UseBackgroundColor;
                if (background2 != null)
                {
                    background2.UseBackgroundGradient = backgroundEditor.UseBackgroundGradient;
                    background2.BackgroundGradient = backgroundEditor.BackgroundGradient;
                }
                this.Invalidate();
            }
        }

        public void UnmarkAll(object tag)
        {
        }

        public IEditor Editor
        {
            get
            {
                return this;
            }
        }

        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        /// <summary>
        /// Returns 0 for any pair, so every two positions compare as equal.
        /// </summary>
        public int ComparePositions(long nPosition1, long nPosition2)
        {
            return 0;
        }

        #endregion

        #region CanExecuteStandardCommand

        /// <summary>
        /// Any non-empty online application guid disables all standard commands; unknown command
        /// guids are also reported as unavailable.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            if (!OnlineState.OnlineApplication.Equals(Guid.Empty))
            {
                return false;
            }
            if (commandGuid == Guids.EditUndo)
            {
                return _undoMgr.CanUndo;
            }
            else if (commandGuid == Guids.EditRedo)
            {
                return _undoMgr.CanRedo;
            }
            else if (commandGuid == Guids.EditCut)
            {
                return CanCut;
            }
            else if (commandGuid == Guids.EditCopy)
            {
                return CanCopy;
            }
            else if (commandGuid == Guids.EditPaste)
            {
                return CanPaste;
            }
            else if (commandGuid == Guids.EditDelete)
            {
                return CanDelete;
            }
            else if (commandGuid == Guids.EditSelectAll)
            {
                return CanSelectAll;
            }
            return false;
        }

        #endregion

        #region ExecuteStandardCommand

        /// <summary>
        /// Does not check the online state itself; undo and redo need the object checked out for
        /// modification and then refresh the property view, scroll range and display.
        /// </summary>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            if (commandGuid == Guids.EditUndo)
            {
                if (GetObjectToModify() == null)
                {
                    return;
                }
                _undoMgr.Undo();
                UpdatePropertyView();
                UpdateAutoScroll(Rectangle.Empty);
                this.Invalidate();
            }
            else if (commandGuid == Guids.EditRedo)
            {
                if (GetObjectToModify() == null)
                {
                    return;
                }
                _undoMgr.Redo();
                UpdatePropertyView();
                UpdateAutoScroll(Rectangle.Empty);
                this.Invalidate();
            }
            else if (commandGuid == Guids.EditCut)
            {
                Cut();
            }
            else if (commandGuid == Guids.EditCopy)
            {
                Copy();
            }
            else if (commandGuid == Guids.EditPaste)
            {
                Paste();
            }
            else if (commandGuid == Guids.EditDelete)
            {
                Delete();
            }
            else if (commandGuid == Guids.EditSelectAll)
            {
                SelectAll();
            }
            // Invalidates after every command, including unknown guids, except when undo or redo
            // returns early.
            this.Invalidate();
        }

        #endregion

        #region cut, copy, paste

        /// <summary>
        /// Cutting needs both a selection that can be copied and one that can be deleted.
        /// </summary>
        private bool CanCut
        {
            get
            {
                return CanCopy && CanDelete;
            }
        }

        /// <summary>
        /// Copies and then deletes; if copying throws, deletion is skipped and the exception's
        /// message is shown as an error.
        /// </summary>
        private void Cut()
        {
            try
            {
                Copy();
                Delete();
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "VisualEditor_Cut_Error");
            }
        }

        private bool CanCopy
        {
            get
            {
                return HasSelectedElements();
            }
        }

        /// <summary>
        /// Copies the selection to the clipboard under a wait cursor, restored in finally, and
        /// reports failures as an error message.
        /// </summary>
        private void Copy()
        {
            try
            {
                Cursor = Cursors.WaitCursor;

                CopyToClipboard();
                
                // Every open compound visual editor whose editor supports the counter has its
                // paste offset reset after a copy.
                foreach (var visualEditor in APEnvironment.Engine.Frame.GetViews(VisualEditorFactory.TypeGuid).OfType<CompoundVisualEditor>())
                {
                    (visualEditor.VisualEditor as IVisualEditorCopyPasteCounter)?.ResetPasteOffset();
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "VisualEditor_Copy_Error");
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Pasting needs clipboard data in byte[] format; any exception while reading the
        /// clipboard, such as it being held by another process, reports false.
        /// </summary>
        private bool CanPaste
        {
            get
            {
                try
                {
                    IDataObject iData = System.Windows.Forms.Clipboard.GetDataObject();
                    return iData != null && iData.GetDataPresent(typeof(byte[]));
                }
                catch
                {
                    return false;
                }
            }
        }
        #endregion
    }
}
