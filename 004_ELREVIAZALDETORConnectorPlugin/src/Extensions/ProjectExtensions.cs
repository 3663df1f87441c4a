using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using System;
using System.Collections.Generic;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Extensions
{
    /// <summary>
    /// Project domain specific extensions.
    /// </summary>
    public static class ProjectExtensions
    {
        /// <summary>
        /// Selects all protostructure nodes based on the currently selected symbol view nodes in the given project.
        /// </summary>
        /// <param name="project">The project instance.</param>
        /// <returns>An enumeration of matching protostructure nodes.</returns>
        public static IEnumerable<IPSNode> SelectedPSNodes(this IProject project)
        {
            if (project == null)
            {
                throw new ArgumentNullException(nameof(project));
            }

            var selectedSVNodes = project.SelectedSVNodes;
            // A null selection and an empty one both return an empty array, so callers can always
            // enumerate the result.
            if (selectedSVNodes == null || selectedSVNodes.Length == 0)
            {
                return new IPSNode[0];
            }

            var selectedPSNodes = new List<IPSNode>();

            var structure = APEnvironment.ObjectMgr.GetProjectStructure(project.Handle);

            foreach (var node in selectedSVNodes)
            {
                // One entry is added per selected node, in selection order, so the result is as
                // long as the selection.
                var psNode = structure.FindNode(node.ObjectGuid, true);
                selectedPSNodes.Add(psNode);
            }

            return selectedPSNodes;
        }

        /// <summary>
        /// Sets the given project dirty if it is the primary project.
        /// </summary>
        /// <param name="projectHandle">The handle of the project to check.</param>
        public static void SetProjectDirtyIfPrimaryProject(this int projectHandle)
        {
            var primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
            // Only the primary project is marked dirty. Any other handle, or having no primary
            // project, leaves everything unchanged.
            if (primaryProject != null && primaryProject.Handle == projectHandle)
            {
                primaryProject.SetDirty();
            }
        }
    }
}
