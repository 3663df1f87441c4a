/*
 * Generates the declarations and supporting statements for a visualization's function block,
 * writing into the shared `_visuFb` and reading element data from `_context`. `CreateDeclarations`
 * is the main entry. It declares the `IElemArray` element array, native element variables, the
 * optional client object manager, antialiasing flag arrays, tab-order arrays, mouse-down bitmask
 * constants and interface variables. It also stores results in `_context` (`InactiveAntialiasing`,
 * `GroupsWithInactiveAntialiasing`) for later generation steps. `AddStaticShapeVariables` turns
 * background settings and optimized static elements into constant shape variables and records the
 * resulting array in `_variables`. `GenerateAllocateClientDataCode` builds a statement that
 * requests background client data and, when it is refused, logs a warning through compile-time
 * guarded calls.
 */
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisualElem;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject.CodeGeneration.StaticElements;
using PELTELOR.ElreVia.VisualPaintCommands;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    internal partial class CodeGenerationVisu
    {
        /// <summary>
        /// Builds a nested statement: while `BackgroundClientIndexVar` equals -1, register one
        /// client data slot and store its index; if the index is still -1, emit a guarded `LogAdd`
        /// warning. The caller must have set `BackgroundClientIndexVar` first, and only the outer
        /// if statement is returned.
        /// </summary>
        private IStatement GenerateAllocateClientDataCode()
        {
            Debug.Assert(_variables.BackgroundClientIndexVar != null, "_variables.BackgroundClientIndexVar != null");

            // Both logging variants below share this message, which includes the visual object's
            // name.
            string logClass = string.Format("Visu <{0}> was not able to allocate data for the handling of the background", _context.VisualObject.MetaObject.Name);
            IStatement logAdd = LMHelp.CreateFunctionCallStatement("LogAdd",
                LMHelp.CreateVarExpr("LOG_STD_LOGGER"),
                LMBuilder.CreateLiteralExpression(null, ""),
                LMHelp.CreateVarExpr("LOG_WARNING"),
                LMHelp.Value_0_Literal,
                LMHelp.Value_0_Literal,
                LMBuilder.CreateLiteralExpression(null, logClass));

            // The `LogClass.LOG_WARNING` component goes through a `UDInt`/`DInt` conversion before
            // it is passed in the position where the other call passes the plain `LOG_WARNING`
            // variable.
            IExpression expr = LMBuilder.CreateConversionExpression(null, TypeClass.UDInt, TypeClass.DInt,
                (IExpression)LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("LogClass"), LMHelp.CreateVarExpr("LOG_WARNING")));

            IStatement logAddClass = LMHelp.CreateFunctionCallStatement("LogAdd",
                LMHelp.CreateVarExpr("LOG_STD_LOGGER"),
                LMBuilder.CreateLiteralExpression(null, ""),
                expr,
                LMHelp.Value_0_Literal,
                LMHelp.Value_0_Literal,
                LMBuilder.CreateLiteralExpression(null, logClass));

            // Two defined-checks are built: one for a plain `LOG_WARNING` variable and one for the
            // `LogClass.LOG_WARNING` component.
            IDefinedExpression logClassWarningDefined = LMBuilder.CreateDefinedExpression(null, LMBuilder.CreateVariableReference(null, LMHelp.CreateVarExpr("LOG_WARNING")));
            IDefinedExpression logWarningDefined = LMBuilder.CreateDefinedExpression(null, LMBuilder.CreateVariableReference(null,
                (IExpression)LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("LogClass"), LMHelp.CreateVarExpr("LOG_WARNING"))));

            // The class-based call is emitted only when `LogClass.LOG_WARNING` is defined; there
            // is no else branch, so nothing is logged otherwise.
            IStatement logClassAdd = LMBuilder.CreatePragmaIfStatement(
                null,
                logWarningDefined,
                LMHelp.CreateSequenceStatement(logAddClass),
                null);

            // Uses the plain `LOG_WARNING` call when that variable is defined and falls back to
            // the guarded `LogClass` variant otherwise.
            IStatement innerStatement = LMBuilder.CreatePragmaIfStatement(
                null,
                logClassWarningDefined,
                LMHelp.CreateSequenceStatement(logAdd),
                LMHelp.CreateSequenceStatement(logClassAdd));

            IDefinedExpression logAddDefined = LMBuilder.CreateDefinedExpression(null, LMBuilder.CreatePouReference(null, LMHelp.CreateVarExpr("LogAdd")));

            // The whole logging block is wrapped in a check that a `LogAdd` POU is defined, so no
            // logging call is emitted without it.
            IStatement ifCheck = LMBuilder.CreatePragmaIfStatement(
                null,
                logAddDefined,
                LMHelp.CreateSequenceStatement(innerStatement),
                null);

            // Requests one client data slot while none is held (-1); the warning follows when the
            // index is still -1 after the request.
            IExpression method = LMHelp.CreateMethodCallExpression(LMHelp.CreateObjectExpression(_context.Identifiers.AddtionalClientDataManagerInst), "RegisterClientData", LMHelp.Value_1_Literal);
            IStatement assignClientIndex = LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr(_variables.BackgroundClientIndexVar), method);

            // Despite the name `binOr`, this is an equality test of the index against -1. The
            // inner check after registration uses it directly.
            IExpression binOr = LMBuilder.CreateOperatorExpression(
                null, Operator.Equal, LMHelp.CreateVarExpr(_variables.BackgroundClientIndexVar), LMBuilder.CreateLiteralExpression(null, (long)-1));

            IStatement innerIfNotMinusOne = LMBuilder.CreateIfStatement(
                null,
                binOr,
                LMHelp.CreateSequenceStatement(ifCheck),
                null);

            // The outer condition is built by `DUP` from the same comparison, rather than by
            // reusing the `binOr` node.
            IExpression dup = DUP(binOr);
            IStatement outerIf = LMBuilder.CreateIfStatement(
                null,
                dup,
                LMHelp.CreateSequenceStatement(assignClientIndex, innerIfNotMinusOne));

            return outerIf;
        }

        /// <summary>
        /// Checks if an InvisibleInput element has member m_xPointArea set to true and an input handling configured.
        /// Returns a warning message, or empty if not both are set.
        /// </summary>
        private string CheckForElementErrors(IVisualElem elem, ITypeNodeTree nodeTree)
        {
            var message = string.Empty;

            if (elem.ElementName == "InvisibleInput")
            {
                var pointAreaEnabled = false;
                var pInputHandlerEnabled = false;
                // Only direct type nodes of the tree are scanned, and non-basic nodes are skipped.
                // If `m_xPointArea` appears more than once, the last value wins. Both flags only
                // ever turn true, so the order of members does not matter.
                foreach (var type in nodeTree.TypeNodes)
                {
                    var member = type as IBasicTypeNode;

                    if (member == null)
                    {
                        continue;
                    }

                    if (member.Name == "m_xPointArea")
                    {
                        // `Convert.ToBoolean` yields false for a null value.
                        pointAreaEnabled = Convert.ToBoolean(member.Value);
                    }
                    if (member.Name == "m_pInputHandler")
                    {
                        // Elements implementing `IVisualElem4` derive their input configuration
                        // from the node tree; other elements use their stored configuration.
                        var inputConfiguration = (elem is IVisualElem4 e4)
                            ? e4.GetInputConfiguration(nodeTree)
                            : elem.InputConfiguration;
                        if (LanguageModelUtils.HasConfiguredInputByInputConfiguration(inputConfiguration) || inputConfiguration.StandardInputhandling)
                        {
                            pInputHandlerEnabled = true;
                        }
                    }
                }

                if (pointAreaEnabled && pInputHandlerEnabled)
                {
                    message = Strings.Warning_PointingArea;
                }
            }

            return message;
        }

        private void AddFunctionblockAttributes()
        {
            // The checksum marker is always added, even when no interface info exists; then either
            // the checksum attribute or the empty-interface marker follows.
            _visuFb.AddAttribute("visuattr_hasinterfacechecksum");
            if (_context.InterfaceInfo != null)
            {
                _visuFb.AddAttribute(Attributes.GeneratedVisuAttributes.GetInterfaceChecksumAttribute(_context.InterfaceInfo.Checksum));
            }
            else
            {
                _visuFb.AddAttribute("visuattr_emptyinterface");
            }
            // Only non-negative compatibility ids are emitted, together with their marker
            // attribute.
            if (_context.VisualObject.ProfileCompatibilityId >= 0)
            {
                _visuFb.AddAttribute("visuattr_hasprofilecompatibility");
                _visuFb.AddAttribute(Attributes.GeneratedVisuAttributes.GetProfileCompatibilityAttribute(_context.VisualObject.ProfileCompatibilityId));
            }
            if (CompilerVersions.GE_V35_8)
            {
                _visuFb.AddAttribute(CompileAttributes.ATTRIBUTE_ALLOW_EXTERNAL_VAR_IN_OUT_ACCESS);
            }
        }

        /// <summary>
        /// Index-based wrapper: an index at or beyond the element count yields false instead of a
        /// lookup.
        /// </summary>
        private bool IsAntialiasingInactive(int iWhichVisuElement)
        {
            bool bAntialiasingInactive = false;

            if (iWhichVisuElement < _context.VisualElemList.Count)
            {
                IVisualElem ive = _context.VisualElemList[iWhichVisuElement];
                bAntialiasingInactive = IsAntialiasingInactive(ive);

            }
            return bAntialiasingInactive;
        }

        private bool IsAntialiasingInactive(IVisualElem ive)
        {
            bool bAntialiasingInactive = false;

            // The member name includes the trailing colon. Antialiasing counts as inactive only
            // when the member exists, has a value, and that value converts to false; a missing
            // member means active.
            IVisualElemMember member = ive.GetVisualElemMember("AntialiasedDrawing:");
            if (member != null && member.Value != null && !Convert.ToBoolean(member.Value))
            {
                bAntialiasingInactive = true;
            }
            return bAntialiasingInactive;
        }

        /// <summary>
        /// Adds one flag per direct nested element of `group`, in order, and returns whether any
        /// flag is true. A nested group counts as inactive when any descendant is inactive; its own
        /// inner list is discarded. Example: nested [A active, B = group containing inactive C]
        /// gives [false, true] and returns true. `group.NestedElements` must not be null;
        /// `CollectAllGroups` only yields groups with at least one nested element.
        /// </summary>
        private bool CollectAntialiasingInfo(IVisualElem5 group, List<bool> lstAntialiasingInactive)
        {
            bool bAtLeastOneAntialiasingInactive = false;

            foreach (IVisualElem5 nested in group.NestedElements)
            {
                bool bAntialiasingInactive = false;
                if (nested.NestedElements == null)
                {
                    bAntialiasingInactive = IsAntialiasingInactive(nested);
                }
                else
                {
                    List<bool> lstAntialiasingInside = new List<bool>();
                    bAntialiasingInactive = CollectAntialiasingInfo(nested, lstAntialiasingInside);
                }
                lstAntialiasingInactive.Add(bAntialiasingInactive);
                if (bAntialiasingInactive)
                {
                    bAtLeastOneAntialiasingInactive = true;
                }
            }

            return bAtLeastOneAntialiasingInactive;
        }

        private void CreateDeclarations(FindDynamicInstancesVisitor dynamicInstances, NativeElementVisitor nativeElements, List<Guid> ElemsWithRealCoordinatePainting, DynamicInstancesList_Base instancesInfo)
        {
            Debug.Assert(dynamicInstances != null, "dynamicInstances != null");

            // Dialog variables and element instance arrays are declared before the dynamic
            // instances are collected.
            AddDialogSpecialVariablesIfNecessary();
            DeclareElemInstanceArrays();
            List<FlatVisualElementEntry> flatDynamicInstances;

            // Fills `flatDynamicInstances`, and the nested element info is assigned right after.
            // Native element entries are visited only when at least one instance was found.
            var atLeastOneFound = CollectDynamicInstancesAndGroupedElements(dynamicInstances, ElemsWithRealCoordinatePainting, out flatDynamicInstances);
            dynamicInstances.AssignNestedElementInfo();
            
            if (atLeastOneFound)
            {
                foreach (var entry in flatDynamicInstances)
                {
                    if (Utilities.IsNativeElement(entry.Element))
                    {
                        var tnt = _context.DescriptionTrees.GetTypeNodeTree(entry.Element.Identification);
                        // The visitor's current entry is set before `Accept` so the declarations
                        // it gathers belong to this element.
                        nativeElements.CurrentFlatVisualElementEntry = entry;
                        tnt.Accept(nativeElements);
                    }
                }
            }

            // One interface slot per top-level element; for example, 5 elements give
            // `ARRAY[0..4]`. The client object manager declared below refers to this variable by
            // name.
            _visuFb.DeclareVariable(VarInfo.Create("IElemArray", $"ARRAY[0..{_context.VisualElemList.Count - 1}] OF {_context.Identifiers.Interfaces.IVisualElement}"));

            var nativeVars = nativeElements.GetDeclarations(_context);
            if (nativeVars != null)
            {
                _visuFb.DeclareVariables(nativeVars);
            }

            if (Utilities.GenerateOverlayVisu)
            {
                DeclareVisuClientObjectMgr(_visuFb);
            }

            if (CompilerVersions.GE_V35_12)
            {
                bool bAtLeastOneAntialiasingInactive = false;
                // Stops at the first top-level element whose antialiasing is inactive.
                for (int i = 0; (!bAtLeastOneAntialiasingInactive) && (i < _context.VisualElemList.Count); i++)
                {
                    bAtLeastOneAntialiasingInactive = IsAntialiasingInactive(i);
                }
                if (bAtLeastOneAntialiasingInactive)
                {
                    // A per-element `BOOL` array is declared only when some top-level element
                    // disables antialiasing. The `_context` flag lets later generation steps know
                    // it exists.
                    _visuFb.DeclareStaticVariable(VarInfo.Create("_axGenAntialisingInactive", $"ARRAY[0..{_context.VisualElemList.Count - 1}] OF BOOL"));
                    _context.InactiveAntialiasing = true;
                }
                // `ToList` materializes the lazy group enumeration once before it is looped over.
                List<Tuple<IVisualElem5, int>> allGroups = CollectAllGroups().ToList();
                List<Tuple<IVisualElem5, int>> groupsWithAntialiasingInfo = new List<Tuple<IVisualElem5, int>>();
                foreach (Tuple<IVisualElem5, int> group in allGroups)
                {
                    List<bool> lstAntialiasingInactive = new List<bool>();
                    bool bAtLeastInactiveAntialiasing = CollectAntialiasingInfo(group.Item1, lstAntialiasingInactive);
                    if (bAtLeastInactiveAntialiasing)
                    {
                        groupsWithAntialiasingInfo.Add(group);
                        // The initializer uses C# `bool` formatting; for example, flags [false,
                        // true] give "[False,True]". The variable name gets the group's element
                        // index as a suffix, for example `_axGenAntialisingInactive_7`.
                        StringBuilder sbInitValue = new StringBuilder();
                        sbInitValue.Append("[");
                        for (int i = 0; i < lstAntialiasingInactive.Count; i++)
                        {
                            if (i > 0)
                            {
                                sbInitValue.Append(",");
                            }

                            sbInitValue.Append(lstAntialiasingInactive[i]);
                        }
                        sbInitValue.Append("]");

                        string stInitValue = sbInitValue.ToString();
                        _visuFb.DeclareStaticVariable(VarInfo.Create(
                            $"{"_axGenAntialisingInactive"}_{group.Item2}",
                            $"ARRAY[0..{group.Item1.NestedElements.Length - 1}] OF BOOL", stInitValue));
                    }
                }
                // Assigned even when empty, so later steps always see the current list.
                _context.GroupsWithInactiveAntialiasing = groupsWithAntialiasingInfo;
            }


            // Dynamic instances are declared here only for compiler versions below V35.14.
            if (!CompilerVersions.GE_V35_14)
            {
                DeclareDynamicInstances(dynamicInstances.UsedDynamicInstances);
            }

            if (VisualizationProfileVersions.GE_V35_16)
            {
                foreach (var nested in dynamicInstances.UsedDynamicInstances.NestedElements)
                {
                    VarInfo arrayVarInfo;
                    // A group with tab-order entries gets an initialized `INT` array sized to its
                    // entry count.
                    if (nested.TabOrderArraySize > 0)
                    {
                        IArrayInitialization arrayInit = LMBuilder.CreateArrayInitialisation(null, nested.TabOrderArrayInitVals);
                        arrayVarInfo = VarInfo.Create(nested.ChildrenTabOrderIdsVarName, $"ARRAY[0..{nested.TabOrderArraySize - 1}] OF INT");
                        arrayVarInfo.InitValueExpr = arrayInit;
                    }
                    else
                    {
                        // an empty array with initialization is not allowed -> declare at least one element and do not initialize it
                        arrayVarInfo = VarInfo.Create(nested.ChildrenTabOrderIdsVarName, "ARRAY[0..0] OF INT");
                    }
                    _visuFb.DeclareStaticVariable(arrayVarInfo);
                }
            }

            // The dialog flag is derived from `_usage`.
            AddCodegenInternalVariables(Utilities.IsDialogVisualization(_usage));

            if (CompilerVersions.GE_V35_5)
            {
                DeclareHandleMouseDownInfos();
            }

            // Interface variables are declared one by one, and each name is passed to
            // `_varNamesHelper` right after. The interface's message statements become declaration
            // messages.
            if (_context.InterfaceInfo != null)
            {
                foreach (VarInfo varInf in _context.InterfaceInfo.VariablesForInterfaceDeclaration)
                {
                    _visuFb.DeclareVariable(varInf);
                    _varNamesHelper.InvalidateVarName(varInf.name);
                }
                foreach (IStatement message in _context.InterfaceInfo.MessageStatements(_context.LMHelp))
                {
                    _visuFb.AddDeclarationMessage(message);
                }
            }
        }

        private void CollectNativeElements(NativeElementVisitor nativeElementVisitor)
        {
            // Keeps only entries whose installed element identification is an
            // `IVisualElementIdentification5` with the `NativeElement` attribute. Elements that
            // are not installed, or that have another identification type, are excluded by the `??
            // false`.
            foreach (var nativeElem in _context.AllElementsFlat
                .Where(entry => 
                    (APEnvironment.VisualElementRepository.FindInstalledElement(entry.Element.TypeName) as IVisualElementIdentification5)
                    ?.HasAttribute("NativeElement") ?? false)
                .Select(nativeEntry => nativeEntry.Element))
            {
                var nativeTnt = _context.DescriptionTrees.GetTypeNodeTree(nativeElem.Identification);
                // The flat entry is looked up again for each native element so the visitor
                // receives the matching entry before visiting.
                var entry = _context.AllElementsFlat.FindElementEntry(nativeElem); 
                nativeElementVisitor.CurrentFlatVisualElementEntry = entry;
                nativeTnt.Accept(nativeElementVisitor);
            }
        }

        /// <summary>
        /// Declares one client object and one `DINT` offset per top-level element. The manager is
        /// then created over these arrays and `IElemArray`, so `IElemArray` must already be
        /// declared, as it is in `CreateDeclarations`.
        /// </summary>
        private void DeclareVisuClientObjectMgr(FunctionBlock visuFb)
        {
            visuFb.DeclareVariable(VarInfo.Create("_clientObjectArray", $"ARRAY[0..{_context.VisualElemList.Count - 1}] OF {_context.Identifiers.VisuClientObjectIdentifiers.VisuClientObject}"));
            visuFb.DeclareVariable(VarInfo.Create("_elemIndexOffsetArray", $"ARRAY[0..{_context.VisualElemList.Count - 1}] OF {"DINT"}"));

            VarInfo clientMgrVarInf = Utilities.CreateClientObjectMgr("_visuClientObjectMgr", "IElemArray", _context.VisualElemList.Count, "_clientObjectArray", "_elemIndexOffsetArray", _context, LMBuilder);
            visuFb.DeclareVariable(clientMgrVarInf);
        }

        private void DeclareHandleMouseDownInfos()
        {
            // One bitmask covers the top-level elements, plus one per group named after the
            // group's instance name.
            DeclareSingleHandleMouseDownInfo("HandleMousedownInfoToplevel", _context.VisualElemList.Cast<IVisualElem>());
            foreach (var group in CollectAllGroups())
            {
                DeclareSingleHandleMouseDownInfo(VisuFbVariables.HandleMouseDownNestedVariable(group.Item1.InstanceName), group.Item1.NestedElements);
            }
        }

        private void DeclareSingleHandleMouseDownInfo(string variableName, IEnumerable<IVisualElem> elems)
        {
            Debug.Assert(variableName != null, "variableName != null");
            Debug.Assert(elems != null, "elems != null");

            // `Item1` is the byte count and `Item2` is the array initializer of packed tap bits.
            Tuple<int, IExpression> declInfo = GetHandleMouseDownDeclarationInfo(elems);

            VarInfo varInfo =
                VarInfo.Create(variableName, $"ARRAY[0..{declInfo.Item1 - 1}] OF BYTE");
            varInfo.InitValueExpr = declInfo.Item2;
            varInfo.vartype = Operator.Const; // means that the variable will be exported as const
            _visuFb.DeclareVariable(varInfo);
        }

        /// <summary>
        /// Lazily yields each flat entry that is a group with at least one nested element, paired
        /// with its element index.
        /// </summary>
        private IEnumerable<Tuple<IVisualElem5, int>> CollectAllGroups()
        {
            foreach (var entry in _context.AllElementsFlat)
            {
                if (entry.Element is IVisualElem5 group && group.NestedElements != null && group.NestedElements.Length > 0)
                {
                    yield return new Tuple<IVisualElem5, int>(group, entry.ElementIndexOrID._iElemIndex);
                }
            }
        }

        /// <summary>
        /// Packs one bit per element, least significant bit first, eight elements per byte, with
        /// the bit set when the element is a tap element. Example: 10 elements with tap elements at
        /// positions 0, 3 and 9 give a first byte of 9 (bits 0 and 3), flushed at the eighth
        /// element. Position 9 then sets bit 1, and that final partial byte of 2 is added after the
        /// loop, giving [9,2] with a count of 2.
        /// </summary>
        private Tuple<int, IExpression> GetHandleMouseDownDeclarationInfo(IEnumerable<IVisualElem> elems)
        {
            Debug.Assert(elems != null, "elems != null");

            var initVals = new List<IExpression>();
            byte bValue = 0;
            int i = 0;

            foreach (IVisualElem elem in elems)
            {
                if (_inputsGeneration.IsTapElement(elem))
                {
                    bValue = (byte)(bValue | (byte)(1 << (i % 8)));
                }
                if (++i % 8 == 0)
                {
                    initVals.Add(LMBuilder.CreateLiteralExpression(null, (long)bValue));

                    bValue = 0;
                }
            }

            if (i != 0)
            {
                initVals.Add(LMBuilder.CreateLiteralExpression(null, (long)bValue));
            }

            return new Tuple<int, IExpression>(initVals.Count, LMBuilder.CreateArrayInitialisation(null, initVals));

        }

        /// <summary>
        /// Declared as a regular variable marked `Const`, so it is exported as a constant.
        /// </summary>
        private void AddStaticVariable(string stVariableName, string stType, string stInitialization)
        {
            VarInfo varInfo = VarInfo.Create(stVariableName, stType, stInitialization);
            varInfo.vartype = Operator.Const; // means that the variable will be exported as const
            _visuFb.DeclareVariable(varInfo);
        }

        private void AddStaticShapeVariables(bool bDialog)
        {
            VisualObject visualObject = _context.VisualObject;

            bool bEnoughSpace = true;
            // When the element list is not an `IVisualElemList3`, both background flags stay
            // false.
            IBackgroundSettings background = (visualObject.VisualElemList as IVisualElemList3)?.Background;
            bool bUseVisuBackgroundColor = background?.UseBackgroundColor ?? false;
            bool bUseVisuBackgroundBitmap = background?.UseBackgroundBitmap ?? false;
            List<IShape> lstShapes = new List<IShape>();

            Size visuSize = Size.Empty;
            Size displaySize = Size.Empty;
            // Sizes are computed only when a background or a dialog needs a shape; otherwise they
            // stay empty.
            if (bUseVisuBackgroundBitmap || bUseVisuBackgroundColor || bDialog)
            {
                visuSize = visualObject.Size;
                displaySize = visualObject.CalculateBackgroundImageSize();

                _context.VisuSize = visuSize;
            }

            Size ShapeSize = Size.Empty;
            // Example with a background bitmap: a visu of 800x600 and a display size of 1024x768
            // uses 800x600 and disables the static element collection. A visu of 1200x600 uses
            // 1024x768 and keeps it enabled.
            if (bUseVisuBackgroundBitmap)
            {
                // compare visu size to display size to decide if the shape size is the visu size (scrolling needed)
                // or the display size (includes size of largest element)
                if (visuSize.Width <= displaySize.Width && visuSize.Height <= displaySize.Height)
                {
                    ShapeSize = visuSize;
                    bEnoughSpace = false;
                }
                else
                {
                    ShapeSize = displaySize;
                }
            }
            // A background color or a dialog overrides the bitmap choice with the visu size and
            // disables the static element collection.
            if (bUseVisuBackgroundColor || bDialog)
            {
                ShapeSize = visuSize;
                bEnoughSpace = false;
            }


            // The background shape is a rectangle at the origin with the chosen size. It is added
            // only if the created object also implements `IShape`.
            if (Size.Empty != ShapeSize)
            {
                IRectangularShape rShape = APEnvironment.CreateRectangularShape();
                rShape.Rectangle = new Rectangle(new Point(), ShapeSize);

                if (rShape is IShape shape)
                {
                    shape.Initialize(0);
                    lstShapes.Add(shape);
                }
            }

            // Static elements are collected only when no background color or dialog applies and,
            // for a bitmap background, the visu is larger than the display size in at least one
            // dimension.
            if (bEnoughSpace)
            {
                // The device byte order is used when a parent device is found; otherwise the
                // default `ByteOrder` value is kept.
                ByteOrder nByteOrder = default(ByteOrder);
                IMetaObject metaObject = visualObject.MetaObject;

                if (metaObject != null)
                {
                    IDeviceIdentification metaDevID = Utilities.GetParentDeviceIdentificationIncludingSimulation(metaObject.ProjectHandle, metaObject.ObjectGuid);
                    if (metaDevID != null)
                    {
                        VisualizationTargetsettings vts = new VisualizationTargetsettings(metaDevID);
                        nByteOrder = vts.ByteOrderDevice;
                    }
                }

                // The application guid stays empty when no owning application object is found.
                Guid applicationGuid = Guid.Empty;
                IMetaObjectStub objParent = APEnvironment.ObjectManagerUtilities.FindOwningObject(metaObject.ProjectHandle, metaObject.ObjectGuid, typeof(IApplicationObject));
                if (objParent != null)
                {
                    applicationGuid = objParent.ObjectGuid;
                }

                StaticElementOptimizer optimizer = new StaticElementOptimizer();
                IStaticElementBuffer staticElementBuffer = optimizer.GetStaticElementBuffer(visualObject.VisualElemList, metaObject.ProjectHandle, metaObject.ObjectGuid, applicationGuid, nByteOrder);

                // Add static variables to shapes list
                if (staticElementBuffer != null && staticElementBuffer.CommandCount > 0)
                {
                    StaticElementsCommandBuffer commandBuffer = new StaticElementsCommandBuffer(staticElementBuffer, nByteOrder);
                    ICommandReaderUtility commandReader = APEnvironment.CommandReaderUtility;
                    commandReader.Initialize(commandBuffer);
                    StaticElementsShapeCollector shapeCollector = new StaticElementsShapeCollector(commandReader.ReadOnlineCommands());
                    lstShapes.AddRange(shapeCollector.GetVariableDeclarations());
                }
            }

            // For each shape, the optional helper variable is declared before the shape's own
            // variable.
            foreach (IShape shape in lstShapes)
            {
                IShapeVariableToDeclare variable = shape.OptionalHelperVariable;
                if (variable != null)
                    AddStaticVariable(variable.VariableName, variable.Type, variable.Initialization);

                variable = shape.Variable;
                if (variable != null)
                    AddStaticVariable(variable.VariableName, variable.Type, variable.Initialization);
            }

            // All shape variables are gathered into one constant array. Example: two shapes give
            // `ARRAY [0..1]` initialized with both variable names. Its name and size are stored in
            // `_variables` for later generation steps.
            if (0 < lstShapes.Count)
            {
                string stType = $"ARRAY [0..{lstShapes.Count - 1}] OF VisuElems.IShape";
                StringBuilder sb = new StringBuilder();
                sb.Append("[");
                bool bComma = false;
                foreach (IShape shape in lstShapes)
                {
                    if (bComma)
                    {
                        sb.Append(",");
                    }
                    sb.Append(shape.Variable.VariableName);
                    bComma = true;
                }
                sb.Append("]");
                string stInitialization = sb.ToString();
                AddStaticVariable("s_aStaticShapes", stType, stInitialization);
                _variables.ShapeArrayVar = "s_aStaticShapes";
                _variables.ShapeArrayVarSize = lstShapes.Count.ToString();
            }
        }
    }
}
