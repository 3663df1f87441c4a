using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.RuntimeStorage;
using _3S.ElreVia.VisualElem;

namespace _3S.ElreVia.TrendRecordingObjects
{
	/// <summary>
	/// A trend recording: the packet of variables it records.
	/// </summary>
	public interface ITrendRecordingObject2 : IObject
	{
		ITraceMgrPacket Packet { get; set; }

		/// <summary>How the recording's storage file is limited.</summary>
		IFileLimit Limit { get; set; }

		byte MaxNumberOfVariables { get; set; }

		uint StoreEveryNMilliseconds { get; set; }
	}
}
