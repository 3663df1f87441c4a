/*
 * Marks a source location inside an object of a project, given by a project handle, an object
 * GUID, a position with an offset, and a length. PositionHelper merges position and offset into
 * one long at construction and splits them again on each read. PositionCombination returns the
 * merged form, and the two parts cannot be set separately.
 */
namespace FenveZa.Application.TraceWatchlist
{
    using System;
    using _3S.ElreVia.Core.LanguageModel;
    using _3S.ElreVia.Utilities;

    class SourcePosition : ISourcePosition
    {
        private short _length;
        private Guid _objectGuid;
        private long _position;
        private int _projectHandle;

        public SourcePosition(int projectHandle, Guid objectGuid, long position, short positionOffset, short length)
        {
            _projectHandle = projectHandle;
            _objectGuid = objectGuid;
            // Only the combined form is stored; Position and PositionOffset recompute their parts
            // from it with SplitPosition.
            _position = PositionHelper.CombinePosition(position, positionOffset);
            _length = length;
        }

        public short Length
        {
            get
            {
                return _length;
            }
            set
            {
                _length = value;
            }
        }

        public Guid ObjectGuid
        {
            get
            {
                return _objectGuid;
            }
            set
            {
                _objectGuid = value;
            }
        }

        /// <summary>
        /// This property is read-only; changing the position takes a new instance, since only the
        /// combined value is stored.
        /// </summary>
        public long Position
        {
            get
            {
                long position;
                short positionOffset;
                PositionHelper.SplitPosition(_position, out position, out positionOffset);
                return position;
            }
        }

        public long PositionCombination
        {
            get
            {
                return _position;
            }
        }

        public short PositionOffset
        {
            get
            {
                long position;
                short positionOffset;
                PositionHelper.SplitPosition(_position, out position, out positionOffset);
                return positionOffset;
            }
        }

        public int ProjectHandle
        {
            get
            {
                return _projectHandle;
            }
            set
            {
                _projectHandle = value;
            }
        }
    }
}
