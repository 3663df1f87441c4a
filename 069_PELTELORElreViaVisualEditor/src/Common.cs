using System;
using System.Linq;

using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.VisualObject;

using _3S.ElreVia.VisualEditor;
namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// provides common, static algorithms, as used in visual editor
    /// </summary>
    abstract class Common
	{
        #region static helper methods

        /// <summary>
        /// gets the online application state for specific app guid
        /// </summary>
        /// <param name="appguid">application guid to check</param>
        /// <param name="appState">interface for application state (is set)</param>
        /// <returns>true if application guid is found and it is loggend in (other wise false)</returns>
        public static bool IsApplicationOnline(Guid appguid, ref ApplicationState appState)
        {
            // An empty guid is never online. appState is changed only when the method returns
            // true.
            if (appguid == Guid.Empty) return false;

            // Looks the application up only in the primary project.
            IApplicationObject mo = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, appguid).Object as IApplicationObject;
            if (null != mo)
            {
                IOnlineApplication oApp = APEnvironment.OnlineMgr.GetApplication(mo.MetaObject.ObjectGuid);
                if (null!=oApp&&oApp.IsLoggedIn)
                {
                    appState=oApp.ApplicationState;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }


        /// <summary>
        /// Helper method to get fully resolved application/visu names from meta object.
        /// </summary>
        /// <param name="mosVisu">the visu meta object stub.</param>
        /// <param name="iSearchingProjectHandle">value of ProjectHandle, ProjectInfoObject or LibraryHandle of the appliciation/project which visu this mosVisu-visu refers to.</param>
        /// <param name="gdSearchingApp">guid of appliation or empty guid.</param>
        /// <returns>full name.</returns>
        public static String GetQualifiedName(IMetaObjectStub mosVisu, int iSearchingProjectHandle, Guid gdSearchingApp)
        {
            // Returns the visualization path as seen from the given project handle and application
            // guid.
            if (mosVisu == null)
            {
                throw new ArgumentNullException("mosVisu");
            }
            IVisualObjectSearchAlgorithms2 visSAlg = (IVisualObjectSearchAlgorithms2)APEnvironment.CreateVisualizationAlgorithmHelper();
            return visSAlg.GetVisualizationPathWithContext(mosVisu.ProjectHandle, mosVisu.ObjectGuid, iSearchingProjectHandle, gdSearchingApp);
        }
        #endregion
    }

}
