using System;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	/// <summary>A library that a profile names.</summary>
	public interface IVisualizationLibrary
	{
		string Title { get; }

		Version Version { get; }
	}
}
