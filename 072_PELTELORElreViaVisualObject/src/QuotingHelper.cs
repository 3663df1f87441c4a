/*
 * Wraps literals in one fixed quote character chosen at construction: double quotes when a
 * wide-string result is requested, single quotes otherwise. Before wrapping, one quote of that
 * same kind is stripped from each end, so input that is already quoted is not quoted twice.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualObject
{
    public class QuotingHelper
    {
        string _stQuote;

        public QuotingHelper(bool bWstringResult)
        {
            if (bWstringResult == true)
                _stQuote = "\"";
            else
                _stQuote = "'";
        }

        public string QuoteLiteral(string stLiteralToQuote)
        {
            if (String.IsNullOrEmpty(stLiteralToQuote))
                return _stQuote + _stQuote;

            // Example in single-quote mode: "'abc'" becomes "abc" here and comes back as "'abc'".
            // A lone "'" becomes "" and then "''".
            stLiteralToQuote = UnquoteLiteral(stLiteralToQuote);
            return _stQuote + stLiteralToQuote + _stQuote;
        }

        /// <summary>
        /// removes ' or " in the beginning and end of a string
        /// </summary>
        /// <param name="literal">literal to unquote</param>
        /// <returns>unquoted string</returns>
        public string UnquoteLiteral(string literal)
        {
            if (String.IsNullOrEmpty(literal))
                return literal;
            if (literal.StartsWith(_stQuote))
                literal = literal.Remove(0, 1);
            if (literal.EndsWith(_stQuote))
                literal = literal.Substring(0, literal.Length - 1);
            return literal;
        }
    }
}
