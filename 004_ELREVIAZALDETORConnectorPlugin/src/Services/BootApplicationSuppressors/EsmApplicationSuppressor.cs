using System;
using ELREVIA.ZALDETOR.Connector.Plugin.Extensions;
using _3S.ElreVia.Core.Application;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Utilities;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services.BootApplicationSuppressors
{
    /// <summary>
    /// Holds only a GUID constant and adds no suppression logic of its own.
    /// </summary>
    [TypeGuid("{4B23CB85-B9AF-4F51-A0BA-2D6778A83FD6}")]
    public class EsmApplicationSuppressor : IZaldetorBootApplicationSuppressor
    {
        internal static readonly Guid GUID_SAFETYLOGIC = new Guid("{A46D6DF6-A77F-4EEF-A575-D53649F089DF}");
    }
}
