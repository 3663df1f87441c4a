using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// Puts the init function blocks of the complex elements into the visualization's language model: per
    /// provider one function block (the provider's declaration, with the visualization's VAR_IN_OUT interface
    /// variables that the visu FB hands it) and its method ElementCall, which the element calls.
    /// </summary>
    internal class ComplexElementInitialization : ComplexElementInitialization_Base
    {
        private const string METHOD_NAME = "ElementCall";

        /// <summary>One error message per error, at its position.</summary>
        internal IStatement ErrorStatements(LanguageModelHelper lmHelp)
        {
            Debug.Assert(lmHelp != null, "lmHelp != null");
            ISequenceStatement2 result = lmHelp.CreateSequenceStatement();
            foreach (KeyValuePair<string, long> error in _errors)
            {
                result.AddStatement(lmHelp.CreateMessageStatement(error.Key, Severity.Error,
                    lmHelp.Builder.CreateExprementPosition(error.Value), true));
            }
            return result;
        }

        /// <summary>The variables that the providers' code uses (where a provider names them).</summary>
        internal IEnumerable<string> GetUsedVariables(VisualObject vo)
        {
            Debug.Assert(vo != null, "vo != null");
            CheckFilled();
            var result = new List<string>();
            foreach (var providers in _elemGuid2Providers.Values)
            {
                foreach (ProviderEntry entry in providers.GetAllProviderEntries())
                {
                    entry.AssureInitialized(vo.MetaObject, true);
                    var variableList = entry.Provider as IComplexElementVariableListProvider;
                    if (variableList?.VariableList != null)
                    {
                        result.AddRange(variableList.VariableList);
                    }
                }
            }
            return result;
        }

        /// <summary>Adds the init function blocks and their methods to the context's language model.</summary>
        internal void PutCode(CodeGenContext context)
        {
            Debug.Assert(context != null, "context != null");
            CheckFilled();
            VisualObject vo = context.VisualObject;
            ILanguageModelBuilder3 builder = context.LMHelp.Builder;
            ILanguageModel languageModel = context.LMHelp.LanguageModel;
            string stInterfaceVariables = GetInterfaceVariablesDeclaration(context);

            foreach (var providers in _elemGuid2Providers.Values)
            {
                // Counts per visu element from zero, so each provider of the same element gets its
                // own pair of language model GUIDs.
                int iWhichProviderWithinElement = 0;
                foreach (ProviderEntry entry in providers.GetAllProviderEntries())
                {
                    entry.AssureInitialized(vo.MetaObject, true);
                    IComplexElementInitializationProvider provider = entry.Provider;

                    Guid guidFb, guidMethod;
                    entry.GetLMGuids(iWhichProviderWithinElement, out guidFb, out guidMethod);

                    string stFbDecl = provider.GenerateInitFbDeclaration() + stInterfaceVariables;
                    languageModel.AddPou(guidFb, vo.MetaObject.ObjectGuid, entry.FbName, stFbDecl, builder.CreateSequenceStatement(null));

                    string stMethodDecl = provider.GenerateInitFbInitializeDeclaration(METHOD_NAME, false);
                    string stMethodImpl = provider.GenerateInitFbInitializeImplementation(METHOD_NAME, false);
                    languageModel.AddMethod(guidMethod, guidFb, METHOD_NAME, stMethodDecl, builder.ParseSTSnippet(stMethodImpl, true));

                    ++iWhichProviderWithinElement;
                }
            }
        }

        // The visu FB copies its redirected VAR_IN_OUT variables into each init instance (see
        // GenerateComplexElementInitializationCode), so each init FB declares them.
        private static string GetInterfaceVariablesDeclaration(CodeGenContext context)
        {
            if (context.InterfaceInfo == null || context.InterfaceInfo.VariablesWithVarInOutAsPointer == null)
                return string.Empty;
            var sb = new StringBuilder();
            foreach (VarInfo variable in context.InterfaceInfo.VariablesWithVarInOutAsPointer)
            {
                if (context.InterfaceInfo.IsRedirectedVariable(variable))
                {
                    sb.AppendFormat("\t{0} : {1};\r\n", variable.name, variable.type);
                }
            }
            return sb.Length == 0 ? string.Empty : "\r\nVAR\r\n" + sb + "END_VAR\r\n";
        }
    }
}
