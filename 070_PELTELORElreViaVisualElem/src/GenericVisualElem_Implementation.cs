/*
 * Extends GenericVisualElem with its input configuration, its forwarding of editor interaction to
 * a wrapped element, and the construction of its property-view tree. Configured input actions live
 * in _htConfiguredInputs, keyed by event name, and complex inputs live in
 * _htConfiguredComplexInputs, keyed by input type name; InputEvents, GetInputConfiguration and the
 * language-model merge all read these tables. Mouse, geometry, selection and painting calls pass
 * almost unchanged to _veVisualElem. CreatePropertyTree rebuilds the tree under a new _sentinel
 * root, clears and refills two lookup tables, and assigns default sort flags last.
 * MergeWithLanguageModel merges the description trees first and then rebuilds the property tree,
 * so the view reflects the merged signatures.
 */
using _3S.ElreVia.VisualElem;
namespace PELTELOR.ElreVia.VisualElem
{
    using _3S.ElreVia.DeviceObject;
    using _3S.ElreVia.Core;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.LanguageModel;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.Core.Storage;
    // using _3S.ElreVia.Core.Objects.Event; (host namespace that nothing here uses; the stand-in has no type in it)
    // using _3S.ElreVia.VisualElemInputAssistant; (host namespace that nothing here uses; the stand-in has no type in it)
    using PELTELOR.ElreVia.VisualElemRepository;
    using _3S.ElreVia.VisualObject;
    // using _3S.ElreVia.ObjectCommands; (host namespace that nothing here uses; the stand-in has no type in it)
    // using _3S.ElreVia.ObjectManager; (host namespace that nothing here uses; the stand-in has no type in it)
    using _3S.ElreVia.Utilities;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using _3S.ElreVia.PropertyView;
    using System.Xml;
    using _3S.ElreVia.MessageService;
    // using _3S.ElreVia.MessageStorage.GlobalMessage; (host namespace that nothing here uses; the stand-in has no type in it)
    // using _3S.ElreVia.DeviceObject.Conversion; (host namespace that nothing here uses; the stand-in has no type in it)
    // using _3S.ElreVia.ConvertedIECCode; (host namespace that nothing here uses; the stand-in has no type in it)
    using _3S.ElreVia.ProjectCompare;
    // using _3S.ElreVia.ST; (host namespace that nothing here uses; the stand-in has no type in it)
    using PELTELOR.ElreVia.VisualPaintCommands;

    public partial class GenericVisualElem : GenericObject2, IVisualElem24, IVisualElem23, IVisualElem22, IVisualElem21, IVisualElem20, IVisualElem19, IVisualElem18, IVisualElem17, IVisualElem16, IVisualElem15, IVisualElem14, IVisualElem13, IVisualElem12, IVisualElem11, IVisualElem10, IVisualElem9, IVisualElem8, IVisualElem7, IVisualElem6, IVisualElem5, IVisualElem4, IVisualElem3, IVisualElem2, IVisualElem, IGenericObject, IArchivable, ICloneable, IComparable, IVisualElemMemberProvider, IVisualElemSpecialPainting, IVisualElemUndoRedo, IVisualClientObject2, IVisualClientObject
    {
        /// <summary>
        /// Applies an edit from the input editor to the stored inputs: the selected actions are
        /// stored under the configuration event name, or that key is removed when nothing is
        /// selected. The companion "EXECUTE…" key is always dropped. For example, "OnMouseDown"
        /// becomes "EXECUTEMOUSEDOWN" after dropping two characters and upper-casing, so the
        /// configuration event must have at least two characters or Substring throws.
        /// </summary>
        private void OnInputDataChanged(object currentValue, IPropertyViewNode pn)
        {
            InputEditorData inputEditorData = (InputEditorData)currentValue;

            string inputActionName = "EXECUTE" + inputEditorData.configurationEvent.Substring(2).ToUpperInvariant();
            // The Hashtable indexer returns null for a missing key, so Remove runs only when an
            // EXECUTE entry exists.
            if (_htConfiguredInputs[inputActionName] != null)
                _htConfiguredInputs.Remove(inputActionName);

            // An empty selection removes the key rather than storing an empty array, so
            // InputEvents never sees this event.
            if (inputEditorData.selectedActions.Length == 0)
            {
                _htConfiguredInputs.Remove(inputEditorData.configurationEvent);
            }
            else
            {
                // The stored value is the array that SelectedActionsCloned returns, not
                // selectedActions itself.
                _htConfiguredInputs[inputEditorData.configurationEvent] = inputEditorData.SelectedActionsCloned;
            }
            // The property node keeps the editor data object so the view shows the edited
            // configuration.
            pn.Item.DataObject = currentValue;
            // Drops the current property tree root; CreatePropertyTree assigns a fresh one.
            _sentinel = null;
        }

        /// <summary>
        /// Sets the input actions for <paramref name="inputEvent"/>.
        /// </summary>
        /// <param name="inputEvent">The event to set the actions for.</param>
        /// <param name="inputActions">The actions to set.</param>
        /// <remarks>The input actions will be cloned before setting.</remarks>
        internal void SetInputActions(IInputEvent inputEvent, IEnumerable<IInputAction> inputActions)
        {
            // Each action is cloned, so later changes to the caller's actions do not alter what is
            // stored here.
            List<IInputAction> valuesToSet = new List<IInputAction>();
            foreach (IInputAction action in inputActions)
            {
                valuesToSet.Add((IInputAction)action.Clone());
            }
            // As in OnInputDataChanged, no actions means the event key is removed. The table is
            // keyed by inputEvent.EventName, so setting the same event twice replaces the earlier
            // array.
            if (valuesToSet.Count == 0)
            {
                _htConfiguredInputs.Remove(inputEvent.EventName);
            }
            else
            {
                _htConfiguredInputs[inputEvent.EventName] = valuesToSet.ToArray();
            }
        }

        /// <summary>
        /// Exposes the live table rather than a copy. Keys are event names and values are
        /// IInputAction arrays, which InputEvents casts them to. The setter replaces the reference
        /// outright.
        /// </summary>
        internal Hashtable ConfiguredInputs
        {
            get
            {
                return _htConfiguredInputs;
            }
            set
            {
                _htConfiguredInputs = value;
            }
        }

        /// <summary>
        /// Raises ElementChanged as a full change rather than a resize-only change.
        /// </summary>
        public void UpdateChanges()
        {
            OnElementChanged(false);
        }

        #region library experimental

        /// <summary>
        /// Merges this element with a LanguageModel, which is necessary, as this element is not deserializable.
        /// </summary>
        /// <param name="newRootSign">The new root signature in the LanguageModel.</param>
        /// 
        /// when component references of this editor are newly compiled, this method has to be called!
        public void MergeWithLanguageModel(ISignature newRootSign)
        {

            // Order matters: the element's own tree is merged first, then each complex input's
            // tree, then frame information is re-attached. After that the property tree is rebuilt
            // from the merged trees, and listeners are notified last.
            DescriptionTree.MergeWithLanguageModel(newRootSign);
            MergeWithLanguageModelForComplexInputs();
            if (IsFrame)
                AttachToFrameInfo();
            CreatePropertyTree();
            OnElementDescriptionChanged(this, new VisualElementDescriptionChangedEventArgs(false));
        }

        /// <summary>
        /// Maps each available input type name of the installed element to a signature found
        /// globally, using a case-insensitive table. Each complex input whose ImplementationName
        /// maps to a non-null signature then merges with that signature. Complex inputs without a
        /// match keep their current tree.
        /// </summary>
        private void MergeWithLanguageModelForComplexInputs()
        {
            Hashtable htSignaturesByElementTypeName = new CaseInsensitiveHashtable();
            IVisualElementIdentification ident = APEnvironment.VisualElementRepository.FindInstalledElement(_stTypeName);
            if (ident == null)
            {
                // The element type must be installed in the repository, otherwise the merge stops
                // with an exception before any complex input is touched.
                throw new InvalidOperationException(string.Format(Strings.ElementNotInstalled_Pattern, _stTypeName));
            }
            // find corresponding signature
            foreach (IVisualElementInputInformation inputDesc in ident.AvailableInputs)
            {
                // The lookup may yield null. A later duplicate type name overwrites the earlier
                // entry, and the loop below skips null entries.
                htSignaturesByElementTypeName[inputDesc.TypeName] = LanguageModelUtilities.FindSignatureGlobally(inputDesc.TypeName);
            }
            foreach (ComplexInput complexInput in _htConfiguredComplexInputs.Values)
            {
                ISignature newSign = (ISignature)htSignaturesByElementTypeName[complexInput.ImplementationName];
                if (newSign != null)
                {
                    complexInput.DescriptionTree.MergeWithLanguageModel(newSign);
                }
            }
        }
        #endregion
        #region library isotropic/anisotropic conversion
        /// <summary>
        /// Replaces the member stored under the first type-node id, read as a bool, with a string
        /// member under the second id. If both are missing, the new member defaults to
        /// "ANISOTROPIC". If the old member exists with a value, true maps to "ISOTROPIC" and false
        /// to "ANISOTROPIC". If the old member exists with a null value, it is removed and nothing
        /// is written. If only the new member exists, nothing changes.
        /// </summary>
        private void DoFrameIsotropicConversionIfNeeded()
        {
            long oldmember = 2600327796L;
            long newmember = 3549563837L;
            IVisualElemMember oldMember = _memberList.GetVisualElemMemberByTypeNodeId(oldmember);
            IVisualElemMember member = _memberList.GetVisualElemMemberByTypeNodeId(newmember);
            bool convertIsotropic = ((oldMember == null && member == null) || ((oldMember != null) && (oldMember.Value != null)));
            if (oldMember != null)
            {
                // The old member is removed in every case where it exists, even when no conversion
                // is written.
                _memberList.Remove(oldMember);
            }
            if (convertIsotropic)
            {
                string value = "ANISOTROPIC";
                // The old value must actually be a bool; any other non-null type makes this cast
                // throw.
                if ((oldMember != null) && ((bool)oldMember.Value))
                {
                    value = "ISOTROPIC";
                }
                if (member != null)
                {
                    // An existing new member is overwritten rather than duplicated. Otherwise a
                    // member named m_nIsotropicType is created and appended.
                    member.Value = value;
                }
                else
                {
                    member = new VisualElemMember(newmember, "m_nIsotropicType", value);
                    _memberList.Add(member);
                }
            }
        }
        #endregion
        #region IVisualElem Members

        /// <summary>
        /// Always reports no action.
        /// </summary>
        public bool HasAction()
        {
            return false;
        }

        public bool HandleMouse(Control control, MessageType mtType, int x, int y)
        {
            return _veVisualElem.HandleMouse(control, mtType, x, y);
        }

        /// <summary>
        /// This overload always throws; callers must use the overload that takes a Control.
        /// </summary>
        public IUndoableAction[] HandleMouse(MessageType mtType, int x, int y, ref bool bProcessed)
        {
            throw new Exception("Use IVisualElem8.HandleMouse(Control, MessageType, int, int, ref bool) instead");
        }

        public IUndoableAction[] HandleMouse(Control control, MessageType mtType, int x, int y, ref bool bProcessed)
        {
            // The wrapped element decides whether the message was handled and which undoable
            // actions it produced.
            IUndoableAction[] ret = _veVisualElem.HandleMouse(control, mtType, x, y, ref bProcessed);

            // Handled messages force an immediate repaint: Invalidate marks the control dirty and
            // Update paints it synchronously before returning.
            if (bProcessed)
            {
                control.Invalidate();
                control.Update();
            }
            return ret;
        }
        public void SetTargetConstraints(IVisualElemTargetConstraint[] targetConstraints)
        {
            // A null array is rejected here. The editor context receives the constraints together
            // with this element.
            if (targetConstraints == null)
            {
                throw new ArgumentNullException("targetConstraints");
            }
            _editorContext.SetTargetConstrains(targetConstraints, this);
        }



        public void DoAdditionalPainting(Graphics graphics)
        {
            _veVisualElem.DoAdditionalPainting(graphics);
        }

        public virtual IVisualElem[] NestedElements
        {
            get
            {
                // The getter yields null when no wrapped element exists, but the setter
                // dereferences it and would throw in that case.
                return _veVisualElem?.NestedElements;
            }
            set
            {
                _veVisualElem.NestedElements = value;
            }
        }

        public void UpdateCenter()
        {
            _veVisualElem.UpdateRectCenter();
        }

        public bool HandleMouseOnCreate(Control control, MessageType mtType, int x, int y)
        {
            return _veVisualElem.HandleMouseOnCreate(control, mtType, x, y);
        }

        public Cursor GetCursor(int x, int y, ref CursorState csState)
        {
            return _veVisualElem.GetCursor(x, y, ref csState);
        }

        public void GetRect(ref Rectangle rect, bool bOriginal, bool bNormalize)
        {
            // Whatever the caller passes in rect is ignored and overwritten with the wrapped
            // element's rectangle.
            rect = _veVisualElem.GetRect(bOriginal, bNormalize);
        }

        public void GetSurroundingRect(out Rectangle rect)
        {
            rect = _veVisualElem.GetSurroundingRect();
        }

        public void Offset(int xOffset, int yOffset)
        {
            _veVisualElem.Offset(xOffset, yOffset);
        }

        public void GetModifyPoint(out int nModifyPoint, out Point pElemPoint)
        {
            _veVisualElem.GetModifyPoint(out nModifyPoint, out pElemPoint);
        }

        public void ModifyPoint(int nModifyPoint, int xOffset, int yOffset, Point pElemPoint, ModifyPointAction modifyPointAction)
        {
            // EndAndIgnoreKeys is not passed through. It becomes UpdateEnd while _bIgnoreCtrl is
            // raised, and the flag is lowered again once the call returns normally.
            if (modifyPointAction == ModifyPointAction.EndAndIgnoreKeys)
            {
                _bIgnoreCtrl = true;
                _veVisualElem.ModifyPoint(nModifyPoint, xOffset, yOffset, pElemPoint, ModifyPointAction.UpdateEnd);
                _bIgnoreCtrl = false;
            }
            else
            {
                _veVisualElem.ModifyPoint(nModifyPoint, xOffset, yOffset, pElemPoint, modifyPointAction);
            }
        }

        public void SetRect(int x, int y, int width, int height)
        {
            _veVisualElem.SetRect(x, y, width, height);
        }

        public void StretchElem(Point ptRef, double xFactor, double yFactor, bool bForceMirrorX, bool bForceMirrorY)
        {
            _veVisualElem.StretchElem(xFactor, yFactor, bForceMirrorX, bForceMirrorY);
        }

        /// <summary>
        /// After stretching, a rectangle element is shifted so its left and top edges land on their
        /// scaled and rounded positions. For example, Left 10 with factor 1.5 gives offsetX
        /// (int)(15 + .5) = 15, so the offset is -10 + 15 = 5. Adding .5 and truncating rounds half
        /// up only for non-negative coordinates.
        /// </summary>
        public void StretchElement(Point ptRef, double dFactorHorizontal, double dFactorVertical)
        {
			StretchElem(ptRef, dFactorHorizontal, dFactorVertical, false, false);

            // offset rectangle back to reference point. This way, no antialiasing artifacts appear
            if (_veVisualElem is GenericVisualElem.VisualRectElem)
            {
                Rectangle rectangle = Rectangle.Empty;
            	GetRect(ref rectangle, true, true);
            	// Uses the rectangle reported after StretchElem has run, with the
            	// original-rectangle and normalize flags both set.
            	int offsetX = (int)(rectangle.Left * dFactorHorizontal + .5);
            	int offsetY = (int)(rectangle.Top * dFactorVertical + .5);
            	Offset(-rectangle.Left + offsetX, -rectangle.Top + offsetY);
            }
        }

        public void PaintSelection(Graphics g)
        {
            // ALF-76017 Rendering of tolerance lines while moving element using rect selection
            System.Drawing.Drawing2D.Matrix tMatrix = g.Transform;
            // Elements[0] is the horizontal scale entry of the graphics transform, which is the
            // zoom factor when there is no rotation or skew. It is stored for later selection
            // painting.
            _fZoomFactor = tMatrix.Elements[0];

            // Caps the stored factor at 2.0, so zooms above 200 % paint the selection as if at 200
            // %.
            if (_fZoomFactor > 2.0)
            {
                _fZoomFactor = 2.0f;
            }

            _veVisualElem.PaintSelection(g);
        }

        public bool Selected
        {
            get
            {
                return _veVisualElem.Selected;
            }
            set
            {
                _veVisualElem.Selected = value;
            }
        }

        public bool IsClicked(int x, int y)
        {
            return _veVisualElem.IsClicked(x, y);
        }

        public bool IsClickedToEdit(int x, int y, ref Rectangle rect)
        {
            return _veVisualElem.IsClickedToEdit(x, y, ref rect);
        }

        public bool IsClickedToModify(int x, int y)
        {
            return _veVisualElem.IsClickedToModify(x, y);
        }

        /// <summary>
        /// This element contributes no language model text.
        /// </summary>
        public string GetLanguageModelSnippet()
        {
            return "";
        }

        #region event

        public event VisualElementChangedHandler ElementChanged;
        /// <summary>
        /// Raises ElementChanged with no detail object. Repaint is reset only when at least one
        /// handler is attached, so without subscribers the repaint request stays pending.
        /// </summary>
        public void OnElementChanged(bool resizeOnly = false)
        {
            if (ElementChanged != null)
            {
                ElementChanged(this, new VisualElementChanged2EventArgs(null, resizeOnly));
                Repaint = false;
            }
        }

        public IOfflinePaintCommandStream OfflinePaintCommands
        {
            // No offline paint commands are provided, and assignments are discarded.
            get { return null; }
            set { }
        }

        /// <summary>
        /// Position and content text are not supported here; both queries return null.
        /// </summary>
        public string GetPositionText(long nPosition)
        {
            return null;
        }

        public string GetContentString(ref long nStartPosition, ref long nEndPosition)
        {
            return null;
        }

        #endregion

        #endregion

        /// <summary>
        /// Lazily builds the type-node tree for _stTypeName on first access. If TreeForElement
        /// returns null, the lookup is retried on every access and CreatePropertyTree leaves the
        /// tree empty.
        /// </summary>
        private OptimizedTypeNodeTree OriginalDescriptionTree
        {
            get
            {
                if (_originalDescriptionTree == null)
                {
                    // initialize the type node tree from the descriptor
                    _originalDescriptionTree = OptimizedTypeNodeTree.TreeForElement(_stTypeName);
                }
                return _originalDescriptionTree;
            }
        }

        public ITypeNodeTree DescriptionTree
        {
            get
            {
                // The default tree uses no particular target type and no prefix help.
                return GetDescriptionTree(VisualTargetType.None);
            }
        }

        public ITypeNodeTree GetDescriptionTree(VisualTargetType targetType)
        {
            return GetDescriptionTreeWithPrefixHelp(targetType, null);
        }

        public IInputConfiguration InputConfiguration
        {
            get
            {
                return GetInputConfiguration(null);
            }
        }

        /// <summary>
        /// Chooses the configuration in priority order. Any configured complex input or non-empty
        /// input event wins. Otherwise a non-empty tooltip alone yields a configuration built with
        /// true. Otherwise standard handling is derived from the tree, which is the only branch
        /// that uses tntAccording or DescriptionTree.
        /// </summary>
        public IInputConfiguration GetInputConfiguration(ITypeNodeTree tntAccording)
        {
            ITypeNodeTree usedTnt = tntAccording;
            if (usedTnt == null) usedTnt = DescriptionTree;

            IComplexInput[] complexInputs = ConfiguredComplexInputs;

            IInputEvent[] inputEvents = InputEvents;

            // Both arrays are always non-null because the properties below build them fresh, so
            // checking Length is enough.
            if (complexInputs.Length > 0
                || inputEvents.Length > 0)
            {
                return new InputConfigurationImpl(complexInputs, inputEvents, this);
            }
            else if (Tooltip.Length > 0)
            {
                return new InputConfigurationImpl(true, this);
            }
            else
            {
                return InputConfigurationImpl.GetButNotYetDecidedAboutStdHandling(usedTnt);
            }
        }

        /// <summary>
        /// Builds events from the entries with non-empty action arrays; the order follows Hashtable
        /// enumeration, which is not defined. A key that maps to a method becomes an event with
        /// both names. For a frame, a key starting with "ON" in any case and without a method is
        /// dropped. For example, "OnMouseClick" with no method is omitted on a frame and kept with
        /// only its key elsewhere.
        /// </summary>
        public IInputEvent[] InputEvents
        {
            get
            {
                ArrayList results = new ArrayList();

                InputEventHelper inputEventHelper = InputEventHelper.CreateInstance(this);

                foreach (DictionaryEntry entry in _htConfiguredInputs)
                {
                    string strKey = (string)entry.Key;
                    IInputAction[] actions = (IInputAction[])entry.Value;

                    if (actions != null && actions.Length > 0)
                    {
                        // A helper created for this element translates a stored key into the
                        // method name it calls, or null when there is none.
                        string methodName = inputEventHelper.MethodFromEvent(strKey);
                        if (methodName == null)
                        {
                            if (!(strKey.ToUpperInvariant().StartsWith("ON") && IsFrame))
                            {
                                results.Add(new InputEvent(actions, strKey));
                            }
                        }
                        else
                        {
                            results.Add(new InputEvent(actions, methodName, strKey));
                        }
                    }
                }
                IInputEvent[] ret = new IInputEvent[results.Count];
                results.CopyTo(ret);
                return ret;
            }
        }

        public void HandleKeyboardEvent(
            bool bDown, // true if the key went down, false if it went up
            Keys key, Keys modifiers,
            int iMouseX, int iMouseY)	// mouse position
        {
            _veVisualElem.HandleKeyboardEvent(bDown, key, modifiers, iMouseX, iMouseY);
        }

        /// <summary>
        /// Builds the deprecated description tree from the signature. When bDebug is set it also
        /// writes an XML dump to a fixed path, and any failure while writing is ignored so tree
        /// creation still succeeds.
        /// </summary>
        private void CreateDescriptionTree(ISignature sign)
        {
            _DescriptionTreeDeprecated = new TypeNodeTree(sign);

            if (bDebug)
            {
                try
                {
                    using (AuthFileStream file = AuthFile.OpenWrite(@"c:\temp\xmlout.xml"))
                    {
                        XmlTextWriter writer = new XmlTextWriter(file, null);
                        XmlDumpGeneratorVisitor genVisitor = new XmlDumpGeneratorVisitor(writer);
                        _DescriptionTreeDeprecated.Accept(genVisitor);
                        // Closing the writer flushes the dump before the using block closes the
                        // stream.
                        writer.Close();
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Returns only the complex inputs that report IsConfigured, or an empty array when none
        /// do.
        /// </summary>
        private ComplexInput[] ConfiguredComplexInputs
        {
            get
            {
                ArrayList configuredComplexInputs = new ArrayList(_htConfiguredComplexInputs.Count);
                foreach (ComplexInput complexInput in _htConfiguredComplexInputs.Values)
                {
                    if (complexInput.IsConfigured)
                    {
                        configuredComplexInputs.Add(complexInput);
                    }
                }
                ComplexInput[] ret = new ComplexInput[configuredComplexInputs.Count];
                configuredComplexInputs.CopyTo(ret, 0);
                return ret;
            }
        }

        /// <summary>
        /// Exposes the live complex-input table keyed by input type name; the setter replaces the
        /// reference.
        /// </summary>
        internal Hashtable AllComplexInputs
        {
            get
            {
                return _htConfiguredComplexInputs;
            }
            set
            {
                _htConfiguredComplexInputs = value;
            }
        }

        /// <summary>
        /// Ensures every input the installed element offers has an entry. Missing ones are created
        /// from the repository information. Existing entries keep their configuration and only
        /// refresh localization when the information implements IVisualElementInputInformation5.
        /// When the element type is not installed, nothing happens.
        /// </summary>
        private void CreateComplexInputsIfNeeded()
        {
            IVisualElementIdentification ident = APEnvironment.VisualElementRepository.FindInstalledElement(_stTypeName);
            if (ident != null)
            {
                foreach (IVisualElementInputInformation inputInfo in ident.AvailableInputs)
                {
                    ComplexInput complexInput = (ComplexInput)_htConfiguredComplexInputs[inputInfo.TypeName];
                    if (complexInput == null) // from descriptor
                    {
                        _htConfiguredComplexInputs[inputInfo.TypeName] = ComplexInput.CreateComplexInput(inputInfo);
                    }
                    else
                    {
                        IVisualElementInputInformation5 inputInfo2 = inputInfo as IVisualElementInputInformation5;
                        if (inputInfo2 != null)
                        {
                            complexInput.UpdateLocalization(inputInfo2);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Prunes the subtree for a light target visualization. Leaves are kept when they have no
        /// type node or when the target supports their CRC id. Branches are pruned recursively and
        /// re-attached only if a child survives. Children are copied to an array first, because all
        /// of them are detached before the supported ones are appended back in their original
        /// order.
        /// </summary>
        private void RemoveNotSupportedTargetVisuLightMembers(IPropertyViewNode2 node, ITargetVisuLight targetVisuLight)
        {
            IPropertyViewNode2[] children = new IPropertyViewNode2[node.ChildCount];
            for (int i = 0; i < node.ChildCount; i++)
            {
                children[i] = (IPropertyViewNode2)node.GetChild(i);
            }
            node.RemoveAllChilds(); 
            for (int i = 0; i < children.Length; i++)
            {
                IPropertyViewNode2 child = children[i];
                if (((IPropertyViewNode)child).ChildCount == 0)
                {
                    ITypeNode tn = GetTypeNode(child);
                    // A leaf that does not map to a type node cannot be checked, so it is kept.
                    if (tn == null || targetVisuLight.IsSupportedElementMember(this, tn.CRCIdNumber, true))
                    {
                        node.AppendChild(children[i]);
                    }
                }
                else
                {
                    RemoveNotSupportedTargetVisuLightMembers(child, targetVisuLight);
                    if (((IPropertyViewNode)child).ChildCount > 0)
                    {
                        node.AppendChild(children[i]);
                    }
                }
            }
        }
        /// <summary>
        /// Walks the tree in pre-order and gives every node still carrying the sentinel flag 100000
        /// a flag of 90000 plus a running index shared through the ref counter. For example, the
        /// first unflagged node becomes 90000 and the next 90001, wherever they sit in the tree.
        /// Nodes that already have explicit flags keep them and do not advance the counter.
        /// </summary>
        private void ConsiderIndexInDefaultSortFlag(IPropertyViewNode3 node, ref int iStartIndex)
        {
            if (node.SortFlag == 100000) // no sorting flag has been defined -> rely on the property to be defined in order
                node.SortFlag = 90000 + iStartIndex++;

            for (int i = 0; i < node.ChildCount; i++)
            {
                IPropertyViewNode3 child = node.GetChild(i) as IPropertyViewNode3;
                ConsiderIndexInDefaultSortFlag(child, ref iStartIndex);
            }
        }

        internal void CreatePropertyTree()
        {
            CreatePropertyTree(false);
        }

        /// <summary>
        /// Rebuilds the whole property tree under a new root. A diff build tags the root item with
        /// s_DiffPropertyMarker, which marks the tree as built for comparison. The project handle
        /// comes from the editor context when it has one, otherwise from the primary project, and
        /// stays -1 when neither exists. In that case no light-target check is made.
        /// </summary>
        private void CreatePropertyTree(bool forDiff)
        {
            IPropertyViewItem item;
            PropertyViewFactoryHelp.CreateNodeAndItem(out _sentinel, out item);
            // Sets bit 1 of AdditionalFlag without disturbing other bits; CreatePropertyViewItem
            // does the same for each item node.
            if (_sentinel is IPropertyViewNode4)
            {
                ((IPropertyViewNode4)_sentinel).AdditionalFlag |= 1;
            }
            _sentinel.Item = item;
            if (forDiff)
            {
                _sentinel.Item.Tag = s_DiffPropertyMarker;
            }
            // Both lookup tables are emptied so no entries from a previous tree survive alongside
            // the new nodes.
            m_htPropertyViewItem2TypeNodeId.Clear();
            m_htObject2PropertyViewNode.Clear();

            // Without a description tree the new root stays empty apart from its item, and no
            // default sort flags are assigned.
            if (OriginalDescriptionTree == null)
            {
                return;
            }

            bool forTargetVisuLight = false;
            ITargetVisuLight targetVisuLight = null;
            int projectHandle = -1;
            if (_editorContext != null && _editorContext.ProjectHandle != -1)
            {
                projectHandle = _editorContext.ProjectHandle;
            }
            else if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }
            if (projectHandle != -1)
            {
                targetVisuLight = APEnvironment.TryCreateTargetVisuLight();
                if (targetVisuLight != null)
                {
                    targetVisuLight.Initialize(projectHandle, _guidOwningObject);
                    forTargetVisuLight = targetVisuLight.IsTargetVisuLight();
                }
            }

            // The name node is omitted for light target visualizations.
            if (!forTargetVisuLight)
            {
                AddNamePropertyViewNode();
            }
            AddTypePropertyViewNodeIfNecessary(projectHandle, _guidOwningObject);

            AddTabOrderViewNode(forDiff);
            AddStaticOptimizedInfoPropertyNode(forDiff);

            AddTextIDTooltipIDPropertyViewNodeIfNecessary(forDiff);
            AddOptionalDebugNodes();

            // Generic nodes receive the project handle and owning object so their editors can
            // resolve project context.
            AddGenericPropertyViewNodes(forDiff, projectHandle, _guidOwningObject);
            AddClientObjectPropertyViewNodes();

            // For light targets, inputs, user management, anti-aliasing and the delegate hook are
            // skipped, and the finished tree is pruned instead.
            if (!forTargetVisuLight)
            {
                AddInputPropertyViewNodes(_sentinel, false, forDiff);
                AddUserManagementNode();
                AddAntiAliasingNode(forDiff);

                if (_visualElemDelegate !=  null)
                {
                    // The delegate may return a replacement sub-element collection, which
                    // overwrites _subElements.
                    _subElements = _visualElemDelegate.AfterCreatePropertyTree(_subElements, _guidOwningObject, m_htObject2PropertyViewNode, this);
                }
            }
            else
            {
                if (_sentinel is IPropertyViewNode2)
                {
                    RemoveNotSupportedTargetVisuLightMembers((IPropertyViewNode2)_sentinel, targetVisuLight);

                }
            }

            // Default sort flags are assigned last, so nodes added by the delegate and nodes
            // surviving pruning are all numbered.
            int iStartIndex = 0;
            ConsiderIndexInDefaultSortFlag(_sentinel as IPropertyViewNode3, ref iStartIndex);
        }

        private void SetFactories(IPropertyViewItem item, IPropertyViewEditorFactory editorFactory, IPropertyViewRendererFactory rendererFactory)
        {
            item.EditorFactory = editorFactory;
            item.RendererFactory = rendererFactory;
        }

        /// <summary>
        /// Adds two time-typed, editable nodes, for animation duration and bringing to foreground,
        /// only while the overlay visualization is active. Both nodes share one editor factory
        /// created with the project's expression categories, and each gets its own renderer
        /// factory.
        /// </summary>
        private void AddClientObjectPropertyViewNodes()
        {
            if (Utilities.IsOverlayVisuActive)
            {
                IPropertyViewEditorFactory anEditorFactory = new InputAssistantTextBoxAndUnitConversionEditorFactory(ProjectHandleFromEditorContext,
                    _guidOwningObject,
                    CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(ProjectHandleFromEditorContext, _guidOwningObject));

                IPropertyViewNode node = Utilities.CreatePropertyViewNode(Strings.PropertyTree_AnimationDuration_Name,
                                                                   Strings.PropertyTree_AnimationDuration_Desc,
                                                                   "",
                                                                   PropertyViewAccess.ReadWrite,
                                                                   PropertyViewType.Time,
                                                                   _animationDuration,
                                                                   "AnimationDuration");
                SetFactories(node.Item, anEditorFactory, new ExtendedVariableRendererFactory());
                IPropertyViewNode3 propNode3 = node as IPropertyViewNode3;
                // Ids are set only on nodes that implement IPropertyViewNode3; other nodes go into
                // the tree without an id.
                if (propNode3 != null) 
                    propNode3.SetId("AnimationDuration");
                InsertNodeToParent(_sentinel, node);

                IPropertyViewNode node1 = Utilities.CreatePropertyViewNode(Strings.PropertyTree_BringToForeground_Name,
                                                                   Strings.PropertyTree_BringToForeground_Desc,
                                                                   "",
                                                                   PropertyViewAccess.ReadWrite,
                                                                   PropertyViewType.Time,
                                                                   _bringToForeground,
                                                                   "BringToForeground");
                SetFactories(node1.Item, anEditorFactory, new ExtendedVariableRendererFactory());
                propNode3 = node1 as IPropertyViewNode3;
                if (propNode3 != null)
                    propNode3.SetId("BringToForeground");
                InsertNodeToParent(_sentinel, node1);
            }
        }

        /// <summary>
        /// Adds a read-only node showing the element's localized type name. It is skipped when the
        /// identification does not implement IVisualElementIdentification6 or when it defines a
        /// sub-element member. The node is categorized from the description tree and pinned with
        /// the fixed element-type sort flag.
        /// </summary>
        private void AddTypePropertyViewNodeIfNecessary(int iProjectHandle, Guid guidOwningObject)
        {
            IVisualElementIdentification6 ident6 = APEnvironment.VisualElementRepository.FindInstalledElement(_stTypeName) as IVisualElementIdentification6;
            if (ident6 == null || ident6.SubElementMember != null)
            {
                return;
            }

            IPropertyViewNode node;
            node = Utilities.CreatePropertyViewNode(Strings.ElementType,
                                                    Strings.ElementType_Desc,
                                                    string.Empty,
                                                    PropertyViewAccess.Read,
                                                    PropertyViewType.Text,
                                                    ident6.LocalizedName, "TheElementType");
            node.Item.Category = LocalizedStandardCategory.GetStandardCategory(DescriptionTree);

            AddFrameInfoAndDescription(node, ident6, iProjectHandle, guidOwningObject);
            IPropertyViewNode3 propNode3 = node as IPropertyViewNode3;
            if (propNode3 != null)
            {
                propNode3.SetId("TheElementType");
                propNode3.SortFlag = VisuUtilities.TypeNodeSortFlags.SORT_FLAG_ELEMENT_TYPE;
            }
            _sentinel.AppendChild(node);
        }

        private void AddFrameInfoAndDescription(IPropertyViewNode node, IVisualElementIdentification6 ident, int iProjectHandle, Guid guidOwningObject)
        {
            // A non-blank description from an HTML5 element identification wins. Every other
            // element falls back to frame information.
            IHtml5VisualElementIdentification html5Ident = ident as IHtml5VisualElementIdentification;
            if (html5Ident != null && !string.IsNullOrWhiteSpace(ident.Description))
            {
                node.Item.Description = ident.Description;
            }
            else
            {
                AddFrameInfoInSimplifiedView(node, ident, iProjectHandle, guidOwningObject);
            }
        }

        /// <summary>
        /// A non-blank localized description replaces the item's description. The
        /// HierarchicalPropertiesDescription attribute then overrides it only when some description
        /// is already present, either from before or just set, and the attribute value is
        /// non-blank.
        /// </summary>
        private void AddNodeDescription(IPropertyViewNode node, ITypeNode typeNodeWithDescription)
        {
            string description = LocalizedProperties.Singleton.GetDescription(typeNodeWithDescription);
            if (!string.IsNullOrWhiteSpace(description))
                node.Item.Description = description;

            if (typeNodeWithDescription.Attributes.HasAttribute("HierarchicalPropertiesDescription")
                && !string.IsNullOrWhiteSpace(node.Item.Description))
            {
                string description2 = typeNodeWithDescription.Attributes.GetAttributeValue("HierarchicalPropertiesDescription");
                if (!string.IsNullOrWhiteSpace(description2)) node.Item.Description = description2;
            }
        }

        /// <summary>
        /// Applies only to a frame layout: the first type node with
        /// DisplayFrameReferencesConfiguration must have exactly two children, and its first child
        /// exactly one visualization-node child. The item then shows the type name followed by the
        /// referenced visualization. If a frame interface configuration exists, the item also
        /// becomes writable with the default view type.
        /// </summary>
        private void AddFrameInfoInSimplifiedView(IPropertyViewNode node, IVisualElementIdentification6 ident, int iProjectHandle, Guid guidOwningObject)
        {
            ITypeNode frameInformation = Utilities.FindFirstTypeNodeByAttribute(DescriptionTree, "DisplayFrameReferencesConfiguration");
            if ((frameInformation != null)
                && (frameInformation.ChildCount == 2)
                && (frameInformation != null)) // only frame is detected reliabely by DisplayFrameReferencesConfiguration
            {
                if (frameInformation.GetChild(0)?.ChildCount == 1)
                {
                    VisualizationNode child = frameInformation?.GetChild(0)?.GetChild(0) as VisualizationNode;
                    if (child != null)
                    {
                        if (Utilities.CheckFrameInterfaceConfigurationExists(child, iProjectHandle, guidOwningObject, out var hierarchicalProperties))
                        {
                            node.Item.Type = default(PropertyViewType);
                            node.Item.Access = PropertyViewAccess.ReadWrite;
                        }

                        node.Item.DataObject = ident.LocalizedName + " -> " + child.ReferencedVisualization;

                        AddNodeDescription(node, child);
                    }
                }
            }
        }

        /// <summary>
        /// In debug mode, adds a Debug category holding the element's guid, the owning object's
        /// guid, and its index in the owning object's element list. The parent links are set
        /// explicitly after each append.
        /// </summary>
        private void AddOptionalDebugNodes()
        {
            if (OptionHelper.DebugMode)
            {
                IPropertyViewNode debugNode = Utilities.CreatePropertyViewNode("Debug",
                                                                        "Information for debugging purposes",
                                                                        "Debug",
                                                                        PropertyViewAccess.Read,
                                                                        PropertyViewType.Category,
                                                                        null, null);
                _sentinel.AppendChild(debugNode);
                debugNode.ParentNode = _sentinel;

                IPropertyViewNode debugNodeGuid = Utilities.CreatePropertyViewNode("ElementGuid", // do not localize
                                                                        null,
                                                                        "Debug",
                                                                        PropertyViewAccess.Read,
                                                                        PropertyViewType.Text,
                                                                        _guidIdentification.ToString(), null);
                debugNode.AppendChild(debugNodeGuid);
                debugNodeGuid.ParentNode = debugNode;

                IPropertyViewNode debugNodeGuidOwing = Utilities.CreatePropertyViewNode("OwningObjectGuid", // do not localize
                                                                        null,
                                                                        "Debug",
                                                                        PropertyViewAccess.Read,
                                                                        PropertyViewType.Text,
                                                                        _guidOwningObject.ToString(), null);
                debugNode.AppendChild(debugNodeGuidOwing);
                debugNodeGuidOwing.ParentNode = debugNode;

                // The index text is produced with ToString as well, and "Invalid" remains if the
                // element is not found.
                string elemNoValue = "Invalid"; // do not localize => must be invariant!!!
                // Any failure while reading the element list, such as a missing primary project or
                // an owner that is not a visual object, leaves the value at "Invalid".
                try
                {
                    IVisualElemList elemList = ((IVisualObject)APEnvironment.ObjectMgr
                        .GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, _guidOwningObject)
                        .Object).VisualElemList;
                    for (int i = 0; i < elemList.Count; ++i)
                    {
                        if (elemList[i].Identification == Identification)
                        {
                            elemNoValue = i.ToString(); // invariant
                            break;
                        }
                    }
                }
                catch
                {
                }
                IPropertyViewNode debugNodeElemNo = Utilities.CreatePropertyViewNode(
                    "Element Number", // do not localize
                    "The number of this element in the ElementList of this VisualObject. (May not be up to date if some elements have been deleted!)", // do not localize
                    "Debug",
                    PropertyViewAccess.Read,
                    PropertyViewType.Text,
                    elemNoValue, null);
                debugNode.AppendChild(debugNodeElemNo);
                debugNodeElemNo.ParentNode = debugNode;
            }
        }

        /// <summary>
        /// Sets the node's id through the generic extension call, using an XML document of the form
        /// Input/Value containing the item's name. It then applies the given sort flag and bit 1 of
        /// AdditionalFlag, attaches the node to the root, and registers it in both lookup tables.
        /// Keys are InstanceName and the item, and both values are the node. Repeated calls
        /// overwrite the same InstanceName entry.
        /// </summary>
        private void CreatePropertyViewItem(IPropertyViewNode pViewNode, IPropertyViewItem pViewItem, int sortFlag)
        {
            if (pViewNode is IGenericInterfaceExtensionProvider && ((IGenericInterfaceExtensionProvider)pViewNode).IsFunctionAvailable("SetId"))
            {
                XmlDocument anXmlDocument = new XmlDocument();
                anXmlDocument.AppendChild(anXmlDocument.CreateElement("Input"));
                anXmlDocument.DocumentElement.AppendChild(anXmlDocument.CreateElement("Value"));
                anXmlDocument.DocumentElement["Value"].InnerText = pViewItem.Name;
                ((IGenericInterfaceExtensionProvider)pViewNode).CallFunction("SetId", anXmlDocument);
            }

            if (pViewNode is IPropertyViewNode3)
            {
                ((IPropertyViewNode3)pViewNode).SortFlag = sortFlag;
            }
            if (pViewNode is IPropertyViewNode4)
            {
                ((IPropertyViewNode4)pViewNode).AdditionalFlag |= 1;
            }
            _sentinel.AppendChild(pViewNode);
            m_htObject2PropertyViewNode[InstanceName] = pViewNode;
            m_htPropertyViewItem2TypeNodeId[pViewNode.Item] = pViewNode;
        }
    }
}
