using System;

namespace FenveZa.MachineControlStudio.MonitoringProviders
{
    /// <summary>
    /// A Base class to implement basic functionalities of monitoring providers.
    /// Sub-classes are only required to implement core methods.
    /// </summary>
    /// <remarks>
    /// This class implements the Dispose pattern as recommended in the .Net documentation.
    /// </remarks>
    public abstract class MonitoringProviderBase : IMonitoringProvider, IDisposable
    {
        /// <summary>
        /// A flag to indicate whether the object
        /// have been disposed of.
        /// </summary>
        protected bool IsDisposed { get; private set; }

        /// <summary>
        /// Indicates the online requirement of the provider.
        /// </summary>
        public abstract OnlineRequirement OnlineRequirement { get; }

        /// <summary>
        /// Runs only when Dispose was never called, since Dispose suppresses finalization;
        /// subclasses must not touch managed objects when disposing is false.
        /// </summary>
        ~MonitoringProviderBase()
        {
            if (!IsDisposed)
            {
                // Specifically, we want to dispose of unmanaged resources only.
                Dispose(false);
                IsDisposed = true;
            }
        }

        /// <summary>
        /// Disposes of the object resources.
        /// </summary>
        /// <param name="disposing">Whether the method was called from disposal or finalization context.
        /// This allows for specification of resources to be disposed of.</param>
        protected abstract void Dispose(bool disposing);

        #region IDisposable implementation

        public void Dispose()
        {
            if (!IsDisposed)
            {
                // Specifically, we want ot dispose of both
                // managed and unmanaged resources.
                Dispose(true);

                IsDisposed = true;
                // Finalization is suppressed only after a successful Dispose(true); if that
                // throws, IsDisposed stays false and the finalizer may still run.
                GC.SuppressFinalize(this);
            }
        }

        #endregion IDisposable implementation
    }
}
