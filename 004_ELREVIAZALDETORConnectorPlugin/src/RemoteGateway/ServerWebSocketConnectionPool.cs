/*
 * Shares one gateway WebSocket per URL among many callers, each of which holds a Lease. A caller
 * either reuses a connected entry or opens a new socket with the gateway tunnel subprotocol and
 * stores it, disposing any entry it displaces. Each Lease increments the entry's user count and
 * cancels its idle timer. Disposing a Lease decrements the count, and at zero a one-shot timer
 * removes the entry and triggers a disconnect if nobody has taken it again. The ForceDisconnect
 * methods remove matching entries and dispose them at once, regardless of leases. Every map and
 * counter access runs under a lock on _connections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using _3S.ElreVia.Core.Components;
using ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway;
using AutomationServerRemoteGateway = ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway.RemoteGateway;

namespace ELREVIA.ZALDETOR.Connector.Plugin.RemoteGateway
{
    /// <summary>
    /// Shares one gateway WebSocket per URL. Each caller gets its own handle on the shared
    /// connection and disposes it when done; a connection nobody holds is closed once it has been
    /// unused for its idle timeout. Notifications of every connection are raised as the pool's
    /// events.
    /// </summary>
    [TypeGuid("{6F1C3B2E-8D47-4A95-B0E3-5C7A2D9F1E64}")]
    [SystemInterface("ELREVIA.ZALDETOR.Connector.Plugin.RemoteGateway.IServerWebSocketConnectionPool")]
    internal class ServerWebSocketConnectionPool : IServerWebSocketConnectionPool, ITriggerZaldetorGatewayEvents
    {
        private sealed class Entry
        {
            /// <summary>
            /// This connection is shared by every Lease on the entry.
            /// </summary>
            internal WebSocketAsyncConnection Connection;
            /// <summary>
            /// Counts Leases not yet disposed, and is changed only under the _connections lock; for
            /// example, two Leases give 2, and the idle timer starts when it falls back to 0.
            /// </summary>
            internal int Users;
            /// <summary>
            /// This timer is non-null only while Users is zero and an idle close is pending.
            /// </summary>
            internal Timer IdleTimer;
        }

        /// <summary>
        /// The map holds one entry per URL and is also the lock that guards every Entry field.
        /// </summary>
        private readonly Dictionary<Uri, Entry> _connections = new Dictionary<Uri, Entry>();

        public event EventHandler<GatewayNotificationEventArgs> GatewayNotificationArrived;

        public event EventHandler<GatewayChannelEstablishedEventArgs> GatewayChannelEstablished;

        public async Task<IWebSocketAsyncConnection> GetOrCreateConnectionAsync(Uri url, TimeSpan connectionTimeout, TimeSpan idleTimeout)
        {
            lock (_connections)
            {
                // A stored but disconnected entry is not reused; the code falls through, connects
                // anew and replaces it below.
                if (_connections.TryGetValue(url, out var entry) && entry.Connection.IsConnected)
                    return new Lease(this, url, entry, idleTimeout);
            }

            System.Net.WebSockets.WebSocket socket;
            // The connection is made outside the lock, so a slow connect does not block other
            // URLs. The token cancels the connect after connectionTimeout, and any exception
            // reaches the caller without storing an entry.
            using (var cts = new CancellationTokenSource(connectionTimeout))
                socket = await APEnvironment.ZaldetorConnectionService.ConnectWebSocketAsync(url,
                    options => options.AddSubProtocol(AutomationServerRemoteGateway.GwTunnelWebSocketProtocol), cts.Token).ConfigureAwait(false);

            var created = new Entry();
            // The close callback captures this exact entry, so a late close cannot remove a newer
            // entry under the same URL. Passing the pool as event manager routes this connection's
            // notifications to the pool's events.
            created.Connection = new WebSocketAsyncConnection(url, new GatewayFrameSocket(socket), () => Forget(url, created), this, idleTimeout);
            Entry replaced;
            lock (_connections)
            {
                // Two callers that connected at the same time both get here; the later one wins,
                // and the earlier entry is disposed after the lock is released.
                _connections.TryGetValue(url, out replaced);
                _connections[url] = created;
            }
            replaced?.Connection.Dispose();
            return new Lease(this, url, created, idleTimeout);
        }

        public bool HasConnection(Uri url)
        {
            // Reports any stored entry without checking IsConnected.
            lock (_connections)
                return _connections.ContainsKey(url);
        }

        public void ForceDisconnectAll() => Disconnect(url => true);

        /// <summary>
        /// Only the host is compared, ignoring case, so URLs that differ just in port or path are
        /// all closed.
        /// </summary>
        public void ForceDisconnectServer(Uri serverUrl) => Disconnect(url => string.Equals(url.Host, serverUrl.Host, StringComparison.OrdinalIgnoreCase));

        public void ForceDisconnectGateway(_3S.ElreVia.Core.Online.IGateway ourGateway)
        {
            Uri gatewayUrl = ZaldetorGatewayDriver.CreateUriFromParams(ourGateway.DriverParameters);
            // Only an entry stored under a Uri equal to the one rebuilt from the gateway's driver
            // parameters is closed.
            Disconnect(url => url == gatewayUrl);
        }

        public void RaiseGatewayNotificationEvent(GatewayNotificationEventArgs eventArgs) => GatewayNotificationArrived?.Invoke(this, eventArgs);

        public void RaiseGatewayChannelEstablishedEvent(GatewayChannelEstablishedEventArgs eventArgs) => GatewayChannelEstablished?.Invoke(this, eventArgs);

        private void Disconnect(Func<Uri, bool> which)
        {
            List<Entry> closing;
            lock (_connections)
            {
                // Entries are collected and removed under the lock, then disposed after it is
                // released.
                closing = _connections.Where(c => which(c.Key)).Select(c => c.Value).ToList();
                foreach (var url in _connections.Keys.Where(which).ToList())
                    _connections.Remove(url);
            }
            foreach (var entry in closing)
            {
                // Any pending idle close is cancelled first so it cannot fire on an entry already
                // being disposed.
                entry.IdleTimer?.Dispose();
                entry.Connection.Dispose();
            }
        }

        /// <summary>The connection closed: it is no longer handed out.</summary>
        private void Forget(Uri url, Entry entry)
        {
            lock (_connections)
            {
                // The identity check leaves a replacement entry stored under the same URL
                // untouched.
                if (_connections.TryGetValue(url, out var current) && current == entry)
                    _connections.Remove(url);
            }
        }

        private void Release(Uri url, Entry entry, TimeSpan idleTimeout)
        {
            lock (_connections)
            {
                // Only the last Lease to be released goes on to arm the timer.
                if (--entry.Users > 0)
                    return;
                entry.IdleTimer?.Dispose();
                // With an infinite period the timer fires once, after idleTimeout; any earlier
                // timer is disposed first.
                entry.IdleTimer = new Timer(_ => CloseIfUnused(url, entry), null, idleTimeout, Timeout.InfiniteTimeSpan);
            }
        }

        private void CloseIfUnused(Uri url, Entry entry)
        {
            lock (_connections)
            {
                // The callback may already be running when a new Lease disposes the timer, so the
                // count is checked again here and a reused connection is kept.
                if (entry.Users > 0)
                    return;
                // Forget takes the same lock again, which Monitor allows, and the disconnect is
                // triggered after the lock is released.
                Forget(url, entry);
            }
            entry.Connection.TriggerAsyncDisconnect();
        }

        /// <summary>One caller's handle on a shared connection.</summary>
        private sealed class Lease : IWebSocketAsyncConnection
        {
            private readonly ServerWebSocketConnectionPool _pool;
            private readonly Uri _url;
            private readonly Entry _entry;
            private readonly TimeSpan _idleTimeout;
            /// <summary>
            /// Holds 0 until the first Dispose and 1 afterwards, swapped atomically.
            /// </summary>
            private int _disposed;

            internal Lease(ServerWebSocketConnectionPool pool, Uri url, Entry entry, TimeSpan idleTimeout)
            {
                _pool = pool;
                _url = url;
                _entry = entry;
                _idleTimeout = idleTimeout;
                // The count and the timer are changed under the pool lock so they cannot
                // interleave with Release or CloseIfUnused.
                lock (pool._connections)
                {
                    entry.Users++;
                    entry.IdleTimer?.Dispose();
                    entry.IdleTimer = null;
                }
            }

            public Task<TResponse> SendRequestAsync<TResponse>(AbstractRequestWithResponse<TResponse> request)
                where TResponse : AbstractFinalResponse => _entry.Connection.SendRequestAsync(request);

            public Task<TResponse> SendRequestAsync<TResponse, TNotification>(AbstractRequestWithResponse<TResponse> request, Action<TNotification> notificationHandler)
                where TResponse : AbstractFinalResponse => _entry.Connection.SendRequestAsync(request, notificationHandler);

            public bool IsConnected => _entry.Connection.IsConnected;

            public ITriggerZaldetorGatewayEvents EventManager => _entry.Connection.EventManager;

            public Uri GatewayUrl => _entry.Connection.GatewayUrl;

            public void Dispose()
            {
                // Only the first Dispose releases, so a repeated or concurrent Dispose never
                // decrements Users twice.
                if (Interlocked.Exchange(ref _disposed, 1) == 0)
                    _pool.Release(_url, _entry, _idleTimeout);
            }
        }
    }
}
