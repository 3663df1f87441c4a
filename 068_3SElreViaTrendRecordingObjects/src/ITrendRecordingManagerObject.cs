using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.TrendRecordingObjects
{
	/// <summary>
	/// The object below an application that holds its trend recordings.
	/// </summary>
	public interface ITrendRecordingManagerObject : IObject
	{
	}
}
