using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>Hands out variable names of the generated code that are not used yet (case-insensitive, as IEC names).</summary>
    internal class UniqueVarNameHelper
    {
        private readonly HashSet<string> _usedNames = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);

        /// <summary>The name itself while it is free, else the name with the first free number appended.</summary>
        internal string GetUniqueVarName(string stBaseName)
        {
            string stName = stBaseName;
            for (int i = 1; _usedNames.Contains(stName); i++)
            {
                stName = stBaseName + "_" + i;
            }
            _usedNames.Add(stName);
            return stName;
        }

        /// <summary>Takes the name out of those handed out: it is declared elsewhere (the visualization's interface).</summary>
        internal void InvalidateVarName(string stName)
        {
            _usedNames.Add(stName);
        }
    }
}
