/*
 * Builds the Input Assistant category arrays that the editors offer: a variables category filtered
 * by a helper made for each call, single-element structured-types and standard-types categories
 * from the environment, a declaration-keywords category limited to section keywords, and a
 * category listing a visual object's input and output interface variables. Each factory returns a
 * new array holding one category, so the result can go straight to members that expect category
 * arrays. The filtering rules live in the nested helper, whose methods are bound as callbacks. The
 * constants flag passed to the first factory is captured by that helper and consulted each time a
 * variable is offered.
 */
using System.Collections.Generic;
using _3S.ElreVia.InputAssistant;
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using System;
using System.Linq;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    /// <summary>
    /// Abstract with a protected constructor, so it cannot be instantiated directly; its members
    /// are static factories.
    /// </summary>
    internal abstract class CommonInputAssistantCategories
    {
        /// <summary>
        /// Gets the <see cref="T:_3S.ElreVia.InputAssistant.IVariablesInputAssistantCategory">Input Assistant
        /// Variables Category</see>.
        /// </summary>
        public static IInputAssistantCategory[] InputAssistantCategories(bool bAllowConstants)
        {
            // procedure helper instance
            CallbackHelper ch = new CallbackHelper(bAllowConstants);

            // create category
            IVariablesInputAssistantCategory category = APEnvironment.CreateVariablesInputAssistantCategory();
            // Both callbacks are bound to a helper created in this call, so each returned category
            // keeps its own constants setting and no state is shared between calls.
            category.CallbackVariable = new AcceptVariableEventHandler(ch.OnVariableInputAssistantCallback);
            category.CallbackSignature = new AcceptSignatureEventHandler(ch.OnSignatureInputAssistantCallback);

            // enable structured view
            ((IInputAssistantCategory2)category).SetFlag(CategoryFlags.EnableStructuredView, true);

            return new IInputAssistantCategory[] { category };
        }

        /// <summary>
        /// Returns the <see cref="T:_3S.ElreVia.InputAssistant.IStructuredTypesInputAssistantCategory">Structured Types 
        /// Category</see>.
        /// </summary>
        public static IStructuredTypesInputAssistantCategory[] GetStructeredTypesCategories()
        {
            IStructuredTypesInputAssistantCategory cat = APEnvironment.CreateStructuredTypesInputAssistantCategory();
            return new IStructuredTypesInputAssistantCategory[] { cat };
        }

        /// <summary>
        /// Returns the Declaration Keywords Category.
        /// </summary>
        public static IDeclarationKeywordsInputAssistantCategory[] GetDeclarationKeywordsCategories()
        {
            // This project's own category class is used because its keyword filter comes entirely
            // from CallbackOperator, set below.
            IDeclarationKeywordsInputAssistantCategory cat = new DeclarationKeywordsInputAssistantCategory();

            // procedure helper instance
            CallbackHelper ch = new CallbackHelper(false);
            // Without this assignment the category yields no keywords, since its filter rejects
            // everything when no callback is set.
            cat.CallbackOperator = new AcceptOperatorEventHandler(ch.DeclarationKeywordsCallback);
            return new IDeclarationKeywordsInputAssistantCategory[] { cat };
        }

        /// <summary>
        /// Returns the <see cref="T:_3S.ElreVia.InputAssistant.IStandardTypesInputAssistantCategory">Standard Types 
        /// Category</see>.
        /// </summary>
        public static IStandardTypesInputAssistantCategory[] GetStandardTypesCategories()
        {
            IStandardTypesInputAssistantCategory cat = APEnvironment.CreateStandardTypesInputAssistantCategory();
            return new IStandardTypesInputAssistantCategory[] { cat };
        }

        public static IInputAssistantCategory2[] GetInterfaceVariablesCategories(int projectHandle, Guid callingObject)
        {
            IInputAssistantItem[] inputitems = GetInterfaceVariableItems(projectHandle, callingObject);
            // Items are gathered now and handed over as a fixed array.
            IInputAssistantCategory2 category = new TypesInputAssistentCategory(@"Interface Variables", inputitems);

            return new IInputAssistantCategory2[] { category };
        }

        public static IInputAssistantItem[] GetInterfaceVariableItems(int projectHandle, Guid callingObject)
        {
            // The stub's ObjectType decides whether the object is a visual object before the
            // object itself is read.
            var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, callingObject);

            // Non-visual objects yield an empty array instead of null, so callers can enumerate
            // the result without a check.
            if (typeof(IVisualObject).IsAssignableFrom(stub.ObjectType))
            {
                var visObj = APEnvironment.CreateVisualInterfaceService();
                var iVisObj = FindVisualObject(projectHandle, callingObject);
                // The newer service interface is used when available, with true as its second
                // argument; other services get the single-argument Initialize.
                var visService5 = visObj as IVisualInterfaceService5;
                if (visService5 != null)
                {
                    visService5.Initialize(iVisObj, true);
                }
                else
                {
                    visObj.Initialize(iVisObj);
                }

                var vars = visObj.GetVariables(GetVariablesRequest.All);
                var inputitems = new List<IInputAssistantItem>();

                // The explicit element type in foreach casts each variable, so an element not
                // implementing IVisualInterfaceVariable1 throws InvalidCastException.
                foreach (IVisualInterfaceVariable1 var in vars)
                {
                    // Only In and Out variables are listed; for example, interface variables of
                    // kinds In, Out and any third kind give two items.
                    if (var.VariableType == Operator.In || var.VariableType == Operator.Out)
                    {
                        // Uses OrgName with the small variable icon, one item per accepted
                        // variable.
                        inputitems.Add(new SingleNameInputAssistentItem(var.OrgName, Icons.VarIconSmall));
                    }
                }
                return inputitems.ToArray();
            }
            else
            {
                return new IInputAssistantItem[0];
            }
        }

        static IVisualObject FindVisualObject(int projectHandle, Guid objectGuid)
        {
            // Opens the object for reading; if it is not an IVisualObject the result is null, and
            // that null is what Initialize receives.
            return APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid).Object as IVisualObject;
        }

        protected CommonInputAssistantCategories()
        {

        }
        /// <summary>
        /// Holds the filter callbacks; one instance is made per category, so the constants flag is
        /// fixed for that category.
        /// </summary>
        private class CallbackHelper
        {
            readonly bool _bAllowConstants;

            public CallbackHelper(bool bAllowConstants)
            {
                _bAllowConstants = bAllowConstants;
            }
            /// <summary>
            /// Called for every signature that is added to the Input Assistant's navigation list.
            /// Returns <c>True</c> if the variable should be displayed; otherwise <c>False</c>.
            /// </summary>
            public bool OnSignatureInputAssistantCallback(IPreCompileContext pcc,
                ISignature signature, ISignature signTopLevel, ISignature signCurrent)
            {
                // left oparators don't accept arguments
                if (signature.GetFlag(SignatureFlag.LeftOperator))
                    return false;

                // Every signature not flagged as a left operator is shown.
                return true;
            }

            /// <summary>
            /// Called for every variable that is added to the Input Assistant's navigation list.
            /// Returns <c>True</c> if the variable should be displayed; otherwise <c>False</c>.
            /// </summary>
            public bool OnVariableInputAssistantCallback(IPreCompileContext pcc,
                ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
            {
                // hide output variables ...
                if (variable.GetFlag(VarFlag.VarOutput) || variable.GetFlag(VarFlag.VarInOut))
                    return false;

                // hide property variables ...
                if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
                    return false;

                // hide variables declared with constant qualifier if they are not allowed ...
                if (!_bAllowConstants && variable.GetFlag(VarFlag.Constant))
                    return false;

                // A variable reaches this line only if it is neither output nor in-out, has no
                // property attribute, and is either non-constant or constants are allowed; for
                // example, a constant input with the flag false was rejected just above.
                return true;
            }

            /// <summary>
            /// Accepts only the Const, Var, Var_Input, Var_InOut, Var_Output and End_Var operators
            /// and ignores stOperator; any other keyword returns false.
            /// </summary>
            public bool DeclarationKeywordsCallback(Operator op, string stOperator)
            {
                switch (op)
                {
                    case Operator.Const:
                    case Operator.Var:
                    case Operator.Var_Input:
                    case Operator.Var_InOut:
                    case Operator.Var_Output:
                    case Operator.End_Var:
                        {
                            return true;
                        }
                }
                return false;
            }
        }
    }
}
