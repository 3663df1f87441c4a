using System;

namespace _3S.ElreVia.TrendRecordingObjects
{
	/// <summary>Written from its callers (the visual editor's trend element).</summary>
	public interface ITrendStorageConfigurator2
	{
	}
}
