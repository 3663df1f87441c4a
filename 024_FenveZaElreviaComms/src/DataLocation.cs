/*
 * Describes a plain location as an area number plus an offset, reporting no retain copy, no
 * relative addressing and no bit position.
 */
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Utilities;

namespace FenveZa.Elrevia.Comms
{
	public class DataLocation : IDataLocation
	{
		private readonly ushort _usArea;
		private readonly int _iOffset;

		public DataLocation(ushort usArea, int iOffset)
		{
			_usArea = usArea;
			_iOffset = iOffset;
		}

		public bool HasRetainLocation
		{
			get { 
				return false; 
			}
		}

		public int OffsetRetain
		{
			get { 
				return 0; 
			}
		}

		public ushort AreaRetain
		{
			get { 
				// Paired with HasRetainLocation being false, the retain area is ushort.MaxValue,
				// just as BitNr is byte.MaxValue while IsBitLocation is false.
				return 65535; 
			}
		}

		public bool IsRelativ
		{
			get { 
				return false; 
			}
		}

		public bool IsBitLocation
		{
			get { 
				return false; 
			}
		}

		public ushort Area
		{
			get { 
				return _usArea; 
			}
		}

		public int Offset
		{
			get { 
				return _iOffset; 
			}
		}

		public byte BitNr
		{
			get { 
				return 255; 
			}
		}

		public bool IsEqual(IDataLocation locIn)
		{
			// Only another DataLocation can match: any other IDataLocation, or null, gives false
			// even with the same Area and Offset. For example, (3, 16) equals (3, 16) but not (3,
			// 17).
			var XLocationIn = locIn as DataLocation;
			if (XLocationIn == null)
				return false;
			return this.Area == XLocationIn.Area
				&& this.Offset == XLocationIn.Offset;
		}
	}
}
