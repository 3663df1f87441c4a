using _3S.ElreVia.ApplicationObject;
// using _3S.ElreVia.Core.DataAccessLayer; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.LanguageModel;
// using _3S.ElreVia.ProjectStructure; // host namespace that nothing here uses (the stand-in has no type in it)
using System;
using System.Collections.Generic;
using FenveZa.Elrevia.Plugins.CustomMenus.Helpers;
// using _3S.ElreVia.Engine; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.Utilities;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;

namespace FenveZa.Elrevia.Plugins.CustomMenus
{
    /// <summary>
    /// Project-level holder for custom menus; it also supplies the change-detection code whose
    /// checksum changes whenever the menus change.
    /// </summary>
    [StorageVersion("1.0.0.0")]
    [TypeGuid("{6AE2BABA-8B65-4165-895D-095F752918DF}")]
    class CustomMenuCollections : GenericObject2, ICustomMenuCollections, ILanguageModelProvider
    {
		#region Ctor

		/// <summary>
		/// Simple ctor for storing instance
		/// </summary>
		public CustomMenuCollections()
		{
			_customMenuCollection = new List<ICustomMenuCollection>();
		}

		#endregion

		#region ICustomMenuCollections Interface Implementation

        #region Methods

        /// <summary>
        /// Only one collection is ever kept; later additions are ignored while one already exists.
        /// </summary>
        public void AddMenuCollection(ICustomMenuCollection newMenuCollection)
		{
            // We cannot have more than one instance of a custom menu collection
            if (_customMenuCollection.Count == 0)
            {
                _customMenuCollection.Add(newMenuCollection);
            }
		}

        public void RemoveMenuCollection(int index)
        {
            // Negative indexes aren't screened out here, so RemoveAt throws for them.
            if (index < _customMenuCollection.Count)
            {
                _customMenuCollection.RemoveAt(index);
            }
        }

        /// <summary>
        /// Get the menu collections list
        /// </summary>
        public List<ICustomMenuCollection> MenuCollectionsList
        {
            get
            {
                return _customMenuCollection;
            }
        }

        /// <summary>
        /// The index is ignored; it always returns the single collection at position 0, or null
        /// when there is none.
        /// </summary>
        public ICustomMenuCollection GetMenuCollection(int index)
        {
           ICustomMenuCollection bChosenMenuCollection = null;
            if (_customMenuCollection.Count > 0)
            {
                bChosenMenuCollection = _customMenuCollection[0];
            }
            return bChosenMenuCollection;
        }

        /// <summary>
        /// Get the menu at the location of the menu number.
        /// </summary>
        /// <param name="menuNumber"></param>
        /// <returns>ICustomMenu</returns>
        public ICustomMenu GetMenu(int menuNumber)
        {
            // All menu operations act on the first and only collection; without one they return
            // null or do nothing.
            if (_customMenuCollection.Count > 0)
            {
                return _customMenuCollection[0].GetMenu(menuNumber);
            }
            else
            {
                return null;
            }
        }

        public void AddMenu(ICustomMenu CustomMenu)
        {
            if (_customMenuCollection.Count > 0)
            {
                _customMenuCollection[0].AddMenu(CustomMenu);
            }
        }

        public void RemoveMenu(int menuNumber)
        {
            if (_customMenuCollection.Count > 0)
            {
                _customMenuCollection[0].RemoveMenu(menuNumber);
            }
        }

        /// <summary>
        /// Build the custom menu that we want to add to the P/Q/G menus in the MCS tool
        /// </summary>
        /// <param name="menuNumber"></param>
        public void PopulateMenu(int menuNumber, IEditor editor)
        {
            //
            // Get the menu children from the target - this could take a while
            //
            DdfHelper ddf = new DdfHelper(editor);
            // Creates the menu from the drive definition for this number and copies in every
            // parameter that the definition reports. The menus populated so (18 to 20) are the
            // module's application menus, counted in their own storage.
            CustomMenu cm = new CustomMenu(menuNumber, ddf.GetMenuDefinition(menuNumber).MenuName) { MenuType = CustomMenuType.TechModApplication };
            foreach(ICustomParameter p in ddf.GetParameters(menuNumber))
            {
                cm.AddParameter(p);
            }

            // Pop the custom menus into the collection
            AddMenu(cm);
        }
        #endregion
        #endregion
		#region ILanguageModelProvider Members

		/// <summary>
		/// Provides the language model for this object.  Ultimately this is a deployable declaration for use
        /// in the application.
		/// </summary>
		/// <returns>A full pou representing the change detection pou declarations</returns>
		public string GetLanguageModel()
		{
            // The CRC is built into the generated change-detection code, so any change to a menu
            // field included in it alters the generated code and is detected at build time.
            uint nChecksum = CalculateListCrc();

            return CoreHelper.GetSystemInstance<IElreviaHelper>().GenerateChangeDetectionPouContents("_CUSTOMMENUCHANGE", this, nChecksum);
		}

        /// <summary>
        /// Build the language model string with all of the components from all of this object
        /// </summary>
        /// <returns></returns>
        internal uint CalculateListCrc()
        {
            // The byte order decides the checksum: menu number, then for each parameter DataType,
            // StorageType, Min, Max, ParameterNumber, Unit and the caption characters. Changing
            // this order changes every stored CRC.
            List<byte> byteList = new List<byte>();

            foreach (ICustomMenuCollection customMenuCollection in _customMenuCollection)
            {
                foreach (ICustomMenu cm in customMenuCollection.MenusList)
                {
                    // Add the menu number so that we pick up a new GVL if we change the menu number
                    foreach (var x in BitConverter.GetBytes(cm.MenuNumber))
                    {
                        byteList.Add(x);
                    }

                    foreach (KeyValuePair<int, ICustomParameter> kvPair in cm.ParametersList)
                    {
                        foreach (var x in BitConverter.GetBytes((int)kvPair.Value.DataType))
                        {
                            byteList.Add(x);
                        }

                        foreach (var x in BitConverter.GetBytes((int)kvPair.Value.StorageType))
                        {
                            byteList.Add(x);
                        }

                        // Min and Max are cast to int, so changes only in the fractional part,
                        // such as 1.2 to 1.4, don't alter the checksum.
                        foreach (var x in BitConverter.GetBytes((int)kvPair.Value.MinValue))
                        {
                            byteList.Add(x);
                        }

                        foreach (var x in BitConverter.GetBytes((int)kvPair.Value.MaxValue))
                        {
                            byteList.Add(x);
                        }

                        // Menus are taken in list order and parameters in dictionary enumeration
                        // order, so reordering either changes the CRC.
                        foreach (var x in BitConverter.GetBytes(kvPair.Value.ParameterNumber))
                        {
                            byteList.Add(x);
                        }

                        foreach (var x in BitConverter.GetBytes((int)kvPair.Value.Unit))
                        {
                            byteList.Add(x);
                        }
                        // The name does not need to be checked - if a parameter name changes then in reality 
                        // that will not require a GVL change - the caption will be the key value

                        foreach (var x in kvPair.Value.Caption)
                        {
                            // Each caption character adds two bytes, so "AB" adds 4 bytes. A null
                            // caption throws here, because the caption is enumerated without a
                            // null check.
                            foreach (var y in BitConverter.GetBytes(x))
                            {
                                byteList.Add(y);
                            }
                        }

                    }


                }
            }

            return CrcHelper.CalculateCrc(byteList);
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
            return IsAcceptableParent(parentObject);
        }

        /// <summary>
        /// If true, this object can be renamed using the GUI, this is not stopping access via the
        /// engine interfaces etc.
        /// </summary>
        public bool CanRename
        {
            // Unlike a single collection, this container can be renamed in the GUI.
            get { return true; }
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
            if (!IsAcceptableParent(parentObject)) return -1;
            return 0;
        }

        /// <summary>
        /// This method returns any embedded objects that this object has. Should return null if none are embedded.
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
		public IMetaObject MetaObject { get; set; }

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

		#region Private

        /// <summary>
        /// This is the one and only custom menu collection object.  It holds a collection of menus which represent
        /// Custom menus.  I.e. Menus that do not inherit from any of the P/Q/G menus
        /// </summary>
        [DefaultSerialization("CustomMenuCollection")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Child)]
        private List<ICustomMenuCollection> _customMenuCollection;

		/// <summary>
		/// We need a unique ID generator that meets the contract for the interface.  If you check the ElreVia
		/// documentation you will see that things will break if IDs are set to 0, and if you look at the code in
		/// UniqueIdGenerator.cs you will see that if Use() is a negative number then KeyNotFound exceptions will happen.
		/// You can only set positive numbers for IDs, and you cannot start the custom menu ID's from zero.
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
		/// This method is used to verify that a specific parent object is acceptable for this object. That
		/// object must be an IApplicationObject.
		/// </summary>
		/// <param name="parentObject">The specific object in the object tree that might be a parent</param>
		/// <returns>True if the object is ok to use as a parent object otherwise False</returns>
		internal static bool IsAcceptableParent(IObject parentObject)
		{
			// A null parent is rejected before the type check.
			if (parentObject == null)
            {
                return false;
            }

			// The parent of this object must be an application object.
			return typeof(IApplicationObject).IsAssignableFrom(parentObject.GetType());
		}
		# endregion
	}
}
