/*
 * A named profile mapping plugin Guids to versions that can compare itself with another profile
 * and, when asked, return the differing plugins with their version and discrepancy kind.
 */
using System;
using System.Collections.Generic;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.StorageFormatManager
{
    public interface IProfilePlugins
    {
        string ProfileName { get; }

        IDictionary<Guid, Version> AllProfilePlugins { get; }

        bool ProfilePluginsMatch(IProfilePlugins profile, bool getDiscrepancies, out IDictionary<Guid, Tuple<Version, PluginDiscrepancy>> discrepancies);
    }
}
