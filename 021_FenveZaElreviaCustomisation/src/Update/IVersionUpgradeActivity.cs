using System;

namespace FenveZa.Elrevia.Customisation.Update
{
    /// <summary>
    /// Interface for an activity that is specific to a version change.
    /// </summary>
    public interface IVersionUpgradeActivity
    {
        /// <summary>
        /// The current version that is being used.
        /// </summary>
        Version ActivationVersion { get; }

        /// <summary>
        /// The activity is scoped to the user and is not for all users.
        /// </summary>
        bool IsUserScoped { get; }

        /// <summary>
        /// Performs the activity.
        /// </summary>
        void PerformActivity();
    }
}
