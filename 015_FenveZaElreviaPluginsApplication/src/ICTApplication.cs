using _3S.ElreVia.ApplicationObject;
using System;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    /// <summary>
    /// Application object that also reports its program image type and whether it is a derivative.
    /// </summary>
    public interface ICTApplication : IApplicationObject4
    {
        event EventHandler ApplicationBuiltOrRebuiltEvent;
        /// <summary>
        /// Used to indicate the image type 
        /// </summary>
        CTProgramImageType ApplicationType { get; }

        /// <summary>
        /// True if this application is a derivative.
        /// </summary>
        bool IsDerivative { get; }
    }
}
