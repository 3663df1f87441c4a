/*
 * Builds language-model statement trees and case branches for a generated element-info handler,
 * creating nodes through LMBuilder and LMHelp and reading the handler's parameter through Param.
 * The obsolete visibility method returns one sequence: a data-server configuration CASE on
 * dwParam1, then a visibility branch that activates data-server variables and forwards the call to
 * the element array. GetSetFramePath and GetNestedEditElement each return one case for a
 * requested-info value; the nested-edit case exists only for package usage and is null otherwise.
 * All of them read the owning generator's context: the flat and visual element lists, the
 * identifiers and the interface info.
 */
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Options;
using _3S.ElreVia.DataSourcesObject;
using _3S.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.VisualElem;
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using IExpression         = _3S.ElreVia.Core.LanguageModel.IExpression;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
  // ############################################################################
  internal partial class CodeGenerationVisu
  {
    #region ##########   Nested classes   #############################################
    private partial class ElementInfoHelper
    {
      /// <summary>
      /// Returns a single statement, that consists of different parts of the visibility handling and the dataservice registration.
      /// </summary>
      [Obsolete("Use GetVisibilityAndDatasourcesHandling() instead.")]
      private ISequenceStatement2 GetVisibilityAndDataserverHandling_Obsolete()
      {
        // _DataServerIntern.g_Dataserver
        var dataServerExpr = this.LMBuilder.CreateCompoAccessExpression(
                                 null,
                                 this.LMHelp.CreateVarExpr(Common.GVL_DATASERVERINTERN), // _DataServerIntern
                                 this.LMHelp.CreateVarExpr("g_Dataserver")); // g_Dataserver

        // defined(g_Dataserver) AND hasattribute(g_Dataserver, 'DataServerInstance')
        var dataServerHasAttributeExpression = this.LMBuilder.CreatePragmaOperatorExpression(
            statementPosition: null,
            oper: Operator.And,
            operand1: this.LMBuilder.CreateDefinedExpression(
                null,
                this.LMBuilder.CreateVariableReference(
                    statementPosition: null,
                    variableExpr: dataServerExpr)),
            operand2: this.LMBuilder.CreateHasAttributeExpression(
                statementPosition: null,
                accessExpr: this.LMBuilder.CreateVariableReference(
                    statementPosition: null,
                    variableExpr: this.DUP(dataServerExpr)),
                attributeName: "DataServerInstance"));

        // The CASE statement takes this node itself as its selector, while every later comparison
        // against dwParam1 goes through DUP instead.
        var dwParam1 = this.LMHelp.CreateDerefCompo(this.Param, "dwParam1"); // _paramExpr.dwParam1
        
        // the cases for the element info's parameter dwParam1
        var presetInfoCases = new List<_3S.ElreVia.Core.LanguageModel.ICase>();

        { // 0 => g_Dataserver.BeginDataConfiguration(TRUE)
          // Each branch gets its own block, so every branch passes the data-server access through
          // DUP rather than sharing the node built above.
          var stmt = this.LMHelp.CreateMethodCallStatement(
                          object_Expr: this.DUP(dataServerExpr),
                          methodName: "BeginDataConfiguration",
                          args: this.LMHelp.Value_TRUE_Literal);
          // The case values 0, 1 and 2 are matched against dwParam1; no else branch is given, so
          // any other value runs none of these calls.
          presetInfoCases.Add(this.CreateCase( // 0
                                   caseValue: 0,
                                   code: this.LMHelp.CreateSequenceStatement(stmt)));
        }

        { // 1 => g_Dataserver.BeginDataConfiguration(FALSE)
          var stmt = this.LMHelp.CreateMethodCallStatement(
                          object_Expr: this.DUP(dataServerExpr),
                          methodName: "BeginDataConfiguration",
                          args: this.LMHelp.Value_FALSE_Literal);
          presetInfoCases.Add(this.CreateCase( // 1
                                   caseValue: 1,
                                   code: this.LMHelp.CreateSequenceStatement(stmt)));
        }

        { // 2 => g_Dataserver.EndDataConfiguration()
          var stmt = this.LMHelp.CreateMethodCallStatement(
                          object_Expr: this.DUP(dataServerExpr),
                          methodName: "EndDataConfiguration");
          presetInfoCases.Add(this.CreateCase( // 2
                                   caseValue: 2,
                                   code: this.LMHelp.CreateSequenceStatement(stmt)));
        }

        // complete expression
        var presetInfoCasesStmt = 
          this.LMBuilder.CreateCaseStatement(
              statementPosition: null,
              expr: dwParam1,
              items: presetInfoCases,
              elseSeq: null);

        // iRequestedInfo = ElementInfo.DataServerConfiguration
        var ifIRequestedInfoEqualsSetElementsInvisible = 
            this.LMBuilder.CreateIfStatement(
                null,
                this.LMBuilder.CreateOperatorExpression(
                               null,
                               Operator.Equal,
                               this.LMHelp.CreateDerefCompo(this.Param, "iRequestedInfo"),
                               this.LMHelp.CreateObjectExpression(
                                              this._elemInfoIdents.DataServerConfiguration)),
                this.LMHelp.CreateSequenceStatement(presetInfoCasesStmt)); 

        var ifIRequestedInfoEqualsSetElementsInvisibleHandle = 
            this.LMBuilder.CreatePragmaIfStatement(
                null,
                dataServerHasAttributeExpression,
                this.LMHelp.CreateSequenceStatement(ifIRequestedInfoEqualsSetElementsInvisible),
                null);

        var body1 = this.LMHelp.CreateSequenceStatement(System.Array.Empty<IStatement>());

        var boolVar = this.LMHelp.CreateVarExpr(BOOL_VAR);

        { // bVar := SEL((dwParam1 = 1) OR (dwParam1 = 3), TRUE, FALSE)
          // The two comparisons form the selector of SEL, e.g. dwParam1 = 3 makes conditionExpr2
          // and thus the OR true, and the SEL chooses between the TRUE and FALSE literals in the
          // list order below.
          var conditionExpr1 = this.LMBuilder.CreateOperatorExpression(
                                   null,
                                   Operator.Equal,
                                   this.DUP(dwParam1),
                                   this.LMHelp.Value_1_Literal);

          // The 3 is built as a long literal through LMBuilder, while the 1 uses the prebuilt
          // literal from LMHelp.
          var conditionExpr2 = this.LMBuilder.CreateOperatorExpression(
                                   null,
                                   Operator.Equal,
                                   this.DUP(dwParam1),
                                   this.LMBuilder.CreateLiteralExpression(
                                                 null,
                                                 3L));
          var condition = this.LMBuilder.CreateOperatorExpression(
                              null,
                              Operator.Or,
                              conditionExpr1,
                              conditionExpr2);

          var expressions = new List<IExpression>
                            {
                              condition,
                              this.LMHelp.Value_TRUE_Literal,
                              this.LMHelp.Value_FALSE_Literal
                            };

          // Operator.Select takes its operands as one list in the order condition, TRUE, FALSE.
          var stmt2 = this.LMBuilder.CreateAssignmentStatement(
                          null,
                          boolVar,
                          this.LMBuilder.CreateOperatorExpression(
                                     null,
                                     Operator.Select,
                                     expressions));

          // bVar is assigned before any activation call is added, so every call below reads the
          // value just set.
          body1.AddStatement(stmt2);
        }

        // Collect() has to run before CollectedExpressions is read in the loop below.
        var updateExpressionsSet = new VariableExpressionCollector(this._updateExpressions);
        updateExpressionsSet.Collect();

        // Used only for interface variables not found in the interface, whose path goes through
        // the frame manager's replacement before activation.
        var tempStringExpr = this.LMHelp.CreateVarExpr(ITEM_STRING);
        var dataServerFrameManagerAccessExpr = this.LMBuilder.CreateCompoAccessExpression(
                                                   null,
                                                   this.LMHelp.CreateVarExpr(Common.GVL_DATASERVERINTERN), // _DataServerIntern
                                                   this.LMHelp.CreateVarExpr("g_DataServerFrameManager")); // g_DataServerFrameManager

        // Each collected expression leads to one of three outcomes: an activation with a replaced
        // path, an activation with the literal path, or no statement at all.
        foreach (var expr in updateExpressionsSet.CollectedExpressions)
        {
          // remove blanks from expression string
          var exprString = expr.Replace(" ", "");
          // Set by IsInterfaceVar and only read when the expression counts as an interface
          // variable.
          bool foundInInterface;

          var isInterfaceVar = Utilities.IsInterfaceVar(this._codeGen._context.InterfaceInfo, exprString, out foundInInterface);

          if (isInterfaceVar)
          {
            // An interface variable that is found in the interface adds nothing to body1; only the
            // not-found case is handled here.
            if (!foundInInterface)
            {
              // Perpare Expression for expression value of DataServer
              body1.AddStatement(
                  this.LMBuilder.CreateAssignmentStatement(
                      null,
                      this.DUP(tempStringExpr),
                      this.LMBuilder.CreateLiteralExpression(null, exprString)));

              // Generates ActivateDataServerVar(g_DataServerFrameManager.GetReplacedPath(ADR(temp
              // string), dwParam2), bVar). The string assigned just above is what GetReplacedPath
              // receives through the reference.
              body1.AddStatement(
                      this.LMHelp.CreateFunctionCallStatement(
                         functionIdentifier: this._codeGen._context.Identifiers.Visu_FctActivateDataServerVar, // FbInterface.ActivateDataServerVarE
                         parameters: new IExpression[] { this.LMHelp.CreateMethodCallExpression(
                             object_Expr: this.DUP(dataServerFrameManagerAccessExpr),
                             methodName: "GetReplacedPath",
                             args: new IExpression[]{ this.LMBuilder.CreateOperatorExpression(// Get replacement if possible
                                          null,
                                          Operator.Ref,
                                          this.DUP(tempStringExpr)),
                                          this.LMHelp.CreateDerefCompo(this.Param, "dwParam2") }),
                             this.DUP(boolVar) }));
            }
          }
          else
          {
            // Non-interface expressions skip the frame manager and pass a reference to the
            // blank-free path literal straight to the activation function together with bVar.
            body1.AddStatement(this.LMHelp.CreateFunctionCallStatement(
                                   functionIdentifier: this._codeGen._context.Identifiers.Visu_FctActivateDataServerVar,
                                   parameters: new IExpression[]{ this.LMBuilder.CreateOperatorExpression(
                                                                      null,
                                                                      Operator.Ref,
                                                                      this.LMBuilder.CreateLiteralExpression(null, exprString)),
                                                                  this.DUP(boolVar) }));
          }
        }

        var ifStmt1 = this.LMBuilder.CreatePragmaIfStatement(
                          null,
                          this.DUP(dataServerHasAttributeExpression),
                          body1,
                          null);

        IStatement body2 = 
            this.LMHelp.CreateFunctionCallStatement(
                functionIdentifier: this._codeGen._context.Identifiers.Visu_FctForwardElementInfoCall,
                parameters: new IExpression[]{ this.Param,
                                   this.LMBuilder.CreateOperatorExpression(
                                          null,
                                          Operator.Ref,
                                          this.LMHelp.CreateVarExpr("IElemArray")),
                                   this.LMBuilder.CreateLiteralExpression(
                                          null,
                                          (long)this._codeGen._context.VisualElemList.Count) });

        var visuVisibilityExpr = this.LMBuilder.CreateOperatorExpression(
                                     null,
                                     Operator.Equal,
                                     this.LMHelp.CreateDerefCompo(this.Param, "iRequestedInfo"),
                                     this.LMHelp.CreateObjectExpression(this._elemInfoIdents.VisuVisibility));

        // Inside the visibility branch the guarded activation block comes first and the forwarding
        // call second, so activation happens before the request is passed to the elements.
        var ifVisibilityStmt = this.LMBuilder.CreateIfStatement(
                                   null,
                                   visuVisibilityExpr,
                                   this.LMHelp.CreateSequenceStatement(
                                                ifStmt1,
                                                body2));

        // The configuration handling is placed before the visibility branch. Both test
        // iRequestedInfo against different identifiers, so they run in sequence.
        var proceedSeq = this.LMHelp.CreateSequenceStatement(
                             ifIRequestedInfoEqualsSetElementsInvisibleHandle,
                             ifVisibilityStmt);

        return proceedSeq;
      }


      /// <summary>
      /// Every access calls _codeGen.DUP on _paramExpr instead of returning _paramExpr itself.
      /// </summary>
      private IExpression Param => this._codeGen.DUP(this._paramExpr);
      
      /// <summary>
      /// The variable named ElementInfo; GetNestedEditElement assigns the result code to it.
      /// </summary>
      private IExpression ReturnValue => this.LMHelp.CreateVarExpr("ElementInfo");

      /// <summary>
      /// The string pointer variable that receives dwParam1 and is dereferenced for each frame
      /// call.
      /// </summary>
      private IExpression PointerToString => this.LMHelp.CreateVarExpr(POINTER_TO_STRING);

      /// <summary>
      /// Generates the SetFramePath case: if bRecursive is set, pst takes dwParam1 and every frame
      /// element in the flat list gets one set-path call. If no element is a frame, the body holds
      /// only the pointer assignment.
      /// </summary>
      private ICase GetSetFramePath()
      {
        #region Path handling DataServer (indirect)
        // (405) pst := ElementInfo._param.dwParam1;
        var stmt1 = this.LMBuilder.CreateAssignmentStatement( // (405) pst := ElementInfo._param.dwParam1;
                                null,
                                this.PointerToString,
                                this.LMHelp.CreateDerefCompo(this.Param, "dwParam1")); // (407) ElementInfo._param.dwParam1

        var seqStmts1 = this.LMHelp.CreateSequenceStatement(stmt1);
        #endregion

        // Walks AllElementsFlat by index in list order, so the generated calls follow that order.
        for (var i = 0; i < this._codeGen._context.AllElementsFlat.Count; ++i)
        {
          if (this._codeGen._context.AllElementsFlat[i].Element.IsFrame)
          {
            var frameElement = this._codeGen._instanceNameHelp.GetArrayInstanceNameExpr(this._codeGen._context.AllElementsFlat[i].Element.InstanceName);
            // The arguments are the frame's array instance expression, THIS^, the instance name as
            // a string literal, the dereferenced pst and dwParam2.
            seqStmts1.AddStatement(
                this.LMHelp.CreateFunctionCallStatement(
                    functionIdentifier: this._codeGen._context.Identifiers.Visu_FctCallFrameSetPathElementInfo,
                    parameters: new IExpression[]
                                {
                                  frameElement,
                                  this.LMHelp.ThisDeref,
                                  this.LMBuilder.CreateLiteralExpression(
                                      null,
                                      this._codeGen._context.AllElementsFlat[i].Element.InstanceName),
                                  this.LMBuilder.CreateDeRefAccessExpression(statementPosition: null, pointerExpression: this.PointerToString),
                                  this.LMHelp.CreateDerefCompo(this.Param, "dwParam2")
                                }));
          }
        }

        // Both the pointer assignment and all frame calls sit inside this IF, so nothing runs when
        // bRecursive is false.
        var ifStmt = this.LMBuilder.CreateIfStatement(
                         null,
                         this.LMHelp.CreateDerefCompo(this.Param, "bRecursive"),
                         seqStmts1);

        // Creates the case branch for the SetFramePath identifier with the IF statement as its
        // only statement.
        var result = CreateCase(this._elemInfoIdents.SetFramePath,
                                this.LMHelp.CreateSequenceStatement(ifStmt));
        return result;
      }

      /// <summary>
      /// Only for package usage, this looks up the first visual element whose instance name equals
      /// "TextInputElement" with case-sensitive string equality. It returns a case that writes that
      /// element's index into dwParam1 and sets ElementInfo to ResultOk.
      /// </summary>
      private ICase GetNestedEditElement()
      {
        if (this._codeGen._usage == VisualUsageType.Package)
        {
          var list = this._codeGen._context.VisualElemList;

          // The count is read once into ie before the loop starts.
          for (int i = 0, ie = list.Count; i < ie; ++i)
          {
            // The search stops at the first match. For example, a match at index 2 makes the case
            // assign 2 to dwParam1, and later elements with the same name are ignored.
            if (list[i].InstanceName.Equals("TextInputElement"))
            {
              var stmt1 = this.LMBuilder.CreateAssignmentStatement(
                              null,
                              this.LMHelp.CreateDerefCompo(this.Param, "dwParam1"),
                              this.LMBuilder.CreateLiteralExpression(
                                         null,
                                         ((long)i)));
              var stmt2 = this.LMBuilder.CreateAssignmentStatement(
                              null,
                              this.ReturnValue,
                              this.LMHelp.CreateObjectExpression(_elemInfoIdents.ResultOk));
              return CreateCase(_elemInfoIdents.NestedEditElement,
                                this.LMHelp.CreateSequenceStatement(stmt1, stmt2));
            }
          }
        }

        // Reached for any non-package usage or when no element matches, so callers must handle a
        // null case.
        return null;
      }
    }
    #endregion
  }
  // ############################################################################
}
