/*
 * Builds the language-model statements that a visualization's generated init code uses to set up
 * its elements. GenerateElementInitializationCode walks the flat element list once and keeps
 * blobinit.CurrentElementNumber in step with it. Native elements hand their blob-init builders to
 * blobinit. Other elements get property assignments from a VarAssignGeneratorVisitor. Both kinds
 * get extra ST parsed by GenerateAdditionalInitCode. GenerateBlobInitAssignments declares the blob
 * variables and then emits loops over IElemArray, split at nested elements by
 * GenerateBlobInitCodeRecursive. The remaining methods wire nested-element child arrays and copy
 * redirected interface variables into the input and complex-element instances.
 */
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisualElem;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using _3S.ElreVia.Utilities;
using Fun = _3S.ElreVia.Utilities.Fun;


namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    internal partial class CodeGenerationVisu
    {
        /// <summary>
        /// Generate additional warnings for elements
        /// </summary>
        void CompileWarningsForVisuElements(IVisualElem elem, ISequenceStatement2 code, VisualObject visObj)
        {
            //register a class that implements IVisualElemAdditionalCheck, give the information - separated by ";" where are additional checks, guid must match
            //<Attribute name="additionalcheck1" value="62205E95-DE67-4999-9409-6A78F6E4FFFE;classname of this checker (full qualified - with namespace);whatever else" />

            var key = (APEnvironment.VisualElementRepository.FindInstalledElement(elem.TypeName) as IVisualElementIdentification5);
            // key is null when no installed element matches the type name or when the match does
            // not implement IVisualElementIdentification5. The checks are only scanned when the
            // first numbered attribute exists.
            if (key != null && key.HasAttribute("additionalcheck1"))
            {
                // Numbering starts at 1 and must be gapless. With additionalcheck1,
                // additionalcheck2 and additionalcheck4, the loop stops at the missing 3, so 4 is
                // never read.
                int i = 1;
                while (true)
                {
                    String attribName = "additionalcheck" + Convert.ToString(i);
                    if (!key.HasAttribute(attribName)) break;
                    String valueString = key.GetAttributeValue(attribName);
                    String[] values = valueString.Split(';');
                    // Values with fewer than three ';'-separated fields are skipped silently, and
                    // i still advances to the next attribute.
                    if (values.Length >= 3)
                    {
                        IVisualElemAdditionalCheck check = null;
                        bool exception = false;
                        // Any exception from parsing the GUID or creating the checker turns into
                        // an information message, and only this entry is skipped. The loop goes on
                        // with the next number.
                        try { check = APEnvironment.CreateVisualElemAdditionalCheck(new Guid(values[0])); } catch (Exception) { exception = true; APEnvironment.MessageService.Information(Strings.VisuElem_WrongGuidInAttribute, "VisualObject_VisuElem_WrongGuidInAttribute_Info"); }

                        if (!exception)
                        {
                            // The checker receives the whole attribute string, not just the split
                            // fields, so it can read its own extra fields.
                            check.Initialize(valueString, elem, visObj);
                            var message = check.Check();
                            if (message != null)
                            {
                                // The message is attached to an empty statement, so it is reported
                                // at the checker's position without adding executable code.
                                IStatement stmMessage = LMBuilder.CreateEmptyStatement(null);
                                IExprementPosition pos = LMBuilder.CreateExprementPosition(message.Position);
                                LMBuilder.CreateCompilerMessage(pos, stmMessage, message.Text, message.Severity, ShowAttribute.ShowAuto);
                                code.AddStatement(stmMessage);
                            }
                        }
                    }
                    ++i;
                }
            }

        }

        /// <summary>
        /// Erzeugt Codefragment für Native Elemente
        /// </summary>
        IStatement GenerateElementInitializationCode(
            Method initMethod, FindDynamicInstancesVisitor dynamicInstances,
            NativeElementVisitor nativeElements, List<String> usedVariables,
            FramesMaximalElementCounterHelp framesCounter,
            VisuBlobInitInitialization blobinit, ClientAnimationBuilder optClientAnimations = null)
        {
            var result = LMHelp.CreateSequenceStatement();
            if (CompilerVersions.GE_V35_9)
            {
                if (CompilerVersions.GE_V35_12)
                    _context.SetImplicitStatement(result, true);
                else
                    result.AddStatement(LMBuilder.CreatePragmaStatement2(null, "implicit on"));
            }

            // Starting at -1 means the pre-increment inside the loop gives 0 for the first entry.
            // Every entry increments it, native or not, so the number always equals the entry's
            // position in AllElementsFlat.
            blobinit.CurrentElementNumber = -1;

            var callerLoc = new CallerLocation(_visuFb, initMethod, _varNamesHelper);

            foreach (FlatVisualElementEntry flatCurEntry in _context.AllElementsFlat)
            {

                if (optClientAnimations != null)
                {
                    // The animation builder learns the current entry before any visitor of this
                    // iteration runs.
                    optClientAnimations.CurrentFlatVisualElementEntry = flatCurEntry;
                }
                ++blobinit.CurrentElementNumber;
                // Native elements take a separate path: they contribute blob-init builders and
                // additional init code only. They get no assignment visitor and are not added to
                // framesCounter.
                if (Utilities.IsNativeElement(flatCurEntry.Element))
                {
                    foreach (VisuBlobInitCodeBuilder currentnativeElementInstance in nativeElements.GetBlobInitBuilder(flatCurEntry.Element, _context))
                    {
                        // Each builder is registered under blobinit.CurrentElementNumber, which
                        // was advanced just above.
                        blobinit.AddBlobInitForCurrentElement(currentnativeElementInstance);
                    }


                    // The visitor's current entry is updated for each element ahead of the native
                    // instance lookup on the next lines.
                    nativeElements.CurrentFlatVisualElementEntry = flatCurEntry;
                    var nativeTypeTree = _context.DescriptionTrees.GetTypeNodeTree(flatCurEntry.Element.Identification);
                    result.AddStatement(GenerateAdditionalInitCode(dynamicInstances, flatCurEntry.Element, nativeElements.GetCurrentNativeElementInstance(_context), nativeTypeTree));
                }
                else
                {
                    // The assignment target is the element's array instance expression, and the
                    // visitor writes its property assignments against it.
                    IExpression lhs = _instanceNameHelp.GetArrayInstanceNameExpr(flatCurEntry.Element.InstanceName);
                    ITypeNodeTree typeTree = _context.DescriptionTrees.GetTypeNodeTree(flatCurEntry.Element.Identification);
                    VisualSourcePosition visuPos = VisualSourcePosition.GetCompilePositionForElement(flatCurEntry.ElementIndexOrID);
                    visuPos.AnyGeneratedMethod = true;
                    // The visitor walks the element's description tree. It collects the assignment
                    // statements, the names of values it used, and whether instance lazies are
                    // needed.
                    VarAssignGeneratorVisitor assigns = new VarAssignGeneratorVisitor(lhs, dynamicInstances.UsedDynamicInstances, true, callerLoc, Utilities.NeedsCenter(typeTree), blobinit, _context, visuPos, typeTree, _variables, _instanceNameHelp, flatCurEntry.Element, false, optClientAnimations);
                    typeTree.Accept(assigns);
                    // Element errors become a warning message statement inside the generated code,
                    // and generation of this element continues.
                    String warnings = CheckForElementErrors(flatCurEntry.Element, typeTree);
                    if (!string.IsNullOrEmpty(warnings))
                    {
                        result.AddStatement(LMHelp.CreateMessageStatement(warnings, Severity.Warning, true));
                    }
                    // usedVariables belongs to the caller and accumulates across all non-native
                    // elements.
                    usedVariables.AddRange(assigns.AssignmentValuesInit);
                    // Setting the attribute on initMethod marks the whole method as soon as any
                    // one element uses instance lazies.
                    if (assigns.UsingInstanceLazies)
                        initMethod.AddAttribute(CompileAttributes.ATTRIBUTE_USESINSTANCELAZIES);

                    // The property assignments are placed before the additional init code, so the
                    // generated event-handling init runs after the element's properties are set.
                    result.AddStatement(assigns.GetAssignments());
                    result.AddStatement(
                        GenerateAdditionalInitCode(dynamicInstances, flatCurEntry.Element,
                            _instanceNameHelp.GetArrayInstanceName(flatCurEntry.Element.InstanceName), typeTree));
                    framesCounter.AddElement(flatCurEntry.Element);
                }
            }
            // Closes the implicit region opened at the top, using the same version choice.
            if (CompilerVersions.GE_V35_9)
            {
                if (CompilerVersions.GE_V35_12)
                    _context.SetImplicitStatement(result, false);
                else
                    result.AddStatement(LMBuilder.CreatePragmaStatement2(null, "implicit off"));
            }
            return result;
        }


        /// <summary>
        /// Erzeugung des Codes zur Initialisierung der Blobdaten der Descriptionobjekte;
        /// </summary>
        IStatement GenerateBlobInitAssignments(Method initMethod, VisuBlobInitInitialization blobinit,
            VisuBlobElemIdInitialization blobinitElemIds,
            IEnumerable<NestedElementChildInfo> nestedElemInfo,
            ref IStatement optCodeForLoop)
        {
            // These asserts act only in debug builds; release builds proceed with whatever was
            // passed.
            Debug.Assert(initMethod != null, "initMethod != null");
            Debug.Assert(blobinit != null, "blobinit != null");
            Debug.Assert(blobinitElemIds != null, "blobinitElemIds != null");
            Debug.Assert(nestedElemInfo != null, "nestedElemInfo != null");

            // The variables are declared even when blobinit turns out to be empty.
            DeclareBlobInitVariables(blobinit, blobinitElemIds, nestedElemInfo);

            var result = LMHelp.CreateSequenceStatement();
            // With an empty blobinit, the result is an empty sequence and optCodeForLoop is left
            // as the caller passed it.
            if (!blobinit.Empty)
            {
                // Declare Hilfsvariable vor schleife
                initMethod.DeclareVariable(VarInfo.Create("_visu_elementinfo_locvar", _context.Identifiers.Visu_StructElementInfo));

                // Without nested elements, one assignment built for index 0 is handed back through
                // optCodeForLoop for the caller to place in its own LOOP_VAR loop. The statement
                // returned through optCodeForLoop2 goes into this result.
                if (Fun.IsEmpty(nestedElemInfo))
                {
                    // In diesem Fall loop Code innerhalb der vorhandenen schleife erzeugen (mehr aufwand an runtime, aber weniger an generiertem code)..
                    // optCodeForLoop to determine the topmost (sequence) statement that has to be added after the loop
                    IStatement optCodeForLoop2;
                    optCodeForLoop = blobinit.GenerateAssignment(LMHelp.CreateVarExpr("IElemArray"), LMHelp.CreateVarExpr(LOOP_VAR), LMHelp.CreateVarExpr("_visu_elementinfo_locvar"), 0, out optCodeForLoop2);
                    result.AddStatement(optCodeForLoop2);
                }
                else
                {
                    //Dictionary für nested Elements erzeugen um reference aller Childrenelement im Interface zu erhalten.
                    var dictNestedElems = new Dictionary<Guid, NestedElementChildInfo>();
                    // Dictionary.Add throws if two nested elements share the same Identification.
                    foreach (var nested in nestedElemInfo)
                        dictNestedElems.Add(nested.NestedElement.Identification, nested);

                    IVisualElem[] elements = Utilities.VisualElemList2Array(_context.VisualElemList);
                    int dummyNumInit;
                    IStatement invariantStmt;
                    // The recursion starts at loop index 0 on the top-level element array. The
                    // returned element count is not used here.
                    var assignCode = GenerateBlobInitCodeRecursive(0, elements, LMHelp.CreateVarExpr("IElemArray"), blobinit, dictNestedElems, true, out dummyNumInit, out invariantStmt);
                    result.AddStatement(assignCode);
                    Debug.Assert(invariantStmt != null, "invariantStmt != null");
                    // The invariant statement from the recursion is put at position 0, ahead of
                    // all generated loops.
                    result.InsertStatement(0, invariantStmt);
                }
            }
            return result;
        }

        /// <summary>
        /// Erstellt die Code für alle VariableDeclarations die zur Initialisierung der Blobdaten benötigt werden.
        /// </summary>
        private void DeclareBlobInitVariables(VisuBlobInitInitialization blobinit, VisuBlobElemIdInitialization blobinitElemIds, IEnumerable<NestedElementChildInfo> nestedElemInfo)
        {

            // All declarations go onto the visualization FB.
            _visuFb.DeclareVariables(blobinit.GetVariableDeclaration());
            _visuFb.DeclareVariable(blobinitElemIds.GetVariableDeclaration());

            foreach (var nested in nestedElemInfo)
            {
                // Only nested entries with element-id data get a declaration. The cast assumes
                // BlobInitElemIds is a VisuBlobElemIdInitialization and throws otherwise.
                if (nested.BlobInitElemIds != null)
                {
                    _visuFb.DeclareVariable(((VisuBlobElemIdInitialization)nested.BlobInitElemIds).GetVariableDeclaration());
                }

            }
        }

        /// <summary>
        /// Erstellt den rekursiven code für die initialisierung von Visuelementen
        /// </summary>
        IStatement GenerateBlobInitCodeRecursive(int loopStartIndex, IVisualElem[] elements, IExpression itfArray, VisuBlobInitInitialization blobinit, Dictionary<Guid, NestedElementChildInfo> dictNestedElems, bool topLevel, out int numInitialized, out IStatement invariantStmt)
        {
            //Diese Fkt wird rekursiv aufgerufen, um die Initialisierungsdaten der ChildElemente jedes Nested Elements zu setzen
            //Idee: beim Aufruf einer nested gruppe kann auf zuvor initialisierte nicht continuierliche Elemente nicht zugegriffen werden
            //      deshalb wird der Vorgang an der Stelle beendet und nach dem aufruf fortgesetzt

            Debug.Assert(elements != null, "elements != null");
            Debug.Assert(blobinit != null, "blobinit != null");
            Debug.Assert(dictNestedElems != null, "dictNestedElems != null");

            // idxElemInitLoop is the running absolute loop index shared with callers through
            // numInitialized. childIndex only grows by the counts returned from nested calls.
            int idxElemInitLoop = loopStartIndex;
            IVisualElem5 curNestedElem;
            IVisualElem[] curNestedElemChildren;
            int idxElements = 0;
            var lastWasNested = false;
            numInitialized = 0;
            var childIndex = 0;
            invariantStmt = LMBuilder.CreateEmptyStatement(null);
            var loopVar = LMHelp.CreateVarExpr(LOOP_VAR);
            var infoVar = LMHelp.CreateVarExpr("_visu_elementinfo_locvar");
            var seqStmt = LMHelp.CreateSequenceStatement();

            // Each pass collects a run of consecutive elements, emits one ranged loop for the run,
            // then recurses into the nested element that ended the run. Trace for [A, B, N(c1,
            // c2), C] at the top level: the first pass covers A and B as indices 0 to 1 and stops
            // at N. The recursion covers c1 and c2 as 2 to 3. The second pass restarts at N, which
            // now counts as ordinary because lastWasNested is true, and covers N and C as 4 to 5.
            // numInitialized ends at 6.
            while (idxElements < elements.Length)
            {
                var childInfoIndex = topLevel ? childIndex : loopStartIndex + childIndex;
                // A new assignment is built each pass. invariantStmt is overwritten each time, so
                // the caller sees the one from the last pass.
                var setInfoByIndex = blobinit.GenerateAssignment(DUP<IExpression>(itfArray), DUP<IExpression>(loopVar), DUP<IExpression>(infoVar), childInfoIndex, out invariantStmt);

                curNestedElem = null;
                curNestedElemChildren = null;
                int continuousChilds = 0;
                for (; idxElements < elements.Length; ++idxElements)
                {
                    if (Utilities.IsNestedElement(elements[idxElements], out curNestedElem, out curNestedElemChildren))
                    {
                        // A nested element ends the run only when the previous pass did not just
                        // recurse into it. That lets the same element be counted as an ordinary
                        // member on the following pass. For two adjacent nested elements N1 and
                        // N2, the second pass loops over N1 alone and then breaks at N2.
                        if (!lastWasNested) break;
                    }
                    ++continuousChilds;
                    // After returning from a recursion, the children reported for the re-counted
                    // nested element are cleared so it is not recursed into twice.
                    if (lastWasNested) curNestedElemChildren = null;
                    lastWasNested = false;
                }

                numInitialized += continuousChilds;

                // DESCRIPTION_VISUTREE_GENERATION_13
                if (continuousChilds > 0)
                {
                    // The loop receives the first and last index of the run, for example 0 and 1
                    // for two elements starting at 0.
                    IForStatement loop = CreateRangeElementLoop(setInfoByIndex, idxElemInitLoop, idxElemInitLoop + continuousChilds - 1);
                    seqStmt.AddStatement(loop);
                    idxElemInitLoop += continuousChilds;
                }

                // Check for Group
                if (curNestedElemChildren != null)
                {
                    Debug.Assert(curNestedElem != null, "nestedElem != null");
                    // The indexer throws KeyNotFoundException if a nested element has no entry in
                    // the dictionary built by the caller.
                    NestedElementChildInfo childrenInfo = dictNestedElems[curNestedElem.Identification];
                    Debug.Assert(childrenInfo != null, "childrenInfo != null");

                    IStatement invariantStmt2;
                    int nested;
                    // The children are assigned through the nested element's own interface array,
                    // starting at the current absolute loop index. The recursion returns how many
                    // it covered, and all three counters advance by that amount.
                    seqStmt.AddStatement(GenerateBlobInitCodeRecursive(idxElemInitLoop, curNestedElemChildren,
                        LMHelp.CreateVarExpr(childrenInfo.InterfaceArrayName),
                        blobinit, dictNestedElems, false, out nested, out invariantStmt2));
                    childIndex += nested;
                    numInitialized += nested;
                    idxElemInitLoop += nested;
                    lastWasNested = true;
                }
            }

            return seqStmt;
        }

        ///<summary>
        ///Erstellt den Code für die nummerierung der Visuelemente
        ///</summary>
        private IStatement GenerateAssignElementNumbersCode()
        {
            // The runtime function receives the address of IElemArray, the element count taken
            // from VisualElemList, and a start index of 0.
            var arrayAccess = LMBuilder.CreateOperatorExpression(null, Operator.AddressOf, LMHelp.CreateVarExpr("IElemArray"));
            var arrSize = LMBuilder.CreateLiteralExpression(null, _context.VisualElemList.Count);
            var fromIndex = LMBuilder.CreateLiteralExpression(null, 0);
            var funcCall = LMHelp.CreateFunctionCallStatement(_context.Identifiers.Visu_FctAssignElemNumbers, arrayAccess, arrSize, fromIndex);
            return funcCall;
        }

        /// <summary>
        /// Generates Code that inits the interface pointers To the correct instances
        /// </summary>
        IStatement GenerateNestedElementInitializations(IEnumerable<NestedElementChildInfo> nestedElementChildInfo)
        {
            // Assumption: The nested element is in the same method as the children.
            // Otherwise we have a problem ;)

            Debug.Assert(nestedElementChildInfo != null, "nestedElementChildInfo != null");

            var result = LMHelp.CreateSequenceStatement();

            var isFirst = true;


            foreach (var child in nestedElementChildInfo)
            {
                if (isFirst)
                {
                    if (CompilerVersions.GE_V35_12)
                        _context.SetImplicitStatement(result, true);
                    else
                        result.AddStatement(LMBuilder.CreatePragmaStatement2(null, "implicit on"));
                    isFirst = false;
                }


                var childIndex = 0;
                // Children fill the interface array slots 0, 1, 2 and onward in the order of
                // ChildInstanceNames.
                foreach (var childInstanceName in child.ChildInstanceNames)
                {
                    var left = _instanceNameHelp.GetArrayInstanceNameExpr(childInstanceName);
                    var right = LMHelp.CreateLiteralArrayAccess(child.InterfaceArrayName, childIndex);
                    // As with the iCount assignment further down, the first argument is the
                    // target. The array slot therefore receives the child instance expression.
                    result.AddStatement(LMBuilder.CreateAssignmentStatement(null, right, left));
                    ++childIndex;
                }



                IExpression nestedVar = _instanceNameHelp.GetArrayInstanceNameExpr(child.NestedElement.InstanceName);
                IExpression childStructVar = LMBuilder.CreateCompoAccessExpression(null, nestedVar, LMHelp.CreateVarExpr(child.ChildrenStructureVarName));


                // pReferences gets the address of the filled interface array, and pElemIds the
                // address of the children's element-id variable.
                IExpression childIntfCount = LMBuilder.CreateCompoAccessExpression(null, childStructVar, LMHelp.CreateVarExpr("pReferences"));
                result.AddStatement(
                    LMHelp.CreateAddressAssignStatment(childIntfCount, LMHelp.CreateVarExpr(child.InterfaceArrayName), false));


                IExpression childElemIds = LMBuilder.CreateCompoAccessExpression(null, DUP<IExpression>(childStructVar), LMHelp.CreateVarExpr("pElemIds"));
                result.AddStatement(
                    LMHelp.CreateAddressAssignStatment(childElemIds, LMHelp.CreateVarExpr(child.ChildrenElemIdsVarName), false));

                // iCount is the number of child names, which matches the number of array slots
                // written above.
                IExpression childCountDest = LMBuilder.CreateCompoAccessExpression(null, DUP<IExpression>(childStructVar), LMHelp.CreateVarExpr("iCount"));
                result.AddStatement(
                    LMBuilder.CreateAssignmentStatement(null, childCountDest, LMBuilder.CreateLiteralExpression(null, child.ChildInstanceNames.Count)));

                // The tab-order pointer and count are generated only when
                // VisualizationProfileVersions.GE_V35_16 holds.
                if (VisualizationProfileVersions.GE_V35_16)
                {
                    IExpression childTabOrderIdsDest = LMBuilder.CreateCompoAccessExpression(null, DUP<IExpression>(childStructVar), LMHelp.CreateVarExpr("pTabOrderIdArray"));
                    result.AddStatement(
                        LMHelp.CreateAddressAssignStatment(childTabOrderIdsDest, LMHelp.CreateVarExpr(child.ChildrenTabOrderIdsVarName), false));

                    IExpression childTabOrderIdCountDest = LMBuilder.CreateCompoAccessExpression(null, DUP<IExpression>(childStructVar), LMHelp.CreateVarExpr("iTabOrderIdCount"));
                    result.AddStatement(
                        LMBuilder.CreateAssignmentStatement(null, childTabOrderIdCountDest, LMBuilder.CreateLiteralExpression(null, child.TabOrderArraySize)));
                }

                if (Utilities.GenerateOverlayVisu)
                {
                    // The client object manager pointer is set on the nested instance itself, not
                    // on its child structure.
                    IExpression childOverlayClientObjMgr = LMBuilder.CreateCompoAccessExpression(null, DUP<IExpression>(nestedVar), LMHelp.CreateVarExpr("_pVisuClientObjectMgr"));
                    result.AddStatement(
                        LMHelp.CreateAddressAssignStatment(childOverlayClientObjMgr, LMHelp.CreateVarExpr(child.ChildrenClientObjectMgrVarName), false));
                }
            }

            //Reset Pragmas
            if (!isFirst)
            {
                if (CompilerVersions.GE_V35_12)
                    _context.SetImplicitStatement(result, false);
                else
                    result.AddStatement(LMBuilder.CreatePragmaStatement2(null, "implicit off"));
            }

            return result;
        }

        /// <summary>
        /// Erzeugt den Code für die Initialisierung des InputBaugruppenCodegen
        /// </summary>
        IStatement GenerateInputFbInitializationCode(bool bWithInitCall)
        {
            var result = LMHelp.CreateSequenceStatement();
            // Do Input Initialization.....
            if (bWithInitCall)
            {
                IVariableExpression2 genInpExpr = LMHelp.CreateVarExpr("GenInp");
                IStatement stmInpFbInitialize = LMHelp.CreateMethodCallStatement(genInpExpr, "Initialize", LMBuilder.CreateThisExpression(null));
                result.AddStatement(stmInpFbInitialize);
            }

            if (_context.InterfaceInfo != null)
            {
                VarInfo[] itfVarVisuFb = GetRelevantInterfaceVariables();
                if (itfVarVisuFb.Length > 0)
                {
                    // Geerbtes Interface nochmal in generated Elemente syncronisieren
                    foreach (VarInfo visuFbElemInfo in itfVarVisuFb)
                    {
                        // Only redirected interface variables are copied, with CopyDepth, into the
                        // member of GenInp that has the same name.
                        if (_context.InterfaceInfo.IsRedirectedVariable(visuFbElemInfo))
                        {
                            result.AddStatement(LMHelp.CreateAssignStatementVar2Compo("GenInp",
                                visuFbElemInfo.name, visuFbElemInfo.name, Operator.CopyDepth));
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// initialisiert complex elemente (zurzeit die Containerelemente für Dialoge) mit ihren entsprechenden
        /// Inputbausteinen und Leaves.
        /// </summary>
        IStatement GenerateComplexElementInitializationCode(DynamicInstancesList_Base dynamicInstances)
        {
            Debug.Assert(dynamicInstances != null, "dynamicInstances != null");
            var result = LMHelp.CreateSequenceStatement();
            // Without interface info or its VAR_IN_OUT pointer list, the result is an empty
            // sequence.
            if (_context.InterfaceInfo != null && _context.InterfaceInfo.VariablesWithVarInOutAsPointer != null)
            {
                foreach (var flatCurEntry in _context.AllElementsFlat)
                {
                    string[] complexInitInstances = dynamicInstances.GetComplexInitInstances(flatCurEntry.Element);
                    if (complexInitInstances != null && complexInitInstances.Length > 0)
                    {
                        foreach (var complexInitInstance in complexInitInstances)
                        {
                            // One copy statement is emitted per element, per non-empty complex
                            // instance name, per redirected variable. For example, 2 instances and
                            // 3 redirected variables give 6 statements for a single element.
                            if (!string.IsNullOrEmpty(complexInitInstance))
                            {
                                foreach (VarInfo lhs in _context.InterfaceInfo.VariablesWithVarInOutAsPointer)
                                {
                                    if (_context.InterfaceInfo.IsRedirectedVariable(lhs))
                                    {
                                        result.AddStatement(LMHelp.CreateAssignStatementVar2Compo(
                                            complexInitInstance,
                                            lhs.name, lhs.name, Operator.CopyDepth));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Generiert anhand der Description InputComplex code um das Eventhandling richtig zu initialisieren
        /// </summary>
        /// <param name="descriptionTree">die Tree mit den descriptions zu dem Element, zb InputSimple und InputComplex</param>
        IStatement GenerateAdditionalInitCode(FindDynamicInstancesVisitor dynamicInstances,
            IVisualElem elem, string elemInstance, ITypeNodeTree descriptionTree)
        {
            Debug.Assert(dynamicInstances != null, "dynamicInstances != null");
            Debug.Assert(elem != null, "elem != null");
            Debug.Assert(elemInstance != null, "elemInstance != null");
            Debug.Assert(descriptionTree != null, "descriptionTree != null");

            // The input type-node generator is always used. The complex-element generator is added
            // only when complex init instances exist.
            var additionalGens = new List<IAdditionalGeneration>(2);
            additionalGens.Add(new InputTypeNodeInitialisationGenerator());

            if (dynamicInstances.UsedDynamicInstances.HasComplexInitInstances())
            {
                additionalGens.Add(new ComplexElementInitializationGenerator());
            }

            var descrVisitor = new AdditionalCodeGeneratorVisitor(_context, elem, elemInstance, additionalGens, dynamicInstances.UsedDynamicInstances);
            descriptionTree.Accept(descrVisitor);

            var c = new System.Text.StringBuilder();
            // The generated expression strings are joined with no separator before the result is
            // parsed as one ST snippet.
            foreach (var expressionString in descrVisitor.GeneratedExpressions)
            {
                c.Append(expressionString);
            }
            // When nothing was generated, an empty statement is returned, so callers can add the
            // result unconditionally.
            if (c.Length > 0)
            {
                return LMBuilder.ParseSTSnippet(c.ToString(), true);
            }
            else
                return LMBuilder.CreateEmptyStatement(null);
        }

    }
}
