using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
	public partial class VisualManagerObject
	{
		/// <summary>
		/// The user management of the visualizations (set in the manager's editor, which is not in the repository); none:
		/// no user file is downloaded.
		/// </summary>
		public IVisuUserManagement VisuUserMgmt { get; set; }
	}
}
