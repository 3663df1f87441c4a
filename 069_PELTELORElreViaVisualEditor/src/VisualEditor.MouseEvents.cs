/*
 * Turns mouse input on the visual editor into queued messages and zooms the view when the wheel is
 * turned with Ctrl held, keeping the zoom within 0.1 to 4. Presses, moves and releases each go to
 * HandleMouseQueued with a message type and client coordinates. A right press also opens the
 * context menu. Errors in the handlers are caught and reported, so they never escape the WinForms
 * event. GetOwningDevice walks up the object tree to find the device that owns the edited object.
 * TargetConstraints builds the constraint array from the constraints provider, and as it runs it
 * also fills the tables of available, additional, not-available and inverse target elements.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.OnlineHelp;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.OnlineUI;
using _3S.ElreVia.PropertyView;
using _3S.ElreVia.PropertyView2;
using _3S.ElreVia.ToolBox;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;

using _3S.ElreVia.VisualEditor;
namespace PELTELOR.ElreVia.VisualEditor {
	public partial class VisualEditor : UserControl, IVisualEditor3, IHasOnlineMode2, IHasTagToolBoxItems, IHasToolBoxItems2, IGenericInterfaceExtensionProvider, IKeyHandlingView, IVisualElemListProvider, IHasAssociatedOnlineHelpTopic2, INotifyOnVisibilityChanged, IPropertyViewModelProviderSaveWhenFocusedConditionally, IVisualEditorCopyPasteCounter, IPropertyView2Support {

		/// <summary>
		/// A left press is queued as LDown only when the pointer is not over the zoom button. A
		/// right press runs base handling first, then queues RDown, then shows the context menu.
		/// ShowInMessageBoxException is shown to the user in a message box; any other exception is
		/// logged to the message storage.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs mea) {
			try {
                switch(mea.Button){
					case MouseButtons.Left:
						if (!MouseInZoomButton)
						{
							HandleMouseQueued(MessageType.LDown, mea.X, mea.Y);
						}
						base.OnMouseDown(mea);
						break;

					case MouseButtons.Right:
						base.OnMouseDown(mea);
						HandleMouseQueued(MessageType.RDown, mea.X, mea.Y);
						// The menu opens at the click point in client coordinates, with an empty
						// guid and null for both remaining arguments.
						APEnvironment.Engine.Frame.DisplayContextMenu(Guid.Empty, null, null, this, new Point(mea.X, mea.Y));
                        break;

					default: base.OnMouseDown(mea); break;
				}
			}
			catch (ShowInMessageBoxException e) {
				APEnvironment.MessageService.Error(e.Message, "MouseDownExceptionToExplicitlyShow");
			}
            catch (Exception e) {
				APEnvironment.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, 
                    "Exception during MouseDown: " + e.ToString()));
            }
        }

        /// <summary>
        /// The position is saved only after the queued move and base handling both succeed. If
        /// either throws, _iLastMouseX and _iLastMouseY keep the previous position.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs mea) {
            try {
                HandleMouseQueued(MessageType.Move, mea.X, mea.Y);
				base.OnMouseMove(mea);
				_iLastMouseX = mea.X;
				_iLastMouseY = mea.Y;
            }
            catch (Exception e) {
				APEnvironment.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, 
                    "Exception during MouseMove: " + e.ToString()));
            }
        }

        /// <summary>
        /// Mirrors OnMouseDown, with LUp skipped over the zoom button. Other buttons only reach
        /// base.OnMouseUp. Unlike OnMouseDown, every exception here is logged, with no message-box
        /// branch.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs mea) {
            try {
				switch(mea.Button) {
					case MouseButtons.Left:
						if (!MouseInZoomButton)
						{
							HandleMouseQueued(MessageType.LUp, mea.X, mea.Y);
						}
						break;

					case MouseButtons.Right:
						HandleMouseQueued(MessageType.RUp, mea.X, mea.Y);
						break;
				}

                base.OnMouseUp(mea);
            }
            catch (Exception e) {
				APEnvironment.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, 
                    "Exception during MouseUp: " + e.ToString()));
            }

        }

		/// <summary>
		/// With Ctrl held, base.OnMouseWheel is not called, so the control's default wheel handling
		/// does not run during a zoom.
		/// </summary>
		protected override void OnMouseWheel(MouseEventArgs e) 
        {
            if ((ModifierKeys & Keys.Control) != 0) 
            { 
                ZoomDirection direction = GetZoomDirection(e); 
                ZoomByMouseWheel(direction); 
            } 
            else 
            { 
                base.OnMouseWheel(e); 
            } 
        } 
        
        /// <summary>
        /// The limits are checked against ZoomFactor rounded to one decimal. For example, 1.0
        /// zooming in becomes 1.1, while 3.96 rounds to 4.0 and so does not grow. A factor at 0.1
        /// cannot shrink further. With ZoomDirection.None only the clamping below runs.
        /// </summary>
        private void ZoomByMouseWheel(ZoomDirection zoomDirection) 
        { 
            double zoomRounded = Math.Round(ZoomFactor, 1); 
             
            if (zoomDirection == ZoomDirection.Out) 
            { 
                if (zoomRounded > 0.1f) 
                    ZoomFactor -= 0.1f; 
            } 
     
            if (zoomDirection == ZoomDirection.In) 
            { 
                if (zoomRounded < 4f) 
                    ZoomFactor += 0.1f; 
            } 
     
            // The final clamp holds ZoomFactor within 0.1 to 4 after the step. It also pulls back
            // a value that was already out of range before the call.
            if (ZoomFactor > 4f) 
                ZoomFactor = 4f; 
            if (ZoomFactor < 0.1f) 
                ZoomFactor = 0.1f; 
        } 
     
        private ZoomDirection GetZoomDirection(MouseEventArgs e) 
        { 
            // Only the sign of Delta matters: a negative value zooms out, a positive one zooms in,
            // and zero returns None.
            int sign = Math.Sign(e.Delta); 
            if (sign < 0) 
            { 
                return ZoomDirection.Out; 
            } 
            else if (sign > 0) 
            { 
                return ZoomDirection.In; 
            } 
            return ZoomDirection.None; 
        } 

		/// <summary>
		/// Starts at the editor's own object and climbs through ParentObjectGuid until it reaches a
		/// type assignable to IDeviceObject or an object with an empty parent guid. Each lookup
		/// uses _metaObject.ProjectHandle. The assert fires only in debug builds.
		/// </summary>
		internal IMetaObjectStub GetOwningDevice()
		{
			Debug.Assert(_metaObject != null);
			IMetaObjectStub owningObject = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
			while (!typeof(IDeviceObject).IsAssignableFrom(owningObject.ObjectType) && owningObject.ParentObjectGuid != Guid.Empty)
			{
				owningObject = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, owningObject.ParentObjectGuid);
			}
			// The loop can also stop at a root that is not a device, so the type is checked again;
			// in that case null is returned.
			if (typeof(IDeviceObject).IsAssignableFrom(owningObject.ObjectType))
			{
				return owningObject;
			}
			return null;
		}

		private void InjectLineElementSupport(ref string elementsString)
		{
			//inject "Line" into the string list unless a target visu light is used (Line is to be seen as a non device specific feature)
			//The elementsString parameter is a string list where each fragment (between | separators) tells the target visu 
			//whether he should rotate that element type or not.
			Version currentTargetVersion = Utilities.GetCurrentVisuElemsVersion();
			if ((currentTargetVersion != null) && (currentTargetVersion >= new Version(3, 5, 8, 0)))
			{
				ITargetVisuLight targetVisuLight = APEnvironment.CreateTargetVisuLight();
				// The target visu light check runs only when the object exists. A missing object
				// falls through to the injection.
				if (APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, _objectGuid))
				{
					targetVisuLight.Initialize(_nProjectHandle, _objectGuid);
					if (targetVisuLight.IsTargetVisuLight())
					{
						return;
					}
				}

				// Null or empty stays unchanged. In TargetConstraints this means no
				// RotateInteriorBy constraint is added. For example, "Rectangle" becomes
				// "Rectangle|Line", and "A|" becomes "A|Line".
				if (string.IsNullOrEmpty(elementsString))
				{
					return;
				}
				if (!elementsString.EndsWith("|"))
					elementsString += "|";
				elementsString += "Line";
			}
		}
		#region Implementation of IVisualEditor2
		/// <summary>
		/// Returns null when there is no _targetConstraintsProvider. Otherwise it returns an array
		/// that may be empty.
		/// </summary>
		private IVisualElemTargetConstraint[] TargetConstraints
		{
			get
			{
				if (_targetConstraintsProvider != null)
				{
					List<IVisualElemTargetConstraint> constraints = new List<IVisualElemTargetConstraint>();
                    ITargetVisuLight targetVisuLight = APEnvironment.CreateTargetVisuLight();
					// The fonts reported by the target visu light are used only when an editor
					// context exists and the light implements ITargetVisuLight2.
					if ((EditorContext != null) && (targetVisuLight is ITargetVisuLight2))
					{
						targetVisuLight.Initialize(EditorContext.ProjectHandle, EditorContext.ObjectGuid);
						IVisualTargetFonts fontConstraint = ((ITargetVisuLight2)targetVisuLight).TargetFonts;
						if (fontConstraint != null && fontConstraint.TargetFonts != null && fontConstraint.TargetFonts.Length > 0)
						{
							constraints.Add(new VisualElemTargetConstraint(TargetConstraintNamesEnum.TargetFonts.ToString(), fontConstraint,
								String.Empty, VisualElemTargetContraintFlags.None, true));
						}
					}
					string rotatableElements = _targetConstraintsProvider.InteriorRotationElements;
					// Overlay generation replaces the provider's list with "all". On newer element
					// versions, unless the editor's object is a target visu light, the injection
					// then yields "all|Line".
					if (Utilities.GenerateOverlayVisu)
					{
						rotatableElements = "all";
					}
					InjectLineElementSupport(ref rotatableElements);
					if (!string.IsNullOrEmpty(rotatableElements))
					{
						// The element list travels as the string value, so the ValueIsString flag
						// is set and the object value is null.
						constraints.Add(new VisualElemTargetConstraint(TargetConstraintNamesEnum.RotateInteriorBy.ToString(), null,
							rotatableElements, VisualElemTargetContraintFlags.ValueIsString, true));
					}

					//optional provider implementation
					if (_targetConstraintsProvider is IAvailableTargetConstraintsProvider2)
					{
						// A provider that implements IAvailableTargetConstraintsProvider2 may add
						// its own TargetFonts entry in addition to the one from the target visu
						// light.
						IAvailableTargetConstraintsProvider2 p2 = (IAvailableTargetConstraintsProvider2)_targetConstraintsProvider;
						IVisualTargetFonts fontConstraint = p2.TargetFonts;
						if (fontConstraint != null && fontConstraint.TargetFonts != null && fontConstraint.TargetFonts.Length > 0)
						{
							constraints.Add(new VisualElemTargetConstraint(TargetConstraintNamesEnum.TargetFonts.ToString(), fontConstraint,
								String.Empty, VisualElemTargetContraintFlags.None, true));
						}
						IVisualTargetColors backgroundColorConstraint = p2.TargetColors;
						if (backgroundColorConstraint != null && backgroundColorConstraint.TargetColors != null && backgroundColorConstraint.TargetColors.Length > 0)
						{
							// The length check uses TargetColors, but the constraint carries the
							// Colors property.
							constraints.Add(new VisualElemTargetConstraint(TargetConstraintNamesEnum.TargetColors.ToString(), backgroundColorConstraint.Colors, 
								String.Empty, VisualElemTargetContraintFlags.None, true));
						}
						string availableElements = p2.AvailableTargetVisualElements;
						if (!string.IsNullOrEmpty(availableElements))
						{
							// Each '|'-separated fragment becomes a key with a null value; for
							// example "A|B" adds A and B. A trailing '|' adds an empty key.
							string[] tokens = availableElements.Split('|');
							foreach (string token in tokens)
							{
								_htAvailableTargetVisualElements.Add(token, null);
							}
						}
						// The additional elements go into their own table, separate from the
						// available elements.
						IAvailableTargetConstraintsProvider7 p7 = p2 as IAvailableTargetConstraintsProvider7;
						if (p7 != null)
						{
							string moreElements = p7.AdditionalAvailableTargetVisualElements;
							if (!string.IsNullOrEmpty(moreElements))
							{
								string[] tokens = moreElements.Split('|');
								foreach (string token in tokens)
								{
									_htAdditionalAvailableTargetVisualElements.Add(token, null);
								}
							}
						}

						string notAvailableElements = p2.NotAvailableTargetVisualElements;
						if (!string.IsNullOrEmpty(notAvailableElements))
						{
							string[] tokens = notAvailableElements.Split('|');
							foreach (string token in tokens)
							{
								_htNotAvailableTargetVisualElements.Add(token, null);
							}
						}
						// Only a provider that implements IAvailableTargetConstraintsProvider3 can
						// supply inverse elements. Otherwise the empty default skips the loop.
						string inverseAvailableElements = string.Empty;
						if (p2 is IAvailableTargetConstraintsProvider3)
						{
							inverseAvailableElements = ((IAvailableTargetConstraintsProvider3)p2).InverseAvailableTargetVisualElements;
						}
						if (!string.IsNullOrEmpty(inverseAvailableElements))
						{
							string[] tokens = inverseAvailableElements.Split('|');
							foreach (string token in tokens)
							{
								_htInverseAvailableTargetVisualElements.Add(token, null);
							};
						}

						bool supportGradientFill = false;
						if (p2 is IAvailableTargetConstraintsProvider4)
						{
							// Gradient support is added only when the provider implements version
							// 4 and reports true.
							supportGradientFill = ((IAvailableTargetConstraintsProvider4)p2).SupportGradientFill;
						}
						if (supportGradientFill)
						{
							constraints.AddDefaultConstraint(TargetConstraintNamesEnum.GradientFillSupport, null);
						}

						// Each of these calls names a provider interface (version 5, 7, 8, 9 or
						// 10), a selector for that interface's support flag, and the constraint
						// name to add.
						constraints.AddDefaultBoolConstraintTrueIfType<IAvailableTargetConstraintsProvider5>(p2,
																										p => p.SupportButtonImagePosition,
																										TargetConstraintNamesEnum.ButtonImagePositionSupport);

						constraints.AddDefaultBoolConstraintTrueIfType<IAvailableTargetConstraintsProvider7>(p2,
																						p => p.SupportSemiTransparentDrawing,
																						TargetConstraintNamesEnum.SemiTransparentDrawingSupport);

	                    constraints.AddDefaultBoolConstraintTrueIfType<IAvailableTargetConstraintsProvider8>(p2,
	                                                                                    p => p.SupportRealPaintCommands,
	                                                                                    TargetConstraintNamesEnum.RealVisualizationPaintCommandsSupport);

	                    constraints.AddDefaultBoolConstraintTrueIfType<IAvailableTargetConstraintsProvider9>(p2,
	                                                                                    p => p.TargetvisualizationAntialiasingPerSingleElement,
	                                                                                    TargetConstraintNamesEnum.TargetvisualizationAntialiasingPerSingleElement);

	                    constraints.AddDefaultBoolConstraintTrueIfType<IAvailableTargetConstraintsProvider10>(p2,
	                                                                                    p => p.ConfigurableRoundRectRadius,
	                                                                                    TargetConstraintNamesEnum.ConfigurableRoundRectRadius);
					}

					return constraints.ToArray();
				}
				return null;
			}
		}

		#endregion

        static bool ShiftPressed
        {
            get
            {
                // Reads the static Control.ModifierKeys, so the result is the current keyboard
                // state rather than the state carried by a particular event.
                return ((ModifierKeys & Keys.Shift) == Keys.Shift);
            }
        }
    }
}
