// Stand-in for the host platform: one key of the option tree: named values and sub keys.
using System;

namespace _3S.ElreVia.Core.Options
{
    public interface IOptionKey
    {
        object this[string stValueName] { get; set; }

        /// <summary>True when the value is there and of the given type.</summary>
        bool HasValue(string stValueName, Type type);

        /// <summary>Opens the sub key, made first if it is not there.</summary>
        IOptionKey CreateSubKey(string stName);
    }
}
