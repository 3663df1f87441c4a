/*
 * Wraps an optional byte payload for an event; Data never returns null and gives an empty array
 * instead.
 */
namespace PELTELOR.ElreVia.VisualEditor
{
	public class AdditionalEventData
	{
		private byte[] _btData;

		public AdditionalEventData(byte[] btData)
		{
			_btData = btData;
		}

		public byte[] Data { get { if (_btData == null) return new byte[0]; return _btData; } }
		public bool HasData { get { return _btData != null && _btData.Length > 0; } }
	}
}
