/*
 * Builds the generated function block for one visualization object and fills its methods in the
 * language model. The constructor derives the usage type, creates either a plain visu function
 * block (usage Behind) or a dialog function block, and then adds compile attributes that depend on
 * the compiler version. GenerateInputDeclaration declares the interface variables and adds the
 * block to the language model. Generate then either emits the full set of method bodies, when the
 * global checks report no errors, or emits error code, and adds the block again. Inside
 * GenerateCode, visitors, a shared used-variable list and insert helpers pass from one step to the
 * next, so the order of those calls matters.
 */
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisualElem;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using _3S.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.ImplementationObject;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
  // generating the visu code
  internal partial class CodeGenerationVisu
  {
    #region members
    /// <summary>
    /// Every generation step reads from this context: the visual object, the language-model helper
    /// and builder, the interface info and the element list.
    /// </summary>
    readonly CodeGenContext _context;
    readonly CodeGenerationInputs _inputsGeneration;
    readonly FunctionBlock _visuFb;
    readonly VisualUsageType _usage;
    /// <summary>
    /// Filled as an out value of Utilities.DeriveUsageType in the constructor, alongside _usage.
    /// </summary>
    readonly bool _bDialogIsOpaque;
    /// <summary>
    /// Filled at the start of GenerateCode and passed to the dynamic-instance list. Its used
    /// variables are added to the used-variable list just before GenerateElementInfo runs.
    /// </summary>
    readonly ComplexElementInitialization _complexElemInit = new ComplexElementInitialization();
    readonly ElementInstanceNameHelper _instanceNameHelp;
    /// <summary>
    /// GenerateInputDeclaration passes each declared interface variable name to InvalidateVarName
    /// on this helper.
    /// </summary>
    readonly UniqueVarNameHelper _varNamesHelper = new UniqueVarNameHelper();
    /// <summary>
    /// Its FramesCountArrayVar names the array that FramesMaximalElementCounterHelp works on in
    /// GenerateCode.
    /// </summary>
    readonly GeneratedVisuFbVariables _variables = new GeneratedVisuFbVariables();

    /// <summary>
    /// Fixed identifiers written into the generated code. Declarations and statements that use the
    /// same constant therefore name the same variable.
    /// </summary>
    const string LOOP_VAR = "_visu_localloop_element_index";
    const string LOOP_VAR2 = "_visu_localloop_element_index2";
    const string TEMP_POINT_VAR = "ptTemp";
    const string TEMP_BACKGROUND_FLAGS_VAR = "dwBgFlagsTemp";
    const string TEMP_BACKGROUND_VAR = "dwBgStructTemp";
    const string DEACTIVEPARENT_LOOK = "xParentVisuDeactive";
    const string ANTIALIASING_INACTIVE = "xAntialiasingInactive";
    const string PAINT_WITH_BACKGROUND = "PaintWithBackground";
    #endregion

    /// <summary>
    /// Both arguments are required and cause an ArgumentNullException when null. The usage type
    /// chosen here fixes which template the block comes from, and with it which dialog methods
    /// Generate adds later.
    /// </summary>
    internal CodeGenerationVisu(CodeGenContext context, CodeGenerationInputs inputsGeneration)
    {
      if (context == null)
      {
        throw new ArgumentNullException(nameof(context));
      }

      if (inputsGeneration == null)
      {
        throw new ArgumentNullException(nameof(inputsGeneration));
      }

      _context = context;
      _inputsGeneration = inputsGeneration;
      _instanceNameHelp = new ElementInstanceNameHelper(_context.LMHelp, _context.AllElementsFlat);

      VisualObject vo = _context.VisualObject;
      _usage = Utilities.DeriveUsageType(vo.MetaObject, out _bDialogIsOpaque);

      string typename = Common.GetVisuTypename(vo.MetaObject.Name);

      // Only Behind usage gets the plain visu block, created with a false final flag. Every other
      // usage gets the dialog block template.
      if (_usage == VisualUsageType.Behind)
      {
        _visuFb = FunctionBlockTemplates.CreateVisuFb(
          context.LMHelp.Builder, typename, vo.LanguageModelEntries.VisuFbDescription,
          vo.MetaObject.ObjectGuid, vo.MetaObject.ObjectGuid, _context.MajorLanguageModelVersion, false);
      }
      else
      {
        _visuFb = FunctionBlockTemplates.CreateVisuDialogFb(
          context.LMHelp.Builder, typename, vo.LanguageModelEntries.VisuFbDescription,
          vo.MetaObject.ObjectGuid, vo.MetaObject.ObjectGuid, _context.MajorLanguageModelVersion);
      }

      // Must run last, because the attributes are attached to the _visuFb that was just created.
      AddCompileAttributes();
    }

    private void AddCompileAttributes()
    {
      // The null-conditional test treats a missing InterfaceInfo the same as HasAttributeHide
      // being false, so the hide attribute is only added when the flag is explicitly true.
      if (_visuFb != null && _context.InterfaceInfo?.HasAttributeHide == true)
      {
        _visuFb.AddAttribute(CompileAttributes.ATTRIBUTE_HIDE);
      }

      // visual interface attributes
      if (_context.VisualObject != null && _context.VisualObject.Interface != null)
      {
        FunctionBlockTemplates.AddVisualInterfaceAttributes(_visuFb, _context.VisualObject.Interface.Text);
      }

      // set tag "skip_implemented_itf_check" since we don't want the compiler to check if each method of each
      // implemented interface gets a method in the language model
      if (CompilerVersions.GE_V35_6)
      {
        _visuFb.AddAttribute(CompileAttributes.ATTRIBUTE_SKIP_IMPLEMENTED_ITF_CHECK);
        // The explicit init/exit attribute is added together with the interface-check attribute,
        // and only when CompilerVersions.GE_V35_6 holds. Its value comes from a constant that
        // depends on the compiler version.
        _visuFb.AddAttribute(CompileAttributes.ATTRIBUTE_EXPLICIT_INIT_EXIT_HANDLING,
          Constants.VisuGeneratedExplicitInitExitKeyCmpVerDependent);
      }

      // for visu dialogs add metadata attribute
      if (CompilerVersions.GE_V35_7 && _usage != VisualUsageType.Behind)
      {
        // Only non-Behind usages, meaning dialog blocks, get this metadata attribute, and only
        // when CompilerVersions.GE_V35_7 holds.
        _visuFb.AddAttribute("dialogvisualization");
      }

      // the visu fb itself does not reference the objects it refers to but must ensure that they
      // are built (otherwise code cannot run on target for example if container visu contains hotkey
      // which actives (!) a page containing a chart => chart code is missing then); (#211778)
      // (this alone is not sufficient since the names of the corresponding method call and the library
      // object in the dependent object list are completely syntactically independent and therefor the
      // library object would be removed anyway => see also LibMan.plugin!UnresolvedEntryLibManage.IsAlwaysRequired)
      if (CompilerVersions.GE_V35_9)
      {
        _visuFb.IgnoreLinkAlways = true;
      }
    }

    /// <summary>
    /// Declares only the interface variables and declaration messages, then adds the block to the
    /// language model. Neither argument is read beyond the debug assertions.
    /// </summary>
    internal void GenerateInputDeclaration(GlobalErrorChecks globalErrorChecks, IEnumerable<string> usedInputVariables)
    {
      Debug.Assert(globalErrorChecks != null, "globalErrorChecks != null");
      Debug.Assert(usedInputVariables != null, "usedInputVariables != null");

      // When there is no interface info, the block is still added to the language model below,
      // just without interface declarations.
      if (_context.InterfaceInfo != null)
      {
        foreach (VarInfo variableInfo in _context.InterfaceInfo.VariablesForInterfaceDeclaration)
        {
          _visuFb.DeclareVariable(variableInfo);
          _varNamesHelper.InvalidateVarName(variableInfo.name);
        }

        foreach (IStatement msg in _context.InterfaceInfo.MessageStatements(_context.LMHelp))
        {
          _visuFb.AddDeclarationMessage(msg);
        }
      }

      _visuFb.AddToLanguageModel(LMBuilder, LMHelp.LanguageModel, _context.OmitUpToDateCheck);
    }

    internal void Generate(GlobalErrorChecks globalErrorChecks, IEnumerable<string> usedInputVariables)
    {
      Debug.Assert(globalErrorChecks != null, "globalErrorChecks != null");
      Debug.Assert(usedInputVariables != null, "usedInputVariables != null");

      // When global errors exist, none of the normal methods are generated, and only error code
      // goes into the block.
      if (globalErrorChecks.NoErrors)
      {
        GenerateCode(usedInputVariables);
        GenerateComplexElementsCode();
      }
      else
      {
        GenerateErrorCode(globalErrorChecks);
      }

      // The block is added a second time, now with its implementations filled in. The same
      // up-to-date flag is used as during declaration.
      _visuFb.AddToLanguageModel(LMBuilder, LMHelp.LanguageModel, _context.OmitUpToDateCheck);
    }

    private void GenerateCode(IEnumerable<string> usedInputVariables)
    {
      Debug.Assert(usedInputVariables != null, "usedInputVariables != null");

      // Must run before CreateDynamicInstancesList, which receives this same _complexElemInit
      // object.
      _complexElemInit.Fill(_context);

      DynamicInstancesList_Base instancesInfo = _context.ObjectFactory.CreateDynamicInstancesList(
        _context, _complexElemInit);

      // complex elements cannot initialize themselves since elements across the entire hierarchy have to
      // be initialized top-down => pass _complexElemInit so that init code can be generated into VisuBlobInit
      VisuBlobInitInitialization visuBlobInitInit = new VisuBlobInitInitialization(_context);

      // Stays null unless overlay visu generation is on. In that case the visitors get null, and
      // GenerateClientAnimations is skipped further down.
      ClientAnimationBuilder clientAnimations = null;

      if (Utilities.GenerateOverlayVisu)
      {
        clientAnimations = new ClientAnimationBuilder(_context);
      }

      FindDynamicInstancesVisitor findDynamicInstancesVisitor = new FindDynamicInstancesVisitor(
        _context, instancesInfo, _inputsGeneration, _instanceNameHelp, clientAnimations);

      // The same list goes to CreateDeclarations and later to GenerateUpdate, so both steps work
      // on one shared collection.
      List<Guid> unusedInterfaceInputs = new List<Guid>();
      NativeElementVisitor codeGenInitVisitor = new NativeElementVisitor(clientAnimations);

      CreateDeclarations(findDynamicInstancesVisitor, codeGenInitVisitor, unusedInterfaceInputs, instancesInfo);
      AddFunctionblockAttributes();

      FramesMaximalElementCounterHelp maxChildrenHelp = new FramesMaximalElementCounterHelp(
        _variables.FramesCountArrayVar, _context.LMHelp);

      // Starts with the caller's input variables. It is passed to init and update generation, gets
      // the complex-element variables appended, and is finally handed to GenerateElementInfo.
      List<string> usedVariables = new List<string>();
      usedVariables.AddRange(usedInputVariables);

      // create access interface statement
      bool needsAccessChecks = false;

      List<GroupIdAndName> GroupEntries;
      bool hasMnemonicOrHotKeys = CheckForHotkeysAndGroups(out GroupEntries);

      bool hasMnemonicCoords = false;
      // Taken from the visualization profile version alone, not from the elements actually
      // present.
      bool bVisuContainsAntialiasingObj = VisualizationProfileVersions.GE_V35_6;

      // Below compiler V35_2 no user-management code is generated. needsAccessChecks and
      // hasMnemonicCoords then keep their false defaults, which also affects Paint, SetClientData
      // and HandleInput.
      if (CompilerVersions.GE_V35_2)
      {
        GenerateUserManagementAccess(out needsAccessChecks, out hasMnemonicCoords, hasMnemonicOrHotKeys, GroupEntries, bVisuContainsAntialiasingObj);
      }

      if (needsAccessChecks)
      {
        ICompoAccessExpression accessInterfaceExpr = LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("VisuElems"), LMHelp.CreateVarExpr("IVisualisationAccessRights"));

        _visuFb.AddInterface(accessInterfaceExpr);
      }
      if (VisualizationProfileVersions.GE_V35_16)
      {
        GenerateGetTabOrderIdArray();
      }

      // Because of the short-circuit, GenerateIsAntialiasingInactiveIfNeeded only runs when
      // CompilerVersions.GE_V35_12 holds. The antialiasing interface is added only when that call
      // returns true.
      if (CompilerVersions.GE_V35_12 && GenerateIsAntialiasingInactiveIfNeeded())
      {
        _visuFb.AddInterface(LMBuilder.CreateCompoAccessExpression(
          null, LMHelp.CreateVarExpr("VisuElems"), LMHelp.CreateVarExpr("IVisualisationAntialiasingSupport")));
      }

      if (_context.OmitUpToDateCheck)
      {
        // The checksum value is the visual object's version converted to a string.
        _visuFb.AddAttribute("uptodate_check_checksum", _context.VisualObjectVersion.ToString());
      }

      SequenceStatementInsertHelper beforeElementsInit;
      // The insert helper returned here marks a position at the start of the init code.
      // GenerateClientAnimations later places statements there, so init must be generated first.
      GenerateInit(findDynamicInstancesVisitor, codeGenInitVisitor, usedVariables, maxChildrenHelp, visuBlobInitInit, out beforeElementsInit, clientAnimations);

      SequenceStatementInsertHelper beforeElementsUpdate;
      GenerateUpdate(findDynamicInstancesVisitor, codeGenInitVisitor, usedVariables, unusedInterfaceInputs, out beforeElementsUpdate, clientAnimations);

      if (clientAnimations != null)
      {
        // Runs only after both GenerateInit and GenerateUpdate, since it needs both of their
        // insert positions.
        GenerateClientAnimations(clientAnimations, instancesInfo, beforeElementsInit, beforeElementsUpdate);
      }

      if (CompilerVersions.GE_V35_14)
      {
        DeclareDynamicInstances(instancesInfo);
      }

      GenerateSetStaticState();
      GenerateGetSurroundingRect();
      GeneratePaint(needsAccessChecks);
      GenerateGetUpdateRects(maxChildrenHelp);
      GenerateSetClientData(needsAccessChecks, hasMnemonicCoords);
      GenerateHandleInput(needsAccessChecks);
      GenerateGetSize();

      // Complex-element variables are appended after init and update generation and before element
      // info, so only GenerateElementInfo sees the full list.
      usedVariables.AddRange(_complexElemInit.GetUsedVariables(_context.VisualObject));
      GenerateElementInfo(usedVariables);
      GenerateGetTranslator();
      GenerateGetArbitraryArrayHelp("GetElementArray", "IElemArray");
      GenerateGetArbitraryArrayHelp("GetElementIdArray", "ElemIdArray");

      GenerateSetVisuFlagsInternal();
      GenerateGetName();
      GenerateGetNamespace();

      GenerateReinit();
      GenerateGetInitializeVersion();

      GenerateExit();

      // These six methods exist only on the dialog template, so they are generated only for dialog
      // usages.
      if (Utilities.IsDialogVisualization(_usage))
      {
        GenerateDialogGetInterface();
        GenerateDialogSetInterface();
        GenerateDialogGetInterfaceSize();
        GenerateDialogGetInstance();
        GenerateDialogGetResult();
        GenerateDialogSetResult();
      }

    }

    /// <summary>
    /// Declares a static INT array holding the tab order ids of the visual elements.
    /// GetTabOrderIdArray returns the address of that array and writes the entry count into
    /// nElementCount. For example, a size of 3 gives ARRAY[0..2] OF INT, initialized with three
    /// values, and a count of 3.
    /// </summary>
    private void GenerateGetTabOrderIdArray()
    {
      const string sFrames = "nElementCount";
      const string sTabOrderIdArray = "tabOrderIdArray";

      Method getOrderMethod = _visuFb.GetMethod("GetTabOrderIdArray");
      Debug.Assert(getOrderMethod != null, "getSizeMethod != null");

      VarInfo arrayVarInfo;
      int size;
      IList<IExpression> vals = Utilities.CreateTabOrderInitVals(_context.VisualObject.VisualElemList.Cast<IVisualElem>(), LMHelp, out size);
      if (size > 0)
      {
        IArrayInitialization initialization = LMBuilder.CreateArrayInitialisation(null, vals);
        arrayVarInfo = VarInfo.Create(sTabOrderIdArray, string.Format("ARRAY[0..{0}] OF INT", size - 1));
        arrayVarInfo.InitValueExpr = initialization;
      }
      else
      {
        // With no entries the array is declared as ARRAY[0..0] OF INT with no initializer, because
        // a zero-length range cannot be declared. nElementCount is still set to 0, so callers read
        // no entries.
        arrayVarInfo = VarInfo.Create(sTabOrderIdArray, string.Format("ARRAY[0..{0}] OF INT", 0));
      }

      _visuFb.DeclareStaticVariable(arrayVarInfo);

      ISequenceStatement2 getIdSeq = getOrderMethod.AssureImplementation(LMBuilder);
      getIdSeq.AddStatement(LMHelp.CreateAddressAssignStatment(LMHelp.CreateVarExpr("GetTabOrderIdArray"), LMHelp.CreateVarExpr(sTabOrderIdArray), false));
      getIdSeq.AddStatement(LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr(sFrames), LMBuilder.CreateLiteralExpression(null, size)));
    }

    private void DeclareDynamicInstances(DynamicInstancesList_Base instancesInfo)
    {
      foreach (VarInfo var in instancesInfo.GetDeclarations())
      {
        _visuFb.DeclareVariable(var);
      }
    }

    private void GenerateClientAnimations(
      ClientAnimationBuilder clientAnimations,
      DynamicInstancesList_Base instancesInfo,
      SequenceStatementInsertHelper beforeElemInit,
      SequenceStatementInsertHelper beforeElemUpdate)
    {
      // The cast requires the factory to have produced a DynamicInstancesList. Any other subtype
      // of DynamicInstancesList_Base would throw InvalidCastException here.
      clientAnimations.AddDynamicInstances((DynamicInstancesList)instancesInfo);

      // inits at the begin of ElementInit
      beforeElemInit.Insert(clientAnimations.InitStatements);

      // The update statements go to the position that GenerateUpdate marked, which comes before
      // the element update code.
      beforeElemUpdate.Insert(clientAnimations.UpdateStatements);
    }

    /// <summary>
    /// Returns true as soon as any configured hotkey implements IHotkeyInput2, even when it has no
    /// access rights. Along the way it collects the access-right groups of those hotkeys into the
    /// out list.
    /// </summary>
    private bool CheckForHotkeysAndGroups(out List<GroupIdAndName> groupIdAndName)
    {
      bool hasMnemonicOrHotKeys = false;
      groupIdAndName = new List<GroupIdAndName>();
      int nNext = 0;

      foreach (IHotkeyInput hotkey in _context.VisualObject.Hotkeys.ConfiguredHotkeys)
      {
        if (!(hotkey is IHotkeyInput2))
        {
          continue;
        }

        hasMnemonicOrHotKeys = true;

        IHotkeyInput2 hotkeyCfg = hotkey as IHotkeyInput2;

        if (hotkeyCfg.AccessRights == null)
        {
          continue;
        }

        foreach (IVisuAccessRightHotkeyInfo info in hotkeyCfg.AccessRights)
        {
          if (CompilerVersions.GE_V35_5)
          {
            GroupIdAndName GroupEntry;
            // An id of -1 gets the next running number, starting at 0. nNext increases even when
            // the entry is later dropped as a duplicate. For example, with A(-1), A(-1), B(-1), A
            // gets 0, the second A takes 1 but is dropped, and B gets 2.
            if (info.GroupId == -1)
            {
              GroupEntry = new GroupIdAndName(nNext, info.GroupName);
              nNext++;
            }
            else
            {
              GroupEntry = new GroupIdAndName(info.GroupId, info.GroupName);
            }

            // Duplicates are detected by group name only, so the first id seen for a name is the
            // one kept.
            if (!groupIdAndName.Exists(x => GroupEntry.GroupName == x.GroupName))
            {
              groupIdAndName.Add(GroupEntry);
            }
          }
          else
          {
            GroupIdAndName GroupEntry = new GroupIdAndName(info.GroupId, info.GroupName);

            // On older compilers, ids are taken as they are, including -1. Duplicates are detected
            // with Contains, which relies on GroupIdAndName's equality rather than on the name
            // alone.
            if (!groupIdAndName.Contains(GroupEntry))
            {
              groupIdAndName.Add(GroupEntry);
            }
          }
        }
      }

      return hasMnemonicOrHotKeys;
    }


    /// <summary>
    /// Emits SetResult so that it stores its first input argument in _result, which GetResult later
    /// returns.
    /// </summary>
    private void GenerateDialogSetResult()
    {
      Method setResult = _visuFb.GetMethod("SetResult");
      Debug.Assert(setResult != null, "setResult != null");

      ISequenceStatement2 code = setResult.AssureImplementation(LMBuilder);

      IExpression param = GetNthInputArgument(setResult, 0);
      Debug.Assert(param != null, "param != null");

      // _result := param
      code.AddStatement(LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr("_result"), param));
    }

    private void GenerateDialogGetResult()
    {
      Method getResult = _visuFb.GetMethod("GetResult");
      Debug.Assert(getResult != null, "getResult != null");

      ISequenceStatement2 code = getResult.AssureImplementation(LMBuilder);

      // GetResult := _result
      code.AddStatement(LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr("GetResult"), LMHelp.CreateVarExpr("_result")));
    }

    private void GenerateDialogGetInstance()
    {
      Method getInstance = _visuFb.GetMethod("GetInstance");
      Debug.Assert(getInstance != null, "getInstance != null");

      ISequenceStatement2 code = getInstance.AssureImplementation(LMBuilder);

      // GetInstance := THIS
      code.AddStatement(LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr("GetInstance"), LMBuilder.CreateThisExpression(null)));
    }

    /// <summary>
    /// Emits a return of the dialog struct's size when the interface has relevant variables, and 0
    /// otherwise, so a dialog with no interface reports a size of 0.
    /// </summary>
    private void GenerateDialogGetInterfaceSize()
    {
      Method getInterfaceSize = _visuFb.GetMethod("GetDialogInterfaceSize");
      Debug.Assert(getInterfaceSize != null, "getInterfaceSize != null");

      ISequenceStatement2 code = getInterfaceSize.AssureImplementation(LMBuilder);

      // GetDialogInterfaceSize := SIZEOF(_visu_ElemsInterface)

      IExpression var = LMHelp.CreateVarExpr("GetDialogInterfaceSize");

      if (GetNumOfVarsFromInterface() > 0)
      {
        IExpression type = LMHelp.CreateVarExpr(DialogStructType());

        code.AddStatement(LMBuilder.CreateAssignmentStatement(null, var, LMBuilder.CreateOperatorExpression(null, Operator.@sizeof, type)));
      }
      else
      {
        code.AddStatement(LMBuilder.CreateAssignmentStatement(null, var, LMHelp.Value_0_Literal));
      }
    }

    #region dialog interface / access methods

    /// <summary>
    /// Dereferences InterfaceInfo without a check. The callers shown test it for null first.
    /// </summary>
    private VarInfo[] GetRelevantInterfaceVariables()
    {
      return _context.InterfaceInfo.RelevantInterfaceVariables;
    }

    private int GetNumOfVarsFromInterface()
    {
      // A missing interface info counts as zero variables rather than failing.
      return (_context.InterfaceInfo != null) ? GetRelevantInterfaceVariables().Length : 0;
    }

    private void AddDialogDebugFunctionCall(bool bSet, ISequenceStatement2 code)
    {
      if (CompilerVersions.GE_V35_15)
      {
        IExpression condition = LMHelp.GetBooleanLiteral(bSet);
        IExpression definedCondition = LMHelp.CreateCompilerDefineDefined("CALL_DIALOG_DEBUG_METHOD");
        IStatement visuDialogDebugCallStatement = GenerateDialogDebugCallStatement(condition);

        AddStatementToTheCode(code, definedCondition, visuDialogDebugCallStatement);
      }
    }

    private IStatement GenerateDialogDebugCallStatement(IExpression boolParameter)
    {
      IVariableExpression2 visuDialogGetSet = LMHelp.CreateVarExpr("VisuDialogGetSet");
      IVariableExpression2 pInterface = LMHelp.CreateVarExpr("pInterface");

      return LMHelp.CreateCallInputsOnly(visuDialogGetSet, LMHelp.ThisDeref, pInterface, boolParameter);
    }

    private void AddStatementToTheCode(ISequenceStatement2 code, IExpression condition, IStatement callStatement)
    {
      ISequenceStatement2 innerCode = LMHelp.CreateSequenceStatement(callStatement);
      code.AddStatement(LMBuilder.CreatePragmaIfStatement(null, condition, innerCode, null));
    }

    /// <summary>
    /// Emits SetDialogInterface. The debug call comes first, then, when pInterface is non-zero, the
    /// pointer is stored and every relevant interface member is copied into the local variable of
    /// the same name. The method always returns TRUE.
    /// </summary>
    private void GenerateDialogSetInterface()
    {
      Method setInterface = _visuFb.GetMethod("SetDialogInterface");
      Debug.Assert(setInterface != null, "setInterfaceMethod != null");

      ISequenceStatement2 code = setInterface.AssureImplementation(LMBuilder);
      // Passing true marks this as the set direction for the debug method.
      AddDialogDebugFunctionCall(true, code);

      if (_context.InterfaceInfo != null)
      {
        VarInfo[] vars = GetRelevantInterfaceVariables();
        if (vars.Length > 0)
        {
          // All copy statements are collected in their own sequence so they can be placed under a
          // single pInterface null test.
          ISequenceStatement2 codeInternal = LMHelp.CreateSequenceStatement();

          // _pInterface := pInterface
          codeInternal.AddStatement(LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr("_pInterface"),
            LMHelp.CreateVarExpr("pInterface")));

          // initialize internal vars with interface values
          foreach (VarInfo varInfo in vars)
          {
            // Pointer members are reference-assigned to the variable they point to only when the
            // interface member is bound (the address it holds is non-zero); an unbound member leaves
            // the local reference as it was instead of binding it to address 0.
            if (varInfo.vartype == Operator.Var_InOut)
            {
              ISequenceStatement2 ifStmt = LMHelp.CreateSequenceStatement();
              ifStmt.AddStatement(LMBuilder.CreateExpressionStatement(
                LMBuilder.CreateAssignmentExpression(null, LMHelp.CreateVarExpr(varInfo.name),
                LMBuilder.CreateOperatorExpression(null, Operator.Contents,
                  LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("_pInterface"), varInfo.name)), Operator.refAssign)));

              IExpression condition =
                LMBuilder.CreateOperatorExpression(null, Operator.notEquals,
                  LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("_pInterface"), varInfo.name),
                  LMHelp.Value_0_Literal);

              codeInternal.AddStatement(LMBuilder.CreateIfStatement(null, condition, ifStmt));
            }
            // Reference members are rebound to what the interface member refers to, not written through.
            else if (VisualizationInterfaceInfo.IsReferenceVariable(varInfo))
            {
              codeInternal.AddStatement(LMHelp.CreateAddressAssignStatment(LMHelp.CreateVarExpr(varInfo.name),
                LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("_pInterface"), varInfo.name), true));
            }
            else
            {
              codeInternal.AddStatement(LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr(varInfo.name),
                 LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("_pInterface"), varInfo.name)));
            }
          }

          // With a zero pInterface, nothing is stored or copied, and _pInterface keeps its
          // previous value.
          IExpression nullTest = LMBuilder.CreateOperatorExpression(null, Operator.notEquals, LMHelp.CreateVarExpr("pInterface"), LMHelp.Value_0_Literal);

          code.AddStatement(LMBuilder.CreateIfStatement(null, nullTest, codeInternal));
        }
      }

      // set SetDialogInterface := TRUE
      code.AddStatement(LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr("SetDialogInterface"), LMHelp.Value_TRUE_Literal));

      // do not emit any reset code for debugging here (#238662) because the debug calls require a valid debug context which does not
      // exist until the VM is completely initialized (which happens long after a visu dialog is shown)
    }

    #endregion

  }
}
