using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
	/// <summary>
	/// General meta information of the control, i.e. everything mentioned in the general tab of the properties dialog.
	/// </summary>
	public interface IHtml5ControlGeneralInformation
	{
		/// <summary>
		/// The name of the control.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// The company that has created the control.
		/// </summary>
		string Company { get; }

		/// <summary>
		/// A human-readable, brief description of the control.
		/// </summary>
		string Description { get; }

		/// <summary>
		/// A human-readable version of the control.
		/// </summary>
		string VersionString { get; }

		/// <summary>
		/// The location of the image of the control.
		/// </summary>
		string Image { get; }

		/// <summary>
		/// The category of the control.
		/// </summary>
		IToolboxCategoryItems Category { get; }

		/// <summary>
		/// The text of the control.
		/// </summary>
		string ControlText { get; }

		/// <summary>
		/// List of file names of the additional files of the control.
		/// </summary>
		IEnumerable<string> AdditionalFiles { get; }
	}
}
