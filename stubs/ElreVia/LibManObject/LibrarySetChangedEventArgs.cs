// Stand-in for the host platform: the libraries of a library manager changed.
using System;

namespace _3S.ElreVia.LibManObject
{
    public class LibrarySetChangedEventArgs : EventArgs
    {
        public LibrarySetChangedEventArgs(Guid appObjectGuid)
        {
            AppObjectGuid = appObjectGuid;
        }

        /// <summary>The application whose libraries changed.</summary>
        public Guid AppObjectGuid { get; }
    }
}
