/*
 * Describes one assignment of a value to a structure component: the target name, the value
 * expression, its type and whether the value must be given. Clone copies these fields into a new
 * object, and ToString renders a readable summary of them.
 */
using System;
using System.Collections.Generic;
using System.Text;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    [TypeGuid("{38C7A059-8D24-4913-ADDD-2907D6EFBE6F}")]
    [StorageVersion("3.4.3.0")]
    sealed class StructureComponentAssignment : GenericObject2, IStructureComponentAssignment
    {
        #region Attributes
        [DefaultSerialization("LValue")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Plain)]
        private string _stLValue = null;
        [DefaultSerialization("RValue")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Plain)]
        private string _stRValue = null;
        [DefaultSerialization("Type")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Plain)]
        private TypeClass _type;
        [DefaultSerialization("Mandatory")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Plain)]
        private bool _bMandatory = false;
        #endregion

        #region Properties
        public string LValue
        {
            get { return _stLValue; }
            set { _stLValue = value; }
        }
        
        public string RValue
        {
            get { return _stRValue; }
            set { _stRValue = value; }
        }

        public TypeClass Type
        {
            get { return _type; }
            set { _type = value; }
        }
     
        public bool Mandatory
        {
            get { return _bMandatory; }
            set { _bMandatory = value; }
        }
        #endregion

        /// <summary>
        /// Only the value side can be searched. A null or empty RValue yields an empty array, never
        /// null, and the given table position is passed on with the block.
        /// </summary>
        public SearchableTextBlock[] GetSearchableTextBlocks(EditorPosition tablePosition)
        {
            List<SearchableTextBlock> retVal = new List<SearchableTextBlock>();
            if (!string.IsNullOrEmpty(_stRValue))
            {
                AlarmConfigurationChildObject.AddSearchableTextBlock(retVal, _stRValue, tablePosition);
            }
            return retVal.ToArray();
        }
        
        #region IStructureComponentAssignment Members

        /// <summary>
        /// Copies the four fields into a new instance; the two strings are shared, but they cannot
        /// be changed in place.
        /// </summary>
        public override object Clone()
        {
            StructureComponentAssignment retVal = new StructureComponentAssignment();
            retVal._stLValue = _stLValue;
            retVal._stRValue = _stRValue;
            retVal._type = _type;
            retVal._bMandatory = _bMandatory;
            return retVal;
        }

        /// <summary>
        /// An empty target shows as ?, an empty value leaves nothing after the operator, and the
        /// mandatory flag adds a suffix inside the brackets. For example, a null LValue, RValue x
        /// and Mandatory set give "? := x (T, Mandatory)", with T the type's text.
        /// </summary>
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();

            if (String.IsNullOrEmpty(_stLValue))
                sb.Append("?");
            else
                sb.Append(_stLValue);
            sb.Append(" := ");
            if (!String.IsNullOrEmpty(_stRValue))
                sb.Append(_stRValue);
            
            sb.Append(" (").Append(_type);
            if (_bMandatory)
                sb.Append(", Mandatory");
            sb.Append(")");

            return sb.ToString();
        }

        #endregion
    }
}
