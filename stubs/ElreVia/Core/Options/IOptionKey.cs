// Stand-in for the host platform: a key of the option tree: sub keys and named values.
using System;

namespace _3S.ElreVia.Core.Options
{
    public interface IOptionKey
    {
        /// <summary>The sub key of the name; it is made when it does not exist yet.</summary>
        IOptionKey CreateSubKey(string stName);

        bool HasValue(string stName, Type type);

        object this[string stName] { get; set; }

        /// <summary>The sub key, or null when there is none.</summary>
        IOptionKey OpenSubKey(string stName);

        void DeleteSubKey(string stName);

        string[] ValueNames { get; }

        void DeleteValue(string stName);

        bool HasSubKey(string stName);

        string Name { get; }
    }
}
