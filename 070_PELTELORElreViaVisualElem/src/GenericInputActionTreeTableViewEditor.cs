/*
 * Maps input actions to the factories that made them and uses those factories to edit an action
 * inside a tree-table property view cell. The editor instance and the type-keyed factory map are
 * built together on first use of GenericEditor or of any static lookup. The renderer in this
 * document uses the static lookups for its icon. BeginEdit creates a fresh control for each edit
 * and puts the InputActionData into the control's Tag. AcceptEdit and ConvertToString read the
 * data back from that Tag. Values cannot be typed in as text.
 */
using _3S.ElreVia.VisualElem;
namespace PELTELOR.ElreVia.VisualElem
{
    #region Using directives 

    using System;
    using System.Collections;
    using System.Drawing;
    using System.Windows.Forms;

    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.Engine;
    using _3S.ElreVia.PropertyView;

    #endregion

    /// <summary>
    /// A editor (=GenericInputTreeTableViewEditor) for the GenericInputAction
    /// used to present the InputAction in the treetableview.
    /// </summary>
    /// <remarks>
    /// NoDoc
    /// </remarks>
    [TypeGuid("{7AB66CFE-0737-4d79-AFA8-C8104C7391B5}")]
    public class GenericInputActionTreeTableViewEditor : IPropertyViewEditor3
    {
        #region Map Action To Control

        /// <summary>
        /// Looks up the factory for an action by the action's runtime type, so any two actions of
        /// the same class share one factory and one kind of editing control.
        /// </summary>
        private class ControlByAction
        {
            /// <summary>
            /// Keys are the Type of a sample action and values are the IInputActionFactory that
            /// produced it.
            /// </summary>
            private Hashtable _htContent = new Hashtable();

            public void AddFactory(IInputActionFactory factory)
            {
                if (factory == null)
                    throw new ArgumentNullException("factory");

                // The action is created only to learn its type. A factory whose CreateInputAction
                // returns null is never registered, so its actions later resolve to no factory.
                IInputAction action = factory.CreateInputAction();
                if (action != null)
                {
                    // Indexer assignment means a later factory producing the same action type
                    // replaces the earlier one instead of throwing.
                    _htContent[action.GetType()] = factory;
                }
            }

            /// <summary>
            /// Returns null for a null action or for an action type that no registered factory
            /// produced.
            /// </summary>
            public IInputActionFactory GetFactory(IInputAction action)
            {
                if (action == null)
                    return null;

                return _htContent[action.GetType()] as IInputActionFactory;
            }

            public System.Windows.Forms.Control GetControl(IInputAction action)
            {
                if (action == null)
                    return null;

                IInputActionFactory actionFactory = GetFactory(action);
                if (actionFactory == null)
                    return null;

                // Each call creates a new control. Nothing is cached, so every edit session gets
                // its own instance.
                return actionFactory.CreateControl();
            }
        }

        #endregion

        #region Private Data

        /// <summary>
        /// Stays null until AssureSingletonCreated runs. BeginEdit and the static lookups read it,
        /// so it must be built before they are called.
        /// </summary>
        private static ControlByAction _actionControlMap = null;

        /// <summary>
        /// The singleton.
        /// </summary>
        private static IPropertyViewEditor s_inputEditor = null;

        private const string UNDEFINEDACTION = "UndefinedAction";

        #endregion


        /// <remarks>
        /// NoDoc
        /// </remarks>
        public static IPropertyViewEditor GenericEditor
        {
            get
            {
                AssureSingletonCreated();
                return s_inputEditor;
            }
        }

        /// <remarks>
        /// NoDoc
        /// </remarks>
        public static Guid Guid
        {
            get
            {
                object[] attribs = typeof(GenericInputActionTreeTableViewEditor).GetCustomAttributes(typeof(TypeGuidAttribute), false);
                // Relies on the TypeGuid attribute on this class; attribs[0] is that attribute.
                return ((TypeGuidAttribute)attribs[0]).Guid;
            }
        }

        /// <summary>
        /// Static helper for creating the Singleton.
        /// </summary>
        private static void AssureSingletonCreated()
        {
            // Both static fields are filled in the same block, so a non-null editor means the
            // factory map exists as well.
            if (s_inputEditor == null)
            {
                s_inputEditor = new GenericInputActionTreeTableViewEditor();

                _actionControlMap = new ControlByAction();
                // Every factory the environment provides is offered to the map. The map skips
                // those whose sample action is null.
                foreach (IInputActionFactory factory in APEnvironment.CreateInputActionFactories())
                {
                    _actionControlMap.AddFactory(factory);
                }
            }
        }

        /// <summary>
        /// Falls back to the text "UndefinedAction" when no factory is found, for example for a
        /// null action or an action class that no factory creates. GetActionDescription uses the
        /// same fallback.
        /// </summary>
        public static string GetActionName(IInputAction action)
        {
            AssureSingletonCreated();

            IInputActionFactory actionType = _actionControlMap.GetFactory(action);

            if (actionType != null)
                return actionType.Name;

            return UNDEFINEDACTION;
        }

        public static string GetActionDescription(IInputAction action)
        {
            AssureSingletonCreated();

            IInputActionFactory actionType = _actionControlMap.GetFactory(action);

            if (actionType != null)
                return actionType.Description;

            return UNDEFINEDACTION;
        }

        /// <summary>
        /// Returns null when no factory is found. DrawCell in the renderer then draws only the
        /// text, which is still shifted past the icon's space.
        /// </summary>
        public static Icon GetActionSmallIcon(IInputAction action)
        {
            AssureSingletonCreated();

            IInputActionFactory actionType = _actionControlMap.GetFactory(action);

            if (actionType != null)
                return actionType.SmallIcon;

            return null;
        }

        public static Icon GetActionLargeIcon(IInputAction action)
        {
            AssureSingletonCreated();

            IInputActionFactory actionType = _actionControlMap.GetFactory(action);

            if (actionType != null)
                return actionType.LargeIcon;

            return null;
        }

        #region IPropertyViewEditor Members
        /// <inheritdoc/>
        public Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (nodeDescription == null)
                throw new ArgumentNullException("nodeDescription");

            // This is a direct cast, so a node value that is not InputActionData throws
            // InvalidCastException rather than returning null.
            InputActionData data = (InputActionData)nodeDescription.Value;

            // Depends on the map built by AssureSingletonCreated, which runs when GenericEditor
            // hands out this instance.
            Control edit = _actionControlMap.GetControl(data.InputAction);
            if (edit == null)
                return null;

            APEnvironment.DpiAdapter.AdaptControl(edit);

            IInputActionControl inputActionControl = edit as IInputActionControl;
            // Colours, font, Tag and bounds are set only when the control implements
            // IInputActionControl and the node also implements IPropertyViewNodeDescription2.
            // Otherwise Tag is not set here, so AcceptEdit returns null and ConvertToString
            // returns an empty string for that control.
            if(inputActionControl!=null && nodeDescription is IPropertyViewNodeDescription2)
            {
                edit.BackColor = SystemColors.Control;
                edit.ForeColor = nodeDescription.ForeColor;
                edit.Font = nodeDescription.Font;
                edit.Tag = data;

               inputActionControl.InitializeBounds(nodeDescription.Bounds,((IPropertyViewNodeDescription2) nodeDescription).ViewBounds);
            }

            // Actions that implement IInputAction2 also receive the owning project handle and the
            // element's owning object guid when loading. Other actions get only the control and
            // the element.
            IInputAction2 extInputAction = data.InputAction as IInputAction2;
            if (extInputAction != null)
                extInputAction.Load(edit, data.OwningProjectHandle, data.VisualElem.OwningObjectGuid, data.VisualElem);
            else
                data.InputAction.Load(edit, data.VisualElem);

            return edit;
        }

        /// <inheritdoc/>
        public object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
        {
            if (control.Tag is InputActionData)
            {
                InputActionData data = (InputActionData)control.Tag;

                // Save writes the control's state into the action object held by the data. The
                // same InputActionData instance is returned as the new value.
                data.InputAction.Save(control);

                return data;
            }
            else
                return null;
        }

        /// <inheritdoc/>
        public bool OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            return false;
        }

        /// <inheritdoc/>
        public void SetPositionOffset(Int64 lPositionOffset, Control control)
        {
            // Offsets are only forwarded to controls that implement IInputActionControl. For other
            // controls the call does nothing.
            if (control is IInputActionControl)
            {
                IInputActionControl edit = (IInputActionControl)control;
                edit.SetPositionOffset(lPositionOffset, control);
            }
        }

        /// <inheritdoc/>
        public Int64 GetPositionOffset(Control control)
        {
            // Stays 0 for controls that do not implement IInputActionControl.
            Int64 lOffset = 0;
            if (control is IInputActionControl)
            {
                IInputActionControl edit = (IInputActionControl)control;
                lOffset = edit.GetPositionOffset(control);
            }
            return lOffset;
        }

        /// <inheritdoc/>
        public Control PerformButtonClick(System.Windows.Forms.IWin32Window owner, Control control)
        {
            // Opens nothing and returns the same control unchanged.
            return control;
        }

        /// <inheritdoc/>
        public bool IsTextEditable(Control control)
        {
            return false;
        }

        /// <inheritdoc/>
        public string ConvertToString(Control control)
        {
            // A null control, or a Tag that is not InputActionData, gives an empty string instead
            // of null.
            InputActionData data = control != null ? control.Tag as InputActionData : null;
            if (data == null)
                return string.Empty;

            return data.InputAction.ToString();
        }

        /// <inheritdoc/>
        public void ConvertFromString(string stText, Control control)
        {
            //At the moment no support for editing the value directly
            //via the input action grid.
        }

        #endregion

    }
}
