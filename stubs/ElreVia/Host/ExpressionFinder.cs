// Stand-in for the host platform: finds the variable accesses of an ST expression: identifiers
// with their component accesses ("a.b.c"), without keywords, literals, typed literals and calls.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{A09F8E7D-6C5B-40A4-D3C2-B1A09E8D7C6B}")]
    public class ExpressionFinder : IExpressionFinder
    {
        private static readonly Regex s_access = new Regex(@"(?<![\w#.'])[A-Za-z_]\w*(?:\.[A-Za-z_]\w*)*(?![\w#(])");
        private static readonly Regex s_strings = new Regex(@"'[^']*'|""[^""]*""|\w+#[\w.:\-]+");
        private static readonly HashSet<string> s_keywords = new HashSet<string>(new[] { "AND", "OR", "XOR", "NOT", "MOD", "TRUE", "FALSE", "AND_THEN", "OR_ELSE" }, System.StringComparer.OrdinalIgnoreCase);

        public ICollection<IExpression> FindVariableAccesses(string stExpression, bool bIncludeComponentAccesses)
        {
            string text = s_strings.Replace(stExpression ?? string.Empty, " ");
            return s_access.Matches(text).Cast<Match>()
                .Select(m => bIncludeComponentAccesses ? m.Value : m.Value.Split('.')[0])
                .Where(v => !s_keywords.Contains(v))
                .Select(v => (IExpression)new Expression(v)).ToList();
        }

        private sealed class Expression : IExpression
        {
            private readonly string _text;

            public Expression(string stText)
            {
                _text = stText;
            }

            /// <summary>The finder does not compile: the type is not known.</summary>
            public ICompiledType Type => null;

            public IDataLocation DataLocation(IScope scope) => null;

            public bool IsLiteral => false;

            public ILiteralValue Literal(IScope scope) => null;

            public int ScratchOffset => 0;

            public IExprementPosition Position => null;

            public void AddError(string stError) => throw new System.NotSupportedException("The finder compiles nothing: " + stError);

            public override string ToString() => _text;
        }
    }
}
