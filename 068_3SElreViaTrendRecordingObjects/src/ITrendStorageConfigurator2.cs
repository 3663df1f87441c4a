using System;

namespace _3S.ElreVia.TrendRecordingObjects
{
	/// <summary>Written from its callers (the visual editor's trend element).</summary>
	public interface ITrendStorageConfigurator2
	{
		/// <summary>The recording whose storage settings are configured.</summary>
		void Initialize(ITrendRecordingObject2 trendRecording);
	}
}
