using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// Gathers the variables that the visualization's update expressions read: each variable access
    /// (a name, its components and indices, e.g. "PLC_PRG.aValues[2].x") once, in the order found; literals,
    /// operators and the IEC keywords between them are left out.
    /// </summary>
    internal class VariableExpressionCollector
    {
        // A name, then any number of ".component" and "[index]" parts (an index holds no further brackets).
        private static readonly Regex s_variableAccess = new Regex(
            @"(?<![\w#.])[A-Za-z_]\w*(?:\s*\.\s*[A-Za-z_]\w*|\s*\[[^\[\]]*\])*", RegexOptions.Compiled);

        private static readonly HashSet<string> s_keywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "TRUE", "FALSE", "AND", "AND_THEN", "OR", "OR_ELSE", "XOR", "NOT", "MOD", "THIS", "SUPER",
        };

        private readonly IEnumerable<string> _expressions;
        private readonly List<string> _collected = new List<string>();

        internal VariableExpressionCollector(IEnumerable<string> expressions)
        {
            Debug.Assert(expressions != null, "expressions != null");
            _expressions = expressions;
        }

        internal IEnumerable<string> CollectedExpressions => _collected;

        internal void Collect()
        {
            _collected.Clear();
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (string stExpression in _expressions)
            {
                if (string.IsNullOrWhiteSpace(stExpression))
                    continue;
                foreach (Match match in s_variableAccess.Matches(StripStringLiterals(stExpression)))
                {
                    string stVariable = match.Value;
                    // A name followed by "(" is a call, one followed by "#" the type of a literal (T#5s, INT#3).
                    int iNext = match.Index + match.Length;
                    while (iNext < stExpression.Length && char.IsWhiteSpace(stExpression[iNext]))
                        ++iNext;
                    if (iNext < stExpression.Length && (stExpression[iNext] == '(' || stExpression[iNext] == '#'))
                        continue;
                    if (s_keywords.Contains(stVariable) || !seen.Add(stVariable))
                        continue;
                    _collected.Add(stVariable);
                }
            }
        }

        /// <summary>The expression with the text of each string literal blanked out (same length), so no name is found in it.</summary>
        private static string StripStringLiterals(string stExpression)
        {
            return Regex.Replace(stExpression, @"'[^']*'|""[^""]*""", m => new string(' ', m.Length));
        }
    }
}
