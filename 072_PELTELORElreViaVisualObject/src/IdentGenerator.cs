using System;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
    internal class IdsExceededException : Exception
    {
    }

    public class VisualObjectException : Exception
    {
        public VisualObjectException(string stMsg)
            : base(stMsg)
        { }
    }

    [TypeGuid("{2E25EBE8-BD76-4922-82A8-9E4B7CA5F741}")]
    [StorageVersion("3.4.0.0")]
    public class IdCalculationHelper : GenericObject2
    {
        #region private field
        [DefaultSerialization("IdMin")]
        [DefaultDuplication(DuplicationMethod.Binary)]
        [StorageVersion("3.4.0.0")]
        private long _lIdMin;
        [DefaultSerialization("IdMax")]
        [DefaultDuplication(DuplicationMethod.Binary)]
        [StorageVersion("3.4.0.0")]
        private long _lIdMax;
        [DefaultSerialization("Id")]
        [DefaultDuplication(DuplicationMethod.Binary)]
        [StorageVersion("3.4.0.0")]
        private long _lIdNext;
        [DefaultSerialization("IdMask")]
        [DefaultDuplication(DuplicationMethod.Binary)]
        [StorageVersion("3.4.0.0")]
        private long _lRangeMask;
        [DefaultSerialization("IdStep")]
        [DefaultDuplication(DuplicationMethod.Binary)]
        [StorageVersion("3.4.0.0")]
        private long _lIdStep;
        #endregion

        public IdCalculationHelper(long lStart, long lMask)
            : base()
        {
            // The mask's lowest set bit becomes the step and the first ID, and the top of its run
            // of set bits bounds the range. Example: mask 0xFF0000 with start 0x20000 gives min
            // and next 0x30000, step 0x10000 and max 0x101FFFF.
            long lRangeStart;
            long lRangeEnd;
            FindRangeBounds(lMask, out lRangeStart, out lRangeEnd);
            // set mask
            _lRangeMask = lMask + lStart;
            // determine valid id-range
            _lIdNext = _lIdMin = lStart + lRangeStart;
            _lIdMax = lStart + lRangeEnd;
            _lIdStep = lRangeStart;
        }

        /// <summary>
        /// need for IStorable
        /// </summary>
        public IdCalculationHelper()
        {
        }

        /// <summary>
        /// has Id a valid range
        /// </summary>
        /// <param name="lId">the id which should be validated</param>
        /// <returns>valid or not</returns>
        public bool IsValidId(long lId)
        {
            return (lId >= _lIdMin) && (lId <= _lIdMax);
        }

        /// <summary>
        /// next free Id
        /// </summary>
        /// <exception cref="IdsExceededException">if there is no free id</exception>
        public long NextId()
        {
            // An object created by the parameterless constructor and never given values has zeros
            // here and fails this check.
            if (_lIdMin == _lIdMax || _lIdMin == 0 || _lIdMax == 0 || _lIdStep == 0)
            {
                throw new InvalidOperationException("The ID-Range is not initialized correctly");
            }
            long nextId = _lIdNext;
            // The ID equal to _lIdMax is never handed out, although IsValidId accepts it.
            if (nextId >= _lIdMax)
            {
                throw new IdsExceededException();
            }
            _lIdNext = _lIdNext + _lIdStep;
            return nextId;
        }

        /// <summary>
        /// Minimal valid id.
        /// </summary>
        internal long IdMin
        {
            get { return _lIdMin; }
            set { _lIdMin = value; }
        }
        /// <summary>
        /// Maximal valid id.
        /// </summary>
        internal long IdMax
        {
            get { return _lIdMax; }
            set { _lIdMax = value; }
        }
        /// <summary>
        /// Offset to the next free id.
        /// </summary>
        internal long IdStep
        {
            get { return _lIdStep; }
            set { _lIdStep = value; }
        }
        /// <summary>
        /// Next id to use.
        /// </summary>
        internal long IdNext
        {
            get { return _lIdNext; }
            set { _lIdNext = value; }
        }
        /// <summary>
        /// Range mask.
        /// </summary>
        internal long RangeMask
        {
            get { return _lRangeMask; }
            set { _lRangeMask = value; }
        }
        /// <summary>
        /// Find smallest valid id (only if the coding of the valid id are connsecutive bits.
        /// </summary>
        /// <example>For valid ids of 0xFF0000, with _lStart = 0x20000 first free Id is _lIdNext = 0x30000</example>
        /// <param name="lRange">Bitmask with valid set bits.</param>
        /// <param name="lRangeStart">Copy of the lowest set bit.</param>
        /// <param name="lRangeEnd">Copy of the highest set bit.</param>
        private void FindRangeBounds(long lRange, out long lRangeStart, out long lRangeEnd)
        {
            // Assumes the set bits of the mask are consecutive; only the first run of set bits is
            // considered. A zero mask gives start 1 and end 0.
            int nPos = 0;
            while ((lRange != 0) && (lRange & 1) == 0) { lRange = lRange >> 1; nPos++; }
            lRangeStart = 1L << nPos;
            while (lRange != 0 && (lRange & 1) != 0) { lRange = lRange >> 1; nPos++; }
            lRangeEnd = (1L << nPos) - 1;
        }
    }


}
