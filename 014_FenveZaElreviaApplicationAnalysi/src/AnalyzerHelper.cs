/*
 * Static helpers that examine structured-text statements and compiled objects for call analysis.
 * HasCallReferences splits a statement string on spaces and tests each token with
 * ContainsCallObject. That test rejects matches attached to identifier characters and flags a
 * following dot as a property call. IsSetterCall then decides whether a property is read or
 * assigned. GetStatementType classifies IF and loop statements and collects nested statement
 * positions through GetInternalStatementsIterative, which reads Statements and Controlled
 * properties by reflection and calls GetStatementType back. The size methods read code and
 * variable sizes from a compile context.
 */
using _3S.ElreVia.Core.LanguageModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace FenveZa.Elrevia.ApplicationAnalysis
{
    public static class AnalyzerHelper
    {
        /// <summary>
        /// Returns true at the first space-separated token that names callObj as a whole
        /// identifier, and false if no token does. For properties the result is instead whether
        /// that token is read (Getter) or assigned (Setter). For programs and function blocks,
        /// isSubObjCaller reports whether the token also contains any entry of progSubs. Example:
        /// "x := fb.y;" with callObj "fb" and pouType FB matches at token "fb.y;" with propCall
        /// true, so the result is the progSubs test.
        /// </summary>
        public static bool HasCallReferences(string statStr, string callObj, PropertyType propType, Operator pouType, bool isDeclarationChk, out bool isSubObjCaller, string[] progSubs = null) 
        {
            isSubObjCaller = false;
            string[] statStrParts = statStr.Split(' ');
            for (int i = 0; i < statStrParts.Length; i++)
            {
                // Cheap substring filter; the exact identifier checks follow in
                // ContainsCallObject.
                if (statStrParts[i].Contains(callObj ?? ""))
                {
                    // During a declaration check, programs and functions are treated like other
                    // objects, so a token equal to the bare name counts as a match.
                    bool isProgOrFunc = !isDeclarationChk && (pouType == Operator.Program || pouType == Operator.Function);
                    if (ContainsCallObject(statStrParts[i], callObj, isProgOrFunc, out bool propCall))
                    {
                        if (propType != PropertyType.None) 
                        {
                            // The property kind decides the result at the first matching token;
                            // later tokens are never examined.
                            return propType == PropertyType.Getter ? !IsSetterCall(callObj, statStrParts[i], statStrParts) : IsSetterCall(callObj, statStrParts[i], statStrParts);
                        }
                        else if (pouType == Operator.Program || pouType == Operator.FB)
                        {
                            // With no progSubs list the flag stays false.
                            isSubObjCaller = progSubs != null ? progSubs.Any(sub => statStrParts[i].Contains(sub)) : false;
                            // A function block reached through a dot counts only when the same
                            // token also names one of progSubs.
                            if (pouType == Operator.FB && propCall) return isSubObjCaller;
                        }
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Classifies a statement as Condition (IF), Loop (FOR, WHILE, REPEAT) or Other. With
        /// incEnclosedPositions set, statCtrlStr receives a header such as "WHILE cond DO", and
        /// enclosedStatPositions receives the positions of statements inside the THEN branch or
        /// loop body. ELSE-branch positions are added for any IF, whatever the flag. If rendering a
        /// header throws, statCtrlStr keeps its empty value.
        /// </summary>
        public static StatementType GetStatementType(IStatement statement, out string statCtrlStr, out IEnumerable<long> enclosedStatPositions, bool incEnclosedPositions = true)
        {
            statCtrlStr = string.Empty;
            List<long> conditionalLines = new List<long>();
            StatementType res = StatementType.Other;
            if (statement is IIfStatement ifStatement)
            {
                res = StatementType.Condition;
                if (incEnclosedPositions)
                {
                    if (GetInternalStatementsIterative(ifStatement.IfThen) is IStatement[] ifStatements) 
                    {
                        foreach (var ifStatement1 in ifStatements)
                        {
                             // Statements without a position are skipped.
                             if (ifStatement1.Position?.Position is long position) conditionalLines.Add(position);
                        }
                    }
                    var ifCondition = ifStatement.Condition;
                    try
                    {
                        statCtrlStr = "IF " + ifCondition.ToString() + " THEN";
                    }
                    catch (Exception) { }
                }
                if (ifStatement.IfElse is IStatement elseStatement)
                {
                    if (GetInternalStatementsIterative(elseStatement) is IStatement[] elseStatements)
                    {
                        foreach (var elseStatement1 in elseStatements)
                        {
                            if (elseStatement1.Position?.Position is long position) conditionalLines.Add(position);
                        }
                    }
                }
            }
            else
            {
                IForStatement forStatement1 = null;
                IWhileStatement whileStatement1 = null;
                IRepeatStatement repeatStatement1 = null;
                if (statement is IForStatement forStatement2)
                {
                    forStatement1 = forStatement2;
                }
                else if (statement is IWhileStatement whileStatement2)
                {
                    whileStatement1 = whileStatement2;
                }
                else if (statement is IRepeatStatement repeatStatement2)
                {
                    repeatStatement1 = repeatStatement2;
                }
                if (forStatement1 != null || whileStatement1 != null || repeatStatement1 != null)
                {
                    res = StatementType.Loop;
                    if (incEnclosedPositions)
                    {
                        // The three loop interfaces are handled alike by reading a Controlled
                        // property from the runtime type through reflection.
                        if (statement.GetType().GetProperty("Controlled") is PropertyInfo controlledStat)
                        {
                            if (controlledStat.GetValue(statement, null) is IStatement controlledStatData)
                            {
                                if (GetInternalStatementsIterative(controlledStatData) is IStatement[] controlledStatements)
                                {
                                    foreach (var controlledStatement in controlledStatements)
                                    {
                                        if (controlledStatement.Position?.Position is long position) conditionalLines.Add(position);
                                    }
                                }
                            }
                        }
                        try
                        {
                            if (forStatement1 != null) statCtrlStr = "FOR " + forStatement1.CounterStart.ToString() + " TO " + forStatement1.UpperBound.ToString() + " BY " + forStatement1.By.ToString() + " DO";
                            else if (whileStatement1 != null) statCtrlStr = "WHILE " + whileStatement1.Condition.ToString() + " DO";
                            else if (repeatStatement1 != null) statCtrlStr = "REPEAT UNTIL " + repeatStatement1.Condition.ToString();
                        }
                        catch (Exception) { }
                    }
                }
            }
            // Empty for Other statements and for loops when incEnclosedPositions is false.
            enclosedStatPositions = conditionalLines;
            return res;
        }
        /// <summary>
        /// Gives 0 when the context is null or the object has no compiled POU or code.
        /// </summary>
        public static int GetCodeSize(ICompileContext comcon, System.Guid objectGuid) 
        {
            if (comcon != null) return comcon.GetCompiledPOU(objectGuid)?.CompiledCode?.CodeSize ?? 0;
            return 0;
        }
        /// <summary>
        /// Sums the sizes of all signature variables, measured in a local scope built from the
        /// global scope. It returns 0 when the signature is not an ISignature7 or when either scope
        /// cannot be created. Variables without a compiled type add nothing.
        /// </summary>
        public static int GetVariablesSize(ICompileContext comcon, System.Guid objectGuid)
        {
            int varSize = 0;
            if (comcon?.GetSignature(objectGuid) is ISignature7 signature)
            {
                IScope5 scope = comcon.CreateGlobalIScope() as IScope5;
                if (scope != null) scope = scope.CreateLocalScope(signature);
                if (scope != null)
                {
                    foreach (var sigVar in signature.All)
                    {
                        if (sigVar.CompiledType != null) varSize += sigVar.CompiledType.Size(scope);
                    }
                }
            }
            return varSize;
        }
        public static int GetCodeAndVarSize(ICompileContext comcon, System.Guid objectGuid) => GetCodeSize(comcon, objectGuid) + GetVariablesSize(comcon, objectGuid);
        /// <summary>
        /// Flattens the statements below stat and drops duplicates. It returns null when stat
        /// exposes no Statements array, so a body that is a single statement yields no positions.
        /// </summary>
        private static IStatement[] GetInternalStatementsIterative(IStatement stat, bool iterative = true)
        {
            if (GetInternalStatements(stat, iterative) is IStatement[] internalStatements) return internalStatements.Distinct().ToArray();
            return null;
        }
        /// <summary>
        /// Collects each entry of the reflected Statements array. For a loop entry with iterative
        /// set, it descends into the Controlled body, or into the loop's own Statements when no
        /// Controlled statement is found. IF entries are added but not descended into.
        /// </summary>
        private static IStatement[] GetInternalStatements(IStatement stat, bool iterative)
        {
            List<IStatement> resultList = new List<IStatement>();
            if (stat.GetType().GetProperty("Statements")?.GetValue(stat, null) is IStatement[] statements)
            {
                for (int i = 0; i < statements.Length; i++)
                {
                    resultList.Add(statements[i]);
                    string statCtrlStr;
                    // Passing false limits GetStatementType to classification here, so loop bodies
                    // are walked by this method rather than twice.
                    StatementType statementType = GetStatementType(statements[i], out statCtrlStr, out var _, false);
                    if (iterative && statementType == StatementType.Loop)
                    {
                        if (statements[i].GetType().GetProperty("Controlled") is PropertyInfo controlledProp && controlledProp.GetValue(statements[i], null) is IStatement controlledStatement) 
                        {
                            if (GetInternalStatements(controlledStatement, iterative) is IStatement[] controlledStatements)
                            {
                                resultList.AddRange(controlledStatements);
                            }
                        }
                        else if (iterative && GetInternalStatements(statements[i], iterative) is IStatement[] stats)
                        {
                            resultList.AddRange(stats);
                        }
                    }
                }
            }
            else return null;
            return resultList.ToArray();
        }
        /// <summary>
        /// Checks only the first occurrence of callObj. The character before it must not be a
        /// letter, digit or underscore, and neither may the character after it; a dot after it sets
        /// propCall. For programs and functions, a token that merely ends with the name is
        /// rejected. Example: callObj "Run" passes for "Run();" because of '(' and fails for
        /// "myRun" because of 'y'.
        /// </summary>
        private static bool ContainsCallObject(string statementPart, string callObj, bool isProgOrFunc, out bool propCall)
        {
            propCall = false;
            if (statementPart.Contains(callObj))
            {
                if (!isProgOrFunc && statementPart == callObj) return true;
                int objIndex = statementPart.IndexOf(callObj);
                // Count of characters after the match; token "a.b;" with callObj "a" gives 4 - 1 -
                // 0 = 3.
                int objEndSpace = statementPart.Length - callObj.Length - objIndex;
                if (objIndex > 0)
                {
                    int preObjCharIndex = statementPart.IndexOf(callObj) - 1;
                    var preObjChar = statementPart[preObjCharIndex];
                    if (preObjChar == '_' || char.IsLetterOrDigit(preObjChar))
                    {
                        return false;
                    }
                }
                if (objEndSpace > 0)
                {
                    int postObjCharIndex = statementPart.IndexOf(callObj) + callObj.Length;
                    var postObjChar = statementPart[postObjCharIndex];
                    if (postObjChar == '.') propCall = true;
                    else if (postObjChar == '_' || char.IsLetterOrDigit(postObjChar)) return false;
                }
                // For a program or function, "x:=Run" ends with the name without a dot and is not
                // counted.
                if (isProgOrFunc && !propCall && statementPart.EndsWith(callObj)) return false;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Applies the same checks as the overload above.
        /// </summary>
        private static bool ContainsCallObject(string statementPart, string callObj, bool isProgOrFunc, string nextStatPart, out bool propCall)
        {
            propCall = false;
            if (statementPart.Contains(callObj))
            {
                if (!isProgOrFunc && statementPart == callObj) return true;
                int objIndex = statementPart.IndexOf(callObj);
                int objEndSpace = statementPart.Length - callObj.Length - objIndex;
                if (objIndex > 0)
                {
                    int preObjCharIndex = statementPart.IndexOf(callObj) - 1;
                    var preObjChar = statementPart[preObjCharIndex];
                    if (preObjChar == '_' || char.IsLetterOrDigit(preObjChar))
                    {
                        return false;
                    }
                }
                if (objEndSpace > 0)
                {
                    int postObjCharIndex = statementPart.IndexOf(callObj) + callObj.Length;
                    var postObjChar = statementPart[postObjCharIndex];
                    if (postObjChar == '.') propCall = true;
                    else if (postObjChar == '_' || char.IsLetterOrDigit(postObjChar)) return false;
                }
                if (isProgOrFunc && !propCall && statementPart.EndsWith(callObj)) return false;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Reports whether the token holding callObj is assigned to, either inside the token, as in
        /// "p:=1", or through the following token, as in "p := 1".
        /// </summary>
        private static bool IsSetterCall(string callObj, string statPart, string[] statement)
        {
            string[] splitStatPart = statPart.Split(':');
            if (splitStatPart.Length > 1)
            {
                int i = 0;
                for (; i < splitStatPart.Length; i++)
                {
                    if (splitStatPart[i].Contains(callObj)) break;
                }
                // Split of "a:=b" gives "a" and "=b", so the part after the name is checked for a
                // leading "=".
                if (splitStatPart.Length > i + 1 && splitStatPart[i + 1].StartsWith("=")) return true;
            }
            int j = 0;
            for(; j < statement.Length; j++)
            {
                if (statement[j] == statPart) break;
            }
            // The separate-token form needs at least two tokens after the match: "p", ":=" and
            // "1".
            if (statement.Length > j + 2 && statement[j+1].StartsWith(":=")) return true;
            return false;
        }
    }
}
