/*
 * Compatibility check that takes continuation info and progress with an optional doEventsCallback,
 * plus a property saying whether the check is available.
 */
using System;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;
using _3S.ElreVia.Core;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
    interface IProjectInspectionHelper
    {
        bool CheckCompatibility(ZaldetorCommandLineContinuationInfo continuationInfo, IProgressCallback progress, Action doEventsCallback = null);
        bool CompatibilityCheckIsAvailable { get; }
    }
}
