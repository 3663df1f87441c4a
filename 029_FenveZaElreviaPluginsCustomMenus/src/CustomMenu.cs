using System;
using System.Collections.Generic;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Utilities;
using System.Linq;

namespace FenveZa.Elrevia.Plugins.CustomMenus
{
    /// <summary>
    /// Persisted object held in the project tree under an application; every stored member carries
    /// DefaultSerialization and StorageVersion attributes so it round-trips through the project
    /// file.
    /// </summary>
    [TypeGuid("{24E98033-15B9-4453-B869-6B96B7E9AFFB}")]
    [StorageVersion("1.0.0.0")]
    public class CustomMenu : GenericObject2, ICustomMenu
    {
        /// <summary>
        /// Parameter-less constructor
        /// </summary>
        public CustomMenu()
        {
            // Parameters are keyed by ParameterNumber, so a menu can never hold two parameters
            // with the same number.
            this.ParametersList = new Dictionary<int, ICustomParameter>();
            // Each menu gets a fresh identity at construction; a deserialized menu has its stored
            // MenuGuid restored in its place.
            this.MenuGuid = Guid.NewGuid();
            // New menus start with all four drive-mode flags set, so a parameter list is available
            // in every mode until the user clears one.
            this.OpenLoop = true;
            this.Regen = true;
            this.RFC_A = true;
            this.RFC_S = true;
        }

        /// <summary>
        /// Constructor with required parameters
        /// </summary>
        /// <param name="menuNumber"></param>
        /// <param name="menuName"></param>
        public CustomMenu(int menuNumber, string menuName) : this()
        {
            // Number and name are taken as given; no range or duplicate check is made here.
            this.MenuNumber = menuNumber;
            this.MenuName = menuName;
        }

        /// <summary>
        /// if true, something has been changed in the menu.
        /// </summary>
        internal bool IsDirty { get; set; }

        /// <summary>
        /// MenuGuid
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("MenuGuid")]
        [StorageVersion("1.2.90.0")]
        public Guid MenuGuid { get; set; }

        /// <summary>
        /// Menu Type
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("MenuType")]
        [StorageVersion("1.0.0.0")]
        public CustomMenuType MenuType { get; set; }

        /// <summary>
        /// Is Modified
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("IsModified")]
        [StorageVersion("1.0.0.0")]
        public bool IsModified { get; set; }

        /// <summary>
        /// Parameters IDs
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("CustomParameters")]
        [StorageVersion("1.0.0.0")]
        public Dictionary<int, ICustomParameter> ParametersList { get; private set; }
                        
        /// <summary>
        /// Menu name
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("MenuName")]
        [StorageVersion("1.0.0.0")]
        public string MenuName { get; set; }

        /// <summary>
        /// Menu Number
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("MenuNumber")]
        [StorageVersion("1.0.0.0")]
        public int MenuNumber { get; set; }

        /// <summary>
        /// Open Loop
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("OpenLoop")]
        [StorageVersion("1.0.0.0")]
        public bool OpenLoop { get; set; }

        /// <summary>
        /// RFC_A
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("RFC_A")]
        [StorageVersion("1.0.0.0")]
        public bool RFC_A { get; set; }

        /// <summary>
        /// RFC_S
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("RFC_S")]
        [StorageVersion("1.0.0.0")]
        public bool RFC_S { get; set; }

        /// <summary>
        /// RE-GEN
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("Regen")]
        [StorageVersion("1.0.0.0")]
        public bool Regen { get; set; }
        
        /// <summary>
        /// Add Parameter
        /// </summary>
        /// <param name="newParameter"></param>
        public void AddParameter(ICustomParameter newParameter)
        {
            // A parameter whose number is already present is silently ignored and leaves IsDirty
            // unchanged, so callers wanting to report a duplicate must call CanAddParameter first.
            if (!this.ParametersList.ContainsKey(newParameter.ParameterNumber))
            {
                this.IsDirty = true;
                this.ParametersList.Add(newParameter.ParameterNumber, newParameter);
            }
        }

        /// <summary>
        /// Remove parameter
        /// </summary>
        /// <param name="parameterNum"></param>
        public void RemoveParameter(int parameterNum)
        {
            // Removing an absent number is a no-op and does not mark the menu dirty.
            if (this.ParametersList.ContainsKey(parameterNum))
            {
                this.IsDirty = true;
                this.ParametersList.Remove(parameterNum);
            }
        }

        /// <summary>
        /// RemoveAllParameters
        /// </summary>
        public void RemoveAllParameters()
        {
            // Marks dirty even when the list was already empty.
            this.IsDirty = true;
            this.ParametersList.Clear();
        }

        /// <summary>
        /// Get Parameter
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public ICustomParameter GetParameter(int key)
        {
            // Returns null rather than throwing for an unknown number; callers must check the
            // result.
            if (this.ParametersList.ContainsKey(key))
            {
                return this.ParametersList[key];
            }

            return null;
        }

        /// <summary>
        /// Check if the provided parameter number already exists in the custom menu
        /// </summary>
        /// <param name="paramNum">Parameter number to check</param>
        /// <returns></returns>
        public bool ParameterExists(int paramNum)
        {
            return this.ParametersList.ContainsKey(paramNum);
        }

        /// <summary>
        /// Determine whether the provided parameter can be added to the custom menu.
        /// Return a CanAddResult depending on the reason
        /// </summary>
        /// <param name="parameter">the parameter to check</param>
        /// <returns></returns>
        public CanAddResult CanAddParameter(ICustomParameter parameter)
        {
            return CanAddParameter(parameter, null);
        }

        /// <summary>
        /// Determine whether the provided parameter can be added to the custom menu.
        /// Optionally provide a parameter to ignore in the duplicate checks
        /// Return a CanAddResult depending on the reason
        /// </summary>
        /// <param name="parameter">the parameter to check</param>
        /// <param name="existingParameter">an existing parameter to compare with e.g. if you are checking if a parameter can be edited, we need to comare against other parameters but ignore itself.</param>
        /// <returns></returns>
        public CanAddResult CanAddParameter(ICustomParameter parameter, ICustomParameter existingParameter)
        {
            // Number clash is tested before name clash, so a parameter matching both is reported
            // as DuplicateNumber.
            foreach (KeyValuePair<int, ICustomParameter> existing in this.ParametersList)
            {
                // Skipping is by reference, so the parameter being edited must be the same
                // instance that is stored in the list to be excluded from the check.
                if (existingParameter == null || existing.Value != existingParameter)
                {
                    if (existing.Value.ParameterNumber == parameter.ParameterNumber)
                    {
                        return CanAddResult.DuplicateNumber;
                    }
                    else if (existing.Value.ParameterName == parameter.ParameterName)
                    {
                        return CanAddResult.DuplicateName;
                    }
                }
            }

            return CanAddResult.CanAdd;
        }

        /// <summary>
        /// Determine the next available parameter number
        /// </summary>
        /// <returns>Next available number if able to add otherwise -1</returns>
        public int GetNextAvailableParameterNumber()
        {
            // Parameter numbers start at 1. This loop relies on dictionary keys enumerating in
            // ascending order; with keys {1,2,4} it returns 3, with {1,2,3} it falls through with
            // num 4.
            int num = 1;
            foreach (int key in this.ParametersList.Keys)
            {
                if (key != num)
                { 
                    // Guards against a key that is out of order but whose slot is already filled,
                    // so only a truly unused number is returned.
                    if (!this.ParametersList.ContainsKey(num))
                    {
                        return num; // Gap in the numbers
                    }
                }
                ++num;
            }

            // Extended menus are checked against their own limit; any other type uses
            // MaxMenuParameters. -1 means the menu is full.
            if ((this.MenuType == CustomMenuType.Extended) && (num > CustomMenuInfo.ExtendedMenusMaxParameters))
            {
                return -1;
            }
            else if (num > CustomMenuInfo.MaxMenuParameters)
            {
                return -1;
            }

            return num;
        }

        /// <summary>
        /// Determine if the provided name is already in use on one of the parameters
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool IsNameInUse(string name)
        {
            return this.ParametersList.Any(p => p.Value.ParameterName == name);
        }

        #region IGenericObject

        /// <summary>
        /// Nothing may be added beneath a menu in the object tree.
        /// </summary>
        public bool AcceptsChildObject(Type childObjectType)
        {
            return false;
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            return IsParentObjectAcceptable(parentObject);
        }

        /// <summary>
        /// The object cannot be renamed, so CheckName accepting everything has no effect on naming.
        /// </summary>
        public bool CanRename => false;
        
        public bool CheckName(string stName)
        {
            return true;
        }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            // -1 reports an invalid relationship; 0 means acceptable.
            if (!IsParentObjectAcceptable(parentObject))
            {
                return -1;
            }

            return 0;
        }

        public IEmbeddedObject[] EmbeddedObjects => null;

        /// <summary>
        /// The menu offers no searchable text, so search and position lookups return empty strings.
        /// </summary>
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return string.Empty;
        }

        public string GetPositionText(long nPosition)
        {
            return string.Empty;
        }

        public void HandleRenamed()
        {
        }

        public IMetaObject MetaObject { get; set; }

        public Guid Namespace => Guid.Empty;

        /// <summary>
        /// Unique Id Generator
        /// </summary>
        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return this._idGen; }
        }

        // Unique ID generator dictionary
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [StorageVersion("1.0.0.0")]
        private IUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();
        
        /// <summary>
        /// Explicit interface members forward to DefaultUniqueIdGenerator, exposing its behavior
        /// through IUniqueIdGenerator.
        /// </summary>
        private class LocalUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
        {
            public LocalUniqueIdGenerator()
            {
            }

            void IUniqueIdGenerator.Reset()
            {
                base.Reset();
            }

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
        }

        #endregion

        #region helpers

        /// <summary>
        /// A null parent is rejected before the type test.
        /// </summary>
        internal static bool IsParentObjectAcceptable(IObject parentObject)
        {
            if (parentObject == null)
            {
                return false;
            }

            // only the application object is a valid parent
            return (parentObject as _3S.ElreVia.ApplicationObject.IApplicationObject) != null;
        }

        internal static bool IsChildObjectAcceptable(Type childObjectType)
        {
            if (childObjectType == null)
            {
                return false;
            }

            // only the custom menu parameters object is a valid child type
            return typeof(ICustomParameter).IsAssignableFrom(childObjectType);
        }

        #endregion
    }
}
