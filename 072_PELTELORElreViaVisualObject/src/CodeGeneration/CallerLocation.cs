/*
 * Holds the function block, method and name helper for one code-generation site, and lazily
 * declares two scratch variables in that method: an INT pointer offset and a BOOL dummy. Each
 * variable is declared at most once per instance, and later requests get a duplicate of the stored
 * expression.
 */
using System.Diagnostics;
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    internal class CallerLocation
    {
        private readonly FunctionBlock _fb;
        private readonly Method _method;
        private readonly UniqueVarNameHelper _namesGen;

        /// <summary>
        /// Null until first requested; GetVar fills it through its ref parameter.
        /// </summary>
        private IExpression _pointerOffsetVar;
        private IExpression _boolDummyVar;

        internal CallerLocation(FunctionBlock fb, Method method, UniqueVarNameHelper namesGen)
        {
            Debug.Assert(fb != null, "fb != null");
            Debug.Assert(method != null, "method != null");
            Debug.Assert(namesGen != null, "namesGen != null");

            _fb = fb;
            _method = method;
            _namesGen = namesGen;
        }

        internal FunctionBlock FB
        {
            get { return _fb; }
        }

        internal Method Method
        {
            get { return _method; }
        }

        internal UniqueVarNameHelper NamesGen
        {
            get { return _namesGen; }
        }

        internal IExpression GetPointerOffsetVar(LanguageModelHelper lmHelp)
        {
            return GetVar(lmHelp, "_visu_temporary_pointeroffset", "INT", ref _pointerOffsetVar);
        }

        internal IExpression GetBoolDummyVar(LanguageModelHelper lmHelp)
        {
            return GetVar(lmHelp, "_visu_temporary_booldummy", "BOOL", ref _boolDummyVar);
        }

        /// <summary>
        /// On the first call this asks the helper for a name based on varName, declares that
        /// variable in the method with the given type, and returns the new expression itself. Every
        /// later call returns a duplicate made by lmHelp instead of the stored object.
        /// </summary>
        private IExpression GetVar(LanguageModelHelper lmHelp, string varName, string type, ref IExpression storedVar)
        {
            Debug.Assert(lmHelp != null, "lmHelp != null");
            if (storedVar != null)
            {
                return lmHelp.Duplicate(storedVar);
            }
            // The helper's name is used for both the declaration and the expression, so the two
            // always match even if it differs from varName.
            var uniqueVarName = _namesGen.GetUniqueVarName(varName);
            _method.DeclareVariable(VarInfo.Create(uniqueVarName, type));
            storedVar = lmHelp.CreateVarExpr(uniqueVarName);
            return storedVar;
        }
    }
}
