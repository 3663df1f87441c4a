using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// The frame of a visualization's function block before the code generation fills it: the block implements the
    /// visualization interfaces of the elements library (VisuElems) and holds their methods with their inputs, which
    /// the generation looks up by name (GetMethod), fills, or removes where it needs none.
    /// </summary>
    internal static class FunctionBlockTemplates
    {
        /// <summary>The methods of every visualization block and their inputs (name, type), in declaration order.</summary>
        private static readonly Tuple<string, string[,]>[] s_visuMethods =
        {
            Method("Initialize", new[,] { { "visuParent", "VisuElems.IVisualisation" } }),
            Method("Update", new string[0, 0]),
            Method("Paint", new[,] { { "dwFlags", "DWORD" } }),
            Method("GetUpdateRects", new[,] { { "pParams", "POINTER TO VisuElems.VisuStructUpdateRectsParams" } }),
            Method("SetClientData", new[,] { { "pClientData", "POINTER TO VisuElems.VisuStructClientData" } }),
            Method("HandleInput", new[,] { { "pEvent", "POINTER TO VisuElems.VisuStructEvent" } }),
            Method("ElementInfo", new[,] { { "pParam", "POINTER TO VisuElems.Visu_StructElementInfo" } }),
            Method("GetSize", new string[0, 0]),
            Method("GetSurroundingRect", new string[0, 0]),
            Method("SetStaticState", new string[0, 0]),
            Method("GetName", new[,] { { "xIncludeVisuPath", "BOOL" } }),
            Method("GetNamespace", new string[0, 0]),
            Method("GetTranslator", new string[0, 0]),
            Method("GetTabOrderIdArray", new string[0, 0]),
            Method("GetElementArray", new string[0, 0]),
            Method("GetElementIdArray", new string[0, 0]),
            Method("GetInitializeVersion", new string[0, 0]),
            Method("SetVisuFlagsInternal", new[,] { { "dwFlag", "DWORD" }, { "xValue", "BOOL" } }),
            Method("IsAntialiasingInactive", new[,] { { "iElemIndex", "INT" }, { "pResult", "POINTER TO BOOL" } }),
            Method("HasInputAccess", new[,] { { "pGlobalIds", "POINTER TO VisuElems.VisuStructGroupIds" }, { "iGroupId", "INT" } }),
            Method("HasVisibilityAccess", new[,] { { "pGlobalIds", "POINTER TO VisuElems.VisuStructGroupIds" }, { "iGroupId", "INT" } }),
            Method("HasInputAccessIntern", new[,] { { "iGroupId", "INT" } }),
            Method("HasVisibilityAccessIntern", new[,] { { "iGroupId", "INT" } }),
            Method("GetLocalUsergroup", new[,] { { "stGroupName", "STRING" } }),
            Method("FB_Reinit", new string[0, 0]),
            Method("FB_Exit", new[,] { { "bInCopyCode", "BOOL" } }),
        };

        /// <summary>The methods that a dialog's block has besides those of every visualization block.</summary>
        private static readonly Tuple<string, string[,]>[] s_dialogMethods =
        {
            Method("GetDialogInterface", new[,] { { "pInterface", "POINTER TO BYTE" } }),
            Method("SetDialogInterface", new[,] { { "pInterface", "POINTER TO BYTE" } }),
            Method("GetDialogInterfaceSize", new string[0, 0]),
            Method("GetInstance", new string[0, 0]),
            Method("GetResult", new string[0, 0]),
            Method("SetResult", new[,] { { "result", "VisuElems.VisuEnumDialogResult" } }),
        };

        /// <summary>
        /// The block of a visualization: the visualization interface and its methods; with bWithDialogMethods also the
        /// dialog interface and the dialog's methods. The block's declaration is made from its variables here, so the
        /// description and the major language model version that the callers hand in change nothing.
        /// </summary>
        internal static FunctionBlock CreateVisuFb(ILanguageModelBuilder3 builder, string stTypeName, string stDescription,
            Guid languageModelGuid, Guid messageGuid, int nMajorLanguageModelVersion, bool bWithDialogMethods)
        {
            Debug.Assert(builder != null, "builder != null");
            Debug.Assert(stTypeName != null, "stTypeName != null");

            var fb = new FunctionBlock(stTypeName);
            fb.LanguageModelGuid = languageModelGuid;
            fb.MessageGuid = messageGuid;

            fb.AddInterface(builder.CreateCompoAccessExpression(null, builder.CreateVariableExpression(null, "VisuElems"), builder.CreateVariableExpression(null, "IVisualisation")));
            AddMethods(fb, s_visuMethods);

            if (bWithDialogMethods)
            {
                fb.AddInterface(builder.CreateCompoAccessExpression(null, builder.CreateVariableExpression(null, "VisuElems"), builder.CreateVariableExpression(null, "IVisualisationDialog")));
                AddMethods(fb, s_dialogMethods);
            }
            return fb;
        }

        /// <summary>The block of a visualization used as a dialog (every usage but the plain screen).</summary>
        internal static FunctionBlock CreateVisuDialogFb(ILanguageModelBuilder3 builder, string stTypeName, string stDescription,
            Guid languageModelGuid, Guid messageGuid, int nMajorLanguageModelVersion)
        {
            return CreateVisuFb(builder, stTypeName, stDescription, languageModelGuid, messageGuid, nMajorLanguageModelVersion, true);
        }

        /// <summary>
        /// The attributes that the visualization's interface declares for its block ({attribute 'name'} or
        /// {attribute 'name' := 'value'} before the first VAR section) are put on the block.
        /// </summary>
        internal static void AddVisualInterfaceAttributes(FunctionBlock fb, string stInterfaceText)
        {
            Debug.Assert(fb != null, "fb != null");
            if (string.IsNullOrEmpty(stInterfaceText))
                return;

            Match firstVar = Regex.Match(stInterfaceText, @"\bVAR", RegexOptions.IgnoreCase);
            string stHead = firstVar.Success ? stInterfaceText.Substring(0, firstVar.Index) : stInterfaceText;
            foreach (Match m in Regex.Matches(stHead, @"\{\s*attribute\s+'([^']*)'\s*(?::=\s*'([^']*)'\s*)?\}", RegexOptions.IgnoreCase))
            {
                if (m.Groups[2].Success)
                    fb.AddAttribute(m.Groups[1].Value, m.Groups[2].Value);
                else
                    fb.AddAttribute(m.Groups[1].Value);
            }
        }

        private static Tuple<string, string[,]> Method(string stName, string[,] inputs)
        {
            return Tuple.Create(stName, inputs);
        }

        private static void AddMethods(FunctionBlock fb, Tuple<string, string[,]>[] methods)
        {
            foreach (var m in methods)
            {
                var method = new Method(m.Item1);
                method.LanguageModelGuid = Guid.NewGuid();
                method.MessageGuid = fb.MessageGuid;
                for (int i = 0; i < m.Item2.GetLength(0); i++)
                {
                    VarInfo input = VarInfo.Create(m.Item2[i, 0], m.Item2[i, 1]);
                    input.vartype = Operator.INPUT;
                    method.DeclareVariable(input);
                }
                fb.AddMethod(method);
            }
        }
    }
}
