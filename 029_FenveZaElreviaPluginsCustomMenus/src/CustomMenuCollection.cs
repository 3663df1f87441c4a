using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Utilities;
using FenveZa.Elrevia.Plugins.CustomMenus.Helpers;
using System;
using System.Collections.Generic;
using static FenveZa.Elrevia.Plugins.CustomMenus.Helpers.DdfHelper;

namespace FenveZa.Elrevia.Plugins.CustomMenus
{
    /// <summary>
    /// A container of custom menus stored under an application object; menu numbers are unique
    /// within it.
    /// </summary>
    [StorageVersion("1.0.0.0")]
    [TypeGuid("{983DD1F1-A292-4EA3-AF76-E65EC25A34C2}")]
    public class CustomMenuCollection : GenericObject2, ICustomMenuCollection
    {
        /// <summary>
        /// Seeds the collection with one menu built from the available-menu definition.
        /// </summary>
        public CustomMenuCollection(AvailableMenuDefinition menuinfo) : this()
        {
            this.AddMenu(new CustomMenu(menuinfo.MenuNumber, menuinfo.MenuName) { MenuType = menuinfo.Type });
        }

        [StorageVersion("1.0.0.0")]
        [DefaultSerialization("CustomMenus")]
        [DefaultDuplication(default(DuplicationMethod))]
        public List<ICustomMenu> MenusList { get; private set; }

        /// <remarks>
        /// This property is obsolete and the menu number should be set on each CustomMenu individually.
        /// You will see in the DataAccess of this object that we ignore saving this property.
        /// </remarks>
        [Obsolete("This member should not be used. Menu Number is stored in CustomMenu objects")]
        [StorageVersion("1.0.0.0")]
        [DefaultSerialization("MenuNumber")]
        [DefaultDuplication(default(DuplicationMethod))]
        public int MenuNumber { get; set; }

		public CustomMenuCollection()
		{
            // Starts empty so GetMenu and AddMenu work before any menu is added.
            MenusList = new List<ICustomMenu>();
        }

        #region Methods

        public void AddMenu(ICustomMenu newMenu)
        {
            // Adding a menu whose number already exists is silently ignored; the first menu with
            // that number is kept.
            if (GetMenu(newMenu.MenuNumber) == null)
            {
                MenusList.Add(newMenu);
            }
        }

        /// <summary>
        /// Unknown menu numbers are ignored.
        /// </summary>
        public void RemoveMenu(int menuNumber)
        {
            ICustomMenu cm = GetMenu(menuNumber);
            if (cm != null)
            {
                MenusList.Remove(cm);
            }
        }

        public void RemoveAllMenus()
        {
            MenusList.Clear();
        }

        /// <summary>
        /// Returns the first menu with a matching number, or null when there is none or the list is
        /// empty.
        /// </summary>
        public ICustomMenu GetMenu(int menuNumber)
        {
            ICustomMenu bChosenMenu = null;

            if (MenusList.Count > 0)
            {
                foreach (ICustomMenu customMenu in MenusList)
                {
                    if (customMenu.MenuNumber == menuNumber)
                    {
                        bChosenMenu = customMenu;
                        break;
                    }
                }
            }
            return bChosenMenu;
        }

        /// <summary>
        /// Name matching is exact and case-sensitive; it returns null when no menu matches.
        /// </summary>
        public ICustomMenu GetMenu(string menuName)
		{
			ICustomMenu bChosenMenu = null;

			if (MenusList.Count > 0)
			{
				foreach (ICustomMenu customMenu in MenusList)
				{
					if (customMenu.MenuName == menuName)
					{
						bChosenMenu = customMenu;
						break;
					}
				}
			}
			return bChosenMenu;
		}

		#endregion

		#region IObject Members

		/// <summary>
		/// Method for getting whether this instance can have a certain child object.
		/// </summary>
		/// <param name="childObjectType">The type of the object to be added as a child.</param>
		/// <returns>True if the object can have a child of the given type.</returns>
		public bool AcceptsChildObject(Type childObjectType)
		{
			// This object never accepts children; menus are held in MenusList, not as tree
			// children.
			return false;
		}

		/// <summary>
		/// Method for getting whether this instance can be inserted into a certain parent object.
		/// </summary>
		/// <param name="parentObject">The parent object that is to be inserted into.</param>
		/// <returns>True if this instance can be inserted into the given parent object.</returns>
		public bool AcceptsParentObject(IObject parentObject)
		{
			// Only an application object is accepted as the parent; null is rejected.
			return IsParentObjectAcceptable(parentObject);
		}

		/// <summary>
		/// If true, this object can be renamed using the GUI, this is not stopping access via the
		/// engine interfaces etc.
		/// </summary>
		public bool CanRename
		{
			get { return false; }
		}

		/// <summary>
		/// Checks if the name of an object is valid.
		/// </summary>
		/// <param name="stName">The name to check.</param>
		/// <returns>True if the name is ok.</returns>
		public bool CheckName(string stName)
		{
			return true;
		}

		/// <summary>
		/// Method for checking whether the relationship with a given parent and possible set of children
		/// is allowed.
		/// </summary>
		/// <param name="parentObject">The parent object to check.</param>
		/// <param name="childObjects">Possible child objects to check (optional).</param>
		/// <returns>If the relationship ok -> 0, if the relationship is nok -> -1, if the children must
		/// be removed before the object can be connected to the project.</returns>
		public int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			// The children are not checked; only the parent decides whether the relationship is
			// valid.
			if (!IsParentObjectAcceptable(parentObject)) return -1;
			return 0;
		}

		/// <summary>
		/// This method returns any embedded objects that this object has. Should return null if none are
		/// embedded.
		/// </summary>
		public IEmbeddedObject[] EmbeddedObjects
		{
			get { return null; }
		}

		/// <summary>
		/// Method for getting the content of a ElreVia project object as text.
		/// </summary>
		/// <param name="nPosition">Position from where to get the string, if negative or out of
		/// range use current position. The position returned is the position plus the number of
		/// characters read. This method modifies nPosition to get the correct position if the
		/// return string ends before nLength!</param>
		/// <param name="nLength">The maximum number of characters to return, if !bWord. If bWord
		/// this parameter is ignored.</param>
		/// <param name="bWord">Should the nLength parameter be ignored?</param>
		/// <returns>The text.</returns>
		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			return string.Empty;
		}

		/// <summary>
		/// Method for getting a human readable object position text from a character position. The
		/// position text is i.e. line and column numbers.
		/// </summary>
		/// <param name="nPosition">The character position. If less than or equal to zero -> use
		/// current position.</param>
		/// <returns>The position text for the wanted position. If not succeeded -> returns an empty
		/// string.</returns>
		public string GetPositionText(long nPosition)
		{
			return string.Empty;
		}

		/// <summary>
		/// Method is called when the object is renamed.
		/// Throws no exceptions.
		/// </summary>
		public void HandleRenamed()
		{
		}

		/// <summary>
		/// Method for accessing the meta object class that this object is encapsulated in.
		/// </summary>
#pragma warning disable CS0108 // 'CustomMenuCollection.MetaObject' hides inherited member 'GenericObject2.MetaObject'. Use the new keyword if hiding was intended.
		public IMetaObject MetaObject { get; set; }
#pragma warning restore CS0108 // 'CustomMenuCollection.MetaObject' hides inherited member 'GenericObject2.MetaObject'. Use the new keyword if hiding was intended.

		/// <summary>
		/// Method for getting the namespace of this instance.
		/// </summary>
		public System.Guid Namespace
		{
			get { return System.Guid.Empty; }
		}

		/// <summary>
		/// A general unique id generator for e.g. pragmas and declarations
		/// </summary>
		public IUniqueIdGenerator UniqueIdGenerator
		{
			get { return _idGen; }
		}

		#endregion

		# region Private

		/// <summary>
		/// We need a local unique ID generator, 'default' generators are being used for PLC Deploy in ELREVIA
		/// If this class uses a 'default' generator then all instances of the class that contain any menus
		/// will use the same ID generator, so each instance must use a local one.
		/// </summary>
		[StorageVersion("1.0.0.0")]
		[DefaultDuplication(DuplicationMethod.Child)]
		private IUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();

		/// <remarks>
		/// UIDGenerator ids can't be negative.
		/// UIDGenerator ids can't be 0.
		/// </remarks>
		private class LocalUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
		{
			/// <summary>
			/// Explicit implementations that forward to DefaultUniqueIdGenerator, giving each
			/// instance its own ID state.
			/// </summary>
			void IUniqueIdGenerator.Reset()
			{
				base.Reset();
			}

			#region IUniqueIdGenerator Members

			long IUniqueIdGenerator.GetNext(bool bMarkAsUsed)
			{
				return base.GetNext(bMarkAsUsed);
			}

			void IUniqueIdGenerator.Use(long nId)
			{
				base.Use(nId);
			}

			bool IUniqueIdGenerator.IsUsed(long nId)
			{
				return base.IsUsed(nId);
			}

			void IUniqueIdGenerator.RestoreFromString(string st)
			{
				base.RestoreFromString(st);
			}

			string IUniqueIdGenerator.StoreToString()
			{
				return base.StoreToString();
			}

			#endregion
		}

		/// <summary>
		/// This method is used to verify that a specific parent object is acceptable for this object.
		/// </summary>
		/// <param name="parentObject">The specific object in the object tree that might be a parent</param>
		/// <returns>True if the object is ok to use as a parent object otherwise False</returns>
		internal static bool IsParentObjectAcceptable(IObject parentObject)
		{
			// A null parent is rejected before the type check.
			if (parentObject == null)
			{
				return false;
			}

			// Parent must be an application object
			return typeof(IApplicationObject).IsAssignableFrom(parentObject.GetType());
		}

		# endregion
	}
}
