using _3S.ElreVia.Core.ComponentModel;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>What the editor creates for a trend element (its recording below the application's manager) and for choosing an image.</summary>
	internal static partial class APEnvironment
	{
		public static _3S.ElreVia.TrendRecordingObjects.ITrendRecordingObject2 CreateTrendRecordingObject() => s_bag.Value.TrendRecordingObjectProvider.Create();

		public static _3S.ElreVia.Core.Objects.IObject CreateTrendRecordingMgrObject() => s_bag.Value.TrendRecordingMgrObjectProvider.Create();

		public static _3S.ElreVia.VisualElem.ITraceMgrPacket3 CreateTraceMgrPacket() => s_bag.Value.TraceMgrPacketProvider.Create();

		public static _3S.ElreVia.RuntimeStorage.IStorageSizeLimit CreateStorageSizeLimit() => s_bag.Value.StorageSizeLimitProvider.Create();

		public static _3S.ElreVia.VisualElem.INameGuidObject CreateNameGuidObject() => s_bag.Value.NameGuidObjectProvider.Create();

		public static _3S.ElreVia.TaskConfigUtilities.ITaskConfigUtilities2 CreateTaskConfigUtilities() => s_bag.Value.TaskConfigUtilitiesProvider.Create();

		public static _3S.ElreVia.ImagePool.IImagePoolInputAssistantHelper CreateInputAssistantImagePoolTreeTableViewEditor() => s_bag.Value.InputAssistantImagePoolTreeTableViewEditorProvider.Create();
	}

	internal partial class DependencyBag
	{
		/// <summary>The trend recording (068's).</summary>
		[InjectSpecificInstance("{D47FF8BF-22C5-4DDC-8B3B-30ED33B4D468}")]
		public ISingleInstanceProvider<_3S.ElreVia.TrendRecordingObjects.ITrendRecordingObject2> TrendRecordingObjectProvider { get; private set; }

		/// <summary>The trend recording manager (068's).</summary>
		[InjectSpecificInstance("{577030EC-AAEE-4406-9D12-AE8D333DD561}")]
		public ISingleInstanceProvider<_3S.ElreVia.Core.Objects.IObject> TrendRecordingMgrObjectProvider { get; private set; }

		/// <summary>The trace manager's packet (the host's).</summary>
		[InjectSpecificInstance("{6872DD04-C62A-45D3-B1C6-86039AE1A4A9}")]
		public ISingleInstanceProvider<_3S.ElreVia.VisualElem.ITraceMgrPacket3> TraceMgrPacketProvider { get; private set; }

		/// <summary>A trend storage file limited by its size (068's).</summary>
		[InjectSpecificInstance("{852D9F11-9705-4F18-A8B2-2505AFBD9BF1}")]
		public ISingleInstanceProvider<_3S.ElreVia.RuntimeStorage.IStorageSizeLimit> StorageSizeLimitProvider { get; private set; }

		/// <summary>A name with a guid (070's).</summary>
		[InjectSpecificInstance("{289D3E01-52C3-479d-B6DD-583809FA4592}")]
		public ISingleInstanceProvider<_3S.ElreVia.VisualElem.INameGuidObject> NameGuidObjectProvider { get; private set; }

		/// <summary>The task configuration helper (the host's).</summary>
		[InjectSpecificInstance("{8E7D6C5B-4A39-4F82-B1A0-9E8D7C6B5A49}")]
		public ISingleInstanceProvider<_3S.ElreVia.TaskConfigUtilities.ITaskConfigUtilities2> TaskConfigUtilitiesProvider { get; private set; }

		/// <summary>The image pool's input assistant (070's).</summary>
		[InjectSpecificInstance("{1BA3A6F6-3831-4FEA-8B62-1610BA6FB0C2}")]
		public ISingleInstanceProvider<_3S.ElreVia.ImagePool.IImagePoolInputAssistantHelper> InputAssistantImagePoolTreeTableViewEditorProvider { get; private set; }
	}
}
