using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisualElem;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using VS = _3S.ElreVia.Core.LanguageModel;               // Visual Studio denkt, dass das unbenutzt ist, aber dem ist nicht so!
using VE = _3S.ElreVia.Core.LanguageModel;              // Visual Studio denkt, dass das unbenutzt ist, aber dem ist nicht so!
using VC = PELTELOR.ElreVia.VisualElem;               // Visu-Element-Interfacenamespace

using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// Klasse zur Codegenerierung von Visualisierungen.
    /// </summary>
    internal partial class CodeGenerationVisu
    {
        /// <summary>
        /// Generiert den Code für die Hintergrundzeichnung.
        /// </summary>
        /// <param name="paintMethod">Die Methode, in der der Hintergrund gezeichnet wird.</param>
        /// <returns>Der generierte Code.</returns>
        private _3S.ElreVia.Core.LanguageModel.IStatement GeneratePaintBackgroundCode(Method paintMethod)
        {
            // These checks run only in debug builds; in release a null paint method or variable
            // name would fail later, where it is first used.
            Debug.Assert(paintMethod != null, "paintMethod != null");
            Debug.Assert(this._variables.ClientDataVar != null, "_variables.ClientDataVar != null");
            Debug.Assert(this._variables.BackgroundClientIndexVar != null, "_variables.BackgroundClientIndexVar != null");

            // The temporaries are declared before the background check, so the paint method gets
            // them even when the method returns an empty sequence.
            paintMethod.DeclareVariable(VarInfo.Create(TEMP_POINT_VAR, this._context.Identifiers.VisuStructPoint));
            paintMethod.DeclareVariable(VarInfo.Create(TEMP_BACKGROUND_FLAGS_VAR, "DWORD"));
            paintMethod.DeclareVariable(VarInfo.Create(TEMP_BACKGROUND_VAR, this._context.Identifiers.VisuStructBackgroundAndStaticElementDrawing));
            var paintBackgroundStatements = this.LMHelp.CreateSequenceStatement();
            // If the element list does not implement IVisualElemList3, background is null and no
            // background code is generated. This also guarantees elemList3 is non-null wherever it
            // is used further down.
            var elemList3 = this._context.VisualElemList as _3S.ElreVia.VisualElem.IVisualElemList3;
            var background = elemList3?.Background;
            if (background == null)
            {
                // An empty sequence statement, not null, is returned, so callers can always add it
                // to the method body.
                return paintBackgroundStatements;
            }

            // Bitmap id, only set if a background bitmap is used.
            string bitmapId = background.UseBackgroundBitmap
                    ? background.BackgroundBitmapId
                    : null;

            // ptTemp := (iX := imageSize.Width, iY := imageSize.Height);
            if (!string.IsNullOrEmpty(bitmapId))
            {
                // Stays null when the size cannot be determined; then ptTemp is not assigned by
                // this code before it is copied into ptBmpSize.
                Size? imageSize;
                // Newer compilers take the image's intrinsic size; older ones take the size from
                // the other helper. Both get the same project handle and object guid.
                if (CompilerVersions.GE_V35_9)
                {
                    imageSize = Utilities.GetIntrinsicImageSizeIfPossible(bitmapId, this._context.VisualObject.MetaObject.ProjectHandle, this._context.VisualObject.MetaObject.ObjectGuid);
                }
                else
                {
                    imageSize = Utilities.GetImageSizeIfPossible(bitmapId, this._context.VisualObject.MetaObject.ProjectHandle, this._context.VisualObject.MetaObject.ObjectGuid);
                }

                if (imageSize != null)
                {
                    // Width and height are widened to long because the literal factory takes a
                    // long; e.g. an image of 640×480 yields ptTemp.iX := 640 and ptTemp.iY := 480.
                    paintBackgroundStatements.AddStatement(this.LMHelp.CreateAssignStatementLiteral2Compo(
                        TEMP_POINT_VAR, "iX", this.LMBuilder.CreateLiteralExpression(null, (long)imageSize.Value.Width)));
                    paintBackgroundStatements.AddStatement(this.LMHelp.CreateAssignStatementLiteral2Compo(
                        TEMP_POINT_VAR, "iY", this.LMBuilder.CreateLiteralExpression(null, (long)imageSize.Value.Height)));
                }
            }

            // dwBgFlagsTemp := DBF_Fixed;
            var flagsVarExpr = this.LMHelp.CreateVarExpr(TEMP_BACKGROUND_FLAGS_VAR);
            // The flags always start as DBF_Fixed. Without a background color the NoBgColor bit is
            // ORed in, giving DBF_Fixed OR DBF_NoBgColor. Each further use of the flags expression
            // goes through DUP.
            paintBackgroundStatements.AddStatement(this.LMBuilder.CreateAssignmentStatement(null, flagsVarExpr, this.LMHelp.CreateObjectExpression(this._context.Identifiers.Visu_Dbf_Fixed)));
            if (!background.UseBackgroundColor)
            {
                // The assignment is written as a read-modify-write on the flags variable, so the
                // Fixed bit set just before is kept.
                var assignBit = this.LMBuilder.CreateOperatorExpression(null, Operator.Or, this.DUP(flagsVarExpr), this.LMHelp.CreateObjectExpression(this._context.Identifiers.Visu_Dbf_NoBgColor));
                paintBackgroundStatements.AddStatement(this.LMBuilder.CreateAssignmentStatement(null, this.DUP(flagsVarExpr), assignBit));
            }

            // Every field of the background-drawing structure is reached through DUP of this one
            // variable expression.
            var backgroundDrawingVarExpr = this.LMHelp.CreateVarExpr(TEMP_BACKGROUND_VAR);
            paintBackgroundStatements.AddStatement(this.LMBuilder.CreateAssignmentStatement(null,
                    this.LMBuilder.CreateCompoAccessExpression(null, this.DUP(backgroundDrawingVarExpr), this.LMHelp.CreateVarExpr("pClientData")),
                    this.LMHelp.CreateVarExpr(this._variables.ClientDataVar)));
            paintBackgroundStatements.AddStatement(this.LMBuilder.CreateAssignmentStatement(null,
                    this.LMBuilder.CreateCompoAccessExpression(null, this.DUP(backgroundDrawingVarExpr), this.LMHelp.CreateVarExpr("diDoPaintFlagClientIndex")),
                    this.LMHelp.CreateVarExpr(this._variables.BackgroundClientIndexVar)));
            // The structure gets a dereference of the current instance, so the drawing function
            // can reach the visualization itself.
            paintBackgroundStatements.AddStatement(this.LMBuilder.CreateAssignmentStatement(null,
                    this.LMBuilder.CreateCompoAccessExpression(null, this.DUP(backgroundDrawingVarExpr), this.LMHelp.CreateVarExpr("visu")),
                    this.LMHelp.ThisDeref));
            // Without a background bitmap an empty string literal is stored, never null.
            paintBackgroundStatements.AddStatement(this.LMBuilder.CreateAssignmentStatement(null,
                    this.LMBuilder.CreateCompoAccessExpression(null, this.DUP(backgroundDrawingVarExpr), this.LMHelp.CreateVarExpr("stBmp")),
                    this.LMBuilder.CreateLiteralExpression(null, bitmapId ?? string.Empty)));
            paintBackgroundStatements.AddStatement(this.LMBuilder.CreateAssignmentStatement(null,
                    this.LMBuilder.CreateCompoAccessExpression(null, this.DUP(backgroundDrawingVarExpr), this.LMHelp.CreateVarExpr("ptBmpSize")),
                    this.LMHelp.CreateVarExpr(TEMP_POINT_VAR)));
            paintBackgroundStatements.AddStatement(this.LMBuilder.CreateAssignmentStatement(null,
                    this.LMBuilder.CreateCompoAccessExpression(null, this.DUP(backgroundDrawingVarExpr), this.LMHelp.CreateVarExpr("dwBmpFlags")),
                    this.DUP(flagsVarExpr)));
            var bgColorExpr = this.LMBuilder.CreateCompoAccessExpression(null, this.DUP(backgroundDrawingVarExpr), this.LMHelp.CreateVarExpr("dwBgColor"));

            // The named-color path needs all four conditions: compiler version, the
            // IBackgroundSettings2 interface, a non-null name and a name the helper recognizes.
            // Otherwise the numeric BackgroundColor below is used.
            if (CompilerVersions.GE_V35_5 && background is _3S.ElreVia.VisualObject.IBackgroundSettings2 background2
                && background2.NamedBackgroundColor != null && NamedColorHelper.IsNamedColor(background2.NamedBackgroundColor))
            {
                var namedColor = background2.NamedBackgroundColor;
                var clr = NamedColorHelper.GetColor(namedColor);
                // Casting through uint keeps the ARGB value non-negative as a long. For example,
                // opaque white has ToArgb() = -1, and (uint) turns it into 4294967295 rather than
                // a negative literal.
                long litClrArgb = (uint)clr.ToArgb();

                var colorName = NamedColorHelper.GetCanonicalName(namedColor);

                var fallBackColorExpr = this.LMHelp.Builder.CreateLiteralExpression(null, litClrArgb);
                var modColorExpr = StylesNamedObjectsHelper.GetNamedObjectIdentifierExpr(colorName, true, this.LMHelp);
                var varRefModColorExpr = LMBuilder.CreateVariableReference(null, DUP(modColorExpr));
                var assignModColorNameToBgColorArgb = LMBuilder.CreateAssignmentStatement(null, DUP(bgColorExpr), modColorExpr);
                var assignFallbackColorToColorArgb = LMBuilder.CreateAssignmentStatement(null, DUP(bgColorExpr), fallBackColorExpr);
                VS.IStatement assignStyleEntryNotExisting;
                // From this compiler version on, the warning carries a source position marked as
                // the visualization's background color, so it can point at that setting.
                if (CompilerVersions.GE_V35_8)
                {
                    var visuSourcePos = new VisualSourcePosition()
                    {
                        VisuBackground = true,
                        IsVisuBackgroundColor = true,
                    };

                    var visuPos = LMBuilder.CreateExprementPosition(visuSourcePos.Position);
                    assignStyleEntryNotExisting = LanguageModelUtils.CreateStyleEntryNotExistingWarning(this.LMHelp, colorName, visuPos);
                }
                else
                {
                    assignStyleEntryNotExisting = LanguageModelUtils.CreateStyleEntryNotExistingWarning(this.LMHelp, colorName, null);
                }

                var assignBgColorArgb = this.LMBuilder.CreatePragmaIfStatement(null, varRefModColorExpr,
                    this.LMHelp.CreateSequenceStatement(assignModColorNameToBgColorArgb),
                    this.LMHelp.CreateSequenceStatement(assignStyleEntryNotExisting, assignFallbackColorToColorArgb));
                paintBackgroundStatements.AddStatement(assignBgColorArgb);
            }
            else
            {
                uint bgColor;
                // The two versions differ in the top byte. For a BackgroundColor of 0x336699,
                // newer compilers get 0xFF336699, with all top bits set. Older ones get
                // 0x00336699, with only the low 24 bits kept.
                if (CompilerVersions.GE_V35_6)
                {
                    bgColor = (uint)(background.BackgroundColor | 0xFF000000);
                }
                else
                {
                    bgColor = (uint)(background.BackgroundColor & 0xFFFFFF);
                }

                paintBackgroundStatements.AddStatement(this.LMBuilder.CreateAssignmentStatement(null, bgColorExpr, this.LMBuilder.CreateLiteralExpression(null, (long)bgColor)));
            }

            // Statische Elemente aus der GVL der Zeichenbefehle übergeben.
            // These two names are those of the variables in __StaticElementDrawingCommandsGVL, which
            // the visual manager writes with the same name part. For an object named "Main" in the
            // primary project, the names are "g_arrmain" and "g_udimainCommandCount".
            var stStaticElementVarNamePart = GetStaticElementVarNamePart(_context.VisualObject.MetaObject.ProjectHandle, _context.VisualObject.MetaObject.Name);
            var strBufArrayVarName = $"g_arr{stStaticElementVarNamePart}";
            var strUdiCmdSizeVarName = $"g_udi{stStaticElementVarNamePart}CommandCount";
            var strBufArrayComAccessExpression = this.LMBuilder.CreateCompoAccessExpression(null, this.LMHelp.CreateVarExpr("__StaticElementDrawingCommandsGVL"), this.LMHelp.CreateVarExpr(strBufArrayVarName));
            var udiCmdSizeComAccessExpr = this.LMBuilder.CreateCompoAccessExpression(null, this.LMHelp.CreateVarExpr("__StaticElementDrawingCommandsGVL"), this.LMHelp.CreateVarExpr(strUdiCmdSizeVarName));
            // When the counts are equal, the three buffer fields below are assigned the literal 0
            // rather than references into the globals.
            var passStaticElements = elemList3.Count < this._context.VisualObject.VisualElemList.Count; // Die statischen Elemente werden nur übergeben, wenn die Elementliste des Kontexts weniger Elemente enthält als die der Visu.
            var bgDependentAssignments = new List<VS.IStatement>();

            // The buffer field gets the address of the global command array. The size field gets
            // SIZEOF of that same array, in bytes as the SizeOf operator yields them. The count
            // field gets the global command count.
            bgDependentAssignments.Add(this.LMBuilder.CreateAssignmentStatement(null,
                this.LMBuilder.CreateCompoAccessExpression(null, this.DUP(backgroundDrawingVarExpr), this.LMHelp.CreateVarExpr("pArrStaticElementBuffer")),
                passStaticElements ? (VE.IExpression)this.LMBuilder.CreateOperatorExpression(null, Operator.AddressOf, this.DUP(strBufArrayComAccessExpression)) : this.LMHelp.Value_0_Literal));

            bgDependentAssignments.Add(this.LMBuilder.CreateAssignmentStatement(null,
                this.LMBuilder.CreateCompoAccessExpression(null, this.DUP(backgroundDrawingVarExpr), this.LMHelp.CreateVarExpr("udiCommandSize")),
                passStaticElements ? (VE.IExpression)this.LMBuilder.CreateOperatorExpression(null, Operator.SizeOf, this.DUP(strBufArrayComAccessExpression)) : this.LMHelp.Value_0_Literal));

            bgDependentAssignments.Add(this.LMBuilder.CreateAssignmentStatement(null,
                this.LMBuilder.CreateCompoAccessExpression(null, this.DUP(backgroundDrawingVarExpr), this.LMHelp.CreateVarExpr("udiCommandCount")),
                passStaticElements ? (VE.IExpression)this.DUP(udiCmdSizeComAccessExpr) : this.LMHelp.Value_0_Literal));

            var pragmaBgAssignment = this.LMBuilder.CreatePragmaOperatorExpression(null, Operator.Not, this.LMHelp.CreateCheckAllPoolObjectsDefined(), null);
            var pragmaBgStatement = this.LMBuilder.CreatePragmaIfStatement(null, pragmaBgAssignment, this.LMBuilder.CreateSequenceStatement(null, bgDependentAssignments), null);
            paintBackgroundStatements.AddStatement(pragmaBgStatement);

            // The paint method's first input argument is passed straight into dwFlags. If the
            // assert holds, the paint method has at least one input parameter.
            var inputParam = GetNthInputArgument(paintMethod, 0);
            Debug.Assert(inputParam != null, "paramVar != null");
            var bgFlagsComAccessExpression = this.LMBuilder.CreateCompoAccessExpression(null, this.DUP(backgroundDrawingVarExpr), this.LMHelp.CreateVarExpr("dwFlags"));
            paintBackgroundStatements.AddStatement(this.LMBuilder.CreateAssignmentStatement(null, bgFlagsComAccessExpression, inputParam));

            var callDrawingMethod = this.LMHelp.CreateFunctionCallStatement(
                    this._context.Identifiers.Visu_FctDrawBackgroundAndStaticElements,
                    this.LMBuilder.CreateOperatorExpression(null, Operator.AddressOf, this.DUP(backgroundDrawingVarExpr)));

            // With a compiler at V35_2 or later, an overlay visualization on a profile at V35_16
            // or later skips the inner block. In that case this method adds no drawing call.
            if (CompilerVersions.GE_V35_2)
            {
                // Overlay visus in V35.16 get handled differently.
                if (!Utilities.GenerateOverlayVisu || !VisualizationProfileVersions.GE_V35_16)
                {
                    var topLayerExpr = GenerateTopLayerExpression();

                    var drawBgAndStaticElements2Call = this.LMHelp.CreateFunctionCallStatement(
                        this._context.Identifiers.Visu_FctDrawBackgroundAndStaticElements2,
                        this.LMBuilder.CreateOperatorExpression(null, Operator.AddressOf, this.DUP(backgroundDrawingVarExpr)),
                        topLayerExpr);

                    // A DEFINED check on VisuElems.Visu_FctDrawBackgroundAndStaticElements2 lets
                    // the generated code call the two-argument function only where that POU
                    // exists, and otherwise fall back to the one-argument call.
                    var didCompilerSupportDrewpointTopLayerFb = this.LMBuilder.CreateDefinedExpression(
                        null,
                        this.LMBuilder.CreatePouReference(
                            null,
                            this.LMBuilder.CreateCompoAccessExpression(null, this.LMHelp.CreateVarExpr("VisuElems"), this.LMHelp.CreateVarExpr("Visu_FctDrawBackgroundAndStaticElements2"))));
                    var executeDrwFbIfPossible = this.LMBuilder.CreatePragmaIfStatement(null, didCompilerSupportDrewpointTopLayerFb, this.LMHelp.CreateSequenceStatement(drawBgAndStaticElements2Call), this.LMHelp.CreateSequenceStatement(callDrawingMethod));
                    
                    paintBackgroundStatements.AddStatement(executeDrwFbIfPossible);
                }
            }
            else
            {
                paintBackgroundStatements.AddStatement(callDrawingMethod);
            }

            return paintBackgroundStatements;
        }

        /// <summary>
        /// What follows "g_arr"/"g_udi" in the names of a visualization's variables in __StaticElementDrawingCommandsGVL:
        /// its name lower-cased with ToLowerInvariant, then, outside the primary project, the escaped id of its project
        /// (so the names stay distinct per project).
        /// </summary>
        internal static string GetStaticElementVarNamePart(int nProjectHandle, string stVisuName)
        {
            // For the primary project the suffix is empty. For any other handle the project is
            // looked up by handle and its id is escaped; the shown code does not check that lookup
            // for null.
            string projectIdSuffix = APEnvironment.Engine.Projects.PrimaryProject.Handle == nProjectHandle
                ? string.Empty : Utilities.EscapeProjectId(APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle).Id);
            return stVisuName.ToLowerInvariant() + projectIdSuffix;
        }

        /// <summary>
        /// Gets the expression used to decide whether to draw the visu/paint it to top layer or not.
        /// </summary>
        /// <returns>The expression.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0038:Use pattern matching", Justification = "Have to support net45")]
        private VE.IExpression GenerateTopLayerExpression()
        {
            // Dialog visualizations on compilers at V35_15 or later always get the constant FALSE.
            // All other cases get an expression that the generated code evaluates at run time.
            if (Utilities.IsDialogVisualization(this._usage) && CompilerVersions.GE_V35_15)
            {
                return this.LMHelp.Value_FALSE_Literal;
            }

            // Yields `_visParent <> 0`, which is TRUE when the visualization has a non-zero parent
            // reference.
            return this.LMBuilder.CreateOperatorExpression(null, Operator.NotEqual, this.LMHelp.CreateVarExpr("_visParent"), this.LMBuilder.CreateLiteralExpression(null, 0L));
        }
    }
}
