// Stand-in for the host platform: one event of a visualization client (mouse, key, monitoring, display) as the
// visualization service (VisuServiceHandler) hands it to the device: its tag, two parameters, an optional rectangle
// and optional data.
using System.Drawing;

namespace _3S.ElreVia.VisualObject
{
    public class VisuClientEvent
    {
        public VisuClientEvent(uint tag, uint param1, uint param2, Rectangle rect, byte[] data)
        {
            Tag = tag;
            Param1 = param1;
            Param2 = param2;
            Rect = rect;
            Data = data;
        }

        public uint Tag { get; }

        public uint Param1 { get; }

        public uint Param2 { get; }

        /// <summary>Rectangle.Empty: the event has none.</summary>
        public Rectangle Rect { get; }

        /// <summary>null: the event has none.</summary>
        public byte[] Data { get; }
    }
}
