// Stand-in for the host platform: adds members to script objects.
using System;
using System.Collections.Generic;

namespace _3S.ElreVia.ScriptEngine.BasicFunctionality
{
    public interface IObjectExtender
    {
        /// <summary>The objects whose members the script object shows besides its own.</summary>
        IEnumerable<object> GetExtensions<T>(IExtendedObject<T> extendedObject) where T : IBaseObject<T>;

        /// <summary>The script object types this extender adds members to.</summary>
        IEnumerable<Type> ExtendableTypes { get; }
    }
}
