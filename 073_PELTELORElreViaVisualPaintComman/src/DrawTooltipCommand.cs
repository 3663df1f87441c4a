/*
 * Decodes tooltip text and a mouse position, and in online renderers paints a pale yellow box with
 * a black border next to that position. GetTooltipRect keeps the box inside the editor. The
 * rectangle is compared with the previous tooltip rectangle kept in the shared VisuStateData. Only
 * when it differs does Execute add an invalid rectangle, widened by FitRectToLineWidth, and post
 * an event carrying it as bytes.
 */
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.VisualEditor;
using _3S.ElreVia.Core.Components;
using System.Text;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
    /// <summary>
    /// Summary description for DrawTooltipCommand.
    /// </summary>
    [StorageVersion("3.3.0.0")]
    [TypeGuid("{42941FA5-6858-419F-AEC6-FABCFF1AFEB6}")]
    public class DrawTooltipCommand : CommandBase
    {
        string _stTooltip;
        Point _ptPosition;
        bool _bIntelByteorder;
        /// <summary>
        /// Set from bit 1 of the flags word. When true, Execute clears the stored previous
        /// rectangle, which forces invalidation even if the box lands at the same place.
        /// </summary>
        bool _newTooltip;

        public DrawTooltipCommand()
            : base()
        {
        }

        /// <summary>
        /// Reads the stream in this order: a length word, the text, two shorts for the position,
        /// then a flags dword. For wide strings the length counts characters, so it is doubled to
        /// get a byte count (a length of 5 reads 10 bytes).
        /// </summary>
        public DrawTooltipCommand(ReadHelper rh, bool bWstring)
            : base()
        {
            ushort usLen = rh.ReadWord();
            if (bWstring)
            {
                usLen *= 2;
            }
            Encoding encoding;
            if (bWstring)
            {
                // Wide text follows the stream's byte order: UTF-16 little-endian for Intel order,
                // big-endian otherwise.
                encoding = rh.IntelByteOrder ? Encoding.Unicode : Encoding.BigEndianUnicode;
            }
            else
            {
                encoding = Encoding.Default;
            }
            _stTooltip = rh.ReadString(usLen, encoding);
            _ptPosition = new Point(rh.ReadShort(), rh.ReadShort());
            _bIntelByteorder = rh.IntelByteOrder;
            uint flags = rh.ReadDWord(); // currently only 1 flag: Tooltip is new for this position
            _newTooltip = (flags & 1) == 1;
        }

        public override void Execute(Graphics g, IVisualEditorRenderer rend)
        {
            // Other renderer kinds get nothing drawn, because the position logic needs the online
            // renderer's Size and PostEvent.
            if (rend is IOnlineEditorRenderer)
            {
                IOnlineEditorRenderer renderer = (IOnlineEditorRenderer)rend;
                Font font = new Font("Arial", 9.0f);
                SizeF sizeText = g.MeasureString(_stTooltip, font);
                // Adds 4 pixels to each dimension, giving a 2-pixel margin on each side, which
                // matches the (2,2) offset used for the text below.
                sizeText.Width += 4;
                sizeText.Height += 4;

                Rectangle rectTooltip = GetTooltipRect(renderer.Size, _ptPosition, sizeText.ToSize());

                // Clears any clip region left by earlier commands so the tooltip is not cut off.
                // The region is not restored afterwards.
                g.ResetClip();
                g.FillRectangle(new SolidBrush(Color.FromArgb(255, 255, 225)), rectTooltip);

                Pen blackpen = new Pen(Color.Black);
                g.DrawRectangle(blackpen, rectTooltip);

                Point center = rectTooltip.Location;
                center.Offset(2, 2);
                g.DrawString(_stTooltip, font, new SolidBrush(Color.Black), center);

                VisuStateData vsd = VisuStateData.AssureAvailable(rend);
                if (_newTooltip)
                    vsd.PreviousTooltipRect = Rectangle.Empty;
                // Comparison with the last painted rectangle suppresses repeated invalidation
                // while the tooltip stays put.
                if (rectTooltip != vsd.PreviousTooltipRect) // only if changed
                {
                    Rectangle rInvalidateRect = FitRectToLineWidth(rectTooltip, (int)blackpen.Width);
                    rend.AddInvalidRect(rInvalidateRect);
                    // Posts event 513 with the invalidated rectangle encoded by
                    // GetRectangleAsBytes, then records the rectangle for the next comparison.
                    renderer.PostEvent(513, 0, 0, Rectangle.Empty, GetRectangleAsBytes(rInvalidateRect, _bIntelByteorder));
                    vsd.PreviousTooltipRect = rectTooltip;
                }
            }
        }

        private static Rectangle FitRectToLineWidth(Rectangle r, int lineWidth)
        {
            // we use pen width 1, but compile for device code width 2, which causes a SubsetRendering bug in WINCE devices
            // the rectangle must be a bit larger in WinCE
            int left = lineWidth / 2;
            // For pen width 1, left is 0 and right is 1, so (10,20,50,30) becomes (10,20,51,31).
            // For width 2, left is 1 and right is 2, giving (11,21,52,32).
            int right = left + (lineWidth+1) / 2;
            return new Rectangle(r.X + left, r.Y + left, r.Width + right, r.Height + right);
        }

        public override string ToString()
        {

            return string.Format("DrawTooltipCommand:\n\t{0}\n\tat {1}/{2}",
                _stTooltip, _ptPosition.X, _ptPosition.Y);


        }


        /// <summary>
        /// Stores left, top, right and bottom as two bytes each, low byte first. Only the lower 16
        /// bits survive, so Left 300 (0x012C) becomes 0x2C, 0x01.
        /// </summary>
        private byte[] GetRectangleAsBytes(Rectangle r, bool bIntelByteorder)
        {
            byte[] abyRect = new byte[8];
            abyRect[0] = (byte)(r.Left & 0x00ff);
            abyRect[1] = (byte)((r.Left >> 8) & 0x00ff);
            abyRect[2] = (byte)(r.Top & 0x00ff);
            abyRect[3] = (byte)((r.Top >> 8) & 0x00ff);
            abyRect[4] = (byte)(r.Right & 0x00ff);
            abyRect[5] = (byte)((r.Right >> 8) & 0x00ff);
            abyRect[6] = (byte)(r.Bottom & 0x00ff);
            abyRect[7] = (byte)((r.Bottom >> 8) & 0x00ff);
            return abyRect;
        }

        /// <summary>
        /// Puts the box 20 pixels right of and below the mouse. If it would reach the editor edge,
        /// the box flips to the other side. Example with editor width 200 and text width 60: mouse
        /// X 150 gives 150+20+60=230, which is at least 200, so left is 150-60-20=70. Mouse X 30
        /// gives left 50.
        /// </summary>
        private Rectangle GetTooltipRect(Size edSize, Point ptMouse, Size szText)
        {
            // calculate x
            int left;
            if (ptMouse.X + 20 + szText.Width >= edSize.Width)
            {
                left = ptMouse.X - szText.Width - 20;
            }
            else
            {
                left = ptMouse.X + 20;
            }

            // calculate y
            int top;
            if (ptMouse.Y + 20 + szText.Height >= edSize.Height)
            {
                top = ptMouse.Y - szText.Height - 20;
            }
            else
            {
                top = ptMouse.Y + 20;
            }

            // After flipping, a negative coordinate is clamped to 10 if the text fits with that
            // margin, otherwise to 0. The same rule applies to top.
            if (left < 0)
            {
                int offset = 0;
                if (szText.Width < edSize.Width - 10)
                {
                    offset = 10;
                }
                left = offset;
            }

            if (top < 0)
            {
                int offset = 0;
                if (szText.Height < edSize.Height - 10)
                {
                    offset = 10;
                }
                top = offset;
            }
            return new Rectangle(left, top, szText.Width, szText.Height);
        }

    }
}
