using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>The statements and expressions the visualization's code generation builds most often.</summary>
    internal partial class LanguageModelHelper
    {
        /// <summary>0 (a new expression on each access, as one expression may stand at one place of the tree only).</summary>
        internal IExpression Value_0_Literal => _builder.CreateLiteralExpression(null, 0L);

        /// <summary>1.</summary>
        internal IExpression Value_1_Literal => _builder.CreateLiteralExpression(null, 1L);

        /// <summary>TRUE.</summary>
        internal IExpression Value_TRUE_Literal => _builder.CreateLiteralExpression(null, true);

        /// <summary>FALSE.</summary>
        internal IExpression Value_FALSE_Literal => _builder.CreateLiteralExpression(null, false);

        /// <summary>TRUE or FALSE.</summary>
        internal IExpression GetBooleanLiteral(bool bValue) => bValue ? Value_TRUE_Literal : Value_FALSE_Literal;

        /// <summary>THIS^: the function block instance itself.</summary>
        internal IExpression ThisDeref => _builder.CreateDeRefAccessExpression(null, _builder.CreateThisExpression(null));

        /// <summary>A named object of the generated code (a variable, a constant, a type or a POU) by its name.</summary>
        internal IExpression CreateObjectExpression(string stName) => CreateVarExpr(stName);

        /// <summary>The operator on the operand.</summary>
        internal IExpression CreateOperatorExpression(IExprementPosition position, Operator op, IExpression operand) =>
            _builder.CreateOperatorExpression(position, op, operand);

        /// <summary>pointer^.component.</summary>
        internal IExpression CreateDerefCompo(IExpression pointer, string stComponent) =>
            _builder.CreateCompoAccessExpression(null, _builder.CreateDeRefAccessExpression(null, pointer), CreateVarExpr(stComponent));

        internal IExpression CreateDerefCompo(IExpression pointer, IExpression component) =>
            _builder.CreateCompoAccessExpression(null, _builder.CreateDeRefAccessExpression(null, pointer), component);

        /// <summary>array[index] (a number).</summary>
        internal IExpression CreateLiteralArrayAccess(string stArray, int nIndex) =>
            _builder.CreateIndexAccessExpression(null, CreateVarExpr(stArray), _builder.CreateLiteralExpression(null, (long)nIndex));

        /// <summary>array[index] (a variable).</summary>
        internal IExpression CreateVariableArrayAccess(string stArray, string stIndexVar) =>
            _builder.CreateIndexAccessExpression(null, CreateVarExpr(stArray), CreateVarExpr(stIndexVar));

        /// <summary>The function's call with its inputs in order: F(a, b).</summary>
        internal IExpression CreateFunctionCallExpression(string functionIdentifier, params IExpression[] parameters) =>
            _builder.ParseExpression(functionIdentifier + "(" + string.Join(", ", parameters.Select(p => p.ToString())) + ")", true);

        /// <summary>The function's call as a statement: F(a, b);</summary>
        internal IStatement CreateFunctionCallStatement(string functionIdentifier, params IExpression[] parameters) =>
            _builder.CreateExpressionStatement(CreateFunctionCallExpression(functionIdentifier, parameters));

        /// <summary>The method's call on the object with its inputs in order: o.M(a, b).</summary>
        internal IExpression CreateMethodCallExpression(IExpression object_Expr, string methodName, params IExpression[] args) =>
            _builder.ParseExpression(object_Expr + "." + methodName + "(" + string.Join(", ", args.Select(a => a.ToString())) + ")", true);

        /// <summary>The method's call as a statement: o.M(a, b);</summary>
        internal IStatement CreateMethodCallStatement(IExpression object_Expr, string methodName, params IExpression[] args) =>
            _builder.CreateExpressionStatement(CreateMethodCallExpression(object_Expr, methodName, args));

        internal IStatement CreateMethodCallStatement(IExpression object_Expr, string methodName, IEnumerable<IExpression> args) =>
            CreateMethodCallStatement(object_Expr, methodName, args.ToArray());

        /// <summary>The call of the callee (a POU or an instance) with its inputs only, no result read back: callee(a, b);</summary>
        internal IStatement CreateCallInputsOnly(IExpression callee, params IExpression[] inputs) =>
            CreateFunctionCallStatement(callee.ToString(), inputs);

        /// <summary>left := ADR(right); with bReference left REF= right.</summary>
        internal IStatement CreateAddressAssignStatment(IExpression left, IExpression right, bool bReference) =>
            bReference
                ? _builder.CreateExpressionStatement(_builder.CreateAssignmentExpression(null, left, right, Operator.refAssign))
                : _builder.CreateAssignmentStatement(null, left, _builder.CreateOperatorExpression(null, Operator.ADR, right));

        /// <summary>variable.component := value (with the assignment operator given: := or a deep copy).</summary>
        internal IStatement CreateAssignStatementLiteral2Compo(string stVariable, string stComponent, IExpression value, Operator op = Operator.Assignment) =>
            _builder.CreateExpressionStatement(_builder.CreateAssignmentExpression(null,
                _builder.CreateCompoAccessExpression(null, CreateVarExpr(stVariable), CreateVarExpr(stComponent)), value, op));

        /// <summary>variable.component := source (a variable; with the assignment operator given).</summary>
        internal IStatement CreateAssignStatementVar2Compo(string stVariable, string stComponent, string stSource, Operator op) =>
            CreateAssignStatementLiteral2Compo(stVariable, stComponent, CreateVarExpr(stSource), op);

        /// <summary>The pragma condition "defined(define)": the compiler define is set.</summary>
        internal IExpression CreateCompilerDefineDefined(string stDefine) =>
            _builder.CreateDefinedExpression(null, CreateVarExpr(stDefine));

        /// <summary>The pragma condition "hasattribute(pou: pou, 'attribute')".</summary>
        internal IExpression CreatePouHasAttribute(string stPou, string stAttribute) =>
            _builder.CreateHasAttributeExpression(null, _builder.CreatePouReference(null, CreateVarExpr(stPou)), stAttribute);

        /// <summary>
        /// The pragma condition that the pool objects (the visualization profile's library POUs the generated code calls)
        /// are all defined: the compiler define VISU_POOLOBJECTS_DEFINED is set.
        /// </summary>
        internal IExpression CreateCheckAllPoolObjectsDefined() => CreateCompilerDefineDefined("VISU_POOLOBJECTS_DEFINED");
    }
}
