/*
 * Hands out sequential 16-bit slot numbers, kept separately for each RAM type and group. Every
 * counter starts at zero, and each GetLocation call returns the current value and then advances
 * it, so three calls for the same pair return 0, 1 and 2. Clear restarts every counter at zero.
 */
using _3S.ElreVia;
using _3S.ElreVia.Core.Online;
using FenveZa.Elrevia.Plugins.Image;
using System;
using System.Collections.Generic;

namespace FenveZa.Elrevia.Plugins.Image.Implementation
{
    internal class ExtendedMenuRamAllocator
    {
        /// <summary>
        /// Outer key is the RAM type and inner key the group; the value is the next slot number to
        /// hand out for that pair.
        /// </summary>
        private IDictionary<RAMType, Dictionary<RAMGroup, UInt16>> _customMenuIndex;

        public ExtendedMenuRamAllocator() { InitDictionary(); }

        internal void Clear() { InitDictionary(); }

        /// <summary>
        /// A type or group not set up in InitDictionary throws KeyNotFoundException, because the
        /// indexer is used without a lookup check.
        /// </summary>
        internal UInt16 GetLocation(RAMType type, RAMGroup group)
        {
            var value = this._customMenuIndex[type][group];
            this._customMenuIndex[type][group]++;
            return value;
        }

        /// <summary>
        /// Builds a new dictionary instead of zeroing the old one; each of the three RAM types gets
        /// the same four groups.
        /// </summary>
        private void InitDictionary()
        {
            _customMenuIndex = new Dictionary<RAMType, Dictionary<RAMGroup, UInt16>>()
            {
                { RAMType.VL,   new Dictionary<RAMGroup, UInt16>()
                {
                    { RAMGroup.Common,              0 },
                    { RAMGroup.SlidingModes,        0 },
                    { RAMGroup.IO2,                 0 },
                    { RAMGroup.Integral100ms,       0 }
                }},
                { RAMType.VL_ND,new Dictionary<RAMGroup, UInt16>()
                {
                    { RAMGroup.Common,              0 },
                    { RAMGroup.SlidingModes,        0 },
                    { RAMGroup.IO2,                 0 },
                    { RAMGroup.Integral100ms,       0 }
                }},
                { RAMType.VL_ND_I_D,new Dictionary<RAMGroup, UInt16>()
                {
                    { RAMGroup.Common,              0 },
                    { RAMGroup.SlidingModes,        0 },
                    { RAMGroup.IO2,                 0 },
                    { RAMGroup.Integral100ms,       0 }
                }}
            };
        }
    }
}
