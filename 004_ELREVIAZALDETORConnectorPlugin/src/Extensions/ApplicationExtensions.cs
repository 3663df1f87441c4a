/*
 * Reads author, version, description and a released flag for an application. Text values come from
 * the application's own info property first and fall back to the project's info object. The two
 * entry overloads find the info property either from an application object or from a project
 * handle plus object GUID. Both then pass it to the handle-based overload, which looks up the
 * project info object and fills the struct.
 */
using System;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.ProjectInfoObject;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Extensions
{
    internal static class ApplicationExtensions
    {
        public static readonly Guid GUID_APPLICATIONINFOPROPERTY = new Guid("{86B3EDF4-9DCC-4f07-85B0-CCB2D559C8B0}");
        private static readonly Guid GUID_PROJECTINFOOBJECT = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");

        /// <summary>
        /// Every string field ends up non-null, because a missing value becomes an empty string.
        /// </summary>
        public struct AppInfoProperties
        {
            public string Author;
            public string Version;
            public string Description;
            public bool Released;
        }

        public static AppInfoProperties GetAppInfoProperties(this IApplicationObject app)
        {
            IMetaObject md = app.MetaObject;
            var appInfo = md.GetProperty(GUID_APPLICATIONINFOPROPERTY) as IApplicationInfoObjectProperty;
            return GetAppInfoProperties(md.ProjectHandle, appInfo);
        }

        public static AppInfoProperties GetAppInfoProperties(this int projectHandle, Guid objectGuid)
        {
            var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
            var appInfo = mos.GetProperty(GUID_APPLICATIONINFOPROPERTY) as IApplicationInfoObjectProperty;
            return GetAppInfoProperties(mos.ProjectHandle, appInfo);
        }

        /// <summary>
        /// Released is read only from the project info object; it stays false when that object is
        /// absent or its value is not a bool.
        /// </summary>
        public static AppInfoProperties GetAppInfoProperties(this int projectHandle, IApplicationInfoObjectProperty appInfo)
        {
            IProjectInfoObject projectInfo = GetProjectInfoObject(projectHandle);
            bool released = false;
            if (projectInfo?.GetValue("Released") is bool rel)
                released = rel;
            var result = new AppInfoProperties
            {
                Author = TryGetString("Author", appInfo, projectInfo),
                Description = TryGetString("Description", appInfo, projectInfo),
                Version = TryGetString("Version", appInfo, projectInfo),
                Released = released
            };
            return result;
        }

        /// <summary>
        /// A value from appInfo counts only if it is a non-blank string; otherwise the project info
        /// value is turned into text with ToString. For example, an Author of "  " in appInfo and
        /// "X" in the project gives "X", and blank in both gives "".
        /// </summary>
        public static string TryGetString(string key, IApplicationInfoObjectProperty appInfo, IProjectInfoObject projectInfo)
        {
            var content = appInfo?.GetValue(key) as string;
            if (string.IsNullOrWhiteSpace(content))
                content = projectInfo?.GetValue(key)?.ToString();
            if (string.IsNullOrWhiteSpace(content))
                content = "";
            return content;
        }

        /// <summary>
        /// Returns null when the project has no such object or when the stored object is not an
        /// IProjectInfoObject.
        /// </summary>
        public static IProjectInfoObject GetProjectInfoObject(this int projectHandle)
	    {
		    return APEnvironment.ObjectMgr.ExistsObject(projectHandle, GUID_PROJECTINFOOBJECT) ? APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, GUID_PROJECTINFOOBJECT).Object as IProjectInfoObject : null;
	    }
    }
}
