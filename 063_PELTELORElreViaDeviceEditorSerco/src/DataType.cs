/*
 * Describes how a value is laid out in a parameter byte buffer: either a named type with a byte
 * size and signedness, or a bitfield given by its first and last bit inside one byte. A null type
 * name is what marks the bitfield form, and PrmDataUtil branches on IsBitfield to choose between
 * byte-wise and bit-wise handling.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public class DataType
    {
        public DataType(string stIecDataType, int nSize, bool bSigned)
        {
            _stIecDataType = stIecDataType;
            _nSize = nSize;
            _bSigned = bSigned;
        }

        /// <summary>
        /// Bitfield form: Size stays 0 and IsSigned false. Bits are counted from the least
        /// significant bit of a single byte, with first and last both included.
        /// </summary>
        public DataType(int nFirstBit, int nLastBit)
        {
            _stIecDataType = null;
            _nFirstBit = nFirstBit;
            _nLastBit = nLastBit;
        }


        #region Properties

        string _stIecDataType;
        public string IecDataType
        {
            get
            {
                // Null is the bitfield marker, so callers get an empty string here and must use
                // IsBitfield to tell the two forms apart.
                return (_stIecDataType != null) ? _stIecDataType : "";
            }
        }
        
        int _nSize;
        public int Size
        {
            get
            {
                return  _nSize;
            }
        }

        bool _bSigned;
        public bool IsSigned
        {
            get
            {
                return _bSigned;
            }
        }

        int _nFirstBit = -1;
        public int FirstBit
        {
            get
            {
                return _nFirstBit;
            }
        }

        int _nLastBit = -1;
        public int LastBit
        {
            get
            {
                return _nLastBit;
            }
        }

        public bool IsBitfield
        {
            get
            {
                return _stIecDataType == null;
            }
        }


        #endregion

        public DataType Duplicate()
        {
            // The bit range is set through the initializer because the three-argument constructor
            // leaves both bits at -1. A null type name is passed on, so a copied bitfield stays a
            // bitfield.
            return new DataType(_stIecDataType, _nSize, _bSigned) { _nFirstBit = _nFirstBit, _nLastBit = _nLastBit };
        }

    }
}
