/*
 * Contract for the top-level holder of custom menu collections, which also offers menu-level
 * lookup, adding, populating and removal keyed by menu number.
 */
using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;
// using _3S.ElreVia.Core.Project; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.Core;
using System.Runtime.CompilerServices;
using _3S.ElreVia.DeviceObject;
using FenveZa.Elrevia.Plugins.CustomMenus.Exceptions;

namespace FenveZa.Elrevia.Plugins.CustomMenus
{
    public interface ICustomMenuCollections : IObject
    {
        List<ICustomMenuCollection> MenuCollectionsList { get; }
        void AddMenuCollection(ICustomMenuCollection newMenuCollection);
        /// <summary>
        /// The index here is a list position, unlike the menu numbers that GetMenu and RemoveMenu
        /// take.
        /// </summary>
        void RemoveMenuCollection(int index);
        ICustomMenuCollection GetMenuCollection(int index);

        ICustomMenu GetMenu(int menuNumber);
        void AddMenu(ICustomMenu CustomMenu);
        void PopulateMenu(int menuNumber, IEditor editor);
        void RemoveMenu(int menuNumber);
        
        
    }
}
