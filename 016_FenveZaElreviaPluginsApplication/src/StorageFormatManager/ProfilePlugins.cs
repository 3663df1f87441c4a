using _3S.ElreVia.Core.Components;
using FenveZa.MachineControlStudio.Common.ExtensionMethods;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.StorageFormatManager
{
	/// <summary>
	/// This represents the list of Plugins that make up a profile.
	/// </summary>
	public class ProfilePlugins : IProfilePlugins, IEquatable<ProfilePlugins>
	{
		public string ProfileName { get; private set; }
		public IDictionary<Guid, Version> AllProfilePlugins { get; private set; }

		/// <summary>
		/// Initializes a new instance of this class.
		/// </summary>
		/// <param name="profile">Profile to get entries from.</param>
		/// <param name="profileName">Name of the profile.</param>
		public ProfilePlugins(Profile profile, string profileName)
		{
			ProfileName = profileName;
			AllProfilePlugins = new Dictionary<Guid, Version>();
			Initialize(profile);
		}
		/// <summary>
		/// Determines if this profile has the same version of all plugins of the given profile.
		/// </summary>
		/// <param name="profile">Profile to compare against.</param>
		/// <param name="getDiscrepancies"></param>
		/// <param name="discrepancies"></param>
		/// <returns>True if they match, otherwise false.</returns>
		public bool ProfilePluginsMatch(IProfilePlugins profile, bool getDiscrepancies, out System.Collections.Generic.IDictionary<Guid, Tuple<Version, PluginDiscrepancy>> discrepancies)
		{
			discrepancies = new Dictionary<Guid, Tuple<Version, PluginDiscrepancy>>();
			// A count mismatch alone decides the result only when discrepancies are not wanted;
			// otherwise both loops run so every differing plugin gets listed.
			if (this.AllProfilePlugins.Count != profile.AllProfilePlugins.Count)
			{
				// Profiles do not match if the number of plugins referenced are different.
				if (!getDiscrepancies)
					return false;
			}

			//Check if all plugins / versions match this.
			foreach (var plugin in this.AllProfilePlugins)
			{
				// FirstOrDefault on a dictionary returns a default pair with Guid.Empty as key
				// when nothing matches, so a plugin whose key is Guid.Empty would be treated as
				// missing.
				var otherPlugin = profile.AllProfilePlugins.FirstOrDefault(p => p.Key == plugin.Key);
				//Plugin was found
				if (otherPlugin.Key != Guid.Empty)
				{
					//Now check if the version in the project is different from MCS
					var compareResult = plugin.Value.CompareTo(otherPlugin.Value);
					if (compareResult != 0)
					{
						if (!getDiscrepancies)
							return false;
						var discrepancy = compareResult > 0 ? PluginDiscrepancy.VersionHigher : PluginDiscrepancy.VersionLower;
						discrepancies.Add(plugin.Key, new Tuple<Version, PluginDiscrepancy>(plugin.Value, discrepancy));
					}
				}
				//Plugin is not in this profile (i.e. it is just in the project, so the project has been updated).
				else
				{
					if (!getDiscrepancies)
						return false;
					discrepancies.Add(plugin.Key, new Tuple<Version, PluginDiscrepancy>(plugin.Value, PluginDiscrepancy.Missing));
				}
			}

			//Check if MCS has the same plugins as this.
			foreach (var plugin in profile.AllProfilePlugins)
			{
				// The second loop only looks for plugins missing from this profile; version
				// differences were already recorded by the first loop, so nothing is added twice.
				var thisPlugin = this.AllProfilePlugins.FirstOrDefault(p => p.Key == plugin.Key);
				//Plugin not found.
				if (thisPlugin.Key == Guid.Empty)
				{
					if (!getDiscrepancies)
						return false;
					discrepancies.Add(plugin.Key, new Tuple<Version, PluginDiscrepancy>(plugin.Value, PluginDiscrepancy.MissingInRef));
				}
			}
			// With discrepancies requested, the result is true only when no entry of any kind was
			// recorded.
			return discrepancies.Count == 0;
		}
		/// <summary>
		/// Extracts and stores the plugins referenced in the given <see cref="_3S.ElreVia.Core.Components.Profile"/>.
		/// </summary>
		/// <param name="profile"><see cref="_3S.ElreVia.Core.Components.Profile"/> to process.</param>
		private void Initialize(_3S.ElreVia.Core.Components.Profile profile)
		{
			foreach (var profileEntry in profile.GetEntries())
			{
				// Entries without a version constraint are skipped, so they never take part in the
				// comparison.
				var version = profile.GetVersionConstraint(profileEntry)?.Version();
				if (version != null)
					AllProfilePlugins.Add(profileEntry, version);
			}
		}
		public override string ToString()
		{
			return ProfileName;
		}
		public override bool Equals(object obj)
		{
			return Equals(obj as ProfilePlugins);
		}

		/// <summary>
		/// Equality and hash use only the profile name, not the plugin versions, so two instances
		/// with the same name but different plugins compare equal.
		/// </summary>
		public bool Equals(ProfilePlugins other)
		{
			return other != null &&
				   ProfileName == other.ProfileName;
		}

		public override int GetHashCode()
		{
			return -1773371115 + EqualityComparer<string>.Default.GetHashCode(ProfileName);
		}
	}
}
