// Stand-in for the host platform: the trace configuration's helpers (style entries, time axis, buffer size, device).
using System;
using System.Collections.Generic;
using System.Drawing;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Host;
using _3S.ElreVia.VisualStyles;

namespace _3S.ElreVia.VisualElem.Trace.Common
{
    public static class Utils
    {
        /// <summary>The colours of the visualization's style; the stand-in installs no style, so there are none.</summary>
        public static ICollection<IVisualizationStyleEntry> GetStyleColors(int nProjectHandle, Guid gdVisualization, out string stMessage)
            => GetStyleEntries(nProjectHandle, gdVisualization, out stMessage);

        /// <summary>The fonts of the visualization's style; the stand-in installs no style, so there are none.</summary>
        public static ICollection<IVisualizationStyleEntry> GetStyleFonts(int nProjectHandle, Guid gdVisualization, out string stMessage)
            => GetStyleEntries(nProjectHandle, gdVisualization, out stMessage);

        private static ICollection<IVisualizationStyleEntry> GetStyleEntries(int nProjectHandle, Guid gdVisualization, out string stMessage)
        {
            string stStyle;
            stMessage = null == new StyleUtilities().DeriveStyle(nProjectHandle, gdVisualization, out stStyle) ? "No visualization style is installed." : null;
            return new List<IVisualizationStyleEntry>();
        }

        /// <summary>The packet's time axis counts microseconds (LTIME).</summary>
        public static bool IsResolutionMicroseconds(ITraceMgrPacket packet) => (packet as TraceMgrPacket)?.ResolutionMicroseconds ?? false;

        /// <summary>The time the time axis shows, in microseconds (its values are milliseconds unless the packet counts microseconds).</summary>
        public static double GetTimeAxisRange(IAxisSettings axis, bool bMicroSeconds)
        {
            double dRange = EAxisScaleMode.FixedLimits == axis.Mode ? axis.MaxVal - axis.MinVal : axis.Range;
            return bMicroSeconds ? dRange : dRange * 1000.0;
        }

        /// <summary>The samples the runtime must keep to show the range: range / (task cycle × every n cycles).</summary>
        public static void CalculateBufferSize(double dRangeMicros, ulong? ulTaskCycleTimeMicros, uint uiEveryNCycles, ITraceMgrPacket packet)
        {
            TraceMgrPacket tracePacket = packet as TraceMgrPacket;
            if (null == tracePacket || null == ulTaskCycleTimeMicros || 0 == ulTaskCycleTimeMicros.Value || dRangeMicros <= 0)
                return;
            tracePacket.BufferEntries = (ulong)Math.Ceiling(dRangeMicros / (ulTaskCycleTimeMicros.Value * (double)Math.Max(1u, uiEveryNCycles)));
        }

        /// <summary>A font style as the trace font's flags.</summary>
        public static uint GetFontFlags(FontStyle style) => (uint)style;

        /// <summary>The device the application is below.</summary>
        public static IDeviceObject GetDeviceObject(int nProjectHandle, Guid gdApplication)
        {
            IObjectManager objectMgr = SystemInstances.ObjectMgr;
            Guid gdObject = gdApplication;
            while (Guid.Empty != gdObject && objectMgr.ExistsObject(nProjectHandle, gdObject))
            {
                IMetaObject metaObject = objectMgr.GetObjectToRead(nProjectHandle, gdObject);
                if (metaObject.Object is IDeviceObject device)
                    return device;
                gdObject = objectMgr.GetMetaObjectStub(nProjectHandle, gdObject).ParentObjectGuid;
            }
            return null;
        }
    }
}
