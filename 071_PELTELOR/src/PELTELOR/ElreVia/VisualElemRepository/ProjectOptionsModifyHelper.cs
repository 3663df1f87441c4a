using System;
// using PELTELOR.ElreVia.VisualElemRepository.Options;   (a namespace that no file declares; this file takes nothing from it)
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Options;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.WorkspaceObject;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// Helper class for modifying the project specific visu option storage options
    /// This opens the workspace object for modification and saves the project options into it on disposal.
    /// </summary>
    internal class ProjectOptionsModifyHelper : IDisposable
    {
        bool disposedValue = false;
        readonly IMetaObject _mo;

        internal static IMetaObject GetOptionsObjectToModify()
        {
            return APEnvironment.ObjectMgr.GetObjectToModify(APEnvironment.Engine.Projects.PrimaryProject.Handle,
                                                          VisualElemRepository.Guids.WorkspaceObject);
        }

        internal bool SaveOnDispose { get; set; } = true;

        /// <summary>
        /// Creates instance of <see cref="ProjectOptionsModifyHelper"/> class
        /// </summary>
        internal ProjectOptionsModifyHelper()
        {
            _mo = GetOptionsObjectToModify();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (SaveOnDispose)
                    {
                        var ms = new ChunkedMemoryStream();
                        APEnvironment.OptionStorage.Save(OptionRoot.Project, ms);
                        ((IWorkspaceObject)_mo.Object).OptionData = ms.ToArray();
                    }
                    // SaveOnDispose also decides whether the object manager commits the change or
                    // discards it.
                    APEnvironment.ObjectMgr.SetObject(_mo, SaveOnDispose, null);
                }
                disposedValue = true;
            }
        }

        #region IDisposable Member

        /// <summary>
        /// This method saves refreshed options optionally and releases the workspace object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
