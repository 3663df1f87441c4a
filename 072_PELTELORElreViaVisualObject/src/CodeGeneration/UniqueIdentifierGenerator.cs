using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>Hands out identifiers of the generated code that are unique within a scope (a generated POU).</summary>
    internal class UniqueIdentifierGenerator
    {
        private readonly Dictionary<string, UniqueVarNameHelper> _scopes = new Dictionary<string, UniqueVarNameHelper>(StringComparer.OrdinalIgnoreCase);

        internal string GetUniqueIdentifier(string stScope, string stBaseName)
        {
            UniqueVarNameHelper names;
            if (!_scopes.TryGetValue(stScope, out names))
            {
                names = new UniqueVarNameHelper();
                _scopes.Add(stScope, names);
            }
            return names.GetUniqueVarName(stBaseName);
        }
    }
}
