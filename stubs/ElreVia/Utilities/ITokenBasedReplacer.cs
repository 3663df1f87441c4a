// Stand-in for the host platform: a replacer of tokens in texts.
using System;

namespace _3S.ElreVia.Utilities
{
    public interface ITokenBasedReplacer
    {
        bool ContainsTokenInString(string stText, string stToken);

        string ReplaceTokenInString(string stText, string stToken, string stReplacement);
    }
}
