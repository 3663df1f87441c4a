using _3S.ElreVia.VisualObject;
using _3S.ElreVia.Core;
namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
	/// <summary>
	/// Defines an object to replace old formatting systems in visu or vis repository elements.
	/// </summary>
	internal interface IOneTimeProfileSwitchUpdater
	{
		/// <summary>
		/// A simple ordinal to distinguish the types of the updater.
		/// </summary>
		int Ordinal { get; }

		/// <summary>
		/// Starts the update check for the given projekt.
		/// </summary>
		/// <param name="projectHandle">The handle of the projekt containing this element.</param>
		void StartCheckForUpdate(int projectHandle);

		/// <summary>
		/// Ends the update check for the given projekt.
		/// </summary>
		void EndCheckForUpdate();

		/// <summary>
		/// Performs the update on a visual object
		/// </summary>
		/// <param name="vo">The visual object which should be updated.</param>
		void Update(IVisualObject vo);

		/// <summary>
		/// Checks wheather the updater can handle the given visual object.
		/// </summary>
		/// <param name="vo">The visual object which should be updated.</param>
		bool IsToUpdate(IVisualObject vo);

		/// <summary>
		/// Sets the profiles of the visualizations.
		/// </summary>
		/// <param name="oldProfile">The old <see cref="VisualizationProfile"/>.</param>
		/// <param name="newProfile">The new <see cref="VisualizationProfile"/>.</param>
		void SetProfiles(VisualizationProfile oldProfile, VisualizationProfile newProfile);
	}
}
