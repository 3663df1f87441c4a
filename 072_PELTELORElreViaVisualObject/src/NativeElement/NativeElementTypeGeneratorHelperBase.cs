/*
 * Builds declarations and initializing statements in a program under construction that describe
 * scalar, enumeration and subrange types as VisuElems type descriptor variables. Each Create
 * method declares a descriptor named by GetStandardTypeDescName and sets its type class to a
 * system-scoped TYPE_CLASS constant through SystemTypeClass. For enums, subranges and strings with
 * a non-default length, it then copies the descriptor into the symbols root array at the caller's
 * ref index. Only CreateScalarType advances that index; the other two write at it without changing
 * it. CreateScalarType also records each app type name in a caller-owned dictionary, so its
 * descriptor is emitted only once.
 */
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.Utilities;
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.VisualObject.NativeElement
{
    internal class NativeElementTypeGeneratorHelperBase
    {
        /// <summary>
        /// Name of the array variable that receives descriptors; it is not checked for null, unlike
        /// the other two constructor arguments.
        /// </summary>
        protected readonly string _symbolsRootArrayVar;
        protected ILanguageModelBuilderHelper _lmbh;
        protected IPouBuilder _program;
        internal NativeElementTypeGeneratorHelperBase(
            ILanguageModelBuilderHelper lmbh, 
            IPouBuilder program, 
            string rootSymbolsVarName)
        {
            Debug.Assert(lmbh != null, "lmbh != null");
            Debug.Assert(program != null, "program != null");
            _lmbh = lmbh;
            _program = program;
            _symbolsRootArrayVar = rootSymbolsVarName;
        }

        /// <summary>
        /// Getter for lmbh-Object
        /// </summary>
        internal ILanguageModelBuilderHelper Lmbh
        {
            get
            {
                return _lmbh;
            }
        }

        /// <summary>
        /// Compares exact text: "STRING(255)" gives true, while "STRING(80)" and a bare "STRING"
        /// give false. "STRING( 80)" counts as non-default because only the literal "(80)" form
        /// matches. A null argument throws.
        /// </summary>
        internal static bool IsStringWithNonDefaultLength(string stType)
        {
            if (stType.StartsWith("STRING(") && !stType.Equals("STRING(80)"))
                return true;

            if (stType.StartsWith("WSTRING(") && !stType.Equals("WSTRING(80)"))
                return true;

            return false;
        }

        /// <summary>
        /// Drops any length suffix and expands the date/time abbreviations. The first match wins
        /// and any other name is left unchanged, e.g. "WSTRING(20)" becomes "WSTRING" and "TOD"
        /// becomes "TIMEOFDAY".
        /// </summary>
        protected static void MapScalarTypeNames(ref string stType)
        {
            if (stType.StartsWith("STRING("))
            {
                stType = "STRING";
                return;
            }
            if (stType.StartsWith("WSTRING("))
            {
                stType = "WSTRING";
                return;
            }
            if (stType.Equals("TOD"))
            {
                stType = "TIMEOFDAY";
                return;
            }
            if (stType.Equals("LTOD"))
            {
                stType = "LTIMEOFDAY";
                return;
            }
            if (stType.Equals("DT"))
            {
                stType = "DATEANDTIME";
                return;
            }
            if (stType.Equals("LDT"))
            {
                stType = "LDATEANDTIME";
                return;
            }
        }

        public ICompiledType ParseType(string stTypeName)
        {
            return _lmbh.LMB.ParseType(stTypeName);
        }

        /// <summary>
        /// Produces a system-scoped TYPE_CLASS.TYPE_&lt;stType&gt;, e.g. "INT" gives
        /// TYPE_CLASS.TYPE_INT. Callers must pass a name already mapped to its runtime form, so a
        /// length suffix or abbreviation must not reach here.
        /// </summary>
        protected IExpression SystemTypeClass(string stType)
        {
            Debug.Assert(stType != null, "stType != null");

            string varTypeClass = "TYPE_CLASS";
            string varTypeClassConstant = "TYPE_" + stType;

            var compoAccess = _lmbh.LMB.CreateCompoAccessExpression(null, _lmbh.Var(varTypeClass), _lmbh.Var(varTypeClassConstant));
            var systemScope = _lmbh.LMB.CreateSystemScopeExpression(null, compoAccess);
            return systemScope;
        }

        /// <summary>
        /// Returns a new ScalarType on every call, but emits the descriptor and its statements only
        /// the first time a given TypeNameFromApp is seen. The ref index is advanced only when a
        /// string descriptor is actually stored into the symbols array.
        /// </summary>
        internal IScalarType CreateScalarType(IScopedVariable scopedVariable, Dictionary<string, ITypeBase> htCreatedTypes, int bitoffset, ref int iCurrentIndex, string variableName = "")
        {
            IScalarType scalartype = new ScalarType(scopedVariable, variableName);
            if (!htCreatedTypes.ContainsKey(scopedVariable.TypeNameFromApp))
            {
                string stTypeName = scopedVariable.TypeNameFromApp;
                // The descriptor name is derived from the original app name, before mapping or
                // underscore removal.
                string stTypeNameName = NativeElementTypeGeneratorUtilities.GetStandardTypeDescName(stTypeName);

                // Parsed before mapping, so a string's length suffix is kept for the SIZEOF
                // emitted below.
                var tp = _lmbh.LMB.ParseType(scalartype.TypeName);
                // Must be checked before MapScalarTypeNames strips the length suffix, or every
                // string would look default-length.
                bool hasNonDefaultLength = IsStringWithNonDefaultLength(stTypeName);

                MapScalarTypeNames(ref stTypeName);
                //Constant in Runtime
                stTypeName = stTypeName.Replace("_", "");

                // A nonzero bit offset selects the bit descriptor type, and the offset is stored
                // as a literal in _byBitOffset; zero uses the plain descriptor type with no offset
                // field set.
                if (bitoffset != 0)
                {
                    _program.AddVariableDeclaration(null, VarFlag.NONE, stTypeNameName, "VisuElems.VisuTypeDescBit");
                    _program.AddStatement(null, _lmbh.Assign(
                        _lmbh.Compo(stTypeNameName, "_byBitOffset"),
                        _lmbh.LMB.CreateLiteralExpression(null, (long)bitoffset)));
                }
                else
                    _program.AddVariableDeclaration(null, VarFlag.NONE, stTypeNameName, "VisuElems.VisuTypeDesc");

                _program.AddStatement(null,
                    _lmbh.Assign(
                        _lmbh.Compo(stTypeNameName, "_typeClass"),
                        SystemTypeClass(stTypeName)));

                // Only strings with a non-default length get an explicit _dwSize and a
                // symbols-array entry here; other scalars get neither.
                if (hasNonDefaultLength)
                {
                    _program.AddStatement(null,
                        _lmbh.Assign(
                            _lmbh.Compo(stTypeNameName, "_dwSize"),
                            _lmbh.LMB.CreateOperatorExpression(null, Operator.SizeOf, _lmbh.LMB.CreateTypeExpression(null, tp))));

                    // A negative index suppresses the symbols-array write, and the index is
                    // incremented only after a write.
                    if (iCurrentIndex >= 0)
                    {
                        var symbolsLeft = _lmbh.CreateLiteralArrayAccess(_symbolsRootArrayVar, iCurrentIndex);
                        var symbolsRight = _lmbh.Var(stTypeNameName);
                        _program.AddStatement(null,
                            _lmbh.Assign(
                                _lmbh.Dup(symbolsLeft),
                                symbolsRight));
                        iCurrentIndex++;
                    }
                }

                // Keyed by the original app type name, which matches the ContainsKey check above,
                // so Add cannot meet a duplicate key.
                htCreatedTypes.Add(scopedVariable.TypeNameFromApp, scalartype);
            }
            return scalartype;
        }

        /// <summary>
        /// Emits an enum descriptor plus a companion "&lt;desc&gt;_EnumValues" array holding one
        /// entry per variable in signature.All, then stores the descriptor at the current symbols
        /// index without advancing it. Returns the descriptor name, or null without emitting
        /// anything when the signature has no variables.
        /// </summary>
        internal string CreateEnumType(IScopedVariable scopedVariable, ISignature signature, IConstantEvaluator constantEvaluator, ref int iCurrentIndex)
        {
            IScopedVariableBase ScopedVarBase = scopedVariable as IScopedVariableBase;
            // Only a debug assertion; in a release build a failed cast throws at the next line.
            Debug.Assert(ScopedVarBase != null);
            var baseType = ScopedVarBase.BaseType.ToString();

            LList<IVariable3> liVariables = new LList<IVariable3>();

            var internalVars = signature.All;
            liVariables.AddRange(internalVars.Cast<IVariable3>());

            if (liVariables.Count <= 0)
                return null;

            string stTypeName = NativeElementTypeGeneratorUtilities.GetStandardTypeDescName(scopedVariable.TypeNameFromApp);
            _program.AddVariableDeclaration(null, VarFlag.NONE, stTypeName, "VisuElems.VisuTypeDescEnum");
            // Bounds run 0 to Count-1, e.g. three enum values give ARRAY[0..2].
            _program.AddVariableDeclaration(null, VarFlag.NONE,
                string.Format("{0}_EnumValues", stTypeName),
                string.Format("ARRAY[0..{0}] OF {1}", liVariables.Count - 1, "VisuElems.VisuElemBase.IecVarAccess_Interfaces.EnumValues"));

            for (int i = 0; i < liVariables.Count; i++)
            {
                IVariable variable = liVariables[i];
                var enumvalueArrayLeft = _lmbh.CreateLiteralArrayAccess(string.Format("{0}_EnumValues", stTypeName), i);
                var enumValueNameLeft = _lmbh.Compo(enumvalueArrayLeft, "pValueName");
                // pValueName receives the address of a string literal holding the member's
                // OrgName.
                _program.AddStatement(null,
                    _lmbh.Assign(
                        enumValueNameLeft,
                        _lmbh.Op(
                                Operator.AddressOf,
                                _lmbh.LMB.CreateLiteralExpression(null, variable.OrgName))));

                // The value field is assigned only when the evaluator yields an integer; otherwise
                // that entry's value is left as declared.
                IExpression enumValueValue = DetermineInitValueOfEnum(constantEvaluator, scopedVariable.TypeNameFromApp, variable);

                if (enumValueValue != null)
                {
                    var valueLeft = _lmbh.Compo(_lmbh.Dup(enumvalueArrayLeft), "value");
                    _program.AddStatement(null, _lmbh.Assign(valueLeft, enumValueValue));
                }
            }
            // The type class comes from the enum's base type rather than the enum itself.
            _program.AddStatement(null,
                _lmbh.Assign(
                    _lmbh.Compo(stTypeName, "_typeClass"),
                    SystemTypeClass(baseType)));

            _program.AddStatement(null,
                _lmbh.Assign(
                    _lmbh.Compo(stTypeName, "_iEnumValues"),
                    _lmbh.LMB.CreateLiteralExpression(null, (long)liVariables.Count)));

            _program.AddStatement(null,
                _lmbh.Assign(
                    _lmbh.Compo(stTypeName, "_enumValues"),
                    _lmbh.Op(
                            Operator.AddressOf,
                            _lmbh.Var(string.Format("{0}_EnumValues", stTypeName)))));

            {
                // Unlike CreateScalarType, there is no negative-index check and no increment here.
                var symbolsLeft = _lmbh.CreateLiteralArrayAccess(_symbolsRootArrayVar, iCurrentIndex);
                var symbolsRight = _lmbh.Var(stTypeName);
                _program.AddStatement(null,
                    _lmbh.Assign(
                        _lmbh.Dup(symbolsLeft),
                        symbolsRight));
            }

            return stTypeName;
        }

        /// <summary>
        /// Splits both dotted paths and chains component accesses left to right, e.g. "a.b" and "c"
        /// give ((a.b).c). Empty strings contribute empty-named parts.
        /// </summary>
        internal IExpression ComboN(string stVarLeft, string stVarRight)
        {
            List<string> liVars = new List<string>();
            liVars.AddRange(stVarLeft.Split('.'));
            liVars.AddRange(stVarRight.Split('.'));

            if (liVars.Count < 2)
                return null;

            //Erstes CompoAccess basiert entweder auf einen der beiden Übergabe-String
            ICompoAccessExpression compoacc = _lmbh.LMB.CreateCompoAccessExpression(null, _lmbh.Var(liVars[0]), _lmbh.Var(liVars[1]));
            // Both of the first two names are consumed by the initial access, so the loop starts
            // from the third part.
            liVars.RemoveAt(0);
            liVars.RemoveAt(0);

            foreach (string var in liVars)
            {
                //Folgende CompoAccess basieren auf Compoaccess auf ersten oder vorherigem CompoAccess
                compoacc = _lmbh.LMB.CreateCompoAccessExpression(null, compoacc, _lmbh.Var(var));
            }

            return compoacc;
        }

        /// <summary>
        /// Evaluates "&lt;TypeName&gt;.&lt;Name&gt;" as a constant and tries a signed long first.
        /// It falls back to an unsigned long for values beyond the signed range. A non-integer
        /// result or any exception gives null, which callers treat as "no value to assign".
        /// </summary>
        internal IExpression DetermineInitValueOfEnum(IConstantEvaluator constantEvaluator, string stTypeName, IVariable variableEnum)
        {
            try
            {
                var initValue = constantEvaluator.Evaluate(stTypeName + "." + variableEnum.Name);

                long valueSigned;
                if (initValue.GetSignedLong(out valueSigned))
                {
                    return _lmbh.LMB.CreateLiteralExpression(null, valueSigned);
                }
                else
                {
                    ulong valueUnsigned;
                    if (initValue.GetUnsignedLong(out valueUnsigned))
                    {
                        return _lmbh.LMB.CreateLiteralExpression(null, valueUnsigned);
                    }
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Declares a subrange descriptor with its base type's class and both borders. It stores
        /// the descriptor at the current symbols index without advancing it and returns the
        /// descriptor name.
        /// </summary>
        internal string CreateSubrangeType(ISubrangeType2 type, ref int iCurrentIndex)
        {
            Debug.Assert(type != null, "type != null");

            var stTypeName = type.ToString();
            var stBaseTypeName = type.BaseType.ToString();

            string stTypeNameName = NativeElementTypeGeneratorUtilities.GetStandardTypeDescName(stTypeName);
            
            _program.AddVariableDeclaration(null, VarFlag.NONE, stTypeNameName, "VisuElems.VisuTypeDescSubrange");

            _program.AddStatement(null,
                _lmbh.Assign(
                    _lmbh.Compo(stTypeNameName, "_typeClass"),
                    SystemTypeClass(stBaseTypeName)));

            // The border expressions from ISubrangeType are used directly as assignment sources,
            // so no literal is rebuilt from them.
            _program.AddStatement(null,
                _lmbh.Assign(
                    _lmbh.Compo(stTypeNameName, "_liLowerBorder"),
                    ((ISubrangeType)type).LowerBorder));

            _program.AddStatement(null,
                _lmbh.Assign(
                    _lmbh.Compo(stTypeNameName, "_liUpperBorder"),
                    ((ISubrangeType)type).UpperBorder));

            var symbolsLeft = _lmbh.CreateLiteralArrayAccess(_symbolsRootArrayVar, iCurrentIndex);
            var symbolsRight = _lmbh.Var(stTypeNameName);
            _program.AddStatement(null,
                _lmbh.Assign(
                    _lmbh.Dup(symbolsLeft),
                    symbolsRight));

            return stTypeNameName;
        }
    }
}
