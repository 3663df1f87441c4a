/*
 * Walks a compiled parse tree by reflection, collecting every statement reachable through public
 * properties that hold a statement or a statement array. It then filters that flat list, dropping
 * repeats and, on request, sequence and comment statements. It also reads a statement's condition
 * or expression through named properties, builds the path of a temporary code-mapping file in the
 * user's documents folder, and sorts implementation objects into ST or other. The methods hold no
 * state apart from the fixed folder path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FenveZa.MachineControlStudio.Common.Guids;
using _3S.ElreVia.Core.LanguageModel;
using System.IO;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.CodeMapping
{
    public static class CodeMappingHelper
    {
        /// <summary>
        /// Finds all statements within a root statement.
        /// </summary>
        /// <param name="rootStatement"></param>
        /// <returns></returns>
        public static IEnumerable<IStatement> GetAllStatements(IStatement rootStatement)
        {
            List<IStatement> results = new List<IStatement>();

            PropertyInfo[] props = rootStatement.GetType().GetProperties(DefaultFlags);
            // Each property is tried on its own inside try/catch, so a getter that throws, or a
            // property type with no namespace, skips only that property and the walk goes on.
            foreach (PropertyInfo p in rootStatement.GetType().GetProperties(DefaultFlags))
            {
                try
                {
                    // Properties whose type lies in a namespace containing "internalinterfaces",
                    // in any letter case, are not followed.
                    if(p.PropertyType.Namespace.ToLower().Contains("internalinterfaces"))
                    {
                        continue;
                    }
                    var result = p.GetValue(rootStatement, null);
                    var stmArray = result as IStatement[];
                    var stmStatement = result as IStatement;
                    if (stmArray != null)
                    {
                        // The order is depth-first and parent-first: each statement is added,
                        // followed at once by everything below it, then its next sibling.
                        foreach (IStatement stm in stmArray)
                        {
                            results.Add(stm);
                            var r = GetAllStatements(stm);
                            if (r != null)
                            {
                                results.AddRange(r);
                            }
                        }
                    }
                    else if (stmStatement != null)
                    {
                        results.Add(stmStatement);
                        var o = GetAllStatements(stmStatement);
                        if (o != null)
                        {
                            results.AddRange(o);
                        }
                    }
                }
                catch
                { }
            }
            return results;
        }

        public static IEnumerable<IStatement> GetFilteredStatements(this ICompiledPOU cPOU, IEnumerable<StatementFilters> filters)
        {
            // A null POU or a null parse tree yields an empty list rather than an exception.
            IStatement rootStatement = cPOU?.ParseTree;

            if (rootStatement != null)
            {
                return GetFilteredStatements(rootStatement, filters);
            }
            return new List<IStatement>();
        }
        /// <summary>
        /// Finds all statements within the root statement that pass the filters
        /// </summary>
        /// <param name="rootStatement"></param>
        /// <returns></returns>
        public static IEnumerable<IStatement> GetFilteredStatements(IStatement rootStatement, IEnumerable<StatementFilters> filters)
        {
            if (filters == null)
            {
                // AllStatements is not tested below, so a null list keeps everything, just as any
                // list without the two exclusion flags does.
                filters = new List<StatementFilters>() { StatementFilters.AllStatements };
            }
            List<IStatement> results = new List<IStatement>();
            using (var enumerator = GetAllStatements(rootStatement).GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var statement = enumerator.Current;
                    try
                    {
                        // Two statements count as repeats when their text and positions match; two
                        // null positions also match. Each check scans all results kept so far, so
                        // the cost grows with the square of the statement count.
                        if (results.Any(s => s.ToString() == statement.ToString() && s.Position?.Position == statement.Position?.Position))
                        {
                            continue;
                        }
                        if (statement is ISequenceStatement)
                        {
                            if (!filters.Contains(StatementFilters.ExcludeSequenceStatements))
                            {
                                results.Add(statement);
                            }
                        }
                        else if (statement is ICommentStatement)
                        {
                            if (!filters.Contains(StatementFilters.ExcludeCommentStatements))
                            {
                                results.Add(statement);
                            }
                        }
                        else
                        {
                            results.Add(statement);
                        }
                    }
                    catch
                    { }
                }
            }
            return results;
        }

        public static bool IsConditionStatement(IStatement statement, out IExpression expression)
        {
            // GetProperty by name finds only a public property called exactly "Condition";
            // statement types without one return false.
            PropertyInfo condition = statement.GetType().GetProperty("Condition");
            if (condition != null)
            {
                var result = condition.GetValue(statement, null) as IExpression;
                // A condition whose text is empty or whitespace counts as no condition.
                if (result != null && !string.IsNullOrWhiteSpace(result.ToString()))
                {
                    expression = result;
                    return true;
                }
            }
            expression = null;
            return false;
        }
        public static bool IsExpressionStatement(IStatement statement, out IExpression expression)
        {
            // Works the same way as IsConditionStatement, but reads the property named "_Expr".
            PropertyInfo condition = statement.GetType().GetProperty("_Expr");
            if (condition != null)
            {
                var result = condition.GetValue(statement, null) as IExpression;
                if (result != null && !string.IsNullOrWhiteSpace(result.ToString()))
                {
                    expression = result;
                    return true;
                }
            }
            expression = null;
            return false;
        }

        private static BindingFlags DefaultFlags =>  BindingFlags.Instance | BindingFlags.Public;


        /// <summary>
        /// The path is the documents folder, a backslash, the code-mapping command's id and then
        /// "_TEMP.uba"; it always gives the same path for a given user.
        /// </summary>
        public static string CodeMapperUBAFile
        {
            get
            {
                // stored in the mcs docs folder.
                return string.Format("{0}\\{1}_TEMP.uba", _mcsDocsFolder, FenveZa.MachineControlStudio.Common.Guids.CommandGuids.Mcs.CodeMappingCommand);
            }
        }

        /// <summary>
        /// MCS Docs Folder
        /// </summary>
        private static string _mcsDocsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "FenveZa", "Machine Control Studio");

        /// <summary>
        /// A type pattern does not match null, so a null object falls to the default case and
        /// returns Other, as does every implementation that is not ST.
        /// </summary>
        public static POUType GetPouImplementationType(this _3S.ElreVia.ImplementationObject.IImplementationObject impObj)
        {
            _3S.ElreVia.ImplementationObject.IImplementationObject o = impObj;
            
            switch (o)
            {
                case _3S.ElreVia.STObject.ISTImplementationObject st:
                    return POUType.ST;
                default:
                    return POUType.Other;
            }
        }
    }
}
