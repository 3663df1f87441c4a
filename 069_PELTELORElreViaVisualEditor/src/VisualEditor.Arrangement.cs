// using _3S.ElreVia.Compiler; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.Controls;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.OnlineHelp;
using _3S.ElreVia.Core.Printing;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.ImagePool;
using _3S.ElreVia.MessageService;
using _3S.ElreVia.ObjectManagerUtilities;
using _3S.ElreVia.OnlineUI;
using _3S.ElreVia.PInvoke;
using _3S.ElreVia.PropertyView;
using _3S.ElreVia.PropertyView2;
using _3S.ElreVia.ToolBox;
using _3S.ElreVia.TrendRecordingObjects;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.VisualElem;
// using PELTELOR.ElreVia.VisualEditor.Commands; // namespace of the part that holds no class (nothing here uses it)
// using PELTELOR.ElreVia.VisualEditor.Printing; // namespace of the part that holds no class (nothing here uses it)
using PELTELOR.ElreVia.VisualElemRepository;
using _3S.ElreVia.VisuGenerated;
// using _3S.ElreVia.VisuGenerated.ResObject; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.WebBrowserIntegration;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using _3S.ElreVia.VisualEditor;
namespace PELTELOR.ElreVia.VisualEditor {
	/// <summary>
	/// Represents the visual editor (i.e. the WYSIWYG editor for the
	/// visualization elements in a visualization.)
	/// </summary>
	public partial class VisualEditor : UserControl, IVisualEditor3, IVisualEditorCopyPasteCounter {

		#region Make Spacing

		/// <summary>
		/// Rearranges the selected elements along one axis and records every move as one undo step.
		/// The first pass measures each element and finds the outer edges and the summed extent
		/// along the axis. The elements are then sorted by their centres, and each one is moved by
		/// an offset that depends on the command. Elements whose offset works out to zero get no
		/// action.
		/// </summary>
		public void MakeSpacing(VisualCommandType vcType) {
			if(null == GetObjectToModify())
				return;

			// minValue and maxValue end up as the outermost start and end edges of the selection
			// on the chosen axis. totalSpace is the sum of the element extents on that axis, so
			// maxValue - minValue - totalSpace is the free space between them.
			int minValue = int.MaxValue,
				maxValue = int.MinValue,
				totalSpace = 0,
				nGuidPos = 0;
			Rectangle rect = Rectangle.Empty;
			IVisualElem[] visElems = CurrentVisualElemList.SelectedElements;
			List<PositionAndElement> lstPosElem = new List<PositionAndElement>();
			// There is one slot per selected element, indexed by sorted position. Slots of
			// elements that do not move stay null, and PerformUndoActions skips null entries.
			IUndoableAction[] undoActions = new IUndoableAction[CurrentVisualElemList.SelectionCount];

			//Calculate total and available space.
			foreach(IVisualElem elem in visElems) {
				if(elem is IVisualElem13) {
					((IVisualElem13)elem).GetRect(ref rect, false, true, true);
				} else
					elem.GetRect(ref rect, false, true);

				switch(vcType) {
					case VisualCommandType.MakeVerticalSpacingEqual:
					case VisualCommandType.IncreaseVerticalSpacing:
					case VisualCommandType.DecreaseVerticalSpacing:
					case VisualCommandType.RemoveVerticalSpacing:
						if(minValue > rect.Y)
							minValue = rect.Y;
						if(maxValue < rect.Y + rect.Height)
							maxValue = rect.Y + rect.Height;

						totalSpace += rect.Height;
						// The key is the element centre, so sorting places elements in their
						// visual order even when they differ in size.
						lstPosElem.Add(new PositionAndElement(rect.Y + rect.Height / 2, elem));
						break;
					case VisualCommandType.MakeHorizontalSpacingEqual:
					case VisualCommandType.IncreaseHorizontalSpacing:
					case VisualCommandType.DecreaseHorizontalSpacing:
					case VisualCommandType.RemoveHorizontalSpacing:
						if(minValue > rect.X)
							minValue = rect.X;

						if(maxValue < rect.X + rect.Width)
							maxValue = rect.X + rect.Width;

						totalSpace += rect.Width;
						lstPosElem.Add(new PositionAndElement(rect.X + rect.Width / 2, elem));
						break;
				}
			}

			//Sort list with objects.
			lstPosElem.Sort(new PositionComparer());

			//Calculate new elem spacing
			float spacing = (float)(maxValue - minValue - totalSpace) / (float)(CurrentVisualElemList.SelectionCount - 1);
			// nClosestRefItem is the sorted index of the element that stays in place. It remains 0
			// for the equal-spacing commands and when visElems[0] is not found.
			int nClosestRefItem = 0;
			// linePosition is a running cursor that moves along the axis during equal spacing. It
			// starts at the outer start edge and advances past each element and its gap.
			int linePosition = minValue;

			//Find the element that stays still.
			if(vcType == VisualCommandType.IncreaseVerticalSpacing ||
				vcType == VisualCommandType.DecreaseVerticalSpacing ||
				vcType == VisualCommandType.IncreaseHorizontalSpacing ||
				vcType == VisualCommandType.DecreaseHorizontalSpacing ||
				vcType == VisualCommandType.RemoveHorizontalSpacing ||
				vcType == VisualCommandType.RemoveVerticalSpacing) {
				// The first entry of SelectedElements serves as the anchor, and the other elements
				// move relative to its sorted index.
				for(nGuidPos = 0; nGuidPos < lstPosElem.Count; nGuidPos++) {
					if(lstPosElem[nGuidPos].Element == visElems[0]) {
						nClosestRefItem = nGuidPos;
						break;
					}
				}
			}		

			//Actually move the elements.
			for(nGuidPos = 0; nGuidPos < lstPosElem.Count; nGuidPos++) {
				PositionAndElement current = lstPosElem[nGuidPos];
				// The flags given to GetRect here differ from the measuring pass above. rect holds
				// this element's position and is later used as the start point of its move.
				if(current.Element is IVisualElem13) {
					((IVisualElem13)current.Element).GetRect(ref rect, false, false, true);
				} else
					current.Element.GetRect(ref rect, false, false);

				//In case we make the spacing equal, the first and last element have to be in the 
				//same position as before. No need to check for others.
				if(vcType == VisualCommandType.MakeVerticalSpacingEqual ||
					vcType == VisualCommandType.MakeHorizontalSpacingEqual) {
					// The outer elements keep their place; only the cursor advances past them.
					// Example, vertical: A(y 0, h 10), B(y 15, h 10), C(y 50, h 10). This gives
					// min 0, max 60, total 30 and spacing (60-0-30)/2 = 15. A leaves the cursor at
					// 10. B gets offset -(15-(10+15)) = 10 and moves to y 25, which makes both
					// gaps 15. C stays.
					if(nGuidPos == 0 || nGuidPos == lstPosElem.Count - 1) {
						if(vcType == VisualCommandType.MakeVerticalSpacingEqual)
							linePosition += rect.Height;
						else
							linePosition += rect.Width;

						continue;
					}
				}

				int offsetX = 0, offsetY = 0;
				switch(vcType) {
					case VisualCommandType.MakeVerticalSpacingEqual:
						// The offset places the element's start at cursor plus spacing. The
						// spacing is truncated to int, so with fractional spacing the rounding
						// remainder collects in the last gap.
						offsetY = (rect.Y - (int)(linePosition + spacing)) * -1;
						linePosition += rect.Height + (int)spacing;
						break;
					case VisualCommandType.MakeHorizontalSpacingEqual:
						offsetX = (rect.X - (int)(linePosition + spacing)) * -1;
						linePosition += rect.Width + (int)spacing;
						break;
					case VisualCommandType.IncreaseVerticalSpacing:
						// Each element moves by one unit per sorted position away from the anchor.
						// With the anchor at index 1 of four elements, the offsets are -1, 0, 1
						// and 2, so every gap grows by 1. The Decrease cases use the opposite
						// sign.
						if(nGuidPos != nClosestRefItem)
							offsetY = nGuidPos - nClosestRefItem;
						break;
					case VisualCommandType.DecreaseVerticalSpacing:
						if(nGuidPos != nClosestRefItem)
							offsetY = nClosestRefItem - nGuidPos;
						break;
					case VisualCommandType.IncreaseHorizontalSpacing:
						if(nGuidPos != nClosestRefItem)
							offsetX = nGuidPos - nClosestRefItem;
						break;
					case VisualCommandType.DecreaseHorizontalSpacing:
						if(nGuidPos != nClosestRefItem)
							offsetX = nClosestRefItem - nGuidPos;
						break;
					case VisualCommandType.RemoveHorizontalSpacing:
					case VisualCommandType.RemoveVerticalSpacing:
						// This branch handles elements before the anchor. Walking from the anchor
						// down to this element, each step adds the gap between one element's end
						// and the next element's start. The summed offset then packs this element
						// against the chain.
						if(nGuidPos < nClosestRefItem) {//Objects that are closer to the 0 coordinate.
							int nLastPosition = 0;
							// The loop ends with k equal to nGuidPos, so afterwards rect again
							// describes the current element. The move below depends on that.
							for(int k = nClosestRefItem; k >= nGuidPos; k--) {
								PositionAndElement tmp = lstPosElem[k];
								if(tmp.Element is IVisualElem13) {
									((IVisualElem13)tmp.Element).GetRect(ref rect, false, false, true);
								} else
									tmp.Element.GetRect(ref rect, false, false);

								if(vcType == VisualCommandType.RemoveVerticalSpacing) {
									if(k != nClosestRefItem)
										offsetY += nLastPosition - (rect.Y + rect.Height);

									nLastPosition = rect.Y;
								} else {
									if(k != nClosestRefItem)
										offsetX += nLastPosition - (rect.X + rect.Width);

									nLastPosition = rect.X;
								}
							}
						} else if(nGuidPos > nClosestRefItem) {//Objects that are farther from the 0 coordinate.
							int nLastPosition = 0;
							for(int k = nClosestRefItem; k <= nGuidPos; k++) {
								PositionAndElement tmp = lstPosElem[k];
								if(tmp.Element is IVisualElem13) {
									((IVisualElem13)tmp.Element).GetRect(ref rect, false, false, true);
								} else
									tmp.Element.GetRect(ref rect, false, false);


								if(vcType == VisualCommandType.RemoveVerticalSpacing) {
									//Move elements by the offset, so they have the exact spacing between them
									if(k != nClosestRefItem)
										offsetY += nLastPosition - rect.Y;

									nLastPosition = rect.Y + rect.Height;
								} else {
									if(k != nClosestRefItem)
										offsetX += nLastPosition - rect.X;

									nLastPosition = rect.X + rect.Width;
								}
							}
						}


						break;
				}

				if(offsetX != 0 || offsetY != 0) {
					// The action is applied right away with Redo, so elements processed later see
					// the updated layout. It is then stored for the compound undo entry.
					MoveVisualElemAction action = new MoveVisualElemAction(this, FindElementId(current.Element),
						new Point(rect.X, rect.Y), new Point(rect.X + offsetX, rect.Y + offsetY));
					action.Redo();
					undoActions[nGuidPos] = action;
				}
			}

			// The bRedo argument is false because every action has already been applied above;
			// this call only records them as one undoable step.
			PerformUndoActions(undoActions, false);
			UpdatePropertyView();
			Invalidate();
		}

		#endregion

		#region Align Selection

		/// <summary>
		/// Aligns the selected elements to an edge or centre line of their common bounding box. The
		/// meaning of nDirection follows from the switch: 0 left edges, 1 right edges, 2 top edges,
		/// 3 bottom edges, 4 vertical centres, 5 horizontal centres. Any other value moves nothing.
		/// </summary>
		public void AlignSelection(int nDirection) {
			if(null == GetObjectToModify())
				return;

			int minValueX = int.MaxValue,
				maxValueX = int.MinValue,
				minValueY = int.MaxValue,
				maxValueY = int.MinValue;

			Rectangle rect = Rectangle.Empty;
			IVisualElem[] visElems = CurrentVisualElemList.SelectedElements;
			IUndoableAction[] undoActions = new IUndoableAction[CurrentVisualElemList.SelectionCount];
			int nGuidPos = 0;

			//Calculate align lines position, so we can move the blocks according to it.
			foreach(IVisualElem elem in visElems) {
				if(elem is IVisualElem13) {
					((IVisualElem13)elem).GetRect(ref rect, false, false, true);
				} else
					elem.GetRect(ref rect, false, false);

				if(minValueX > rect.X)
					minValueX = rect.X;
				if(maxValueX < rect.X + rect.Width)
					maxValueX = rect.X + rect.Width;
				if(minValueY > rect.Y)
					minValueY = rect.Y;
				if(maxValueY < rect.Y + rect.Height)
					maxValueY = rect.Y + rect.Height;
			}

			// Integer division makes the centre round toward zero. Example: elements at x 10 w 20
			// and x 40 w 10 give box 10..50 and centre 30. For direction 5 they move by +10 and
			// -15.
			int nCenterX = (minValueX + maxValueX) / 2;
			int nCenterY = (minValueY + maxValueY) / 2;

			foreach(IVisualElem elem in visElems) {
				int moveX = 0, moveY = 0;
				if(elem is IVisualElem13) {
					((IVisualElem13)elem).GetRect(ref rect, false, false, true);
				} else
					elem.GetRect(ref rect, false, false);

				switch(nDirection) {
					case 0:
						moveX = minValueX - rect.X;
						break;
					case 1:
						moveX = maxValueX - (rect.X + rect.Width);
						break;
					case 2:
						moveY = minValueY - rect.Y;
						break;
					case 3:
						moveY = maxValueY - (rect.Y + rect.Height);
						break;
					case 5:
						moveX = nCenterX - (rect.X + rect.Width / 2);
						break;
					case 4:
						moveY = nCenterY - (rect.Y + rect.Height / 2);
						break;
				}

				if(moveX != 0 || moveY != 0) {
					MoveVisualElemAction action = new MoveVisualElemAction(this, FindElementId(elem),
						new Point(rect.X, rect.Y), new Point(rect.X + moveX, rect.Y + moveY));
					action.Redo();
					undoActions[nGuidPos] = action;
				}

				// nGuidPos counts every element, moved or not, so each slot in undoActions belongs
				// to exactly one selected element.
				nGuidPos++;
			}

			PerformUndoActions(undoActions, false);
			UpdatePropertyView();
			Invalidate();
		}

		#endregion

		#region Order

		/// <summary>
		/// Brings the selection to the front (bInFront) or sends it to the back of the drawing
		/// order. The ordering depends on where the elements sit.
		/// </summary>
		public void Order(bool bInFront) {
			if(null == GetObjectToModify())
				return;

			IVisualElem[] selectedElements = CurrentVisualElemList.SelectedElements;

			bool sameParent;
			// When all selected elements share one nested parent, the reordering happens inside
			// that group through MoveElementsInGroupOrder. The final false argument distinguishes
			// this from the one-step variant in OrderByOne.
			if(HasSameNestedElementParent(selectedElements, out sameParent) && sameParent) {
				// reorder elements within Group

				IVisualElem ve = null;
				List<Guid> elementIds = new List<Guid>();

				foreach(IVisualElem el in selectedElements) {
					ve = el;
					elementIds.Add(el.Identification);
				}

				// ve is the last selected element. Its parent is taken as the group of the whole
				// selection, which the HasSameNestedElementParent check has just confirmed.
				Guid groupId = ((IVisualElem13)ve).NestedElementParent.Identification;
				MoveElementsInGroupOrder(groupId, elementIds.ToArray(), bInFront, false);

				UpdatePropertyView();
				this.Invalidate();
				return;
			}

			// Iterate through all elements, remove and reinsert them at the end
			IUndoableAction[] undoActions = new IUndoableAction[CurrentVisualElemList.SelectionCount * 2];
			int nGuidPos = 0, nGuidPos2 = 0;
			foreach(IVisualElem elem in selectedElements) {
				RemoveVisualElemAction delact = new RemoveVisualElemAction(this, elem, CurrentVisualElemList.FindElement(elem), FindElementId(elem));
				delact.Redo();
				undoActions[nGuidPos++] = delact;
				if(bInFront == true) {
					// Inserting at Count after the removal appends the element to the end of the
					// list. Later elements land after earlier ones, so the selection keeps its
					// relative order.
					AddVisualElemAction addact = new AddVisualElemAction(this, elem, CurrentVisualElemList.Count, false);
					addact.Redo();
					undoActions[nGuidPos++] = addact;
				} else {
					// Sending to back inserts at 0, 1, 2 and so on. The selected elements
					// therefore occupy the start of the list in the order they are listed in the
					// selection.
					InsertVisualElemAction insact = new InsertVisualElemAction(this, elem, nGuidPos2, FindElementId(elem));
					insact.Redo();
					undoActions[nGuidPos++] = insact;

					//Keeps pace with position we insert elements.
					nGuidPos2++;
				}
			}

			PerformUndoActions(undoActions, false);
			UpdatePropertyView();
			this.Invalidate();
		}

		#endregion

		#region Order by one

		/// <summary>
		/// Moves each selected element one step forward or backward in the drawing order. The
		/// same-group case is delegated to MoveElementsInGroupOrder, with the final true argument
		/// meaning a single step.
		/// </summary>
		public void OrderByOne(bool bInFront) {
			if(null == GetObjectToModify())
				return;

			IVisualElem[] selectedElements = CurrentVisualElemList.SelectedElements;

			bool sameParent;
			if(HasSameNestedElementParent(selectedElements, out sameParent) && sameParent) {
				// reorder elements within Group

				IVisualElem ve = null;
				List<Guid> elementIds = new List<Guid>();

				foreach(IVisualElem el in selectedElements) {
					ve = el;
					elementIds.Add(el.Identification);
				}

				Guid groupId = ((IVisualElem13)ve).NestedElementParent.Identification;
				MoveElementsInGroupOrder(groupId, elementIds.ToArray(), bInFront, true);

				UpdatePropertyView();
				this.Invalidate();
				return;
			}


			int nPos = 0;
			IVisualElem visElem;
			// stopMoving stays false while the scan passes selected elements that are already at
			// the far end of the list. They cannot move further, so they are left in place. It
			// becomes true at the first unselected element.
			bool stopMoving = false;

			//There are 2 lists, when undoing we need to be able to know which access was made,
			//so we use 2 actions for each change.
			IUndoableAction[] undoActions = new IUndoableAction[CurrentVisualElemList.SelectionCount * 2];
			int nGuidPos = 0;

			//We iterate through all items one by one.
			if(bInFront) {
				// The scan runs from the end toward the start, so an element moved up by one is
				// not visited again. Example with [A, B*, C]: C sets stopMoving, then B is removed
				// and reinserted at index 2, which gives [A, C, B].
				for(nPos = CurrentVisualElemList.Count - 1; nPos >= 0; nPos--) {
					if(CurrentVisualElemList.GetVisualElem(nPos).Selected) {
						//After we first hit an unselected object, we move all the items.
						if(stopMoving) {
							visElem = CurrentVisualElemList.GetVisualElem(nPos);

							RemoveVisualElemAction delact = new RemoveVisualElemAction(this, visElem, CurrentVisualElemList.FindElement(visElem), FindElementId(visElem));
							delact.Redo();
							undoActions[nGuidPos++] = delact;

							// After the removal, inserting at nPos + 1 puts the element just past
							// its former upper neighbour, which swaps the two.
							InsertVisualElemAction insact = new InsertVisualElemAction(this, visElem, nPos + 1, FindElementId(visElem));
							insact.Redo();
							undoActions[nGuidPos++] = insact;
						}
					} else {
						stopMoving = true;
					}
				}
			} else {
				for(nPos = 0; nPos < CurrentVisualElemList.Count; nPos++) {
					if(CurrentVisualElemList.GetVisualElem(nPos).Selected) {
						if(stopMoving) {
							visElem = CurrentVisualElemList.GetVisualElem(nPos);

							RemoveVisualElemAction delact = new RemoveVisualElemAction(this, visElem, CurrentVisualElemList.FindElement(visElem), FindElementId(visElem));
							delact.Redo();
							undoActions[nGuidPos++] = delact;

							// This mirrors the forward case. The scan runs from the start, and
							// inserting at nPos - 1 swaps the element with its lower neighbour,
							// after which the scan continues with the following element.
							InsertVisualElemAction insact = new InsertVisualElemAction(this, visElem, nPos - 1, FindElementId(visElem));
							insact.Redo();
							undoActions[nGuidPos++] = insact;
						}
					} else {
						stopMoving = true;
					}
				}
			}

			PerformUndoActions(undoActions, false);
			UpdatePropertyView();
			this.Invalidate();
		}

		#endregion

		#region IView Implementation
		/// <summary>
		/// Gets the control that show the visualization. Referring to that control is the most
		/// simple way to display the visualization.
		/// </summary>
		public Control Control {
			// The editor control itself is the displayed control.
			get {
				return this;
			}
		}

		/// <summary>
		/// Gets a array of controls containing the control that shows the visualization - once
		/// this class and once references itself.
		/// </summary>
		public Control[] Panes {
			get {
				// A new array is created on each access, holding only this control.
				return new Control[] { this };
			}
		}

		/// <summary>
		/// Gets the large icon (32x32) of this view.
		/// </summary>
		public Icon LargeIcon {
			get {
				// No separate large icon exists; the small icon is returned.
				return SmallIcon;
			}
		}

		/// <summary>
		/// Gets the title to display as title of the document window.
		/// </summary>
		public string Caption {
			get {
				// The window title is the name from the edited object's stub, which is looked up
				// again on each access.
				return APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid).Name;
			}
		}

		/// <summary>
		/// Gets the description to use as the tool tip for the document window.
		/// </summary>
		public string Description {
			get {
				// The tooltip has two lines: the object's full path name, and a string describing
				// the current online application and instance path.
				return string.Format("{0}\r\n{1}"
					, APEnvironment.ObjectMgr.GetFullName(_nProjectHandle, _objectGuid)
					, StringHelper.GetOnlineStateString(_onlineState.OnlineApplication, _onlineState.InstancePath));
			}
		}

		/// <summary>
		/// Gets the default docking position for visualization editors.
		/// </summary>
		public DockingPosition DefaultDockingPosition {
			get { return DockingPosition.Document; }
		}
		#endregion

		/// <summary>
		/// Groups the given actions into one compound undo entry. With bRedo true, each action is
		/// first applied and then recorded. With false, the actions are assumed to be applied
		/// already and are only recorded. Null entries are skipped.
		/// </summary>
		internal void PerformUndoActions(IEnumerable<IUndoableAction> actions, bool bRedo) {
			Debug.Assert(actions != null);

			// An empty sequence returns before BeginCompoundAction, so no empty undo entry is
			// created.
			if (!actions.Any()) {
				return;
			}

			try {
				_undoMgr.BeginCompoundAction(string.Empty);

				foreach (IUndoableAction undoAction in actions) {
					if (null != undoAction) {
						if (bRedo) undoAction.Redo();

						_undoMgr.AddAction(undoAction);
					}
				}
			} catch {
				// It is necessary to put undoing actions in a try-catch to prevent multiple undoActions occurring one after another.
				try {
					// On failure, Undo is called for every non-null action in the sequence,
					// including ones that were never applied. Errors raised while undoing are
					// swallowed, so the original exception is the one that is rethrown.
					foreach (IUndoableAction undoAction in actions) {
						if (null != undoAction) {
							undoAction.Undo();
						}
					}
				} catch {
				}
				throw;
			} finally {
				// EndCompoundAction runs on success and on failure alike, so the compound action
				// opened above is always closed.
				_undoMgr.EndCompoundAction();
			}
		}

		// Search through image lib for Image with name stImageID and update the position of
		// the image rectangle in the property view.
		internal void SetImageRect(string stImageID, IVisualElem6 elem6) {
			// The image property is found by its type attribute and not by name. The first child
			// of the root node whose type node has EditorType equal to "Image", ignoring case, is
			// taken.
			IPropertyViewNode2 vmNode = (IPropertyViewNode2)elem6.GetPropertyRootNode();

			IPropertyViewNode vmNodeImageRect = null;
			for(int i = 0; i < vmNode.ChildCount; i++) {
				IPropertyViewNode child = vmNode.GetChild(i);
				ITypeNode type = elem6.GetTypeNodeByObject(child);
				if(null != type && null != type.Attributes && type.Attributes.HasAttribute("EditorType") &&
					string.Compare(type.Attributes.GetAttributeValue("EditorType").ToString(), "Image", StringComparison.OrdinalIgnoreCase) == 0) {
					vmNodeImageRect = child;
					break;
				}
			}

			if(null != vmNodeImageRect) {
				IPropertyViewNode[] vmChangedNodes = new IPropertyViewNode[] { vmNodeImageRect };
				ArrayList changedValues = new ArrayList();
				changedValues.Add(stImageID);
				PropertyViewModelEventArgs arg = new PropertyViewModelEventArgs(vmChangedNodes, changedValues);
				// The change goes through the same OnPropertiesChanged path as an edit in the
				// property view, with the image id as the new value. If no matching child exists,
				// nothing happens.
				OnPropertiesChanged(null, arg);
			}
		}

		internal void ScheduleOpenElementSpecificConfigurationDialog(IVisualElem visElem) {
			// Frames open the frame selection dialog, and elements named "Image" open the image
			// chooser. The trend recording check below runs for every element.
			if(visElem.IsFrame) {
				ScheduleOpenFrameSelectionDialog();
			} else if(visElem.ElementName == "Image") {
				ScheduleChooseImageDialog();
			}

			ScheduleOpenTrendRecordingEditorIfNecessary(visElem);
		}

		internal bool AddVisualElement(IVisualElementCreator optCreator, IVisualElem visElem, bool bUpdate, bool elementIsNew = false) {
			// The instance name defaults to the unique identifier of the current visual object.
			return AddVisualElement(optCreator, visElem, bUpdate, CurrentVisualObject.UniqueIdentifier, elementIsNew);
		}

		/// <summary>
		/// Adds an element to the current list as one undoable action and then runs the follow-up
		/// steps. These include grouping, libraries, text lists, trend objects and the
		/// configuration dialogs. It returns false when the object cannot be modified or when
		/// adding fails; failures are reported, not thrown.
		/// </summary>
		internal bool AddVisualElement(IVisualElementCreator optCreator, IVisualElem visElem, bool bUpdate, string stInstanceName, bool elementIsNew = false) {
			// elementTypeName keeps this placeholder in the error message when the failure happens
			// before the element's type name is known.
			string elementTypeName = "<unknown>";
			try {
				// A call that arrives while an add is already running returns false, so an element
				// is not added from inside another add.
				if(_bInAddVisualElement) {
					return false;
				}
				_bInAddVisualElement = true;

				if(null == GetObjectToModify())
					return false;

				if(null == visElem && null == optCreator) {
					// Either an element or a creator must be given. When visElem is null, the
					// creator builds a new element.
					throw new ArgumentNullException("optCreator", "An IVisualElementCreator must be passed when no element instance is passed");
				}

				DevelopmentVersionAssertion(CurrentVisualMetaObject.IsToModify);
				// The id is read from UniqueId once and used either by the creator or for the
				// passed element.
				int uidId = UniqueId;
				if(null == visElem) {
					Debug.Assert(optCreator != null, "optCreator != null");
					visElem = optCreator.Create(stInstanceName, uidId, EditorContext, true, _hotkeysProvider, CurrentHotkeysConfiguration);
				} else {
					visElem.InstanceName = stInstanceName;
					if(visElem is IVisualElem6) {
						((IVisualElem6)visElem).Id = uidId;
					}
				}

				elementTypeName = visElem.TypeName;

				if(null != visElem) {
					AssignToElementForReading(visElem);

					AttachToElement(visElem);
					DetermineInitialValues(visElem);
					// The element is appended at index Count. PerformUndoActions with bRedo true
					// applies the action and records it as one undo step.
					AddVisualElemAction addact = new AddVisualElemAction(this, visElem, CurrentVisualElemList.Count, elementIsNew);
					IUndoableAction[] undoActions = { addact };
					PerformUndoActions(undoActions, true);

					// Whether the new element is grouped or ungrouped depends on whether Shift is
					// pressed.
					GroupOrUngroupIfNecessary(ShiftPressed);

					if(bUpdate) {
						UpdatePropertyView();
						this.Invalidate();
					}
				}

				InsertTraceLibraryIfNecessary(visElem);
				AddSystemTextlistIfNecessary(visElem);
				Guid guidApplication = Guid.Empty;
				if (HaveToCreateTrendRecordingObjects(visElem, out guidApplication)) {
					TrendElementCreation trendElementCreation = new TrendElementCreation(this, visElem, guidApplication);
					trendElementCreation.InsertObjectsIfNecessary();
				}

				// The dialogs are scheduled only for interactive adds that also refresh the view.
				if (bUpdate) {
					ScheduleOpenElementSpecificConfigurationDialog(visElem);
				}

				return true;
			} catch(ShowInMessageBoxException ex) {
				// Exceptions of this type are shown to the user in a message box. All others go
				// below as an error message in the visual message category.
				APEnvironment.MessageService.Error(ex.Message, "AddVisualElementExceptionToExplicitlyShow");
				return false;
			} catch(Exception ex) {
				string msg = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "AddingElementError_Pattern"), elementTypeName, ex.Message);
				APEnvironment.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, msg));
				return false;
			} finally {
				_bInAddVisualElement = false;
			}
		}

		private bool HaveToCreateTrendRecordingObjects(IVisualElem visElem, out Guid guidApplication) {
			guidApplication = Guid.Empty;
			if (visElem.ElementName == "Trend" && visElem.TypeName.Equals("VisuFbElemTrend", StringComparison.OrdinalIgnoreCase)) {
				// Trend objects are needed only for elements named "Trend" of type
				// VisuFbElemTrend, and only if the edited object has an owning application object.
				// That application's guid is handed to TrendElementCreation.
				IMetaObjectStub moAppStub = APEnvironment.ObjectMgrUtilities.FindOwningObject(_metaObject.ProjectHandle, _metaObject.ObjectGuid, typeof(_3S.ElreVia.ApplicationObject.IApplicationObject));
				if (moAppStub != null) {
					guidApplication = moAppStub.ObjectGuid;
					return true;
				}
			}

			guidApplication = Guid.Empty;
			return false;
		}

		private IMetaObject getCurrentTrendObject(int nProjectHandle, Type typeToFind, string stObjectName) {
			// Finds an object of the given interface type by name. If the name is unique, that
			// object is returned. Otherwise the first match whose application guid equals the
			// editor object's application guid wins, and null is returned when nothing matches.
			IEnumerable<Guid> enumMetaObject = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
			IMetaObject resultTrendObject = null;

			// enumFilter is a deferred query, so Count, First and the foreach below each run the
			// filter again over all project objects.
			IEnumerable<Guid> enumFilter = enumMetaObject.Where(gd =>
							{
								var metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gd);
								return metaStub.Name == stObjectName && metaStub.ObjectType.CheckImplementsInterface(typeToFind.FullName);
							});

			if (enumFilter.Count() == 1) {
				return APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, enumFilter.First());
			} else {
				foreach (Guid gd in enumFilter) {
					if (APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gd).GetApplicationGuid() == APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, Editor.ObjectGuid).GetApplicationGuid()) {
						resultTrendObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, gd);
						break;
					}
				}
			}

			return resultTrendObject;
		}

		private void OpenTrendRecordingEditor() {
			IVisualElem[] selection = CurrentVisualElemList.SelectedElements;
			// The dialog opens only when exactly one element is selected and it is a trend
			// element. The recording name is read from its m_sTrendRecording member, and an empty
			// or missing name does nothing.
			if (1 == selection.Length && selection[0].ElementName == "Trend" && selection[0].TypeName.Equals("VisuFbElemTrend", StringComparison.OrdinalIgnoreCase)) {
				IVisualElemMember vmTrendRecording = selection[0].GetVisualElemMember("m_sTrendRecording");
				if (vmTrendRecording != null) {
					string stTrendRecordingName = vmTrendRecording.Value as string;
					if (!string.IsNullOrEmpty(stTrendRecordingName)) {
						OpenTrendRecordingConfiguratior(selection, stTrendRecordingName);
					}
				}
			}
		}

		private void OpenTrendRecordingConfiguratior(IVisualElem[] selection, string stTrendRecordingName) {
			// Looks up the named trend recording and a modifiable instance of it. Without one the
			// method returns and no dialog is shown.
			IMetaObject moFoundTrendRecording = getCurrentTrendObject(_nProjectHandle, typeof(ITrendRecordingObject2), stTrendRecordingName);
			IMetaObject moTrendRecordingToModify = null;

			if (moFoundTrendRecording != null) {
				moTrendRecordingToModify = OpenTrendRecordingConfiguratorGetObjectToModify(moFoundTrendRecording);
			}
			//couldn't find the TrendRecording object -> can't open TraceConfigEditor
			if (moTrendRecordingToModify == null) {
				return;
			}

			IMetaObjectStub moOwningApplication = APEnvironment.ObjectMgrUtilities.FindOwningObject(_metaObject.ProjectHandle, _metaObject.ObjectGuid, typeof(_3S.ElreVia.ApplicationObject.IApplicationObject));
			// When no owning application is found, Guid.Empty is passed to the dialog.
			Guid guidApplication = moOwningApplication != null ? moOwningApplication.ObjectGuid : Guid.Empty;

			bool bOkButtonClicked = false;
			ITrendRecordingObject2 trendRecordingObject = moTrendRecordingToModify.Object as ITrendRecordingObject2;
			if (trendRecordingObject != null && trendRecordingObject.Packet != null) {
				ITraceConfigDialog4 dialog = APEnvironment.CreateTraceConfigDialog();
				ITraceConfigEditor tcEditor = dialog as ITraceConfigEditor;
				// The dialog is initialized in one of two ways. Without the ITraceConfigEditor
				// interface, the basic Initialize receives the selected element. With it, a
				// standalone storage configurator is built for the recording and handed over
				// together with the visualization packet consumer.
				if (tcEditor == null) {
					dialog.Initialize(_nProjectHandle, guidApplication, _objectGuid, trendRecordingObject.Packet, selection[0]);
				} else {
					ITrendStorageConfigurator2 storageConfigurator = APEnvironment.CreateStandaloneTrendStorageConfigurator();
					storageConfigurator.Initialize(trendRecordingObject);
					tcEditor.Initialize(_nProjectHandle, guidApplication, _objectGuid, trendRecordingObject.Packet, ETraceMgrPacketConsumer.e_PacketConsumerVisualization, storageConfigurator, true);
				}
				DialogResult result = dialog.ShowDialogAndStorePosition(this);
				bOkButtonClicked = DialogResult.OK == result;
				// The packet is replaced only after OK, and only when the editor offers the
				// modified packet through IConfigurationDialog2.
				if (bOkButtonClicked) {
					IConfigurationDialog2 dialogWithModifiedPacket = tcEditor as IConfigurationDialog2;
					if (dialogWithModifiedPacket != null) {
						trendRecordingObject.Packet = dialogWithModifiedPacket.ModifiedPacket;
					}
				}
			}
			// Every path past the null check reaches SetObject. The OK result is passed as the
			// second argument, so a cancelled dialog, or an object without a packet, passes false.
			APEnvironment.ObjectMgr.SetObject(moTrendRecordingToModify, bOkButtonClicked, null);
		}

		private static IMetaObject OpenTrendRecordingConfiguratorGetObjectToModify(IMetaObject moTrendRecording) {
			IMetaObject moTrendRecordingToModify = null;
			// Already-modifiable objects are returned unchanged. Otherwise a modifiable instance
			// is requested, and any failure is swallowed so the result is null.
			if (moTrendRecording.IsToModify) {//make sure that we got a modifiable metaobject
				moTrendRecordingToModify = moTrendRecording;
			} else {
				try {
					moTrendRecordingToModify = APEnvironment.ObjectMgr.GetObjectToModify(moTrendRecording.ProjectHandle, moTrendRecording.ObjectGuid);
				} catch (Exception) {
					//ignore
				}
			}
			return moTrendRecordingToModify;
		}

		private void ScheduleOpenTrendRecordingEditorIfNecessary(IVisualElem visElem) {
			if (visElem.ElementName == "Trend" && visElem.TypeName.Equals("VisuFbElemTrend", StringComparison.OrdinalIgnoreCase)) {
				// Opening the editor is deferred to the primary thread. The wait cursor is set
				// during the call and restored in finally, even when the call returns early or
				// throws.
				APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(() => {
					try {
						this.Cursor = Cursors.WaitCursor;
						OpenTrendRecordingEditor();
					} catch (InvalidOperationException) {
						// view was closed before we opened the dialog
						return;
					} finally {
						this.Cursor = Cursors.Default; 
					}

				}), null, true);
			}
		}
	}
}
