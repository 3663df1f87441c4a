/*
 * Reports whether online parameters exist and maps a parameter name to a pair of int menu and
 * parameter numbers.
 */
using System;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    public interface IOnlineParameters
    {
        bool HasDDFOnlineParameters { get; }

        bool ContainsParameter(string name);

        Tuple<int, int> GetMenuAndParameter(string name);
    }
}
