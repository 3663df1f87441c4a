using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;
// using _3S.ElreVia.Core.Project; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.Core;
using _3S.ElreVia.DeviceObject;
using FenveZa.Elrevia.Plugins.CustomMenus.Exceptions;
using System.Runtime.CompilerServices;
// using FenveZa.Parameters.Base; // library namespace that nothing here uses (its stand-in has no type in it)

namespace FenveZa.Elrevia.Plugins.CustomMenus
{
    /// <summary>
    /// A list of menus that can be looked up by number or by name.
    /// </summary>
    public interface ICustomMenuCollection : IObject
    {
        List<ICustomMenu> MenusList { get; }
        int MenuNumber { get; set; }
        void AddMenu(ICustomMenu newMenu);
        /// <summary>
        /// This takes an index while GetMenu takes a menu number, so the two values must not be
        /// mixed up.
        /// </summary>
        void RemoveMenu(int index);
        void RemoveAllMenus();
        ICustomMenu GetMenu(int menuNumber);
        ICustomMenu GetMenu(string menuName);
        
    }
}
