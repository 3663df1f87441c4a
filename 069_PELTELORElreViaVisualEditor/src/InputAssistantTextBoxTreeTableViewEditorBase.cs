/*
 * Provides a tree-table cell editor made of a panel holding a single-line IEC text editor and a
 * "..." button that opens the input assistant. BeginEdit records the edited variable's type and
 * in-out flag, builds the controls and links them through their Tag properties. The button click
 * installs a callback that accepts or rejects each variable the assistant offers. That callback
 * tests the variable's type against the recorded type by walking through CompareTypes,
 * CompareUserdefTypes and CheckIdentifierInfos, following member types, base types and implemented
 * interfaces. The walk uses a lazily built signature dictionary and remembers rejected pairs in a
 * cache. Derived classes supply the project handle and object GUID used as context.
 */
using System;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.InputAssistant;
using _3S.ElreVia.IECTextEditor;
using System.Windows.Forms;
using System.Drawing;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.VisualEditor
{
    // Derived controls SHOULD override BeginEdit to edit the textbox being configured by the base control!
    public abstract class InputAssistantTextBoxTreeTableViewEditorBase : ITreeTableViewEditor
    {
        /// <summary>
        /// Passed together with ProjectHandle to every input-assistant call in this class as the
        /// editing context.
        /// </summary>
        protected abstract Guid ObjectGuid
        {
            get;
        }

        protected abstract int ProjectHandle
        {
            get;
        }

        /// <summary>
        /// Focus lands on the panel returned by BeginEdit. Forwarding it to the text editor stored
        /// in the panel's Tag lets typing go straight into the text box.
        /// </summary>
        private void OnPanelGotFocus(object sender, EventArgs e)
        {
            ISingleLineIECTextEditor textEditor = ((Control)sender).Tag as ISingleLineIECTextEditor;
            if (textEditor != null)
                textEditor.Control.Focus();
        }

        /// <summary>
        /// Decides whether stType matches _stVariableType. When stType has no precompiled
        /// signature, only a plain type comparison is done. When it has one and that comparison
        /// fails, non-in-out variables get the signature's base expression back through
        /// baseExpression, so the caller can climb the inheritance chain, and the signature's
        /// interface list is searched. For in-out variables the result is false once the direct
        /// comparison fails.
        /// </summary>
        private bool ImplementsInterface(String stType, out IExpression baseExpression)
        {
            baseExpression = null;
            ISignature varTypeSignature = null;

            if (!_signatures.TryGetValue(stType, out varTypeSignature))
                return CompareTypes(_stVariableType, stType, null, new List<string>());

            if (CompareTypes(_stVariableType, stType, varTypeSignature, new List<string>())) return true;
            bool bFound = false;

            if (!_bVarInOut)
            {
                ISignature2 varTypeSignature2 = varTypeSignature as ISignature2;
                if (varTypeSignature2 != null)
                {
                    baseExpression = varTypeSignature2.BaseExpression;
                    if (varTypeSignature2.InterfaceExpressions != null && varTypeSignature2.InterfaceExpressions.Length != 0)
                        bFound = IsRequiredIntefaceImplemented(bFound, varTypeSignature2);
                }
            }
            return bFound;
        }

        /// <summary>
        /// Scans the interface expressions and compares only the last dot-separated segment with
        /// _stVariableType, ignoring case. For example, an interface written as Lib.IFoo matches
        /// the expected type ifoo. The loop stops at the first match.
        /// </summary>
        private bool IsRequiredIntefaceImplemented(bool bFound, ISignature2 varTypeSignature2)
        {
            int count = 0;
            while (!bFound && count < varTypeSignature2.InterfaceExpressions.Length)
            {
                string[] strArr = varTypeSignature2.InterfaceExpressions[count].ToString().Split('.');

                if (_stVariableType.Equals(strArr[strArr.Length - 1], StringComparison.OrdinalIgnoreCase))
                    bFound = true;

                else
                    count++;
            }
            return bFound;
        }

        /// <summary>
        /// Userdef types go to CompareUserdefTypes. Pointer, reference, array and vector types
        /// recurse on their base types when the expected type has one. All other cases end in the
        /// rule chosen by _bVarInOut below.
        /// </summary>
        private bool CompareTypes(string stExpectedType, string stTypeToCheck, ISignature sigTypeToCheck, List<string> parentTypes)
        {
            ILanguageModelBuilder lmb = APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder();
            ICompiledType expectedType = lmb.ParseType(stExpectedType);
            ICompiledType type = lmb.ParseType(stTypeToCheck);
            if (stExpectedType == stTypeToCheck) return true;
            switch (type.Class)
            {
                case TypeClass.Userdef:
                    return CompareUserdefTypes(stExpectedType, stTypeToCheck, sigTypeToCheck, parentTypes);
                case TypeClass.Pointer:
                case TypeClass.Reference:
                case TypeClass.Array:
                case TypeClass.Vector:
                    // If the expected type has no base type, there is nothing to compare element
                    // by element, so control falls through to the compatibility check after the
                    // switch.
                    if (expectedType.BaseType == null) break;
                    ISignature sig;
                    // A missing signature leaves sig null. CompareUserdefTypes then uses the empty
                    // GUID instead of looking up an application.
                    _signatures.TryGetValue(type.BaseType.ToString(), out sig);
                    return CompareTypes(expectedType.BaseType.ToString(), type.BaseType.ToString(), sig, parentTypes);
            }
            // Non-in-out variables accept any type the parsed type reports as compatible with the
            // expected one. In-out variables require IsEqual.
            if (!_bVarInOut)
            {
                ICompiledType2 c2Type = type as ICompiledType2;
                if (c2Type != null) return c2Type.IsCompatible(expectedType, null);
                return false;
            }
            return expectedType.IsEqual(type);
        }

        /// <summary>
        /// Accepts when the unqualified names agree; otherwise searches the type's members and base
        /// type through the precompile context of the application owning the signature. parentTypes
        /// is shared by the whole search and records every user-defined type already visited. A
        /// cycle, such as a structure holding a pointer to its own type, therefore ends with false
        /// instead of recursing forever.
        /// </summary>
        private bool CompareUserdefTypes(string stExpectedType, string stTypeToCheck, ISignature sigTypeToCheck, List<string> parentTypes)
        {
            if (CompareQualifiedTypeStrings(stExpectedType, stTypeToCheck))
                return true;

            if (parentTypes.Contains(stTypeToCheck))
            {
                return false;
            }
            parentTypes.Add(stTypeToCheck);

            // Without a signature the empty GUID is used to fetch the precompile context. If no
            // context is returned, the search stops with false.
            Guid gdApplication = sigTypeToCheck != null ? GetApplicationGuid(sigTypeToCheck) : Guid.Empty;
            IPreCompileContext pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(gdApplication);
            if (pcc == null) return false;

            return CheckIdentifierInfos(stExpectedType, stTypeToCheck, parentTypes, pcc);
        }

        /// <summary>
        /// Looks up stTypeToCheck in the precompile context and, for each signature found, tests
        /// every member type against the expected type. A structure is therefore accepted when any
        /// member, directly or through nesting, matches. Enum members are compared through their
        /// base type, and enum members whose type is not IEnumType2 are skipped. If no member
        /// matches and the signature has a base expression, the result for that base is returned at
        /// once, without examining any further identifier infos.
        /// </summary>
        private bool CheckIdentifierInfos(string stExpectedType, string stTypeToCheck, List<string> parentTypes, IPreCompileContext pcc)
        {
            IIdentifierInfo[] identifierInfos = pcc.GetIdentifierInfo(Guid.Empty, stTypeToCheck);

            foreach (IIdentifierInfo idInfo in identifierInfos)
            {
                if (idInfo.Signature != null)
                {
                    foreach (IVariable var in idInfo.Signature.All)
                    {
                        string name;
                        if (var.Type is IEnumType)
                        {
                            IEnumType2 varType2 = var.Type as IEnumType2;
                            if (varType2 == null) continue;
                            name = varType2.BaseType.ToString();
                        }
                        else
                        {
                            name = var.Type.ToString();
                        }
                        // Skipping a member of the same type avoids re-entering the type that is
                        // being examined.
                        if (name == stTypeToCheck) continue;
                        if (CompareTypes(stExpectedType, name, idInfo.Signature, parentTypes)) return true;
                    }
                    ISignature2 signature2 = idInfo.Signature as ISignature2;
                    if (signature2 != null)
                    {
                        IExpression6 exprBase = signature2.BaseExpression as IExpression6;
                        if (exprBase != null)
                        {
                            // For in-out variables, the base type's members are searched directly,
                            // bypassing CompareTypes and its compatibility rule. Other variables
                            // restart at CompareTypes with the base type name.
                            if (_bVarInOut) return CheckIdentifierInfos(stExpectedType, exprBase.ToString(), parentTypes, pcc);
                            ISignature sig;
                            _signatures.TryGetValue(exprBase.ToString(), out sig);
                            return CompareTypes(stExpectedType, exprBase.ToString(), sig, parentTypes);
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Compares only the last dot-separated segment, ignoring case, so "A.B.T" and "t" count as
        /// equal. A string without dots is compared whole.
        /// </summary>
        private bool CompareQualifiedTypeStrings(string stExpectedType, string stTypeToCheck)
        {
            return String.Compare(stExpectedType.Split('.').Last(), stTypeToCheck.Split('.').Last(), StringComparison.OrdinalIgnoreCase) == 0;
        }

        protected InputAssistantTextBoxTreeTableViewEditorBase()
        {
        }

        /// <summary>
        /// Callback installed by OnButtonClick; returning true lets the assistant offer the
        /// variable. The cache lookup comes first, so a pair rejected earlier costs no further
        /// work. The signature dictionary is then built on the first call after each button click,
        /// keyed case-insensitively by OrgName, and the first signature wins when names repeat.
        /// Step variables and properties are rejected before any type test and are not added to the
        /// cache.
        /// </summary>
        private bool OnCallNotifiableFBInstanceInputAssistantCallback(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
        {
            if (_knownIncompatibleTypes.Contains(_stVariableType, variable.Type.ToString(), _bVarInOut)) return false;

            int count = 0;

            if (_signatures == null)
            {
                ISignature[] signatures = APEnvironment.LanguageModelMgr.AllPrecompiledSignatures(true, true);
                _signatures = new Dictionary<string, ISignature>(StringComparer.OrdinalIgnoreCase);

                if (signatures != null)
                {
                    count = 0;
                    for (; count < signatures.Length; count++)
                        if (!_signatures.ContainsKey(signatures[count].OrgName))
                            _signatures.Add(signatures[count].OrgName, signatures[count]);
                }
            }

            if (
                variable.GetFlag(VarFlag.Step) || 
                variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY)
               ) 
                return false;

            IExpression exprImplement = null;

            if (ImplementsInterface(variable.Type.ToString(), out exprImplement))
                return true;

            if (!_bVarInOut)
            {
                // Climbs the base-type chain. Each ImplementsInterface call replaces exprImplement
                // with the next base. The loop ends at a base without a precompiled signature, or
                // when no further base is reported.
                while (exprImplement != null)
                {
                    ISignature varTypeSignature = null;
                    if (!_signatures.TryGetValue(exprImplement.ToString(), out varTypeSignature))
                        break;
                    if (ImplementsInterface(exprImplement.ToString(), out exprImplement)) return true;
                }
            }

            // Only pairs that went through the full test are cached, stored separately for in-out
            // and other variables.
            _knownIncompatibleTypes.Add(_stVariableType, variable.Type.ToString(), _bVarInOut);
            return false;
        }

        /// <summary>
        /// Finds the application object owning the signature within the primary project. It tries
        /// the signature's MessageGuid first, then its ObjectGuid. The empty GUID is returned when
        /// there is no primary project or neither object exists.
        /// </summary>
        private static Guid GetApplicationGuid(ISignature signature)
        {
            IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
            if (primaryProject == null)
            {
                return Guid.Empty;
            }

            if (APEnvironment.ObjectMgr.ExistsObject(primaryProject.Handle, signature.MessageGuid))
                return ApplicationGuid(signature.MessageGuid, primaryProject);

            if (APEnvironment.ObjectMgr.ExistsObject(primaryProject.Handle, signature.ObjectGuid))
                return ApplicationGuid(signature.ObjectGuid, primaryProject);

            return Guid.Empty;
        }

        /// <summary>
        /// Walks parent links upward from guidWalk until it reaches an object whose type implements
        /// IApplicationObject. Reaching an empty parent GUID yields Guid.Empty. Every object on the
        /// way is expected to have a stub.
        /// </summary>
        private static Guid ApplicationGuid(Guid guidWalk, IProject primaryProject)
        {
            while (guidWalk != Guid.Empty)
            {
                IMetaObjectStub mosWalk = APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProject.Handle, guidWalk);
                Debug.Assert(mosWalk != null);
                if (typeof(IApplicationObject).IsAssignableFrom(mosWalk.ObjectType))
                {
                    return guidWalk;
                }
                guidWalk = mosWalk.ParentObjectGuid;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// The button's Tag holds the text editor. The assistant is shown with the type-filtering
        /// callback attached to each variables category. A non-null result replaces the editor
        /// text, a null result leaves it unchanged, and focus returns to the editor either way.
        /// </summary>
        private void OnButtonClick(object sender, EventArgs e)
        {
            ISingleLineIECTextEditor textEditor = ((Control)sender).Tag as ISingleLineIECTextEditor;
            if (textEditor == null)
            {
                return;
            }

            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return;    // No project is compiled at the moment
            }

            IInputAssistantCategory[] categories = APEnvironment.CreateCommonInputAssistantCategories().GetExpressionCategoriesWithContext(ProjectHandle, ObjectGuid);
            foreach (IInputAssistantCategory cat in categories)
            {
                if (cat is IVariablesInputAssistantCategory)
                {
                    IVariablesInputAssistantCategory varCategory = cat as IVariablesInputAssistantCategory;
                    // Clearing the dictionary makes the next callback rebuild it from the current
                    // precompiled signatures.
                    _signatures = null;
                    varCategory.CallbackVariable = new AcceptVariableEventHandler(OnCallNotifiableFBInstanceInputAssistantCallback);
                }
            }
            IInputAssistantService service = APEnvironment.CreateInputAssistantService();
            Debug.Assert(service != null);
            string stResult = service.Invoke(categories,
                                              null,
                                              null,
                                              null,
                                              null,
                                              null,
                                              ProjectHandle, ObjectGuid, (Control)sender);
            if (stResult != null)
            {
                textEditor.Text = stResult;
            }
            textEditor.Control.Focus();
        }

        /// <summary>
        /// The control is the panel from BeginEdit, whose Tag holds the text editor. Its text
        /// becomes the new cell value, or null when the Tag holds no editor.
        /// </summary>
        public virtual object AcceptEdit(TreeTableViewNode node, Control control)
        {
            ISingleLineIECTextEditor textEditor = control.Tag as ISingleLineIECTextEditor;
            if (textEditor != null)
            {
                return textEditor.Text;
            }
            return null;
        }

        /// <summary>
        /// Builds a panel over the cell's editor bounds, with the text editor on the left and a
        /// 24-pixel-wide "..." button at the right edge spanning the full height. The panel's Tag
        /// and the button's Tag point to the same text editor, which is how OnPanelGotFocus,
        /// OnButtonClick and AcceptEdit find it. bEditComplete is not changed.
        /// </summary>
        public virtual Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
            {
                throw new ArgumentNullException("nodeDescription");
            }

            TreeTableView view = node.View;

            if (view == null)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }

            ITreeTableNode itablenode = view.GetModelNode(node);
            // Only variable nodes supply a type and in-out flag. For other nodes, both fields keep
            // the values they already hold.
            if (itablenode is UpdateFrameParametersVariableNode)
            {
                _stVariableType = ((UpdateFrameParametersVariableNode)itablenode).VariableType;
                _bVarInOut = ((UpdateFrameParametersVariableNode)itablenode).VarInOut;
            }

            string stCellValue = node.CellValues[nColumnIndex] as string;
            Panel panel = new Panel();
            panel.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Editor);
            panel.GotFocus += new EventHandler(OnPanelGotFocus);
            Button button = new Button();
            button.FlatStyle = FlatStyle.Standard;
            button.Text = "...";
            button.Size = new Size(24, panel.Bounds.Height);
            button.Location = new Point(panel.Bounds.Width - button.Size.Width, 0);
            button.Font = view.Font;
            IInputAssistantCategory[] categories = APEnvironment.CreateCommonInputAssistantCategories().GetExpressionCategoriesWithContext(ProjectHandle, ObjectGuid);
            button.Tag = IntellisenseUtils.CreateIntellisenseControl(ProjectHandle, 
                                                                     ObjectGuid, 
                                                                     categories);
            // button.Tag: Textbox for edit
            button.Click += new EventHandler(OnButtonClick);

            ISingleLineIECTextEditor textEditor = (ISingleLineIECTextEditor)button.Tag;
            textEditor.Bounds = new Rectangle(0, 0, panel.Bounds.Width - button.Bounds.Width, panel.Bounds.Height);
            textEditor.Font = view.Font;
            textEditor.ForeColor = view.ForeColor;
            // A typed character (cImmediate non-zero) starts the edit: the text becomes just that
            // character, with the caret after it. Otherwise the existing cell text, or an empty
            // string for a non-string value, is shown fully selected. For example, pressing 'x' on
            // a cell holding "a.b" shows "x" with the caret at position 1.
            textEditor.Text = cImmediate == 0 ? (stCellValue != null ? stCellValue : String.Empty) : cImmediate.ToString();
            if (cImmediate == 0)
            {
                textEditor.SelectAll();
            }
            else
            {
                textEditor.Select(1, 0);
            }

            panel.Tag = textEditor;
            panel.Controls.Add(textEditor.Control);
            panel.Controls.Add(button);
            return panel;
        }

        /// <summary>
        /// Editing never starts on a single click.
        /// </summary>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }

        /// <summary>
        /// Type of the variable being edited, as text. Every comparison in the type search checks
        /// candidates against it.
        /// </summary>
        private string _stVariableType = String.Empty;

        /// <summary>
        /// Cache of type pairs already found not to match, keyed by expected type. In-out and other
        /// variables have separate tables because they follow different matching rules. If
        /// libraries are still queued for lazy loading when the cache is created, both tables are
        /// emptied after the next load event and the handler unsubscribes. This discards rejections
        /// made before those libraries were available.
        /// </summary>
        private class KnownIncompatibleTypes
        {
            private Dictionary<string, List<string>> _dictIncompatibleTypes;
            private Dictionary<string, List<string>> _dictIncompatibleTypesVarInOut;
            public KnownIncompatibleTypes()
            {
                _dictIncompatibleTypes = new Dictionary<string, List<string>>();
                _dictIncompatibleTypesVarInOut = new Dictionary<string, List<string>>();
                if (APEnvironment.LanguageModelMgr.PendingLibrariesInLoadQueue != 0)
                    APEnvironment.LanguageModelMgr.AfterLazyLibraryLoad += new EventHandler(OnAfterLazyLibraryLoad);
            }

            private void OnAfterLazyLibraryLoad(object sender, EventArgs e)
            {
                _dictIncompatibleTypes = new Dictionary<string, List<string>>();
                _dictIncompatibleTypesVarInOut = new Dictionary<string, List<string>>();
                APEnvironment.LanguageModelMgr.AfterLazyLibraryLoad -= new EventHandler(OnAfterLazyLibraryLoad);
            }



            public bool Contains(string stExpectedType, string stTypeToCheck, bool bVarInOut)
            {
                List<string> lstIncompatibles;
                if (bVarInOut)
                {
                    return _dictIncompatibleTypesVarInOut.TryGetValue(stExpectedType, out lstIncompatibles) && lstIncompatibles.Contains(stTypeToCheck);
                }
                return _dictIncompatibleTypes.TryGetValue(stExpectedType, out lstIncompatibles) && lstIncompatibles.Contains(stTypeToCheck);
            }

            /// <summary>
            /// Appends without checking for duplicates; the callback checks Contains before testing
            /// and adding a pair.
            /// </summary>
            public void Add(string stExpectedType, string stIncompatibleType, bool bVarInOut)
            {
                List<string> lstIncompatibles;

                if (bVarInOut)
                {
                    if (_dictIncompatibleTypesVarInOut.TryGetValue(stExpectedType, out lstIncompatibles))
                        lstIncompatibles.Add(stIncompatibleType);
                    else
                    {
                        lstIncompatibles = new List<string>();
                        lstIncompatibles.Add(stIncompatibleType);
                        _dictIncompatibleTypesVarInOut.Add(stExpectedType, lstIncompatibles);
                    }
                    return;
                }

                if (_dictIncompatibleTypes.TryGetValue(stExpectedType, out lstIncompatibles))
                    lstIncompatibles.Add(stIncompatibleType);
                else
                {
                    lstIncompatibles = new List<string>();
                    lstIncompatibles.Add(stIncompatibleType);
                    _dictIncompatibleTypes.Add(stExpectedType, lstIncompatibles);
                }
            }
        }

        /// <summary>
        /// One cache per editor instance, kept across edits and button clicks.
        /// </summary>
        private KnownIncompatibleTypes _knownIncompatibleTypes = new KnownIncompatibleTypes();
        /// <summary>
        /// Case-insensitive map from OrgName to precompiled signature. It is null until the first
        /// callback after a button click builds it.
        /// </summary>
        private Dictionary<string, ISignature> _signatures;
        /// <summary>
        /// Set from the edited variable node in BeginEdit. When true, the type search requires
        /// equality and skips the interface and inherited-base steps.
        /// </summary>
        private bool _bVarInOut = false;
    }
}
