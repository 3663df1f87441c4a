namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using FenveZa.MachineControlStudio.Common.Helpers;
    using _3S.ElreVia.ApplicationObject;
    using _3S.ElreVia.Core;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.Core.LanguageModel;
    using _3S.ElreVia.PlcLogicObject;
    using _3S.ElreVia.Utilities;

    /// <summary>
    /// Object which stores Fast Parameter Accesss setup data.
    /// </summary>
    [TypeGuid("{4479596E-7729-4A92-8650-DE21AB83588E}")]
    [StorageVersion("1.0.0.1")]
    public class FastAccessParameterListObject : GenericObject2, IFastAccessParameterListObject, ICloneable, IComparable, ILanguageModelProvider
    {
        /// <summary>
        /// The ElreVia name of the pou used to keep track of changed values using the background compile.
        /// </summary>
        private const string DetectionChangedPouName = "__FastAccessParameterListChangeDetection";

        /// <summary>
        /// The list of parameters to be set up as fast access parameters.  This content is built by the fast access plugin setup dialog.
        /// </summary>
        [DefaultSerialization("Parameters")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("1.0.0.1")]
        private readonly List<IFastAccessParameterDefinition> _parameters; 

        /// <summary>
        /// Implementation of the unique id generator used for the ElreVia data objects.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [StorageVersion("1.0.0.1")]
        private readonly IUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();

        /// <summary>
        /// Initializes a new instance of the <see cref="FastAccessParameterListObject"/> class.
        /// </summary>
        public FastAccessParameterListObject()
        {
            // The list always exists, so callers never need a null check on it.
            _parameters = new List<IFastAccessParameterDefinition>();
        }

        /// <summary>
        /// Gets the fast access parameter list.
        /// </summary>
        /// <value>The list of parameters to set up as fast access params.</value>
        public ReadOnlyCollection<IFastAccessParameterDefinition> ParametersList
        {
            // Callers get a read-only view of the live list, not a copy, so later changes show
            // through it. Changes have to go through AddParameter, RemoveParameter and Sort.
            get { return _parameters.AsReadOnly(); }
        }

        /// <summary>
        /// Adds a new parameter fast access parameter.
        /// </summary>
        /// <param name="newFastAccessParameterDefinition">The new parameter fast access parameter.</param>
        public void AddParameter(IFastAccessParameterDefinition newFastAccessParameterDefinition)
        {
            // No duplicate, size or sort check is done here; the editor does these checks and then
            // calls Sort.
            _parameters.Add(newFastAccessParameterDefinition);
        }

        /// <summary>
        /// Removes the specified fast access parameter.
        /// </summary>
        /// <param name="index">The index of the fast access parameter to delete.</param>
        public void RemoveParameter(int index)
        {
            // A negative index is not caught here, and RemoveAt will throw for it.
            if (index < _parameters.Count)
            {
                _parameters.RemoveAt(index);
            }
        }

        /// <summary>
        /// Removes the specified fast access parameter.
        /// </summary>
        /// <param name="fastAccessParameterDefinition">The fast access parameter object to remove.</param>
        public void RemoveParameter(IFastAccessParameterDefinition fastAccessParameterDefinition)
        {
            // Contains and Remove compare by value through Equals, so the first entry with the
            // same menu and parameter is removed.
            if (_parameters.Contains(fastAccessParameterDefinition))
            {
                _parameters.Remove(fastAccessParameterDefinition);
            }
        }

        /// <summary>
        /// Gets the fast access parameter.
        /// </summary>
        /// <param name="index">The index of the item in the collection.</param>
        /// <returns>The fast access parameter</returns>
        public IFastAccessParameterDefinition GetParameter(int index)
        {
            // Past the end returns null; a negative index still throws.
            if (index < _parameters.Count)
            {
                return _parameters[index];
            }

            return null;
        }

        /// <summary>
        /// Sorts the collection of fast access parameters in ascending order.
        /// </summary>
        public void Sort()
        {
            // This uses IComparable of the elements: by menu, then parameter. List.Sort is not
            // stable, but equal pairs are identical in content so their order does not matter.
            _parameters.Sort();
        }

        /// <summary>
        /// Gets a value indicating whether this instance is acceptable object.
        /// </summary>
        /// <param name="parentObject">The parent object.</param>
        /// <returns><c>true</c> if this instance is acceptable parent; otherwise, <c>false</c>.
        /// </returns>
        internal static bool IsAcceptableParent(IObject parentObject)
        {
            if (parentObject == null)
            {
                return false;
            }

            // Only an application object can be the parent, so the list lives directly under an
            // application.
            return typeof(IApplicationObject).IsAssignableFrom(parentObject.GetType());
        }

        #region IObject Methods

        /// <summary>
        /// Checks whether the specified object name is allowed.
        /// </summary>
        /// <param name="stName">Name to check for validity.</param>
        /// <returns>
        /// <c>true</c> if <paramref name="stName" /> is a valid name for that object, <c>false</c> otherwise.
        /// </returns>
        public bool CheckName(string stName)
        {
            if (stName == null)
            {
                // A null name is treated as a caller error, while an empty or blank name is simply
                // rejected.
                throw new ArgumentNullException("stName");
            }


            return stName.Trim().Length > 0;
        }

        /// <summary>
        /// Informs the object that it has been renamed.
        /// </summary>
        public void HandleRenamed()
        {
        }

        /// <summary>
        /// Gets the text at the specified position.
        /// </summary>
        /// <param name="nPosition">The position.</param>
        /// <returns>The text at the specified position or null.</returns>
        public string GetPositionText(long nPosition)
        {
            return string.Empty;
        }

        /// <summary>
        /// Builds a text from the content at the specified position.
        /// </summary>
        /// <param name="nPosition">On call this is the start position of the content, on return the start position of the returned text.</param>
        /// <param name="nLength">On call this is the length of the content, on return the length of the returned text.</param>
        /// <param name="bWord">If true then the returned text must be complete words, if false a sensible part of the content.</param>
        /// <returns>
        /// On success returns a string containing at least a part of the specified content, null or empty on error.
        /// </returns>
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return string.Empty;
        }

        /// <summary>
        /// Returns true if the object is acceptable as parent for this object.
        /// </summary>
        /// <param name="parentObject">The candidate parent object.</param>
        /// <returns>
        ///   <c>true</c> if the parent object is acceptable; otherwise, <c>false</c>.
        /// </returns>
        public bool AcceptsParentObject(IObject parentObject)
        {
            return IsAcceptableParent(parentObject);
        }

        /// <summary>
        /// Returns true if the object is acceptable as child for this object.
        /// </summary>
        /// <param name="childObjectType">The candidate child type.</param>
        /// <returns>
        ///   <c>true</c> if the child object type is acceptable; otherwise, <c>false</c>.
        /// </returns>
        public bool AcceptsChildObject(Type childObjectType)
        {
            // The list is a leaf and never takes child objects.
            return false;
        }

        /// <summary>
        /// Checks whether the specified parent is a valid parent for the object as well as if the object is a valid child for that parent.
        /// </summary>
        /// <param name="parentObject">The parent object.</param>
        /// <param name="childObjects">Does not apply (a parent object has no child objects until the parent object is added to the structure).</param>
        /// <returns>
        /// An integer value with the following meanings:
        ///   -1: Parent is unaccaptable
        ///   0: Child is accepted
        ///   1: Child causes a conflict (it is already present for instance)
        ///   2: Parent is accepted with other childs removed
        /// </returns>
        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            if (!IsAcceptableParent(parentObject))
            {
                // A wrong parent gives -1 and any child objects are ignored; an acceptable parent
                // always gives 0.
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Gets or sets the meta object which manages this object.
        /// </summary>
        /// <value>The meta object.</value>
        public IMetaObject MetaObject { get; set; }

        /// <summary>
        /// Gets the namespace used to verify uniqueness of object name.
        /// </summary>
        /// <value>The namespace GUID.</value>
        /// <seealso cref="_3S.ElreVia.Core.Objects.IObject.Namespace" />
        public Guid Namespace
        {
            // Guid.Empty is returned as the namespace for name-uniqueness checks.
            get { return Guid.Empty; }
        }


        /// <summary>
        /// In case the object should only be updated through the manager (for instance POUs) this must returns false,
        /// otherwise true.
        /// </summary>
        /// <value><c>true</c> if rename is allowed; <c>false</c> otherwise.</value>
        /// <seealso cref="_3S.ElreVia.Core.Objects.IObject.CanRename" />
        public bool CanRename
        {
            get { return false; }
        }

        /// <summary>
        /// If the object has  embedded objects this property returns an array of embedded objects, null if there are no embedded objects.
        /// </summary>
        /// <value>An array of embedded objects or null, if none.</value>
        /// <seealso cref="_3S.ElreVia.Core.Objects.IEmbeddableObject.EmbeddedObjects" />
        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the unique id generator of the fast access parameter list.
        /// </summary>
        /// <value>The unique id generator.</value>
        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return _idGen; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the plc logic object.
        /// </summary>
        /// <returns>The one and only plc logic object - cannot ever be null.</returns>
        /// <exception cref="System.InvalidOperationException">When this object does not belong to a meta object.</exception>
        private IObject GetPlcLogicObject()
        {
            if (MetaObject == null)
            {
                // A list that is not yet attached to a meta object has no position in the project
                // tree to search from.
                throw new InvalidOperationException("This object does not belong to a meta object.");
            }

            // Searches upward from this object through its ancestors for the PLC logic object.
            return ProjectHelper.FindObjectAbove<IPlcLogicObject>(MetaObject.Object);
        }

        #endregion

        #region ILanguageModelProvider implementation

        /// <summary>
        /// Gets the logical structure of the object.
        /// </summary>
        /// <returns>
        /// The logic text as understood by the compiler.
        /// </returns>
        /// <seealso cref="_3S.ElreVia.Core.LanguageModel.ILanguageModelProvider.GetLanguageModel" />
        public string GetLanguageModel()
        {
            // Here we create a change detection POU to ensure that the data in the parameter list will get put into the compile result.
            // That is crucial to make our code generator process and plugin work.
            var crc = CalculateListCrc();
            // The CRC goes into the generated POU, so any change to the list content or order
            // changes the compiled code and the build sees it.
            var result = CoreHelper.GetSystemInstance<IElreviaHelper>()
                                        .GenerateChangeDetectionPouContents(DetectionChangedPouName, this, crc);
            return result;
        }

        /// <summary>
        /// Calculates the CRC of the fast access parameter list.
        /// </summary>
        /// <returns>The CRC code.</returns>
        private uint CalculateListCrc()
        {
            // Each entry adds four bytes, menu then parameter, in machine byte order. With ten
            // entries the CRC covers 40 bytes.
            List<byte> list = new List<byte>();
            foreach (IFastAccessParameterDefinition pdef in ParametersList)
            {
                foreach (byte b in BitConverter.GetBytes(pdef.Menu))
                {
                    list.Add(b);
                }
                foreach (byte b in BitConverter.GetBytes(pdef.Parameter))
                {
                    list.Add(b);
                }
            }

            // An empty list gives the CRC of no bytes, so all empty lists produce the same value.
            return CrcHelper.CalculateCrc(list);
        }

        #endregion

        /// <summary>
        /// LocalUniqueIdGenerator
        /// </summary>
        private class LocalUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
        {
            #region IUniqueIdGenerator Interface Methods
            /// <summary>
            /// Resets this instance.
            /// </summary>
            /// <seealso cref="_3S.ElreVia.Core.Objects.IUniqueIdGenerator.Reset()"/>
            void IUniqueIdGenerator.Reset()
            {
                // Each member of the interface forwards directly to the base generator without
                // changing its behavior.
                base.Reset();
            }

            /// <summary>
            /// Gets the next.
            /// </summary>
            /// <param name="bMarkAsUsed">if set to <c>true</c> the id will be marked as used.</param>
            /// <returns>A unique number in the context of the generator.</returns>
            /// <seealso cref="_3S.ElreVia.Core.Objects.IUniqueIdGenerator.GetNext(System.Boolean)"/>
            long IUniqueIdGenerator.GetNext(bool bMarkAsUsed)
            {
                return base.GetNext(bMarkAsUsed);
            }

            /// <summary>
            /// Marks the specified id as used.
            /// </summary>
            /// <param name="nId">The number to mark.</param>
            /// <seealso cref="_3S.ElreVia.Core.Objects.IUniqueIdGenerator.Use(System.Int64)"/>
            void IUniqueIdGenerator.Use(long nId)
            {
                base.Use(nId);
            }

            /// <summary>
            /// Determines whether the specified id is marked as used.
            /// </summary>
            /// <param name="nId">The number to check.</param>
            /// <returns>
            ///   <c>true</c> if the number is marked as used; otherwise, <c>false</c>.
            /// </returns>
            /// <seealso cref="_3S.ElreVia.Core.Objects.IUniqueIdGenerator.IsUsed(System.Int64)"/>
            bool IUniqueIdGenerator.IsUsed(long nId)
            {
                return base.IsUsed(nId);
            }

            /// <summary>
            /// Restores the status.
            /// </summary>
            /// <param name="st">The string containing a previously stored status.</param>
            /// <seealso cref="_3S.ElreVia.Core.Objects.IUniqueIdGenerator.RestoreFromString(System.String)"/>
            void IUniqueIdGenerator.RestoreFromString(string st)
            {
                base.RestoreFromString(st);
            }

            /// <summary>
            /// Stores the current status.
            /// </summary>
            /// <returns>
            /// A string containing the current state, null or empty to signal nothing to store.
            /// </returns>
            /// <seealso cref="_3S.ElreVia.Core.Objects.IUniqueIdGenerator.StoreToString()"/>
            string IUniqueIdGenerator.StoreToString()
            {
                return base.StoreToString();
            }
            #endregion
        }
    }
}
