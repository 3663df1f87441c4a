using System;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElem;

using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Object holding a name together with a guid.
    /// </summary>
    [TypeGuid("{289D3E01-52C3-479d-B6DD-583809FA4592}")]
    [StorageVersion("3.3.0.0")]
    public class NameGuidObject : GenericObject2, INameGuidObject
    {
        /// <summary>
        /// Contains the name of an certain stuff.
        /// </summary>
        [DefaultSerialization("ObjectName")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [StorageVersion("3.3.0.0")]
        private string _stName;

        [DefaultSerialization("ObjectGuid")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [StorageVersion("3.3.0.0")]
        private Guid _guid;


        /// <summary>
        /// Constructor.
        /// </summary>
        public NameGuidObject()
        {
            // The default name is empty, so ToString never returns null for an object built this
            // way.
            _stName = "";
            _guid = Guid.Empty;
        }


        
        /// <summary>
        /// Constructor for configuration data object for NameGuidObject.
        /// </summary>
        public NameGuidObject(string stName, Guid guid)
        {
            _stName = stName;
            _guid = guid;
        }

        /// <summary>
        /// Allows you to set and get the name.
        /// </summary>
        public string Name
        {
            get
            {
                return _stName;
            }
            set
            {
                _stName = value;
            }
        }

        /// <summary>
        /// Allows you to set and get the guid.
        /// </summary>
        public Guid Guid
        {
            get
            {
                return _guid;
            }
            set
            {
                _guid = value;
            }
        }

        #region overrides

        /// <summary>
        /// Returns the name as a string.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns the name so that property grids and text boxes display it.
            return _stName;
        }


        #endregion

    }
}
