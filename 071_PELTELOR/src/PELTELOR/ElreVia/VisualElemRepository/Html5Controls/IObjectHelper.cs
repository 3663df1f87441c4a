using System;
using _3S.ElreVia.Controls;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
	/// <summary>
	/// Project and text list services needed when a control is serialized. CreateProjectIfNecessary
	/// may create a project as a side effect, so callers should expect a project to exist
	/// afterwards.
	/// </summary>
	public interface IObjectHelper
	{
		/// <summary>
		/// Returns the current project if available or creates one if none.
		/// </summary>
		_3S.ElreVia.Core.IProject CreateProjectIfNecessary();

		/// <summary>
		/// Creates a new xml archive reader.
		/// </summary>
		_3S.ElreVia.Core.Objects.IArchiveReader CreateXmlArchiveReader();

		/// <summary>
		/// Gets the guid of the text list object with specified name from the project.
		/// </summary>
		/// <param name="project"> The current project.</param>
		/// <param name="stTextListName"> The name of the text list.</param>
		/// <returns>The guid of the text list object.</returns>
		Guid GetTextListGuid(_3S.ElreVia.Core.IProject project, string stTextListName);

		/// <summary>
		/// Imports the text list into the project.
		/// </summary>
		/// <param name="stTextListFile"> The file name of the text file.</param>
		/// <param name="iProjectHandle"> The handle of the project.</param>
		/// <param name="textListObjectGuid"> The guid of the text list object.</param>
		void ImportTextList(string stTextListFile, int iProjectHandle, Guid textListObjectGuid);
	}
}
