// Stand-in for the host platform: the interface of a visualization (the variables passed to it): the visualization's
// own declaration (IVisualObject.Interface), read by its VAR_INPUT, VAR_OUTPUT, VAR_IN_OUT and VAR sections
// ("a, b : TYPE := init;").
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.VisualObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{0F979D80-BE87-4D7F-BEF6-B9B7E32C0BB3}")]
    public class VisualInterfaceService : IVisualInterfaceService2
    {
        private static readonly Regex s_comment = new Regex(@"\(\*[\s\S]*?\*\)|//[^\n]*");
        private static readonly Regex s_section = new Regex(@"\b(?<kw>VAR_INPUT|VAR_OUTPUT|VAR_IN_OUT|VAR)\b(?:\s+(?:CONSTANT|RETAIN|PERSISTENT)\b)*(?<body>[\s\S]*?)\bEND_VAR\b", RegexOptions.IgnoreCase);

        private readonly List<IVisualInterfaceVariable> _variables = new List<IVisualInterfaceVariable>();

        public void Initialize(IVisualObject visualObject)
        {
            _variables.Clear();
            string stDeclaration = visualObject?.Interface?.Text;
            if (stDeclaration != null)
                Parse(s_comment.Replace(stDeclaration, " "));
        }

        /// <summary>The variables in their order of declaration (the stand-in's interface has no hidden variables, so every request gets them all).</summary>
        public IVisualInterfaceVariable[] GetVariables(GetVariablesRequest request) => _variables.ToArray();

        private void Parse(string stDeclaration)
        {
            foreach (Match section in s_section.Matches(stDeclaration))
            {
                Operator kind;
                switch (section.Groups["kw"].Value.ToUpperInvariant())
                {
                    case "VAR_INPUT": kind = Operator.lcVarInput; break;
                    case "VAR_OUTPUT": kind = Operator.lcVarOutput; break;
                    case "VAR_IN_OUT": kind = Operator.lcVarInOut; break;
                    default: kind = Operator.lcVar; break;
                }
                foreach (string stLine in section.Groups["body"].Value.Split(';'))
                {
                    int nColon = stLine.IndexOf(':');
                    if (nColon < 0)
                        continue;
                    string stType = stLine.Substring(nColon + 1);
                    int nInit = stType.IndexOf(":=", StringComparison.Ordinal);
                    stType = (nInit >= 0 ? stType.Substring(0, nInit) : stType).Trim();
                    foreach (string stName in stLine.Substring(0, nColon).Split(',').Select(n => n.Trim()).Where(n => n.Length > 0))
                        _variables.Add(new VisualInterfaceVariable(stName, kind, stType));
                }
            }
        }

        /// <summary>As Initialize(visualObject); bWithLibraryTypes changes nothing: the stand-in reads the interface's text alone.</summary>
        public void Initialize(IVisualObject visualObject, bool bWithLibraryTypes) => Initialize(visualObject);
}
}
