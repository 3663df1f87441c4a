// Stand-in for the host platform's renderer: its paint command factory, plainest form: a bitmap command draws the
// image pool's image (looked up for the offline renderer's visualization) scaled into the boundary; an ID that no pool
// holds (such as the placeholder of an element that is not installed) draws the boundary's outline.
using System;
using System.Drawing;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.ImagePool;
using _3S.ElreVia.VisualEditor;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{6E2B9A41-5C07-4D3F-A8E1-2F94C0B7D615}")]
    public class VisualPaintCommandFactory : IVisualPaintCommandFactoryEx2
    {
        public IVisualPaintCommand CreateDrawBitmap(string stBitmapId, Rectangle boundary, uint flags, uint color, byte[] horizontalFactor, byte[] verticalFactor) =>
            new DrawBitmapCommand(stBitmapId, boundary, BitConverter.ToSingle(horizontalFactor, 0), BitConverter.ToSingle(verticalFactor, 0));

        private sealed class DrawBitmapCommand : IVisualPaintCommand
        {
            private readonly string _stBitmapId;
            private readonly RectangleF _boundary;

            public DrawBitmapCommand(string stBitmapId, Rectangle boundary, float horizontal, float vertical)
            {
                _stBitmapId = stBitmapId;
                _boundary = new RectangleF(boundary.X * horizontal, boundary.Y * vertical, boundary.Width * horizontal, boundary.Height * vertical);
            }

            public void Execute(Graphics g, IVisualEditorRenderer rend)
            {
                Image image = null;
                if (rend is IOfflineEditorRenderer offline)
                {
                    var searcher = new ImagePoolSearcher();
                    searcher.Initialize(offline.ProjectHandle, offline.ObjectGuid, false);
                    image = searcher.SearchForImagePool(_stBitmapId)?.GetImageFromID(_stBitmapId);
                }
                if (image == null)
                {
                    g.DrawRectangle(Pens.Black, _boundary.X, _boundary.Y, _boundary.Width, _boundary.Height);
                    return;
                }
                using (image)
                    g.DrawImage(image, _boundary);
            }
        }
    }
}
