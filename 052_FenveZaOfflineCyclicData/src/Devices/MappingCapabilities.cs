/*
 * Reads link capabilities from one connector's host parameters, picking the sync or non-sync
 * parameter id for every value from the flag given at construction. Limits such as link counts and
 * sample periods come straight from those parameters. The timeout multiplier and minimum timeout
 * addition fall back to built-in values when their parameter is missing. Default input and output
 * mappings are parsed from a 99-id parameter range on first access and then cached.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using _3S.ElreVia.DeviceObject;
using FenveZa.OfflineCyclicData.BaseData;
using FenveZa.OfflineCyclicData.Links.Mappings;

namespace FenveZa.OfflineCyclicData.Devices
{
    internal class MappingCapabilities : BaseConnectorAccess, ILinkCapabilities
    {

        #region Fields

        private bool _sync;

        private List<IMapping> _defaultInputMappings;
        private List<IMapping> _defaultOutputMappings;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Each id property selects one of two parameter ids, so a single class serves both sync
        /// and non-sync links.
        /// </summary>
        protected int NumberOfLinksId => this._sync ? DeviceCapabiltiesIds.NumSyncLinks : DeviceCapabiltiesIds.NumNonSyncLinks;
        protected int MappingsPerLinkId => this._sync ? DeviceCapabiltiesIds.NumSyncLinkMappings : DeviceCapabiltiesIds.NumNonSyncLinkMappings;
        protected int NumberOfEnabledLinksId => this._sync ? DeviceCapabiltiesIds.NumSyncEnabledLinks : DeviceCapabiltiesIds.NumNonSyncEnabledLinks;
        protected int MinSamplePeriodId => this._sync ? DeviceCapabiltiesIds.MinSyncSamplePeriod : DeviceCapabiltiesIds.MinNonSyncSamplePeriod;
        protected int MaxSamplePeriodId => this._sync ? DeviceCapabiltiesIds.MaxSyncSamplePeriod : DeviceCapabiltiesIds.MaxNonSyncSamplePeriod;
        protected int DefaultSamplePeriodId => this._sync ? DeviceCapabiltiesIds.DefaultSyncSamplePeriod : DeviceCapabiltiesIds.DefaultNonSyncSamplePeriod;
        protected int DefaultTimeoutMultiplierId => this._sync ? DeviceCapabiltiesIds.DefaultSyncTimeoutMultiplier : DeviceCapabiltiesIds.DefaultNonSyncTimeoutMultiplier;
        protected int MinimumTimeoutAdditionId => this._sync ? DeviceCapabiltiesIds.MinimumSyncTimeoutAddition : DeviceCapabiltiesIds.MinimumNonSyncTimeoutAddition;

        #endregion

        #region Ctor

        public MappingCapabilities(IConnector connector, bool sync) : base(connector)
        {
            this._sync = sync;
        }

        #endregion

        #region ILinkCapabilities Impl.

        public int NumberOfLinks => Get<int>(this.NumberOfLinksId);
        public int MappingsPerLink => Get<int>(this.MappingsPerLinkId);

        public int NumberOfActiveLinks => Get<int>(this.NumberOfEnabledLinksId);

        public int MinSamplePeriod => Get<int>(this.MinSamplePeriodId);
        public int MaxSamplePeriod => Get<int>(this.MaxSamplePeriodId);
        public int DefaultSamplePeriod => Get<int>(this.DefaultSamplePeriodId);

        public int DefaultTimeoutMultiplier
        {
            get
            {
                // The value is read before the existence check but used only if the parameter
                // exists; otherwise the default is 3 for sync links and 2 for non-sync links.
                var val = Get<int>(this.DefaultTimeoutMultiplierId);
                if (this.ParameterExists(this.DefaultTimeoutMultiplierId))
                {
                    return val;
                }
                return this._sync ? 3 : 2;
            }
        }

        public int MinimumTimeoutAddition
        {
            get
            {
                var val = Get<int>(this.MinimumTimeoutAdditionId);
                if (this.ParameterExists(this.MinimumTimeoutAdditionId))
                {
                    return val;
                }
                // Fallback when the parameter is missing: 500 for sync links, 5000 for non-sync
                // links.
                return this._sync ? 500 : 5000;
            }

        }

        #endregion

        /// <summary>
        /// Gets a list of all parameters for a known set of default mappings.
        /// </summary>
        /// <param name="startId">Index of first parameter to retrieve.</param>
        private List<IMapping> GetMappingsFromConnector(int startId)
        {
            var mappings = new List<IMapping>();
            // Checks ids startId to startId + 98; for example, a start of 600 covers 600 to 698,
            // and missing ids are skipped.
            for (var i = startId; i < startId + 99; i++)
            {
                if (!this.ParameterExists(i))
                {
                    continue;
                }
                try
                {
                    var p = Connector.HostParameterSet.GetParameter(i);
                    var m = new Mapping
                    {
                        Type = MappingType.Can401,
                        Name = p.VisibleName,
                    };
                    var index = p["Index"].Value;
                    var subIndex = p["SubIndex"].Value;
                    m.Description = p.Description;
                    // Index and SubIndex are read as hex with or without a "0x" prefix, so
                    // "0x6040" gives 24640 and "01" gives 1. A value that does not parse or does
                    // not fit (index above FFFF, sub-index above FF) throws, and the catch below
                    // drops only that parameter.
                    m.CanIndex = ushort.Parse((index.StartsWith("0x") ? index.Substring(2) : index), NumberStyles.HexNumber);
                    m.CanSubIndex = byte.Parse((subIndex.StartsWith("0x") ? subIndex.Substring(2) : subIndex), NumberStyles.HexNumber);
                    mappings.Add(m);
                }
                catch (Exception)
                {
                    // wasnt able to parse our required values
                }

            }

            return mappings;
        }


        #region IMappingCapabilities Impl.

        /// <summary>
        /// Inputs start at id 600 for sync links or 400 otherwise, outputs at 700 or 500. The list,
        /// even when empty, is built once per instance, so later parameter changes are not picked
        /// up.
        /// </summary>
        public IEnumerable<IMapping> DefaultInputMappings => this._defaultInputMappings ?? (this._defaultInputMappings = this.GetMappingsFromConnector(this._sync ? 600 : 400));
        public IEnumerable<IMapping> DefaultOutputMappings => this._defaultOutputMappings ?? (this._defaultOutputMappings = this.GetMappingsFromConnector(this._sync ? 700 : 500));

        #endregion
    }

}
