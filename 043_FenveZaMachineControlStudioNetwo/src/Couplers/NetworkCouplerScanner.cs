using _3S.ElreVia.Core.Components;
using FenveZa.Comms.Discovery;
using FenveZa.CommsServer;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace FenveZa.MachineControlStudio.NetworkScanner.Couplers
{
    /// <summary>
    /// Scans for a network coupler.
    /// </summary>
    [TypeGuid("{CDF02AF1-9D7C-4C29-9594-C66713904620}")]
    public class NetworkCouplerScanner : INetworkCouplerScanner
    {
        #region Public Events

        /// <summary>
        /// Raised when the scan is complete.
        /// </summary>
        public event EventHandler<CouplerScannerCompleteArgs> CouplerScannerComplete;

        #endregion Public Events

        #region Public Methods

        /// <summary>
        /// Starts the Coupler network scan.
        /// </summary>
        /// <param name="category">The Category of module to search.</param>
        /// <param name="moduletype">The Module of module to search.</param>
        /// <param name="protocol">The <see cref="Protocol"/>.</param>
        /// <param name="address">The <see cref="CommsAddress"/>.</param>
        /// <returns>True if successful, else exception.</returns>
        public bool Go(int category, int moduletype, Protocol protocol, CommsAddress address)
        {
            // A missing protocol or address returns false without starting a scan or raising an
            // event.
            if (protocol == null || address == null) return false;

            // Captures the caller's dispatcher so that the completion event is raised on that
            // thread.
            var disp = Dispatcher.CurrentDispatcher;
            var task = new Task(() => CreateCouplerObject(category, moduletype, protocol, address, disp));
            task.Start();

            return true;
        }

        /// <summary>
        /// Runs synchronously and builds the coupler from data already discovered, with no network
        /// access.
        /// </summary>
        public INetworkCoupler GetCoupler(int category, int moduletype, INetworkScanCanOpenDevice device)
        {
            return new NetworkCoupler(category, moduletype, device);
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Creates the <see cref="NetworkCoupler"/> object and registers for discovery changed events.
        /// </summary>
        /// <param name="category">A Category to search.</param>
        /// <param name="moduletype">A Module Type to search.</param>
        /// <param name="protocol">A Protocol to find.</param>
        /// <param name="address">An Address to find.</param>
        private void CreateCouplerObject(int category, int moduletype, Protocol protocol, CommsAddress address, Dispatcher d)
        {
            // Runs on a worker thread; if the scan throws, the completion event is still raised,
            // with a coupler that did not answer and has no modules.
            INetworkCoupler coupler;
            try
            {
                coupler = new NetworkCoupler(category, moduletype, protocol, address);
            }
            catch (Exception)
            {
                coupler = new FailedCoupler(category, moduletype, protocol, address);
            }

            d.BeginInvoke(new Action(() => RaiseComplete(coupler)));
        }

        /// <summary>
        /// Raises the <see cref="CouplerScannerComplete"/> event.
        /// </summary>
        private void RaiseComplete(INetworkCoupler coupler)
        {
            // Runs on the captured dispatcher; nothing happens if no one has subscribed.
            this.CouplerScannerComplete?.Invoke(this, new CouplerScannerCompleteArgs(coupler));
        }

        #endregion Private Methods

        /// <summary>
        /// The coupler reported when a scan fails: the status of a coupler that did not answer, no
        /// fitted modules, and the repository's modules of the category.
        /// </summary>
        private sealed class FailedCoupler : INetworkCoupler
        {
            public FailedCoupler(int category, int moduletype, Protocol protocol, CommsAddress address)
            {
                Cache = new RepositoryModuleCache(category, moduletype);
                Protocol = protocol;
                Address = address;
            }

            public Protocol Protocol { get; }

            public CommsAddress Address { get; }

            public IRepositoryModuleCache Cache { get; }

            public CouplerScanStatus ScanStatus => CouplerScanStatus.CommsError;

            public string CouplerName => null;

            public IEnumerable<INetworkCouplerModule> FittedModules => new INetworkCouplerModule[0];

            public void PopulateCoupler(int category, int moduletype, Protocol protocol, CommsAddress address) =>
                throw new NotSupportedException();
        }
    }
}
