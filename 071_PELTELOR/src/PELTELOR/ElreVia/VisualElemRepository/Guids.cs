using System;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// List of GUIDs.
    /// </summary>
    public abstract class Guids
    {
        /// <summary>
        /// GUID of the project info object.
        /// </summary>
        public static readonly Guid ProjectInfoObject = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");
        
        /// <summary>
        /// GUID of the workspace object.
        /// </summary>
        public static readonly Guid WorkspaceObject = new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}");

        /// <summary>
        /// GUID of the New Command for files.
        /// </summary>
        public static readonly Guid FileNewCommand = new Guid("{142063FF-039A-46ff-AFD8-16C0C4AFAACD}");
        
        /// <summary>
        /// GUID of Global Text List object.
        /// </summary>
        public static readonly Guid GlobalTextListObject = new Guid("{B5430773-3042-47d6-A6D3-28650A6CE532}");

        /// <summary>
        /// GUID of the create global text list command.
        /// </summary>
        public static readonly Guid CreateGlobalTextListCommand = new System.Guid("{3B079581-EC53-400c-88CB-79E702354D5B}");

    }
}
