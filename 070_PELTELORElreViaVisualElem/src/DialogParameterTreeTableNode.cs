using _3S.ElreVia.Controls;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.VisualObject;
using System;
using System.Drawing;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Class for the TreeTable node that contains a dialog parameter
    /// </summary>
    internal sealed class DialogParameterTreeTableNode : ITreeTableNode
    {
        #region constants
        /// <summary>
        /// The const column index for the name
        /// </summary>
        const int COLIDX_NAME = 0;

        /// <summary>
        /// The const column index for the type
        /// </summary>
        const int COLIDX_TYPE = 1;

        /// <summary>
        /// The const column index for the value
        /// </summary>
        internal const int COLIDX_VALUE = 2;
        #endregion

        #region Image


        /// <summary>
        /// The image for variable in /out
        /// </summary>
        private static readonly Image s_imageVarInOut;

        /// <summary>
        /// The image for variable input
        /// </summary>
        private static readonly Image s_imageVarInput;

        /// <summary>
        /// The image for variable output
        /// </summary>
        private static readonly Image s_imageVarOutput;

        /// <summary>
        /// The image for variable var
        /// </summary>
        private static readonly Image s_imageVar;

        /// <summary>
        /// The image for variable Inout Dialog 
        /// </summary>
        private static readonly Image s_imageVarInOutDialog;


        #endregion

        #region Private fields
        private IVisualInterfaceVariable _visualInterfaceVariable;

        /// <summary>
        /// The ST-Value for the parameter
        /// </summary>
        private string _stValue;
        private ITreeTableModel _owningModel;
        #endregion


        /// <summary>
        /// Runs once per type, so every node shares these five images. Each icon is turned into a
        /// bitmap here because the name cell in GetValue takes an Image, not an Icon.
        /// </summary>
        static DialogParameterTreeTableNode()
        {
            System.Drawing.Icon imageInOutIcon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(DialogParameterTreeTableNode), "PELTELOR.ElreVia.VisualElem.Resources.VarInOutSmall.ico");
            System.Drawing.Icon imageInputIcon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(DialogParameterTreeTableNode), "PELTELOR.ElreVia.VisualElem.Resources.VarInputSmall.ico");
            System.Drawing.Icon imageOutputIcon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(DialogParameterTreeTableNode), "PELTELOR.ElreVia.VisualElem.Resources.VarOutputSmall.ico");
            System.Drawing.Icon imageVarIcon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(DialogParameterTreeTableNode), "PELTELOR.ElreVia.VisualElem.Resources.VarSmall.ico");
            System.Drawing.Icon imageIODialogIcon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(DialogParameterTreeTableNode), "PELTELOR.ElreVia.VisualElem.Resources.VarInOutDialog.ico");

            // FromHicon builds the bitmap from the icon handle. Each image keeps its own slot, so
            // GetValue can pick one by variable type without reloading.
            s_imageVarInOut = System.Drawing.Bitmap.FromHicon(imageInOutIcon.Handle);
            s_imageVarInput = System.Drawing.Bitmap.FromHicon(imageInputIcon.Handle);
            s_imageVarOutput = System.Drawing.Bitmap.FromHicon(imageOutputIcon.Handle);
            s_imageVar = System.Drawing.Bitmap.FromHicon(imageVarIcon.Handle);
            s_imageVarInOutDialog = System.Drawing.Bitmap.FromHicon(imageIODialogIcon.Handle);
        }

        /// <summary>
        /// C'tor
        /// </summary>
        /// <param name="visualInterfaceVariable">the visual interface variable to use</param>
        /// <param name="owningModel">the owning TreeTable-Model</param>
        internal DialogParameterTreeTableNode(IVisualInterfaceVariable visualInterfaceVariable,
            ITreeTableModel owningModel)
        {
            // Neither argument is checked for null. GetValue and ParameterName read the variable
            // on every call, and SetValue raises change events on the model.
            _visualInterfaceVariable = visualInterfaceVariable;
            _owningModel = owningModel;
        }

        /// <summary>
        /// The name of the parameter
        /// </summary>
        internal string ParameterName
        {
            get
            {
                string name = null;

                // Variables that also implement IVisualInterfaceVariable1 show OrgName instead of
                // Name. All other variables fall back to Name.
                if (_visualInterfaceVariable is IVisualInterfaceVariable1)
                {
                    name = ((IVisualInterfaceVariable1)(_visualInterfaceVariable)).OrgName;
                }
                else
                {
                    name = _visualInterfaceVariable.Name;
                }

                return name;
            }
        }


        /// <summary>
        /// The type of the parameter
        /// </summary>
        internal Operator ParameterType
        {
            get
            {
                return _visualInterfaceVariable.VariableType;
            }
        }

        /// <summary>
        /// The value of the parameter
        /// </summary>
        internal string ParameterValue
        {
            get
            {
                // Callers never see null. An unset value shows as an empty cell.
                if (_stValue == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _stValue;
                }
            }
            set
            {
                // Unlike SetValue, this setter raises no change event on the owning model. Use it
                // for initial filling, not for edits the view must pick up.
                _stValue = value;
            }
        }

        /// <summary>
        /// Has this node children?
        /// </summary>
        public bool HasChildren
        {
            get
            {
                // Each parameter is one flat row. The node has no children and no parent, so the
                // tree members below return fixed empty answers.
                return false;
            }
        }

        /// <summary>
        /// The number of children of this node 
        /// (there are no children here)
        /// </summary>
        public int ChildCount
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns this nodes child with specified index 
        /// (there are no children here, thus returns null)
        /// </summary>
        /// <param name="nIndex">index of child node to return</param>
        /// <returns>The child node with index <paramref name="nIndex"/> or null if it doesn't exist</returns>
        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        /// <summary>
        /// Returns the index of the child node <paramref name="node"/> (always -1 -> counts as invalid index)
        /// </summary>
        /// <param name="node">the node to return the index of</param>
        /// <returns>the node's index</returns>
        public int GetIndex(ITreeTableNode node)
        {
            // Always -1, because this node has no children to look up.
            return -1;
        }

        /// <summary>
        /// Return the value of the "column" Name. 
        /// </summary>
        /// <param name="nColumnIndex">The Index of the "column"</param>
        /// <returns>Name, Type, or Value of the Parameter</returns>
        public object GetValue(int nColumnIndex)
        {
            object rValue = null;

            switch (nColumnIndex)
            {
                case COLIDX_NAME:
                    {
                        Image imageVar = null;
                        // Each kind of variable gets its own icon. A variable type not listed here
                        // leaves imageVar null, and the name cell then has no icon.
                        switch (_visualInterfaceVariable.VariableType)
                        {
                            case Operator.lcVarInput:
                                imageVar = s_imageVarInput;
                                break;

                            // lcVarInputOutput gets the dialog in/out icon. It is a different
                            // image from the one for lcVarInOut.
                            case Operator.lcVarInputOutput:
                                imageVar = s_imageVarInOutDialog;
                                break;

                            case Operator.lcVarInOut:
                                imageVar = s_imageVarInOut;
                                break;

                            case Operator.lcVarOutput:
                                imageVar = s_imageVarOutput;
                                break;

                            case Operator.lcVar:
                                imageVar = s_imageVar;
                                break;


                        }

                        // The name column holds both the icon and the text. ParameterName decides
                        // whether OrgName or Name is shown.
                        rValue = new IconLabelTreeTableViewCellData(imageVar, ParameterName);
                        break;

                    }

                case COLIDX_TYPE:
                    {
                        rValue = _visualInterfaceVariable.Type;
                        break;
                    }

                case COLIDX_VALUE:
                    {
                        rValue = ParameterValue;
                        break;
                    }

                default:
                    {
                        // A column index outside 0..2 shows "???" instead of throwing.
                        rValue = "???";
                        break;
                    }
            }

            return rValue;
        }

        /// <summary>
        /// Return whether the cell's value can be edited.
        /// This does only occur for the "Value" Cell.
        /// </summary>
        /// <param name="nColumnIndex">The requested "Cell"</param>
        /// <returns>Boolean value</returns>
        public bool IsEditable(int nColumnIndex)
        {
            // Only the value column can be edited. Name and type are read-only.
            return (COLIDX_VALUE == nColumnIndex);
        }

        /// <summary>
        /// The parent of this node (there is no parent, thus null is returned)
        /// </summary>
        public ITreeTableNode Parent
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Set the value of a specific Column/Cell. This Function is called when a cell is edited.
        /// This only occurs in the "Value" Column
        /// </summary>
        /// <param name="nColumnIndex">The index of the "Column"</param>
        /// <param name="value">The Value</param>
        public void SetValue(int nColumnIndex, object value)
        {
            // Edits to other columns, null values and values that are not strings are dropped
            // without any event.
            if (COLIDX_VALUE == nColumnIndex
                   && null != value
                   && value is string)
            {
                _stValue = (string)value;
                // The model is told about the change only after _stValue is stored. Handlers that
                // read ParameterValue then see the new text.
                _owningModel.RaiseChanged(
                    new TreeTableModelEventArgs(null, -1, this));
            }
        }

        /// <summary>
        /// Swaps the two children this node owns by their indices
        /// (does nothing since there are no children)
        /// </summary>
        /// <param name="nIndex1">first child</param>
        /// <param name="nIndex2">second index</param>
        public void SwapChildren(int nIndex1, int nIndex2)
        { }
    }
}
