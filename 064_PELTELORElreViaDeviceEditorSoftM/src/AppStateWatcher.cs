using System;
using _3S.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
    /// <summary>
    /// Tells an editor page when the application of its device logs in or out. The application is
    /// asked from the device context at each event, so a page follows a change of the active
    /// application. Dispose ends the watching.
    /// </summary>
    internal class AppStateWatcher : IDisposable
    {
        public delegate void AppStateEventHandler(object sender, EventArgs e);

        public event AppStateEventHandler AfterLogin;

        public event AppStateEventHandler AfterLogout;

        private readonly ISMDeviceContext m_smc;
        private bool m_bDisposed;

        public AppStateWatcher(ISMDeviceContext smc)
        {
            m_smc = smc;
            APEnvironment.OnlineMgr.AfterApplicationLogin += OnAfterApplicationLogin;
            APEnvironment.OnlineMgr.AfterApplicationLogout += OnAfterApplicationLogout;
        }

        /// <summary>
        /// True while the application of the device is logged in; false without a device context or
        /// application.
        /// </summary>
        public bool IsLoggedIn()
        {
            Guid appGuid = m_smc != null ? m_smc.GetAppGuid() : Guid.Empty;
            if (appGuid == Guid.Empty)
                return false;
            IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(appGuid);
            return app != null && app.IsLoggedIn;
        }

        private void OnAfterApplicationLogin(object sender, OnlineEventArgs e)
        {
            if (AfterLogin != null && IsOwnApplication(e.GuidObject))
                AfterLogin(this, EventArgs.Empty);
        }

        private void OnAfterApplicationLogout(object sender, OnlineEventArgs e)
        {
            if (AfterLogout != null && IsOwnApplication(e.GuidObject))
                AfterLogout(this, EventArgs.Empty);
        }

        private bool IsOwnApplication(Guid appGuid)
        {
            return appGuid != Guid.Empty && m_smc != null && appGuid == m_smc.GetAppGuid();
        }

        public void Dispose()
        {
            if (m_bDisposed)
                return;
            m_bDisposed = true;
            APEnvironment.OnlineMgr.AfterApplicationLogin -= OnAfterApplicationLogin;
            APEnvironment.OnlineMgr.AfterApplicationLogout -= OnAfterApplicationLogout;
        }
    }
}
