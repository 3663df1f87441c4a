/*
 * Routes mouse messages for the visualization editor canvas. Control points are converted to
 * canvas coordinates, and online the events go to the online renderer. Offline, the same messages
 * drive toolbox element creation, dragging one element's modify handle, inline editing, selection,
 * object dragging and area (rubber-band) selection, and each finished change is recorded as undo
 * actions. A MouseDown sets state in fields such as _createElemByMouse, _veModify, _dragInfo and
 * _elemsBeforeMove, and the following MouseMove and MouseUp messages read it. GetObjectToModify
 * swaps the cached read-only meta object for a modifiable one, carrying element edit states across
 * the swap, and returns null whenever editing is blocked; the mouse handling treats that null as
 * "stay read-only".
 */
using _3S.ElreVia.VisualEditor;
namespace PELTELOR.ElreVia.VisualEditor
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Xml;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;


    using _3S.ElreVia.Utilities;
    using _3S.ElreVia.Core;
    // using _3S.ElreVia.Core.Backup; // host namespace that nothing here uses (the stand-in has no type in it)
    using _3S.ElreVia.Core.Messages;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.Core.OnlineHelp;
    using _3S.ElreVia.Core.Printing;
    using _3S.ElreVia.DeviceObject;
    using _3S.ElreVia.Core.Views;
    using _3S.ElreVia.IECTextEditor;
    using _3S.ElreVia.ObjectManagerUtilities;
    using _3S.ElreVia.Online;
    using _3S.ElreVia.OnlineUI;
    using _3S.ElreVia.PropertyView;
    // using _3S.ElreVia.TextEditor; // host namespace that nothing here uses (the stand-in has no type in it)
    using _3S.ElreVia.MessageService;
    // using _3S.ElreVia.OutputView; // host namespace that nothing here uses (the stand-in has no type in it)
    // using _3S.ElreVia.OptionCategories; // host namespace that nothing here uses (the stand-in has no type in it)
    using _3S.ElreVia.UndoManager;
    using _3S.ElreVia.VisualElem;
    using _3S.ElreVia.VisualObject;
    using _3S.ElreVia.LibManObject;

    using _3S.ElreVia.ToolBox;

    /// <summary>
    /// Editor for visualization.
    /// </summary>
    public partial class VisualEditor : UserControl, IVisualEditor3
    {
        #region Methods (44)

        /// <summary>
        /// Gets the message kind and a point in control coordinates. Checks run in a fixed order,
        /// and the first one that applies returns: object copy shown, online mode, element creation
        /// running, handle modification running. Only after those does the message reach hover,
        /// selection and drag handling. The method may call itself once for a MouseDown that hit a
        /// modify handle.
        /// </summary>
        private void HandleMouse(MessageType mtType, Point mousePos)
        {
            // Shift sets bGlobalSelect and Ctrl sets bAdditiveSelect. The two flags are passed on
            // as selection modifiers, and also as rotate and ungroup switches further down.
            bool bGlobalSelect = false;
            bool bAdditiveSelect = false;

            // While an object copy is shown (CurrentVisualObject then returns the copy), all mouse
            // input is ignored, even the coordinate display.
            if (_objectCopy != null)
                return;

            // screen coordinates as after a standard control scrolling
            // visio canvas coordinates
            Point ptVisuEditor = PointToCanvas(mousePos);

            // Only MouseMove refreshes the coordinate text, and it uses canvas values, e.g. "X :
            // 120, Y : 45".
            if (mtType == MessageType.MouseMove)
            {
                // fill on the fly
                _stMousePosition = string.Format("X : {0}, Y : {1}", ptVisuEditor.X, ptVisuEditor.Y);
            }

            // The ungrouping feedback is cleared for every message. SetCursorAndUngroupInfo sets
            // it again only while an object move finds an ungroup target, so the feedback never
            // outlives the move that produced it.
            _offlineRenderer.UngroupingInfo.Reset();

            if (ShiftPressed) bGlobalSelect = true;
            if ((Control.ModifierKeys & Keys.Control) == Keys.Control) bAdditiveSelect = true;

            /////////////////////////////////////////////////////
            // Online
            if (_onlineRenderer != null && _onlineRenderer.Online)
            {
                // The online renderer gets canvas coordinates. Clicks and releases, but not moves,
                // boost the monitoring tick so the result appears without waiting a full interval.
                // The return keeps all offline editing below from running while online.
                _onlineRenderer.HandleMouse(mtType, ptVisuEditor.X, ptVisuEditor.Y);

                if (mtType != MessageType.MouseMove)
                    s_scheduler.Boost(new VisualScheduler.TimerTickDelegate(this.OnMonitoringTick));

                return;
            }
            /////////////////////////////////////////////////////
            // Offline
            int nElement = -1;
            Rectangle canvasRect = Rectangle.Empty;

            // An active creation session also receives the CreateInit message.
            if (mtType == MessageType.CreateInit)
            {
                if (_createElemByMouse != null)
                    _createElemByMouse.HandleMouseOnCreate(this, mtType, ptVisuEditor.X, ptVisuEditor.Y);
            }

            // System may still process a MouseDown event despite the input is disabled
            if (mtType == MessageType.MouseDown && _createElemByMouse == null)
            {
                // A MouseDown with a toolbox item selected and no creation running creates the
                // element at once and adds it to the list. It then opens a CreateElementByMouse
                // session that shapes the element with the mouse. _bInAddVisualElement blocks this
                // while another add is still running.
                VisualElemToolBoxItem tbItem = SelectedToolBoxItem;
                if (tbItem != null && !_bInAddVisualElement)
                {
                    int toolBoxCreatorUniqueId = UniqueId;
                    var vElem = VisualObjectManager.Singleton.CreateElementFromToolbox(tbItem, CurrentVisualObject.UniqueIdentifier, toolBoxCreatorUniqueId, EditorContext, false, _hotkeysProvider, CurrentHotkeysConfiguration);
                    AddVisualElement((IVisualElementCreator)null, vElem, false, true);
                    _createElemByMouse = new CreateElementByMouse(this, vElem, tbItem);
                }
            }

            
            // While a creation session exists it consumes every message, including the MouseDown
            // that opened it. Selection and dragging stay inactive until _createElemByMouse is
            // cleared elsewhere.
            if (_createElemByMouse != null)
            {
                _createElemByMouse.HandleMouseOnCreate(this, mtType, ptVisuEditor.X, ptVisuEditor.Y);
                return;
            }

            // _veModify is set when a MouseDown hits an element's modify handle (see the MouseDown
            // branch below). Every following message goes to that element until it reports that
            // the modification is finished.
            if (_veModify != null)
            {
                // Assure offline state
                if (GetObjectToModify() == null)
                {
                    // If the object cannot be opened for modification (modifications prevented,
                    // saving, protected, copy or online), the session is dropped. The cursor is
                    // recomputed at -1,-1, a position away from any element.
                    _veModify = null;
                    SetCurrentCursor(-1, -1, bGlobalSelect, bAdditiveSelect);
                    return;
                }

                // Remember position for undo command.
                if (mtType == MessageType.MouseDown)
                    _lastPositionInfo = (_veModify as IVisualElemUndoRedo)?.CreatePositionInfoObject();

                // Re-Read VisualElem list, because some actions may only push the element order backwards.
                _veModify = FindElementByIdentification(_veModify.Identification);
                // The element is found again by its Guid for every message, and a null result
                // silently ends the session because _veModify stays null.
                if (_veModify == null)
                    return;

                Point actualPos = System.Drawing.Point.Empty;

                // On MouseUp the old handle position is kept in actualPos before GetModifyPoint
                // overwrites _pElemPoint with the final one. These two points become the from and
                // to values of the undo action.
                if (mtType == MessageType.MouseUp)
                {
                    // Remember size.
                    actualPos = new Point(_pElemPoint.X, _pElemPoint.Y);
                    _veModify.GetModifyPoint(ref _nModifyPoint, ref _pElemPoint);
                }

                // Elements implementing IVisualElem8 return their own undo actions and a redraw
                // flag. When that flag is set, the older HandleMouse call below is skipped for
                // this message.
                bool redrawRequired = false;

                // The added interface is done to reduce the changes for non v3.5.13.0 elements, IVisualElem8 extents IVisualElem
                if (_veModify is IVisualElem8)
                {
                    IUndoableAction[] actions = ((IVisualElem8)_veModify).HandleMouse(this, mtType, ptVisuEditor.X, ptVisuEditor.Y, ref redrawRequired);
                    if (redrawRequired)
                    {
                        this.SetCurrentCursor(ptVisuEditor.X, ptVisuEditor.Y, bGlobalSelect, bAdditiveSelect);
                        UpdatePropertyView();
                    }
                    if (actions != null)
                        PerformUndoActions(actions, false);
                }

                // The older interface returns true once the element considers the modification
                // complete. Only then is one undo action built and the session closed; otherwise
                // _veModify stays set for the next message.
                if (!redrawRequired && _veModify.HandleMouse(this, mtType, ptVisuEditor.X, ptVisuEditor.Y))
                {
                    IUndoableAction[] actions = new IUndoableAction[1];

                    // A position snapshot action is preferred when the element supports
                    // IVisualElemUndoRedo and a snapshot was taken at MouseDown. Otherwise the
                    // handle-point action below is used.
                    object positionInfo = (_veModify as IVisualElemUndoRedo)?.CreatePositionInfoObject();
                    if (positionInfo != null && _lastPositionInfo != null)
                    {
                        actions[0] = new ModifyVisualElemPositionAction(this, this.FindElementId(_veModify), _lastPositionInfo, positionInfo);
                    }
                    else
                    {
                        // Traditional point modify action
                        ModifyPointAction moveMode = ModifyPointAction.Size;
                        // Ctrl gives Rotate, Ctrl+Shift gives RotateAbsolute, and no modifier or
                        // Shift alone keeps Size.
                        if (bAdditiveSelect)
                        {
                            moveMode = ModifyPointAction.Rotate;
                            if (bGlobalSelect)
                                moveMode = ModifyPointAction.RotateAbsolute;
                        }
                        actions[0] = new ModifyPointVisualElemAction(this, this.FindElementId(_veModify), actualPos, _pElemPoint, _nModifyPoint, actualPos, moveMode);
                    }
                    PerformUndoActions(actions, false);
                    _veModify = null;
                }
                // The property view is refreshed after every message of a modification session, so
                // sizes shown there follow the handle live.
                UpdatePropertyView();
                return;
            }

            // Plain hover with no object drag updates the status. The cursor is only recomputed
            // when no area drag is running either, so the area-drag cursor is kept.
            if (mtType == MessageType.MouseMove && _dragInfo.ObjectDrag == DragType.IDLE)
            {
                if (_dragInfo.AreaDrag == DragType.IDLE)
                    SetCurrentCursor(ptVisuEditor.X, ptVisuEditor.Y, bGlobalSelect, bAdditiveSelect);
                UpdateStatusByPos(ptVisuEditor.X, ptVisuEditor.Y, -1);
            }

            if (mtType == MessageType.MouseDown)
            {
                // If an open inline edit cannot be closed, the click is swallowed so the edit
                // stays active.
                if (this.CloseEdit() == false)
                    return; // don't select anything else
                // if there is a modify action
                IVisualElemList5 nestedList = CurrentVisualElemList as IVisualElemList5;
                // A nested list (IVisualElemList5) returns a number that is resolved with
                // FindElementById; a flat list's number is resolved with GetVisualElemToModify.
                // The same pairing is used for edit hits and drag hits below.
                if (nestedList != null)
                    nElement = nestedList.FindToModifyId(ptVisuEditor.X, ptVisuEditor.Y);
                else
                    nElement = CurrentVisualElemList.FindToModify(ptVisuEditor.X, ptVisuEditor.Y);

                // A non-negative result means the click hit a modify handle. Handles win over edit
                // and selection hits.
                if (nElement >= 0)
                {
                    // Assure offline state
                    if (GetObjectToModify() == null)
                    {
                        _veModify = null;
                        SetCurrentCursor(-1, -1, bGlobalSelect, bAdditiveSelect);
                        return;
                    }
                    // Once _veModify and the handle point are set, the same MouseDown is fed back
                    // in control coordinates. The modification branch above then handles it: it
                    // takes the undo snapshot and forwards the click to the element.
                    _veModify = nestedList != null ? FindElementById(nElement) : CurrentVisualElemList.GetVisualElemToModify(nElement);
                    _dragInfo.ObjectDrag = DragType.IDLE;
                    _veModify.GetModifyPoint(ref _nModifyPoint, ref _pElemPoint);
                    // have to handle this as MouseUp if not an edit element because
                    // it should not be changed in its position
                    HandleMouse(mtType, PointToControl(ptVisuEditor));
                    return;
                }

                // no change mode was active, but possibly an edit action
                if (nestedList != null)
                    nElement = nestedList.FindToEditId(ptVisuEditor.X, ptVisuEditor.Y, ref canvasRect);
                else
                    nElement = CurrentVisualElemList.FindToEdit(ptVisuEditor.X, ptVisuEditor.Y, ref canvasRect);
                // An editable element opens for inline edit only without Shift or Ctrl. With a
                // modifier the click falls through to normal selection, which matches the
                // IBeam-to-SizeAll cursor swap in SetCurrentCursor.
                if (nElement >= 0 && !bGlobalSelect && !bAdditiveSelect)
                {
                    _veEdit = nestedList != null ? FindElementById(nElement) : CurrentVisualElemList.GetVisualElemToModify(nElement);
                    // Everything is deselected first, so the edit target becomes the only selected
                    // element (and FirstSelected where IVisualElem15 supports it).
                    CurrentVisualElemList.SelectAll(false);

                    IVisualElem edit = _veEdit;
                    // An element whose type is not installed is reported as a warning instead of
                    // being selected, and _veEdit is cleared.
                    if (Utilities.IsElementInstalled(edit.TypeName))
                    {
                        _veEdit.Selected = true;
                        if (_veEdit is IVisualElem15)
                            ((IVisualElem15)_veEdit).FirstSelected = true;
                    }
                    else
                    {
                        _missingElementsReporting.ReportMissing(
                            _veEdit.ElementName,
                            this._metaObject.ProjectHandle,
                            this._metaObject.ObjectGuid,
                            Severity.Warning);
                        _veEdit = null;
                    }

                    CurrentVisualElemList.Select(this, ptVisuEditor.X, ptVisuEditor.Y, bGlobalSelect, bAdditiveSelect);
                    OpenEdit();
                    UpdatePropertyView();
                    this.Invalidate();
                    return;
                }


                // Select applies the click with its modifiers and returns whether an element was
                // hit. A miss leads to an area drag below.
                bool elementSelected = CurrentVisualElemList.Select(this, ptVisuEditor.X, ptVisuEditor.Y, bGlobalSelect, bAdditiveSelect);
                // always update visual element list, because selection around a container affects group objects
                this.RaiseVisualElemListUpdate();


                if (elementSelected)
                {
                    // The property viewer takes focus away, which 
                    // affects the saving mechanism badly when you mouse
                    // wheel scroll with module diagram, because we cannot save when the toolbox
                    // is focused, eventually.
                    (AssurePropertyViewShown() as IPropertyViewEx3)?.CheckEditorViewInFront();

                    // dragging is done
                    Rectangle rc = Rectangle.Empty;
                    // Pre-move rectangles are recorded only under a device image limit. They line
                    // up by index with SelectedElements, and MouseUp uses them only if the count
                    // still matches.
                    _elemsBeforeMove.Clear();
                    var selectedElements = CurrentVisualElemList.SelectedElements;
                    foreach (IVisualElem elem in selectedElements)
                    {
                        if (!Utilities.IsElementInstalled(elem.TypeName))
                        {
                            _missingElementsReporting.ReportMissing(
                                elem.ElementName,
                                this._metaObject.ProjectHandle,
                                this._metaObject.ObjectGuid,
                                Severity.Warning);
                        }

                        if(_offlineRenderer.IsDeviceImageLimit) {
                            elem.GetRect(ref rc, false, false);
                            _elemsBeforeMove.Add(rc);
                        }
                    }

                    // A single selected GroupBox is dragged only from its drag symbol. This is a
                    // DRAGGING_SYMBOL_WIDTH_AND_HIGHT square whose corner sits 10 right and 8
                    // above the group box's rect corner; e.g. a rect at (100,50) puts the symbol
                    // at (110,42). A click elsewhere in the box starts an area drag instead.
                    if( selectedElements.Length == 1 && selectedElements[0].ElementName.Equals("GroupBox") ) {
                        Rectangle selectionRect = Rectangle.Empty;
                        if(selectedElements[0] is IVisualElem15) {
                            ((selectedElements[0] as IVisualElem15) as IVisualElem13).GetRect(ref selectionRect, true, true, true);
                            selectionRect.Width = DRAGGING_SYMBOL_WIDTH_AND_HIGHT;
                            selectionRect.Height = DRAGGING_SYMBOL_WIDTH_AND_HIGHT;
                            selectionRect.X += 10;
                            selectionRect.Y += -8;
                        
                            if( !selectionRect.Contains(ptVisuEditor) ) {
                                elementSelected = false;
                            }
                        }
                    }
                }

                if (elementSelected)
                {
                    // An object drag remembers its start point; it only turns into a real move
                    // once the mouse passes DRAG_OFFSET.
                    _dragInfo.StartDrag(ptVisuEditor.X, ptVisuEditor.Y);
                    UpdateStatusByPos(ptVisuEditor.X, ptVisuEditor.Y, -1);
                }
                else
                {
                    // A click on empty canvas (or inside a GroupBox away from its symbol) starts
                    // rubber-band selection from this point.
                    _dragInfo.StartAreaDrag(ptVisuEditor.X, ptVisuEditor.Y);
                }
                UpdatePropertyView();
            } // MessageType.MouseDown
            else if (mtType == MessageType.MouseMove)
            {
                // The delta is measured from _dragInfo.XDrag/YDrag, and it is grid-snapped and
                // clamped only when it is not zero.
                if (_dragInfo.DuringDragOperation)
                {
                    ////////////////////////////////////
                    // DragMove computation
                    int nDragX = ptVisuEditor.X - _dragInfo.XDrag;
                    int nDragY = ptVisuEditor.Y - _dragInfo.YDrag;

                    if (nDragX != 0 || nDragY != 0)
                        GetGridOffset(ref nDragX, ref nDragY);

                    if (_dragInfo.ObjectDrag == DragType.START)
                    {
                        // The selection moves only after the snapped delta exceeds DRAG_OFFSET on
                        // one axis, so slight jitter after a click does not move anything. The
                        // first move is applied in the same message that switches the state to
                        // MOVE.
                        if (Math.Abs(nDragX) > DRAG_OFFSET || Math.Abs(nDragY) > DRAG_OFFSET)
                        {
                            _dragInfo.ObjectDrag = DragType.MOVE;
                            // Assure offline state
                            if (GetObjectToModify() == null)
                            {
                                SetCurrentCursor(-1, -1, bGlobalSelect, bAdditiveSelect);
                                _dragInfo.ResetDrag();
                                return;
                            }
                            OffsetSelectionInElementList(nDragX, nDragY, bGlobalSelect, mtType);
                            _dragInfo.IncrementObjectDrag(nDragX, nDragY);

                            int elementId = -1;

                            IVisualElemList5 nestedList = CurrentVisualElemList as IVisualElemList5;
                            if (nestedList != null)
                                elementId = nestedList.FindElementId(ptVisuEditor.X, ptVisuEditor.Y);
                            else
                                elementId = CurrentVisualElemList.FindElement(ptVisuEditor.X, ptVisuEditor.Y);

                            if (elementId < 0)
                            {
                                canvasRect.X = ptVisuEditor.X;
                                canvasRect.Y = ptVisuEditor.Y;
                            }
                            else
                            {
                                if (nestedList != null)
                                    FindElementById(elementId).GetRect(ref canvasRect, false, false);
                                else
                                    CurrentVisualElemList.GetVisualElem(elementId).GetRect(ref canvasRect, false, false);
                            }

                            UpdateStatusByPos(canvasRect.X, canvasRect.Y, elementId);
                        }
                    }
                    else if (_dragInfo.ObjectDrag == DragType.MOVE)
                    {
                        if (nDragX != 0 || nDragY != 0)
                        {
                            // Further moves are dropped while the meta object is not held for
                            // modification.
                            if (_metaObject == null || !_metaObject.IsToModify)
                                return;

                            OffsetSelectionInElementList(nDragX, nDragY, bGlobalSelect, mtType);
                            _dragInfo.IncrementObjectDrag(nDragX, nDragY);

                            int elementId = CurrentVisualElemList.FindElement(ptVisuEditor.X, ptVisuEditor.Y);
                            if (elementId < 0)
                            {
                                canvasRect.X = ptVisuEditor.X;
                                canvasRect.Y = ptVisuEditor.Y;
                            }
                            else
                            {
                                CurrentVisualElemList.GetVisualElem(elementId).GetRect(ref canvasRect, false, false);
                            }
                            UpdateStatusByPos(canvasRect.Left, canvasRect.Top, elementId);
                        }
                        // Pressing also Ctrl creates a visual feedback if new elems should be
                        // added. This has a known weakness with multi-selections,
                        // ungroup is basically checked with the top-level objects,
                        // only. 
                        SetCursorAndUngroupInfo(ptVisuEditor.X, ptVisuEditor.Y, bGlobalSelect, bAdditiveSelect);
                    } // if (_dragInfo.ObjectDrag == DragType.MOVE)

                    // An area drag goes from START to MOVE on its first mouse move; after that
                    // each move updates the selection rectangle.
                    if (_dragInfo.AreaDrag == DragType.START)
                        _dragInfo.StartMoveAreaDrag(ptVisuEditor.X, ptVisuEditor.Y);
                    else if (_dragInfo.AreaDrag == DragType.MOVE)
                        _dragInfo.MoveAreaDrag(ptVisuEditor.X, ptVisuEditor.Y);
                } // if (_dragInfo.DuringDragOperation)

                // Auto-scrolling runs for object drags and area drags alike, whenever the pointer
                // has left the control.
                if (_dragInfo.DuringDragOperation)
                {
                    // Version 3.5.14.0, we have to perform auto scrolling manually, because the MouseDownEvent
                    // will be not issued via BeginInvoke(), which would not reset the flag yet.
                    this.MaybePerformAutoScroll(PointToControl(ptVisuEditor));
                }

            } // MessageType.MouseMove
            else if (mtType == MessageType.MouseUp)
            {
                bool bRedrawSceneRequired = false;

                // MouseUp with an object move in progress applies the last snapped delta, then
                // rebuilds the end point from XDrag plus that delta. The recorded end therefore
                // sits on the grid, not at the raw mouse position.
                if (_dragInfo.ObjectDrag == DragType.MOVE)
                {
                    // do finish dragging
                    _dragInfo.ObjectDrag = DragType.IDLE;

                    int nDragX = ptVisuEditor.X - _dragInfo.XDrag;
                    int nDragY = ptVisuEditor.Y - _dragInfo.YDrag;

                    GetGridOffset(ref nDragX, ref nDragY);

                    OffsetSelectionInElementList(nDragX, nDragY, bGlobalSelect, mtType); // do the final shift

                    ptVisuEditor.X = _dragInfo.XDrag + nDragX;
                    ptVisuEditor.Y = _dragInfo.YDrag + nDragY;

                    Point ptCorrectedEnd = ptVisuEditor;

                    IVisualElem[] elems = CurrentVisualElemList.SelectedElements;
                    IUndoableAction[] undoActions = new IUndoableAction[elems.Length];
                    MoveVisualElemAction moveAction = null;

                    // Add Undo action
                    for (int i = 0; i < elems.Length; i++)
                    {
                        var elem = elems[i];

                        //
                        // Limit the movement to the maximum allowed image-area size for the device
                        //
                        if(_offlineRenderer.IsDeviceImageLimit && _elemsBeforeMove.Count == elems.Length) {
                            nDragX = CheckHorizontalMoving(ptVisuEditor.X - _dragInfo.XStart, _elemsBeforeMove[i], _offlineRenderer.DeviceImageSize);
                            nDragY = CheckVerticalMoving(ptVisuEditor.Y - _dragInfo.YStart, _elemsBeforeMove[i], _offlineRenderer.DeviceImageSize);
                            ptCorrectedEnd.X = _dragInfo.XStart + nDragX;
                            ptCorrectedEnd.Y = _dragInfo.YStart + nDragY;
                        }

                        moveAction = new MoveVisualElemAction(this, this.FindElementId(elem), new Point(_dragInfo.XStart, _dragInfo.YStart), ptCorrectedEnd);
                        undoActions[i] = moveAction;
                    }
                    // force to perform a redraw after finishing the movement
                    bRedrawSceneRequired = true;
                    // All move actions are passed to PerformUndoActions together, and afterwards
                    // grouping or ungrouping is decided by where the selection was dropped.
                    PerformUndoActions(undoActions, false); // also causes an XmlChanged event

                    GroupOrUngroupIfNecessary(bGlobalSelect);
                }
                // Area selection selects by the final rectangle, with Shift passed on. It then
                // deselects any element whose type is not installed.
                if (_dragInfo.AreaDrag == DragType.MOVE)
                {
                    _dragInfo.FinishAreaDrag(ptVisuEditor.X, ptVisuEditor.Y);
                    Rectangle rc = _dragInfo.SelectionRect;
                    CurrentVisualElemList.SelectRect(ref rc, bGlobalSelect);
                    CheckSelectionForInstalledElements();
                    bRedrawSceneRequired = true;
                }
                // The drag state is reset on every MouseUp, including a plain click that never
                // moved.
                _dragInfo.ResetDrag();
                if (bRedrawSceneRequired)
                {
                    UpdatePropertyView();
                    this.Invalidate();
                    this.Update();
                }
            } // MessageType.MouseUp
        }

        /// <summary>
        /// Scrolls at most once every 50 ms, by the distance the pointer lies outside the client
        /// area. For example, with Width 800 and X 830, xOff is 30. The AutoScrollPosition getter
        /// returns negative values while the setter takes positive ones, hence the negation.
        /// </summary>
        private void MaybePerformAutoScroll(Point mousePosition)
        {
            // Keep timeout 50ms roughly like default DoDragDrop in winforms
            if (Utilities.TickCount - _lastAutoScrollTime < 50)
                return;

            int xOff = 0;
            int yOff = 0;

            // Have to simulate AutoScroll; before the generic MouseDown handler was
            // executed outside the message queue, but now we do it inline.
            if (mousePosition.X < 0)
                xOff = mousePosition.X;
            else if (mousePosition.X > this.Width)
                xOff = mousePosition.X - this.Width;

            if (mousePosition.Y < 0)
                yOff = mousePosition.Y;
            else if (mousePosition.Y > this.Height)
                yOff = mousePosition.Y - this.Height;

            if (xOff != 0 || yOff != 0)
            {
                var old = new Point(-this.AutoScrollPosition.X, -this.AutoScrollPosition.Y);
                var newPos = new Point(old.X + xOff, old.Y + yOff);

                this.AutoScrollPosition = newPos;
                // The timestamp is only refreshed when a scroll actually happened, so the next
                // outside position can scroll at once after a pause.
                _lastAutoScrollTime = Utilities.TickCount;
            }
        }

        /// <summary>
        /// Checks offline-selection for installed elements and deselects those who are not installed.
        /// </summary>
        private void CheckSelectionForInstalledElements()
        {
            // check selection if allowed
            foreach (IVisualElem elem in CurrentVisualElemList.SelectedElements)
                RecursiveCheckSelectionForInstalledElements(elem);
        }

        /// <summary>
        /// Deselects and reports each element whose type is not installed, then descends into
        /// nested elements whether or not the parent was deselected, so hidden children are checked
        /// as well.
        /// </summary>
        private void RecursiveCheckSelectionForInstalledElements(IVisualElem elem)
        {
            Debug.Assert(elem != null);

            if (!Utilities.IsElementInstalled(elem.TypeName))
            {
                elem.Selected = false;
                _missingElementsReporting.ReportMissing(
                    elem.ElementName,
                    this._metaObject.ProjectHandle,
                    this._metaObject.ObjectGuid,
                    Severity.Warning);
            }

            IVisualElem5 nestedElementsElem;
            IVisualElem[] nestedElements;
            if (Utilities.IsNestedElement(elem, out nestedElementsElem, out nestedElements))
            {
                foreach (IVisualElem nestedElement in nestedElements)
                    this.RecursiveCheckSelectionForInstalledElements(nestedElement);
            }
        }

        /// <summary>
        /// Gets the X and Y-Offset for the given offset, including only complete gid-sizes,
        /// returns the smallest offset, if the pixel offset is within the middle.
        /// </summary>
        /// <param name="xOff">Horizontal offset.</param>
        /// <param name="yOff">Vertical offset.</param>
        private void GetGridOffset(ref int xOff, ref int yOff)
        {
            // make sure that it is only at the visible area
            bool bGridActive = OptionHelper.GridActive;
            // First the offset is limited on each axis. Moving left or up stops (offset 0) if the
            // surrounding rect would pass -5000. Moving right or down stops if the rect's far edge
            // would pass the display size divided by _fZoomFactor. A blocked axis is zeroed rather
            // than shortened.
            int nSize = OptionHelper.GridSize;
            Rectangle rc = Rectangle.Empty;

            GetSurroundingRect(ref rc);
            if (xOff < 0 && rc.X + xOff < -5000)
                xOff = 0;
            if (yOff < 0 && rc.Y + yOff < -5000)
                yOff = 0;
            if (xOff > 0)
            {
                if (rc.X + rc.Width + xOff > this.DisplayRectangle.Width / _fZoomFactor)
                    xOff = 0;
            }
            if (yOff > 0)
            {
                if (rc.Y + rc.Height + yOff > this.DisplayRectangle.Height / _fZoomFactor)
                    yOff = 0;
            }
            // Snapping needs the grid switched on, a grid size above 1 and an element list. The
            // selection's new corner is rounded to the nearest grid line, and the offset becomes
            // the distance to it.
            if (bGridActive && nSize > 1 && CurrentVisualElemList != null)
            {
                Rectangle rcSelection = Rectangle.Empty;

                CurrentVisualElemList.GetSelectionRect(ref rcSelection);
                /////////////////////////////////////////////////
                // gets the correct x-position after the move...
                {
                    // Example with grid 10: selection X 23 and xOff 5 give nX 28 and nXN 20. Since
                    // 8 > 2 the corner goes to 30, so xOff becomes 7. An exact midpoint such as 25
                    // rounds down to 20.
                    int nX = rcSelection.X + xOff, nXN = (nX / nSize) * nSize;
                    if (nX - nXN > nXN + nSize - nX)
                        nX = nXN + nSize;
                    else
                        nX = nXN;
                    xOff = nX - rcSelection.X;
                }
                /////////////////////////////////////
                // gets the correct y-position
                {
                    int nX = rcSelection.Y + yOff, nXN = (nX / nSize) * nSize;
                    if (nX - nXN > nXN + nSize - nX)
                        nX = nXN + nSize;
                    else
                        nX = nXN;
                    yOff = nX - rcSelection.Y;
                }
            }
        }

        /// <summary>
        /// Updates the surface status bar.
        /// </summary>
        /// <param name="x">X-Coordinate of element/mouse.</param>
        /// <param name="y">Y-Coordinate of element/mouse.</param>
        /// <param name="nElement">above element id.</param>
        private void UpdateStatusByPos(int x, int y, int nElement)
        {
        }

        /// <summary>
        /// Determines the mouse cursor style for the given location.
        /// </summary>
        /// <param name="x">X-Coordinate of mouse.</param>
        /// <param name="y">Y-Coordinate of mouse.</param>
        /// <param name="bShift">Shift pressed.</param>
        /// <param name="bControl">Control pressed.</param>
        private void SetCursorAndUngroupInfo(int x, int y, bool bShift, bool bControl)
        {
            // The two callbacks only raise flags; the ungroup callback also stores the group and
            // affected elements so the renderer can show them. With both flags set, grouping wins:
            // the cursor is PanAdd, not PanRemove.
            bool doUngroup = false;
            bool doGroup = false;

            // Can be grouped if VisualElementList(ok) and IGroupable
            this.CheckForGroupUngroupAction(bShift,
                (group, affectedElements) => { doGroup = true; },
                 (group, affectedElements, moveOnly) =>
                 {
                     doUngroup = true;
                     _offlineRenderer.UngroupingInfo.Set(group, affectedElements);
                 });

            this.SetCurrentCursor(x, y, doGroup || doUngroup, doUngroup && !doGroup, bShift, bControl);
        }

        /// <summary>
        /// Determines the mouse cursor style for the given location.
        /// </summary>
        /// <param name="x">X-Coordinate of mouse.</param>
        /// <param name="y">Y-Coordinate of mouse.</param>
        /// <param name="bShift">Shift pressed.</param>
        /// <param name="bControl">Control pressed.</param>
        private void SetCurrentCursor(int x, int y, bool bShift, bool bControl)
        {
            this.SetCurrentCursor(x, y, false, false, bShift, bControl);
        }


        /// <summary>
        /// The element list picks the base cursor. An IBeam turns into SizeAll under Shift or Ctrl,
        /// because such a click selects instead of editing. During an object drag a pan cursor
        /// replaces it, and a null cursor falls back to UpArrow.
        /// </summary>
        private void SetCurrentCursor(int x, int y, bool groupOrUngroup, bool ungroup, bool bShift, bool bControl)
        {
            System.Windows.Forms.Cursor cr;

            CursorState cs = CursorState.Normal;
            cr = CurrentVisualElemList.GetCursor(x, y, ref cs);

            if (cr == System.Windows.Forms.Cursors.IBeam && (bShift | bControl))
                cr = System.Windows.Forms.Cursors.SizeAll;

            // use pan cursor when moving objects
            if (_dragInfo.ObjectDrag != DragType.IDLE)
            {
                if (groupOrUngroup)
                {
                    cr = ungroup ? VisuCursors.PanRemove : VisuCursors.PanAdd;
                }
                else
                {
                    cr = VisuCursors.Pan;
                }
            }

            if (cr == null)
                cr = System.Windows.Forms.Cursors.UpArrow;
            Cursor = cr;
        }

        #endregion Methods

        #region Properties (5)

        /// <summary>
        /// The visual element list of the current object.
        /// </summary>
        internal IVisualElemList CurrentVisualElemList
        {
            // Has no cache: each access goes through CurrentVisualObject, so it follows any swap
            // between read and modify objects.
            get
            {
                return this.CurrentVisualObject.VisualElemList;
            }
        }

        /// <summary>
        /// The output (editable or readable) object controlled by this editor.
        /// </summary>
        public IVisualObject CurrentVisualObject
        {
            // The object copy, when present, always wins. Otherwise the meta object is loaded on
            // demand, and the object is resolved through _objectAccess on each call.
            get
            {
                if (_objectCopy != null)
                    return _objectCopy;

                Debug.Assert(!_duringSelectOnlineState, "see comment on _duringSelectOnlineState");

                GetObjectToRead();

                Debug.Assert(_metaObject != null);
                Debug.Assert(_objectAccess != null);

                return _objectAccess.GetObject(_metaObject);
            }
        }

        /// <summary>
        /// The meta object hold by this object
        /// </summary>
        public IMetaObject CurrentVisualMetaObject
        {
            get
            {
                return _metaObject;
            }
            set
            {
                _metaObject = value;
            }
        }

        /// <summary>
        /// Retrieve the object to read.
        /// </summary>
        /// <returns>The object to read.</returns>
        public IMetaObject GetObjectToRead()
        {
            // Loads lazily: only the first call creates the access helper and fetches a read-only
            // meta object. Later calls return whatever _metaObject holds, which may already be the
            // modifiable one set by GetObjectToModify.
            if (_metaObject == null)
            {
                _objectAccess = new VisualObjectAccess(this);
                _metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
            }
            return _metaObject;
        }
        /// <summary>
        /// Returns true when the element's Guid is among the ids last shown in the property view; a
        /// null or empty list gives false.
        /// </summary>
        private bool IsSelectedElemForPropertyView(IVisualElem elem)
        {
            if (_lastPropertyViewSelectedIds == null || _lastPropertyViewSelectedIds.Length == 0)
                return false;
            foreach (Guid elemId in _lastPropertyViewSelectedIds)
            {
                if (elemId == elem.Identification)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Collects the edit state of each selected or property-view element, keyed by Guid, and
        /// walks nested elements depth-first. An element that is not IVisualElem6 stops the walk
        /// for its whole subtree. A repeated Guid makes Dictionary.Add throw, which
        /// GetObjectToModify's catch turns into null.
        /// </summary>
        private void HandleAddEditStateRecursive(IVisualElem6 elem, Dictionary<Guid, IVisualElemEditState> dictEditStates)
        {
            if (elem == null)
                return;

            // New since v3.5.13.70
            if (elem.Selected || IsSelectedElemForPropertyView(elem))
                dictEditStates.Add(elem.Identification, elem.EditState);

            if (elem.NestedElements != null && elem.NestedElements.Length > 0)
            {
                foreach (IVisualElem nestedElem in elem.NestedElements)
                {
                    HandleAddEditStateRecursive(nestedElem as IVisualElem6, dictEditStates);
                }
            }
        }

        /// <summary>
        /// Puts saved edit states back onto elements whose Guid matches; elements without a saved
        /// state keep their current one.
        /// </summary>
        private void HandleSetEditStateRecursive(IVisualElem6 elem, Dictionary<Guid, IVisualElemEditState> dictEditStates)
        {
            if (elem == null)
                return;

            IVisualElemEditState state;
            if (dictEditStates.TryGetValue(elem.Identification, out state))
                elem.EditState = state;

            if (elem.NestedElements != null && elem.NestedElements.Length > 0)
            {
                foreach (IVisualElem nestedElem in elem.NestedElements)
                {
                    HandleSetEditStateRecursive(nestedElem as IVisualElem6, dictEditStates);
                }
            }
        }

        /// <summary>
        /// Retrieve the object for modification in offline mode.
        /// </summary>
        /// <returns>The object to modify.</returns>
        public IMetaObject GetObjectToModify()
        {
            // Runs its checks in order: blocking flags, generated-object protectors, an already
            // modifiable cached object, online mode. Only after all of them does it swap to a
            // modifiable object. Any exception along the way gives null, the same answer as "not
            // allowed".
            try
            {
                if (_bPreventModifications)
                    return null;

                if (_objectCopy != null)
                    return null;

                if (_bDuringSave)
                    return null;

                // Retrieve the MetaObject to get device information
                IMetaObject metaObject = _metaObject != null ? _metaObject : APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);

                // IGeneratedObjectProtector
                if (metaObject.Object is IGenerateableObject)
                {
                    // Protectors are asked one at a time, and the first one that sets an Exception
                    // vetoes the edit.
                    MetaObjectCancelEventArgs metaObjectCancel = new MetaObjectCancelEventArgs(metaObject);

                    foreach (IGeneratedObjectProtector protector in APEnvironment.GeneratedObjectProtectors)
                    {
                        protector.CheckPermissionToModify(this.Editor, metaObjectCancel);
                        if (metaObjectCancel.Exception != null)
                        {
                            // editing is not allowed,
                            return null;
                        }
                    }
                }

                // Fast path: once the cached meta object is modifiable it is returned directly,
                // without collecting edit states again.
                if (_metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
                    return _metaObject;

                if (this.IsOnline())
                    return null;

                #region Add EditStates for Elements
                // Edit states are read from the current object's elements before the swap. After
                // the swap they are written onto the elements of the newly fetched modifiable
                // object, so selection and edit states carry over.
                Dictionary<Guid, IVisualElemEditState> dictEditStates = new Dictionary<Guid, IVisualElemEditState>();
                GetObjectToRead();
                if (_metaObject != null)
                {
                    foreach (IVisualElem elem in CurrentVisualElemList)
                    {
                        HandleAddEditStateRecursive(elem as IVisualElem6, dictEditStates);
                    }
                }
                #endregion

                // Erase EditorContext (Possible changed variables)
                _editorCtx = null;

                // From here on _metaObject is the modifiable object, which later GetObjectToRead
                // calls and CurrentVisualObject also return.
                _metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);

                #region Set EditStates for Elements
                foreach (IVisualElem elem in CurrentVisualElemList)
                {
                    HandleSetEditStateRecursive(elem as IVisualElem6, dictEditStates);
                }
                #endregion
                // After the swap the editor attaches to element changes and brings the language
                // model Guids up to date.
                this.AttachToElementChanges();

                // Version 3.5.11 the language model guid info does not get up-to-date, but we need 
                // it for example for undo creation.
                AssureLanguageModelGuidsUpToDate();

                return _metaObject;
            }
            catch
            {
                return null; // ignore
            }
        }

        /// <summary>
        /// Runs only on a modifiable meta object, as the assertions state. Objects without
        /// IVisualObject5 or a guid info of version 2 are left unchanged.
        /// </summary>
        private void AssureLanguageModelGuidsUpToDate()
        {
            Debug.Assert(_metaObject != null, "_metaObject != null");
            Debug.Assert(_metaObject.IsToModify, "_metaObject.IsToModify");

            IVisualObject5 visuObj5 = _metaObject.Object as IVisualObject5;
            IVisualizationLanguageModelGuidInfo2 langModelGuidInfo2 = visuObj5?.LanguageModelGuidInfo as IVisualizationLanguageModelGuidInfo2;
            if (langModelGuidInfo2 != null)
                langModelGuidInfo2.AssureAllNecessaryGuidsAvailable();
        }
        #endregion Properties
    }
}
