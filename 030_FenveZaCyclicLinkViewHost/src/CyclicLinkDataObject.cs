/*
 * Holds a string-to-string dictionary as a hidden object that is stored with the project. It can
 * sit only directly under a project, accepts no children and cannot be renamed. Its content and
 * position text are always empty.
 */
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Helper;

namespace FenveZa.CyclicLinkViewHost
{
    [TypeGuid("{44A9CBD8-D530-4C4D-8A26-182A70213791}")]
    [StorageVersion("1.0.7.0")]
    class CyclicLinkDataObject : GenericObject2, IHiddenObject
    {
        /// <summary>
        /// The dictionary is saved under the key "DataDictionary" with the project. Duplicating
        /// this object gives the copy its own dictionary, so edits to a copy leave the original
        /// as it was.
        /// </summary>
        [StorageVersion("1.0.6.0")]
        [DefaultSerialization("DataDictionary")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        internal Dictionary<String, String> DataDictionary
        {
            get;
            // The setter is private, so callers change the dictionary's entries rather than
            // replacing the dictionary.
            private set;
        }    // end DataDictionary

        public CyclicLinkDataObject()
        {
            // This is the only assignment in the class, so the dictionary is never null once the
            // object is built.
            DataDictionary = new Dictionary<string, string>();
        }   // end constructor

        // IObject members
        public bool AcceptsTopLevel(int nProjectHandle)
        {
            // Accepts top-level placement for any project handle.
            return true;
        }

        public bool AcceptsChildObject(Type childObjectType)
        {
            return false;
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            // Only a project qualifies as parent. Since AcceptsChildObject rejects every type, the
            // object is always a leaf directly under a project.
            return parentObject is IProject;
        }

        public bool CanRename
        {
            get { return false; }
        }

        public bool CheckName(string stName)
        {
            return true;
        }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return -1;
        }

        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return new IEmbeddedObject[0]; }
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            // Returns no text and leaves nPosition and nLength as passed, so content searches find
            // nothing here.
            return String.Empty;
        }

        public string GetPositionText(long nPosition)
        {
            return String.Empty;
        }

        public void HandleRenamed()
        {

        }

        public IMetaObject MetaObject
        {
            // A plain auto-property that is set from outside; nothing in this class reads it.
            get;
            set;
        }

        public Guid Namespace
        {
            get { return Guid.Empty; }
        }

        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { throw new NotImplementedException(); }
        }
    }    // end CyclicLinkDataObject
}    // end FenveZa.CyclicLinkViewHost
