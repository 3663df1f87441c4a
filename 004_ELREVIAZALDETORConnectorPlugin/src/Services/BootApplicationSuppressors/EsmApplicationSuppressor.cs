using System;
using ELREVIA.ZALDETOR.Connector.Plugin.Extensions;
// using _3S.ElreVia.Core.Application; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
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

        /// <summary>
        /// A safety logic application runs on the safety part of the controller: its boot
        /// application is not sent to the server.
        /// </summary>
        public bool SuppressesApplication(IMetaObjectStub app, out string appReason)
        {
            var typeGuid = (TypeGuidAttribute)Attribute.GetCustomAttribute(app.ObjectType, typeof(TypeGuidAttribute));
            if (typeGuid != null && typeGuid.Guid == GUID_SAFETYLOGIC)
            {
                appReason = Properties.Resources.SafetyApplicationSuppressorMessage;
                return true;
            }
            appReason = "";
            return false;
        }
    }
}
