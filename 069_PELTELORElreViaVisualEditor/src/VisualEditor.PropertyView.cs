/*
 * Connects the visual editor to its property view, its element list table and its toolbox, and
 * subscribes it to frame, object manager, style, option and online events once its handle exists.
 * Edits come in from the property view through OnPropertiesChanged or from the element list table
 * through OnElementListValueChanged. Both change the selected elements at once, collect undoable
 * actions for PerformUndoActions, and then refresh the property view and repaint. When device
 * image limits are active, moved or resized elements can be pulled back inside the device image,
 * and that correction is recorded as a further undo action. The toolbox members share
 * _toolBoxItems, and only the ToolBoxItems getter fills it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Linq;
using System.Collections.Generic;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Controls;
using _3S.ElreVia.Core.OnlineHelp;

using PELTELOR.ElreVia.VisualEditor.DnD;
using _3S.ElreVia.ToolBox;
using _3S.ElreVia.PropertyView;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.OnlineExpressionInterpreter;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;
// using _3S.ElreVia.TargetSettingsFramework; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.VisuGenerated;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.OnlineUI;
// using _3S.ElreVia.ClipboardCustomProject; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.PropertyView2;
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.ObjectManagerUtilities;
using System.Diagnostics;

using _3S.ElreVia.VisualEditor;
namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Visual Editor
	/// </summary>
    public partial class VisualEditor : System.Windows.Forms.UserControl, IVisualEditor3, IPropertyViewModelProvider4, IHasOnlineMode2, IHasTagToolBoxItems, IHasToolBoxItems2, IGenericInterfaceExtensionProvider, IKeyHandlingView, IVisualElemListProvider, IHasAssociatedOnlineHelpTopic2, INotifyOnVisibilityChanged, IPropertyViewModelProviderSaveWhenFocusedConditionally, IVisualEditorCopyPasteCounter, IPropertyView2Support
	{
        [ApiConsumable]
        public IPropertyViewComparer PropertyComparer
        {
            // There are no property comparers available for the Visual Editor
            get
            {
                return null;
            }
        }
        [ApiConsumable]
        public IPropertyViewFilter PropertyFilter
        {
            // There is no property view filter available for the Visual Editor
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Raised only through PropertiesChanged, which skips the call when nobody is subscribed.
        /// </summary>
        public event PropertyViewModelEventHandler ChangedProperties;

        private void PropertiesChanged(PropertyViewModelEventArgs e)
        {
            if (ChangedProperties != null)
                ChangedProperties(this, e);
        }

        /// <summary>
        /// False whenever the OEM customization has any value under VisualEditor/ExpertMode,
        /// whatever that value is; true otherwise.
        /// </summary>
        public bool ShowExpert
        {
            get
            {
                var engine = (IEngine3)APEnvironment.Engine;

                if (engine.OEMCustomization.HasValue("VisualEditor", "ExpertMode"))
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Called for every value the property view writes. If the value's text contains the
        /// currentclientid token, the owning application gets the global client manager library.
        /// For input action data the token is looked for in the input action's text rather than in
        /// the object's own text. The text is lowercased before the check, so the token's case does
        /// not matter.
        /// </summary>
        private void AddVisuGlobalClientManagerLibraryIfNecessary(object oValue)
        {
            string sVal = (oValue.ToString());
            if (oValue is IInputActionData)
                sVal = ((IInputActionData)oValue).InputAction.ToString();
            ITokenBasedReplacer replacer = APEnvironment.CreateTokenBasedReplacer();
            if (replacer != null && replacer.ContainsTokenInString(sVal.ToLowerInvariant(), "currentclientid"))
            {
                // Looks for the owning application object of the edited object. If there is none,
                // Guid.Empty is passed to the library insertion.
                IMetaObjectStub omo = ((IObjectManagerUtilities)APEnvironment.ObjectMgrUtilities).FindOwningObject(_metaObject.ProjectHandle, _metaObject.ObjectGuid, typeof(_3S.ElreVia.ApplicationObject.IApplicationObject));
                Guid oPOU = Guid.Empty;
                if (omo != null)
                    oPOU = omo.ObjectGuid;

                LibraryUtility.TryToInsertVisuGlobalClientManagerLibrary(_metaObject.ProjectHandle, oPOU);
            }
        }

        /// <summary>
        /// Turns an edited X (column 1) or Y (column 2) cell of the element list into a move. Only
        /// the edited axis gets a delta. Example: the old rect is at X=40, the cell now says 55, so
        /// movedX=15 and movedY=0.
        /// </summary>
        private IUndoableAction VisualElemPositionChanged(IVisualElem17 elem17, IVisualElemListNode node, int childIndex)
        {
            int movedX = 0;
            int movedY = 0;
            Rectangle rOld = Rectangle.Empty;
            elem17.GetRect(ref rOld, false, true, false);

            if (childIndex == 1)
                movedX = node.Item.Position.X - rOld.X;
            else
                movedY = node.Item.Position.Y - rOld.Y;

            // Under device limits both deltas pass through the range checks against a content
            // rectangle at the origin. The checks can reduce a delta, or cancel it.
            if (_offlineRenderer.IsDeviceImageLimit)
            {
                Rectangle rectContent = Rectangle.Empty;
                rectContent.Size = _offlineRenderer.DeviceImageSize;
                movedX = CheckHorizontalMoving(movedX, rOld, rectContent);
                movedY = CheckVerticalMoving(movedY, rOld, rectContent);
            }

            // A zero delta on both axes, for example an unchanged cell or a move the limit check
            // cancelled, yields null, so the caller records nothing.
            if (movedX != 0 || movedY != 0)
                return new MoveVisualElemAction(this, FindElementId(elem17), new Point(rOld.X, rOld.Y), new Point(rOld.X + movedX, rOld.Y + movedY));

            return null;
        }

        /// <summary>
        /// Only rectangle-type elements can be resized from the table. Other elements return null
        /// and are ignored.
        /// </summary>
        private IUndoableAction VisualElemSizeChanged(IVisualElem17 elem17, IVisualElemListNode node, int childIndex)
        {
            if (!elem17.RectangleType)
                return null;

            Rectangle rOld = Rectangle.Empty;
            elem17.GetRect(ref rOld, false, true, false);
            int iPointIndex = 4;

            // Resizing moves the bottom-right corner. Example: old rect (10,20,100,50) with the
            // width cell changed to 120 gives oldPoint (110,70) and newPoint (130,70). Column 4
            // keeps the width and takes the new height instead.
            Point oldPoint = new Point(rOld.X + rOld.Width, rOld.Y + rOld.Height);
            Point newPoint;
            if (childIndex == 3)
                newPoint = new Point(rOld.X + node.Item.Position.Width, rOld.Y + rOld.Height);
            else
                newPoint = new Point(rOld.X + rOld.Width, rOld.Y + node.Item.Position.Height);

            return new ModifyPointVisualElemAction(this, FindElementId(elem17), oldPoint, newPoint, iPointIndex, oldPoint);
        }

        /// <summary>
        /// Only the element whose Id matches the edited row is renamed. The new name is sent as a
        /// property change of the root node's first child through OnPropertiesChanged with a null
        /// sender. The null sender also skips the device limit position check there.
        /// </summary>
        private bool VisualElemNameColumnChanged(IVisualElem17 elem17, IVisualElemListNode node)
        {
            if (elem17.Id == node.Item.Id)
            {// don't use (int)node.Item.Id here since the return types of the property interfaces are not unified...
                IPropertyViewNode2 root = (IPropertyViewNode2)elem17.GetPropertyRootNode();

                IPropertyViewNode[] nsub = new IPropertyViewNode[] { root.GetChild(0) };
                ArrayList lValues = new ArrayList();
                lValues.Add(node.Item.Name);

                PropertyViewModelEventArgs args =
                                        new PropertyViewModelEventArgs(nsub, lValues);

                // Returning true tells the caller to stop at once, because OnPropertiesChanged
                // already did the undo recording and the refresh.
                OnPropertiesChanged(null, args);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tab order changes apply only to elements that implement IVisualElem22. The chosen tab
        /// index may be null and is passed on unchanged.
        /// </summary>
        private void VisualElemTabOrderColumnChanged(IVisualElem17 elem17, IVisualElemListNode node)
        {
            IVisualElem visualizationElemToProcess = elem17 as IVisualElem; //do not work with current tree-view element !!
            if ((visualizationElemToProcess as IVisualElem22) != null)
            {
                int? selectedTabIndex = ((IVisualElemListItem4)node.Item).TabOrder;
                TabOrderInfo tabOrderManager = _tabOrderManager.GetTabOrder(visualizationElemToProcess);
                tabOrderManager.ElementListValueChanged(visualizationElemToProcess as IVisualElem22, selectedTabIndex, true);
            }
        }

        /// <summary>
        /// Entry point for cell edits in the element list table. The column index picks the
        /// handler, and columns other than 1, 2, 3, 4, 6 and 8 do nothing. With an empty selection
        /// the method returns before any refresh.
        /// </summary>
        internal void OnElementListValueChanged(EventArgs e)
        {
            _3S.ElreVia.Controls.Controls.TreeTableModelEventArgs tableModelEventArgs = e as _3S.ElreVia.Controls.Controls.TreeTableModelEventArgs;
            IVisualElemListNode listNode = tableModelEventArgs.Child as IVisualElemListNode;
            IVisualElem[] selElems = CurrentVisualElemList.SelectedElements;
            if (selElems.Length == 0)
                return;
            // A name (column 6) can only be applied when exactly one element is selected.
            // Otherwise the whole edit is ignored.
            if (tableModelEventArgs.ChildIndex == 6 && selElems.Length != 1)
                return;

            List<IUndoableAction> lActions = new List<IUndoableAction>();
            foreach (IVisualElem17 elem17 in selElems.OfType<IVisualElem17>())
            {
                switch (tableModelEventArgs.ChildIndex)
                {
                    case 1:     // position X
                    case 2:     // position Y
                        IUndoableAction posAction = VisualElemPositionChanged(elem17, listNode, tableModelEventArgs.ChildIndex);
                        if (posAction != null)
                        {
                            // The move or resize is applied here through Redo. It is only
                            // collected into the list, which is then handed to PerformUndoActions
                            // with false.
                            posAction.Redo();
                            lActions.Add(posAction);
                        }
                        break;
                    case 3:     // size width
                    case 4:     // size height
                        IUndoableAction sizeAction = VisualElemSizeChanged(elem17, listNode, tableModelEventArgs.ChildIndex);
                        if (sizeAction != null)
                        {
                            sizeAction.Redo();
                            lActions.Add(sizeAction);
                        }
                        break;
                    case 6:
                        if (VisualElemNameColumnChanged(elem17, listNode))
                            return;
                        break;
                    case 8:
                        VisualElemTabOrderColumnChanged(elem17, listNode);
                        break;
                }
            }

            // Reached for every column except a successful rename, which has already returned
            // inside the loop.
            PerformUndoActions(lActions, false);

            UpdatePropertyView();

            Invalidate();
        }

        /// <summary>
        /// Acts only when the editor view in front is a compound visual editor whose VisualEditor
        /// is this instance, so property changes meant for another editor are ignored.
        /// </summary>
        private void OnPropertiesChanged(object sender, PropertyViewModelEventArgs e)
        {
            if (!(((IEngine)APEnvironment.Engine).Frame.EditorViewInFront is ICompoundVisualEditor))
                return;
            if (!((ICompoundVisualEditor)((IEngine)APEnvironment.Engine).Frame.EditorViewInFront).VisualEditor.Equals(this))
                return;

            bool bImmediateUpdate = false;
            // Pending input is finished first. If no object can be modified, the view is
            // read-only, and only the property view is refreshed so that it shows the unchanged
            // values again.
            FinishInput();
            if (GetObjectToModify() == null)    //NO changes since view is readonly !
            {
                UpdatePropertyView();
                return;
            }
            try
            {
                bImmediateUpdate = e.ImmediateUpdate;
                // Immediate updates skip the wait cursor, and in the finally block they also skip
                // the property view refresh.
                if (Form.ActiveForm != null && !bImmediateUpdate)
                {
                    Form.ActiveForm.Cursor = Cursors.WaitCursor;
                }

                IUndoableAction[] actions = null;
                OnPropertiesChanged_UpdateElements(sender, e, bImmediateUpdate, out actions);
                // Actions are created only for non-immediate updates, so an immediate update
                // normally reaches PerformUndoActions with nothing to do.
                if (actions.Length > 0)
                    PerformUndoActions(actions, false);

                // The stored selection Ids serve one change only. After success the next change
                // falls back to the editor's current selection. If an exception occurs, this line
                // is skipped and the Ids stay.
                _lastPropertyViewSelectedIds = null;
            }
            catch (Exception exc)
            {
                // Exceptions stop at this assert, and the finally block still refreshes, repaints
                // and resets the cursor.
                System.Diagnostics.Debug.Assert(false, exc.Message);
            }
            finally
            {
                if (!bImmediateUpdate)
                {
                    UpdatePropertyView();
                }
                Invalidate();
                if (Form.ActiveForm != null)
                {
                    Form.ActiveForm.Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Pairs the i-th selected element with e.Nodes[i] and e.Values[i]. The counter advances
        /// even for elements skipped during a drag, so the pairing stays aligned with the selection
        /// order.
        /// </summary>
        private void OnPropertiesChanged_UpdateElements(object sender, PropertyViewModelEventArgs e, bool bImmediateUpdate, out IUndoableAction[] opActions)
        {
            List<IUndoableAction> lActions = new List<IUndoableAction>();

            var selectedVisualEementsOnPropertyViewSelection = GetPropertiesChangedSelection();
            int i = 0;
            foreach (IVisualElem elem in selectedVisualEementsOnPropertyViewSelection)
            {
                // Changes are applied only when no drag is running or a drag has just started.
                if (_dragInfo.ObjectDrag == DragType.NONE || _dragInfo.ObjectDrag == DragType.START)
                {
                    Debug.Assert(i < e.Nodes.Length);
                    Debug.Assert(i < e.Values.Count, "The node and value count must be the same as the selection count");
                    Rectangle rOld = Rectangle.Empty;
                    // The rect is taken before the change so that the position check can see which
                    // edge or size the edit moved.
                    elem.GetRect(ref rOld, true, false);

                    IPropertyViewNode[] nsub = new IPropertyViewNode[] { e.Nodes[i] };
                    ArrayList lValues = new ArrayList();
                    lValues.Add(e.Values[i]);

                    //test for new library needed 
                    foreach (object oVal in lValues)
                        AddVisuGlobalClientManagerLibraryIfNecessary(oVal);
                    // PropertiesChanged returns the previous values. When it returns none, or the
                    // update is immediate, no undo action is recorded for this element.
                    ArrayList lOldValues = elem.PropertiesChanged(nsub, lValues);
                    elem.UpdateChanges();

                    if (lOldValues != null && lOldValues.Count > 0 && !bImmediateUpdate)
                    {
                        var action = new PropertiesChangedVisualElemAction(this, FindElementId(elem), nsub, lOldValues, lValues, true);
                        lActions.Add(action);
                    }

                    OnPropertiesChanged_CheckElementPosition(sender, bImmediateUpdate, elem, lValues, rOld, lActions, nsub);
                    OnPropertiesChanged_UpdateTableElement(elem);
                }
                i++;
            }

            opActions = lActions.ToArray();
        }

        /// <summary>
        /// Runs only with device limits active, a non-null sender and a single value, and only if
        /// the element's rect really changed. Only the first differing field is checked, in the
        /// order X, Y, width, height.
        /// </summary>
        private void OnPropertiesChanged_CheckElementPosition(object sender, bool bImmediateUpdate, IVisualElem elem, ArrayList value, Rectangle rOld, List<IUndoableAction> actions, IPropertyViewNode[] node)
        {
            // Are device limits active?
            if (_offlineRenderer != null && _offlineRenderer.IsDeviceImageLimit && sender != null && value.Count == 1)
            {
                Rectangle rNew = Rectangle.Empty;
                elem.GetRect(ref rNew, true, false);

                ArrayList valueOld = new ArrayList();
                ArrayList valueNew = new ArrayList();

                if (rNew == rOld)
                    return;

                Rectangle rectContent = Rectangle.Empty;
                rectContent.Size = _offlineRenderer.DeviceImageSize;

                if (rNew.X != rOld.X)
                {   // X changed?
                    OnPropertiesChanged_CheckElementPosition_PosX(ref rNew, rectContent, valueOld, valueNew);
                }
                else if (rNew.Y != rOld.Y)
                {   // Y changed?
                    OnPropertiesChanged_CheckElementPosition_PosY(ref rNew, rectContent, valueOld, valueNew);
                }
                else if (rNew.Width != rOld.Width)
                {   // width changed?
                    OnPropertiesChanged_CheckElementPosition_Width(ref rNew, rOld, rectContent, valueOld, valueNew);
                }
                else if (rNew.Height != rOld.Height)
                {   // height changed?
                    OnPropertiesChanged_CheckElementPosition_Height(ref rNew, rOld, rectContent, valueOld, valueNew);
                }

                // A correction took place only if one of the helpers added an old value. It is
                // then recorded as its own undo action (unless the update is immediate) and
                // written back to the element.
                if (valueOld.Count != 0)
                {
                    if (!bImmediateUpdate)
                    {
                        var action = new PropertiesChangedVisualElemAction(this, FindElementId(elem), node, valueOld, valueNew, true);
                        actions.Add(action);
                    }
                    elem.SetRect(rNew.X, rNew.Y, rNew.Width, rNew.Height);
                    elem.UpdateChanges();
                }
            }
        }

        /// <summary>
        /// Only an element smaller than the content in both dimensions is moved. Example: content
        /// width 800, rect X=750 and width 100 gives Right 850, so X drops by 850-800+1 = 51 to 699
        /// and Right becomes 799.
        /// </summary>
        private void OnPropertiesChanged_CheckElementPosition_PosX(ref Rectangle rNew, Rectangle rectContent, ArrayList valueOld, ArrayList valueNew)
        {
            if (rNew.Width < rectContent.Width && rNew.Height < rectContent.Height)
            {
                // The content rectangle starts at the origin, so a negative X is set back to 0.
                if (rNew.X < rectContent.X)
                {
                    valueOld.Add(rNew.X);
                    rNew.X = rectContent.X;
                    valueNew.Add(rNew.X);
                }
                else if (rNew.Right >= rectContent.Right)
                {
                    valueOld.Add(rNew.X);
                    rNew.X -= (rNew.Right - rectContent.Right + 1);
                    valueNew.Add(rNew.X);
                }
            }
        }

        /// <summary>
        /// Same rule as for X, on the vertical axis. A negative Y becomes 0, and a bottom edge at
        /// or past the content bottom shifts the element up so that Bottom ends at content Bottom -
        /// 1.
        /// </summary>
        private void OnPropertiesChanged_CheckElementPosition_PosY(ref Rectangle rNew, Rectangle rectContent, ArrayList valueOld, ArrayList valueNew)
        {
            if (rNew.Width < rectContent.Width && rNew.Height < rectContent.Height)
            {
                if (rNew.Y < rectContent.Y)
                {
                    valueOld.Add(rNew.Y);
                    rNew.Y = 0;
                    valueNew.Add(rNew.Y);
                }
                else if (rNew.Bottom >= rectContent.Bottom)
                {
                    valueOld.Add(rNew.Y);
                    rNew.Y -= (rNew.Bottom - rectContent.Bottom + 1);
                    valueNew.Add(rNew.Y);
                }
            }
        }

        /// <summary>
        /// Clamps a new width only if the element's old left edge lies inside the content and the
        /// new right edge reaches the content edge. Example: left 700, content width 800, so the
        /// width becomes 800-700-1 = 99.
        /// </summary>
        private void OnPropertiesChanged_CheckElementPosition_Width(ref Rectangle rNew, Rectangle rOld, Rectangle rectContent, ArrayList valueOld, ArrayList valueNew)
        {
            if ((rOld.Left >= rectContent.Left && rOld.Left < rectContent.Right) && rNew.Right >= rectContent.Right)
            {
                valueOld.Add(rOld.Width);
                rNew.Width = rectContent.Right - rOld.Left - 1;
                valueNew.Add(rNew.Width);
            }
        }

        /// <summary>
        /// Height counterpart of the width clamp: the old top must lie inside the content, and the
        /// new height becomes content Bottom - top - 1.
        /// </summary>
        private void OnPropertiesChanged_CheckElementPosition_Height(ref Rectangle rNew, Rectangle rOld, Rectangle rectContent, ArrayList valueOld, ArrayList valueNew)
        {
            if ((rOld.Top >= rectContent.Top && rOld.Top < rectContent.Bottom) && rNew.Bottom >= rectContent.Bottom)
            {
                valueOld.Add(rOld.Height);
                rNew.Height = rectContent.Bottom - rOld.Top - 1;
                valueNew.Add(rNew.Height);
            }
        }

        /// <summary>
        /// Applies only to elements named Table whose type name is VisuFbElemTable. Sub-elements
        /// still carrying Id -1 get this editor's UniqueId.
        /// </summary>
        private void OnPropertiesChanged_UpdateTableElement(IVisualElem elem)
        {
            if (!("Table".Equals(elem.ElementName) && "VisuFbElemTable".Equals(elem.TypeName)))
                return;
            IVisualElemList textElements = null;
            // IVisualElem23 gives all sub-elements. Otherwise IVisualElem8 gives the plain
            // sub-element list, and if neither interface is present nothing happens.
            IVisualElem23 extUsedElement = elem as IVisualElem23;
            if (extUsedElement != null)
                textElements = extUsedElement.GetAllSubElements();
            else
            {
                IVisualElem8 usedElement = elem as IVisualElem8;
                if (usedElement != null)
                    textElements = usedElement.GetSubElements();
            }
            if (textElements != null && textElements.Count > 0)
            {
                foreach (IVisualElem textElement in textElements)
                {
                    IVisualElem6 textElemExt6 = textElement as IVisualElem6;
                    if (textElemExt6 != null && -1 == textElemExt6.Id)
                        textElemExt6.Id = this.UniqueId;
                }
            }
        }

        /// <summary>
        /// The elements a property change applies to. With no element list there are none. Stored
        /// property view Ids take priority over the editor's current selection.
        /// </summary>
        private IEnumerable<IVisualElem> GetPropertiesChangedSelection()
        {
            if (CurrentVisualElemList == null)
                return new IVisualElem[] { };

            // When Guids are set of a PropertyView change, this set of Guids is used to identify the elements.
            // The Guids only refers to an element in the direct children level of the Visual Editor.
            // If the Editor changed its selection in the meantime, the selection may differ from the original selection.
            // Elements of a dynamic element may also be processed. This is the reason why the last GUIDs
            // are searched in the complete element hierarchy. (System elements are not replaced here!)
            if (_lastPropertyViewSelectedIds != null && _lastPropertyViewSelectedIds.Length > 0)
            {
                // A fresh flattened view is built for each Id and searched linearly. Only the
                // first match per Id is used, and Ids with no match are left out, so the result
                // can be shorter than the property view's node list.
                List<IVisualElem> selection = new List<IVisualElem>();
                foreach (Guid id in _lastPropertyViewSelectedIds)
                {
                    IFlatVisualElementList fel = APEnvironment.CreateFlatVisualElementWrapper();
                    fel.Initialize(CurrentVisualElemList);
                    foreach (IVisualElem visuElem in fel)
                    {
                        if (visuElem.Identification == id)
                        {
                            selection.Add(visuElem);
                            break;
                        }
                    }
                }
                return selection;
            }
            return CurrentVisualElemList.SelectedElements;
        }

        internal ScaledElementPropertiesCache ScaledElementProperties
        {
            get { return _offlineRenderer.ScaledElementPropertiesCache; }
        }

        /// <summary>
        /// Rebuilds the property view model when one is attached, then always raises the element
        /// list update, so the table and the property view stay in step.
        /// </summary>
        internal void UpdatePropertyView()
        {
            if (_propertyView != null)
            {
                _propertyView.UpdateModel();
            }

            RaiseVisualElemListUpdate();
        }

        /// <summary>
        /// Only property views that implement IPropertyViewEx3 can end an edit. The flag chooses
        /// between cancelling and committing the edit.
        /// </summary>
        private void EndPropertyViewEdit(bool bCancelEdit)
        {
            if (_propertyView != null && _propertyView is IPropertyViewEx3)
            {
                ((IPropertyViewEx3)_propertyView).SetEditPositionOffset(null, 0, 0, bCancelEdit);
            }
        }

        /// <summary>
        /// Create a ToolBox item from a IDataObject
        /// </summary>
        /// <param name="dataObject"></param>
        /// <returns></returns>
        private IToolBoxItem ToolBoxItemFromDataObject(IDataObject dataObject)
        {
            IToolBoxItem toolBoxItem = null;

            // Is dataObject assigned and an AP_EditorTools item
            if (dataObject != null && _toolBoxItems != null)
            {
                toolBoxItem = _toolBoxItems.ItemFromDataObject(dataObject);
            }
            return toolBoxItem;
        }

        private string StringFromDataObject(IDataObject dataObject)
        {
            string strFormatData = null;

            // The string is read only when the editor's selection format is present. Other drag
            // data yields null.
            if ((dataObject != null) && dataObject.GetDataPresent("AP_EditorSelectionData"))
            {
                strFormatData = (string)dataObject.GetData(typeof(string));
            }

            return strFormatData;
        }

        /// <summary>
        /// While an editor selection is dragged, the element under the cursor becomes the sole
        /// selection if it supports drag and drop. Over an element that does not support it, or
        /// over empty canvas, the drop effect is set to None, and over empty canvas the selection
        /// is also cleared.
        /// </summary>
        private void SelectElementDuringDrag(DragEventArgs dragEventArgs)
        {
            if (!string.IsNullOrEmpty(StringFromDataObject(dragEventArgs.Data)))
            {
                // Test if point is a ScrollUpDevice or a ScrollDownDevice
                Point pointToClient = new Point(dragEventArgs.X, dragEventArgs.Y);
                // Drag coordinates arrive in screen space. They are converted to client and then
                // to canvas coordinates before the hit test.
                Point pointClient = Control.PointToClient(pointToClient);
                Point pointControl = PointToCanvas(pointClient);
                IVisualElemList list = CurrentVisualElemList;
                int index = list.FindElement(pointControl.X, pointControl.Y);
                if (0 <= index)
                {
                    IVisualElem elem = list.GetVisualElem(index);
                    if (DnDManager.Instance.SupportsDnD(elem))
                    {
                        // Selection is changed and the canvas repainted only when needed, that is
                        // when the element is not selected yet or other elements are selected
                        // along with it.
                        if (!list[index].Selected || 1 != CurrentVisualElemList.SelectedElements.Length)
                        {
                            // Select actual element if not selected
                            SelectAll(false);
                            list[index].Selected = true;
                            Invalidate();
                        }
                    }
                    else
                    {
                        dragEventArgs.Effect = DragDropEffects.None;
                        return;
                    }
                }
                else
                {
                    SelectAll(false);
                    dragEventArgs.Effect = DragDropEffects.None;
                }
            }
        }

        public void InvalidateToolBox()
        {
            _toolBoxView?.InvalidateItems((IHasToolBoxItems)this);
        }

        /// <summary>
        /// Each read rebuilds the available items and stores them in _toolBoxItems. The selected
        /// item lookup, the pointer tool switch and the data object lookup all depend on that
        /// stored list.
        /// </summary>
        public IToolBoxItem[] ToolBoxItems
        {
            get
            {
                _toolBoxItems = VisualObjectManager.Singleton.GetAvailableToolBoxItems(this, false, _htAvailableTargetVisualElements, _htAdditionalAvailableTargetVisualElements,
                                                            _htNotAvailableTargetVisualElements, _htInverseAvailableTargetVisualElements, _visualInformationService2, 100, false);
                return _toolBoxItems.Items;
            }
        }

        public bool HasToolBoxItems
        {
            get
            {
                // The editor offers ordinary toolbox items only to a view that implements
                // IToolBoxView2 and is not a tag toolbox view.
                return (_toolBoxView is IToolBoxView2) && !(_toolBoxView is ITagToolBoxView);
            }
        }

        /// <summary>
        /// Returns selected visual element tool box item.
        /// </summary>
        /// <returns>selected ToolBox item</returns>
		private VisualElemToolBoxItem SelectedToolBoxItem
        {
            get
            {
                if (_toolBoxItems != null)
                {
                    return _toolBoxItems.SelectedItem(_toolBoxView);
                }
                return null;
            }
        }

        /// <summary>
        /// tool box item changed to _toolboxpointertool
        /// </summary>
        /// <param name="currentItem">object where tool box pointer tool should be located</param>
        private void SelectPointerTool(IToolBoxItem currentItem)
        {
            // Does nothing if _toolBoxItems has not been filled by ToolBoxItems yet.
            System.Diagnostics.Debug.Assert(currentItem != null, "currentItem != null");
            if (_toolBoxItems != null)
            {
                _toolBoxItems.SelectPointerTool(_toolBoxView, currentItem);
            }
        }

        #region IPropertyViewModelProvider Members

        [ApiConsumable]
        public IPropertyView PropertyView
        {
            get { return _propertyView; }
        }

        #endregion

        #region IHasOnlineMode Members

        public bool IsOnline()
        {
            // Both are needed: the online flag alone does not count without an online renderer.
            if (_onlineStateInfo.Online && _onlineRenderer != null)
                return true;
            return false;
        }

        #endregion

        /// <summary>
        /// OnNotifySelectedTabChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param> 
        private void VisualEditor_SelectedTabChanged(object sender, EventArgs e)
        {
            // Switching toolbox tabs moves the selection back to the pointer tool, but only when
            // some item is selected.
            IToolBoxItem selectedItem = _toolBoxView.SelectedItem;

            if (selectedItem != null)
            {
                SelectPointerTool(selectedItem);
            }
        }

        /// <summary>
        /// When another editor comes to the front, the offline renderer drops its cached target
        /// display size. Nothing happens without a front editor or before _compoundEditor is set.
        /// </summary>
        private void OnFrameActiveViewChanged(object sender, EventArgs e)
        {
            IEditorView editorViewInFront = ((IEngine)APEnvironment.Engine).Frame.EditorViewInFront;
            if (editorViewInFront != null)
            {
                if (editorViewInFront.Editor != null)
                {
                    if (_compoundEditor != null)
                    {
                        if (editorViewInFront.Editor != _compoundEditor)
                        {
                            Debug.Assert(_offlineRenderer != null, "_offlineRenderer != null");
                            _offlineRenderer.InvalidateTargetDisplaySize();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hooks callback functions to frame events
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // Subscribe to frame events
            ((IEngine)APEnvironment.Engine).Frame.ViewOpened += new ViewEventHandler(OnFrameViewOpened);
            ((IEngine)APEnvironment.Engine).Frame.ViewClosed += new ViewEventHandler(OnFrameViewClosed);
            // A property view already open is joined as one that opens now.
            foreach (IView view in ((IEngine)APEnvironment.Engine).Frame.GetViews(Guids.EffectivePropertyViewFactoryGuid))
                OnFrameViewOpened(this, new ViewEventArgs(view));

            // Only frames that implement IFrame8 report active view changes.
            if (((IEngine)APEnvironment.Engine).Frame is IFrame8)
                ((IFrame8)((IEngine)APEnvironment.Engine).Frame).ActiveViewChanged += new EventHandler(OnFrameActiveViewChanged);

            // Subscribe to object manager events
            APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectModified);
            APEnvironment.ObjectMgr.ObjectAdded += new ObjectEventHandler(OnObjectAdded);
            APEnvironment.ObjectMgr.ObjectRemoved += new ObjectRemovedEventHandler(OnObjectRemoved);

            APEnvironment.VisualizationStylesRepository.InstallationChanged += OnStylesInstallationChanged;
            APEnvironment.OptionStorage.OptionChanged += new _3S.ElreVia.Core.Options.OptionEventHandler(OnOptionChanged);

            APEnvironment.OnlineMgr.AfterApplicationDownload += OnAfterApplicationDownload;
            // Last step, run after all subscriptions. It starts the online mode adjustment
            // synchronously unless asynchronous online event handling is on.
            SafeAdaptOnlineMode(false, false);
        }

        /// <summary>
        /// In the asynchronous path _omitPainting is incremented before the work is queued and
        /// decremented after AdaptOnlineMode runs, so painting is held off meanwhile. In the
        /// synchronous path the counter is not touched.
        /// </summary>
        private void SafeAdaptOnlineMode(bool forceAsync, bool reconnect)
        {
            ExecuteOnlineAction(forceAsync,
                                () => AdaptOnlineMode(reconnect),
                                () => Interlocked.Decrement(ref _omitPainting),
                                () => Interlocked.Increment(ref _omitPainting)
                                );
        }

        /// <summary>
        /// Runs the task directly unless it is forced or asynchronous online handling is on. In
        /// that case the optional synchronous action runs first, and then the task and its
        /// follow-up are queued on the primary thread. The follow-up runs only in the queued path.
        /// </summary>
        private void ExecuteOnlineAction(bool forceAsync, Action taskToExecute, Action optTaskToExecuteAfterNormal, Action optSyncActionInCaseOfAsyncExecution)
        {
            Debug.Assert(taskToExecute != null, "action != null");
            if (forceAsync || AsyncEventOnlineHandling)
            {
                if (optSyncActionInCaseOfAsyncExecution != null)
                    optSyncActionInCaseOfAsyncExecution();

                ((IEngine)APEnvironment.Engine).InvokeInPrimaryThread(
                                    (VoidDelegate)(() =>
                                    {
                                        taskToExecute();
                                        if (optTaskToExecuteAfterNormal != null)
                                            optTaskToExecuteAfterNormal();
                                    }),
                                    new object[] { },
                                    true);
            }
            else
                taskToExecute();
        }

        private void OnAfterApplicationDownload(object sender, OnlineEventArgs e)
        {
            if (_onlineRenderer != null)
            {
                // Only a download of the application this online renderer shows causes a reset.
                // The editor goes offline first and then adapts to online mode again, directly
                // rather than through SafeAdaptOnlineMode.
                if (e.GuidObject == _onlineRenderer.ApplicationGuid)
                {
                    // If an application was downloaded try to update the displayed online mode
                    ChangeToOfflineMode();
                    AdaptOnlineMode(true);
                }
            }
        }

        private void OnOptionChanged(object sender, _3S.ElreVia.Core.Options.OptionEventArgs e)
        {
            // Only this one option key triggers a style refresh. Other option changes are ignored.
            if (e.OptionKey.Name == "{5A544FB7-B807-448a-AF2B-E87654D367AB}")
            {
                InvalidateStyles();
            }
        }

        private void OnStylesInstallationChanged(object sender, EventArgs e)
        {
            InvalidateStyles();
        }

        /// <summary>
        /// Read and written through OptionHelper rather than a field of this editor.
        /// </summary>
        [ApiConsumable]
        public string CategoryFilter {
            get
            {
                return OptionHelper.PropertyViewCategoryFilter;
            }
            set {
                OptionHelper.PropertyViewCategoryFilter = value;
            }
        }

        [ApiConsumable]
        public string DefaultCategory
        {
            get
            {
                // The default category is returned only when the current category list contains
                // it. Otherwise the result is an empty string, not null.
                if (_lstCategories != null)
                {
                    if (_lstCategories.Contains(SpecialVisuElemCategories.DefaultCategory))
                    {
                        return SpecialVisuElemCategories.DefaultCategory;
                    }
                }
                return "";
            }
        }
    }
}
