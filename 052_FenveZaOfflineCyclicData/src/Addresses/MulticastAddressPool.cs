using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace FenveZa.OfflineCyclicData.Addresses
{
    using FenveZa.ElreVia.Comms.Address;
    using FenveZa.OfflineCyclicData.Devices;
    using FenveZa.OfflineCyclicData.Links;
    using FenveZa.OfflineCyclicData.Utils;

    using _3S.ElreVia.Core;
    using _3S.ElreVia.Core.Components;
    using static _3S.ElreVia.Core.SystemInstances;

    [SystemInterface("FenveZa.OfflineCyclicData.Addresses.IMulticastAddressPool")]
    [TypeGuid("{1791E66A-8538-4C97-AFAE-5BB0C6B234E9}")]
    class MulticastAddressPool : ISystemInstanceRequiresInitialization, IMulticastAddressPool
    {
        /// <summary>
        /// Size of the easy-mode range, giving last octets 1 to 10 in InitialisePools.
        /// </summary>
        private const Int32 SupportedAddressed = 10;

        /// <summary>
        /// With 254, the Byte loop counter stops at 255 and never wraps, and the last octets run
        /// from 1 to 254.
        /// </summary>
        private const Int32 SupportedDynamicAddresses = 254;

        /// <summary>
        /// The initial list keeps every address in the range; only the available list changes.
        /// </summary>
        private List<IPAddress> _availableAddresses, _initialPool;

        private List<IPAddress> _availableDynamicAddresses, _initialDynamicPool;

        public MulticastAddressPool()
        {
            this._availableAddresses = new List<IPAddress>();
            this._initialPool = new List<IPAddress>();
            this._availableDynamicAddresses = new List<IPAddress>();
            this._initialDynamicPool = new List<IPAddress>();
            // The pools are filled here, so addresses can be handed out before any project switch
            // happens.
            this.InitialisePools();
        }

        public IEnumerable<IPAddress> Pool => this._initialPool;

        public IEnumerable<IPAddress> DynamicPool => this._initialDynamicPool;

        public IEnumerable<IPAddress> AvailableAddresses => this._availableAddresses;

        public IEnumerable<IPAddress> AvailableDynamicAddresses => this._availableDynamicAddresses;
        
        /// <summary>
        /// Every non-dynamic UseAddress call sets this, even when the address was not available and
        /// false is returned.
        /// </summary>
        public IPAddress LastUsedEasyModeAddress { get; private set; } = null;

        public IPAddress GetNextAddress(bool dynamicAddress = false)
        {
            // Both available lists start in ascending order and ReleaseAddress re-sorts them, so
            // this is the lowest free address, or null when the pool is empty.
            IPAddress next = dynamicAddress == true ? this._availableDynamicAddresses.FirstOrDefault() : this._availableAddresses.FirstOrDefault();

            if (next != null)
            {
                this.UseAddress(next, dynamicAddress);
                return next;
            }

            return null;
        }

        public bool UseAddress(IPAddress address, bool dynamicAddress = false)
        {
            if (dynamicAddress == true)
            {
                // Because of the Contains check, an address that is not available returns false
                // instead of being removed.
                return this._availableDynamicAddresses.Contains(address) && _availableDynamicAddresses.Remove(address);
            }
            else
            {
                // This is recorded before the availability check, so it also changes on a failed
                // call.
                LastUsedEasyModeAddress = address;

                return this._availableAddresses.Contains(address) && _availableAddresses.Remove(address);
            }
        }

        public bool ReleaseAddress(IPAddress address, bool dynamicAddress = false)
        {
            var pool = dynamicAddress == true ? this._availableDynamicAddresses : this._availableAddresses;

            // A duplicate release returns false and leaves the list unchanged.
            if (pool.Contains(address) == true)
            {
                return false;
            }

            pool.Add(address);
            // Re-sorting keeps the lowest free address at the front for GetNextAddress.
            pool.Sort((a, b) => IPExtensions.Compare(a, b));

            return true;
        }

        public bool IsMulticastAddress(IPAddress address, bool dynamicAddress = false)
        {
            if (address == null)
            {
                return false;
            }

            // The test uses the full lists, so an address that is in use still counts as a pool
            // member.
            return dynamicAddress == false ? this._initialPool.Contains(address) : this._initialDynamicPool.Contains(address);
        }

        public MulticastAddressType GetMulticastAddressType(IPAddress address)
        {
            return IsMulticastAddress(address) == true
                ? MulticastAddressType.EasyMode
                : (IsMulticastAddress(address, true) == true
                    ? MulticastAddressType.Dynamic
                    : MulticastAddressType.None);
        }

        public void OnAllSystemInstancesAvailable()
        {
            // Until this runs, project switches do not reset the pools.
            Engine.Projects.PrimaryProjectSwitched += this.OnProjectsPrimaryProjectSwitched;
        }

        private void OnProjectsPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            try
            {
                if (oldProject != null)
                {
                    // The constructor has already filled the pools, so they are only rebuilt when
                    // an earlier project existed.
                    this.InitialisePools();
                }

                if (newProject == null)
                {
                    return;
                }

                foreach (ILinkDevice device in CyclicSysInstances.LinkManager.GetReadOnlyLinkDevices())
                {
                    foreach (ICyclicLink link in CyclicLinkHelper.GetLinks(device))
                    {
                        if (this.AvailableAddresses.Contains(link.TransportAddress))
                        {
                            this.UseAddress(link.TransportAddress);
                            continue;
                        }

                        if (this.AvailableDynamicAddresses.Contains(link.TransportAddress))
                        {
                            this.UseAddress(link.TransportAddress, true);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void InitialisePools()
        {
            // Clearing first stops repeated calls from adding duplicate entries.
            this._availableAddresses.Clear();
            this._availableDynamicAddresses.Clear();
            this._initialPool.Clear();
            this._initialDynamicPool.Clear();

            for (Byte start = 1; start < SupportedAddressed + 1; ++start)
            {
                // The two lists get separate IPAddress objects, and Contains matches them by value
                // equality.
                this._availableAddresses.Add(new IPAddress(new Byte[] { 239, 255, 0, start }));
                this._initialPool.Add(new IPAddress(new Byte[] { 239, 255, 0, start }));
            }

            for (Byte start = 1; start < SupportedDynamicAddresses + 1; ++start)
            {
                this._availableDynamicAddresses.Add(new IPAddress(new Byte[] { 239, 255, 1, start }));
                this._initialDynamicPool.Add(new IPAddress(new Byte[] { 239, 255, 1, start }));
            }
        }
    }
}
