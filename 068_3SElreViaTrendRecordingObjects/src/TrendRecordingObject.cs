/*
 * A persisted project object for one trend recording. Its fields are stored under the names given
 * by DefaultSerialization and start with the defaults shown, which a new recording keeps until
 * they are set. The object accepts only a trend recording manager as parent, takes no children,
 * has no embedded objects and offers no searchable text. Only CreateInstance gives it a packet;
 * the plain constructor leaves Packet null.
 */
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.RuntimeStorage;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualElem.Trace.Common;

namespace _3S.ElreVia.TrendRecordingObjects
{
	/// <summary>
	/// One trend recording below a trend recording manager: its recording mode and the trace manager
	/// packet with the recorded variables, the condition and the recording's name (PacketName).
	/// </summary>
	[TypeGuid("{D47FF8BF-22C5-4DDC-8B3B-30ED33B4D468}")]
	[StorageVersion("3.5.5.0")]
	public class TrendRecordingObject : GenericObject2, ITrendRecordingObject2, ITrendRecordingObject3
	{
		/// <summary>
		/// Returned by Namespace for every instance.
		/// </summary>
		public static readonly Guid TREND_RECORDING_CLASS_NAMESPACE = new Guid("{D6FAB53F-0ED9-4472-931F-3ED5BA7916DF}");

		[DefaultSerialization("RecordingMode")]
		[StorageVersion("3.5.5.0")]
		private ETrendRecordingMode _recordingMode = ETrendRecordingMode.Automatic;

		[DefaultSerialization("Packet")]
		[StorageVersion("3.5.5.0")]
		private ITraceMgrPacket _packet;

		/// <summary>
		/// A new recording with an empty packet from the trace manager.
		/// </summary>
		public static TrendRecordingObject CreateInstance()
		{
			TrendRecordingObject trendRecording = new TrendRecordingObject();
			// The packet comes from the trace manager and not from a constructor, so code that
			// builds the object with new must set Packet itself.
			trendRecording._packet = APEnvironment.CreateTraceMgrPacket();
			return trendRecording;
		}

		public IMetaObject MetaObject { get; set; }

		public Guid Namespace => TREND_RECORDING_CLASS_NAMESPACE;

		/// <summary>
		/// Any non-empty name is accepted; neither its characters nor its uniqueness are checked
		/// here.
		/// </summary>
		public bool CheckName(string stName) => !string.IsNullOrEmpty(stName);

		public bool CanRename => true;

		/// <summary>
		/// Whatever the position, the text is the object's name, or null before MetaObject is set.
		/// </summary>
		public string GetPositionText(long nPosition) => MetaObject?.Name;

		public IEmbeddedObject[] EmbeddedObjects => null;

		public IUniqueIdGenerator UniqueIdGenerator => null;

		public bool AcceptsParentObject(IObject parentObject) => parentObject is ITrendRecordingManagerObject;

		public bool AcceptsChildObject(Type childObjectType) => false;

		public void HandleRenamed()
		{
		}

		public string GetContentString(ref long nPosition, ref int nLength, bool bWord) => null;

		public int CheckRelationships(IObject parentObject, IObject[] childObjects) => 0;

		public ETrendRecordingMode RecordingMode
		{
			get { return _recordingMode; }
			// Stores the value as given; none of the setters in this class validate their values.
			set { _recordingMode = value; }
		}

		public ITraceMgrPacket Packet
		{
			get { return _packet; }
			set { _packet = value; }
		}

		[DefaultSerialization("Limit")]
		[StorageVersion("3.5.5.0")]
		private IFileLimit _limit = new Limits.NoLimit();

		/// <summary>
		/// Zero until set; it pairs with IntervalTimeUnit, which starts at seconds.
		/// </summary>
		[DefaultSerialization("IntervalTimeValue")]
		[StorageVersion("3.5.5.0")]
		private uint _uiIntervalTimeValue;

		[DefaultSerialization("IntervalTimeUnit")]
		[StorageVersion("3.5.5.0")]
		private ETimeUnits _intervalTimeUnit = ETimeUnits.Second;

		[DefaultSerialization("IntervalTaskPriority")]
		[StorageVersion("3.5.5.0")]
		private short _iIntervalTaskPriority;

		/// <summary>
		/// A byte, so at most 255; zero until set.
		/// </summary>
		[DefaultSerialization("MaxNumberOfVariables")]
		[StorageVersion("3.5.5.0")]
		private byte _byMaxNumberOfVariables;

		/// <summary>
		/// Zero until set, like the interval value and the task priority.
		/// </summary>
		[DefaultSerialization("StoreEveryNMilliseconds")]
		[StorageVersion("3.5.5.0")]
		private uint _uiStoreEveryNMilliseconds;

		/// <summary>How the storage file is limited (a new recording: not at all).</summary>
		public IFileLimit Limit
		{
			get { return _limit; }
			set { _limit = value; }
		}

		public uint IntervalTimeValue
		{
			get { return _uiIntervalTimeValue; }
			set { _uiIntervalTimeValue = value; }
		}

		public ETimeUnits IntervalTimeUnit
		{
			get { return _intervalTimeUnit; }
			set { _intervalTimeUnit = value; }
		}

		public short IntervalTaskPriority
		{
			get { return _iIntervalTaskPriority; }
			set { _iIntervalTaskPriority = value; }
		}

		public byte MaxNumberOfVariables
		{
			get { return _byMaxNumberOfVariables; }
			set { _byMaxNumberOfVariables = value; }
		}

		public uint StoreEveryNMilliseconds
		{
			get { return _uiStoreEveryNMilliseconds; }
			set { _uiStoreEveryNMilliseconds = value; }
		}
	}
}
