/*
 * Factory that offers the close-dialog action to the element editor. It supplies its name,
 * description and icon, creates the InputCloseDialogControl editor, and creates actions, preset
 * when its Dialog property holds a name. For comparison views it turns an action into two diff
 * categories, Dialog and Result. Each category has a setter that writes a chosen value back into
 * an action. Changing the dialog also recomputes the action's pad flag.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.ProjectCompare;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.VisualElem.ElementCreation.Inputs;


using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
    [TypeGuid("{712169A9-4CFD-40d0-9247-938889F997D4}")]
    public class InputCloseDialogActionFactory : IInputActionFactory, IInputActionFactory2, IInputActionFactoryProvidingDiffGeneric, ICloseDialogInputActionCreator, IInputActionCreator
    {
        #region private attributes
        /// <summary>
        /// Name of dialog
        /// </summary>
        private string _stDialog;

        /// <summary>
        /// Result with which the dialog is closed
        /// </summary>
        private string _stResult;
        #endregion

        #region IInputActionFactory Members
        /// <summary>
        /// The action is offered for every element and every event.
        /// </summary>
        public bool IsAvailable(IVisualElem elem, string stEvent)
        {
            return true;
        }
        /// <summary>
        /// No separate large icon exists, so the small one is reused.
        /// </summary>
        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public string Description
        {
            get { return Strings.InputCloseDialog_Description; }
        }

        public string Name
        {
            get { return Strings.InputCloseDialog_Name; }
        }


        public Control CreateControl()
        {
            return new InputCloseDialogControl();
        }

        /// <summary>
        /// A preset is used only when a non-empty dialog name was set, and the result is passed
        /// through unchanged. Otherwise the default constructor leaves the dialog unset and the
        /// result "OK".
        /// </summary>
        public IInputAction CreateInputAction()
        {
            if (_stDialog != null && _stDialog != string.Empty)
            {
                return new InputCloseDialogAction(_stDialog, _stResult);
            }
            else
            {
                return new InputCloseDialogAction();
            }
        }

        #region Icons
        public Icon SmallIcon
        {
            get
            {
                // Loads the icon from a resource embedded in this type's assembly.
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualElem.Resources.ExecuteSmall.ico");
            }
        }
        #endregion
        #endregion

        #region IInputActionFactory2 Members

        public string Category
        {
            get { return string.Empty; }
        }

        public bool IsAvailable(IVisualElem elem, InputActionCondition condition, string stEvent)
        {
            return true;
        }

        public Type GetActionType()
        {
            return typeof(InputCloseDialogAction);
        }
        #endregion

        #region IInputActionFactoryProvidingDiffGeneric Members
        /// <summary>
        /// As an iterator, this method runs its argument checks on the first enumeration, not at
        /// the call. It yields the Dialog category first and then the Result category.
        /// </summary>
        public IEnumerable<IDiffGenericNode> ProvideDiffNodes(IDiffGenericContentProviderBase provider, IDiffGenericSnippetContext ctx, IInputAction action)
        {
            if (provider == null)
            {
                throw new ArgumentNullException("provider");
            }
            InputActionsDiffSnippetProviderBase localProvider = provider as InputActionsDiffSnippetProviderBase;
            if (localProvider == null)
            {
                throw new InvalidOperationException("Instance of InputActionsDiffSnippetProviderBase necessary");
            }
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            InputCloseDialogAction cda = action as InputCloseDialogAction;
            if (cda == null)
            {
                throw new InvalidOperationException("Instance of InputCloseDialogAction expected");
            }

            InputActionCategoryNode catNode = new InputActionCategoryNode(localProvider, Strings.Dialog);
            // Replacing the dialog also calls SetPad, because whether the pad input path applies
            // depends on which dialog is named.
            catNode.AddChild(new InputActionSimpleValueAssignmentNode(localProvider, ctx, cda.Dialog,
                delegate(IInputAction actToModify, object value)
                {
                    var ica = (InputCloseDialogAction)actToModify;
                    ica.Dialog = (string)value;
                    ica.SetPad();
                }));
            yield return catNode;

            catNode = new InputActionCategoryNode(localProvider, Strings.Result);
            // The Result setter throws on null, so a null value from the diff is rejected here.
            catNode.AddChild(new InputActionSimpleValueAssignmentNode(localProvider, ctx, cda.Result,
                delegate(IInputAction actToModify, object value) { ((InputCloseDialogAction)actToModify).Result = (string)value; }));
            yield return catNode;
        }

        /// <summary>
        /// Dialog to close
        /// </summary>
        public string Dialog
        {
            get { return _stDialog; }
            set { _stDialog = value; }
        }
        /// <summary>
        /// Name of result with which the dialog is closed
        /// </summary>
        public string Result
        {
            get { return _stResult; }
            set { _stResult = value; }
        }
        #endregion
    }
}
