/*
 * Measures and draws tree-table cells whose value is a NetworkNodeData. Any other cell value is
 * drawn as nothing, measured as width 0 and read as an empty string. A cell is laid out left to
 * right: an optional used-slot marker, then the node's icon from the image list, then the label in
 * the view's font with the node's style. Disabled nodes get half-opacity icons through one colour
 * matrix built in the constructor, and their text is drawn in a lightened colour.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using _3S.ElreVia.Controls.Controls;
using FenveZa.Devices.Editors.Properties;
using _3S.ElreVia;
using System.Drawing.Text;

namespace FenveZa.Devices.Editors.Models
{
    // Render node in TreeTableView
    public class NetworkNodeRenderer : ITreeTableViewRenderer
    {
        #region Static varaible

        /// <summary>
        /// Shared by every instance. Labels stay on one line, are centred vertically and end in an
        /// ellipsis when too wide, and an ampersand is drawn literally rather than as a hotkey
        /// marker.
        /// </summary>
        static readonly StringFormat STRING_FORMAT;
        
        static NetworkNodeRenderer()
        {
            STRING_FORMAT = new StringFormat(StringFormat.GenericTypographic);
            STRING_FORMAT.Alignment = StringAlignment.Near;
            STRING_FORMAT.FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
            STRING_FORMAT.HotkeyPrefix = HotkeyPrefix.None;
            STRING_FORMAT.LineAlignment = StringAlignment.Center;
            STRING_FORMAT.Trimming = StringTrimming.EllipsisCharacter;
        }

        #endregion

        #region Variable

        ImageList    _networkImageList;
        ImageAttributes _fadedImageAttributes;

        #endregion

        #region Constructor(s)

        /// <summary>
        /// The matrix is the identity except that alpha is scaled by 0.5, so faded images keep
        /// their colours at half opacity.
        /// </summary>
        public NetworkNodeRenderer( ImageList networkImageList )
        {
            _networkImageList = networkImageList;

            //create the faded image attributes for disabled data
            float[][] matrixItems = {
                           new float[] {1, 0, 0, 0, 0},
                           new float[] {0, 1, 0, 0, 0},
                           new float[] {0, 0, 1, 0, 0},
                           new float[] {0, 0, 0, (float)0.5, 0},
                           new float[] {0, 0, 0, 0, 1}};
            _fadedImageAttributes = new ImageAttributes();
            _fadedImageAttributes.SetColorMatrix(new ColorMatrix(matrixItems), ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
        }

        #endregion

        #region ITreeTableViewRenderer implementation
        
        // Determine the amount of space needed to display the nodespecific value
        public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            if (g == null)
            {
                throw new ArgumentNullException("g");
            }
            
            TreeTableView view = node.View;
            if (view == null)
            {
                throw new System.ArgumentException("The node is not associated with a view.");
            }

            NetworkNodeData data = node.CellValues[nColumnIndex] as NetworkNodeData;
            int nPreferredWidth = 0;

            if (data != null)
            {
                FontStyle fontStyle = data.FontStyle;

                using (Font font = new Font(view.Font, fontStyle))
                {
                    // Adds the label width, the icon width and a 4-pixel gap. A 60-pixel label
                    // with a 16-pixel icon gives 80.
                    nPreferredWidth = TextRenderer.MeasureText(data.Label, font).Width + GetIcon(data).Width + 4;  
                }
            }

            return nPreferredWidth;
        }

        // Get the bounds of the area where the user may enter content
        public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            
            // A cell that holds no NetworkNodeData has no icon, so no icon width is skipped for
            // it.
            NetworkNodeData data = node.CellValues[nColumnIndex] as NetworkNodeData;
            int iconWidth = data != null ? GetIcon(data).Width : 0;

            Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.ContentArea);
            // Skips the icon and a 4-pixel gap. A content area at X=10, width 100, with a 16-pixel
            // icon becomes X=30, width 80.
            rect.X += iconWidth + 4;
            rect.Width -= iconWidth + 4;
            return rect;
            
        }

        // Draw the node in a cell
        public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            if (g == null)
            {
                throw new ArgumentNullException("g");
            }
            
            TreeTableView view = node.View;
            if (view == null)
            {
                throw new System.ArgumentException("The node is not associated with a view.");
            }

            NetworkNodeData data = node.CellValues[nColumnIndex] as NetworkNodeData;
            Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.ContentArea);

            if (data != null)
            {

                Rectangle imageRect = Rectangle.Empty;

                // A label containing this fixed text never gets the used-slot marker, even when
                // bShowUsedSlotIcon is set.
                bool isOnboardMCi = data.Label.Contains("Onboard MCi"); // Hide used slot icon for onboard MCi

                if(data.bShowUsedSlotIcon && !isOnboardMCi)
                {
                    // Create usedslot icon
                    Image usedSlotIcon = Resources.UsedSlot.ToBitmap();
                    // The marker sits 2 pixels in and is centred vertically, and only the left
                    // half of the bitmap is shown. A 16x16 bitmap gives an 8-pixel-wide marker.
                    // Both drawing branches below show only that half, because each is limited to
                    // the source area of imageRect.
                    imageRect = new Rectangle(rect.Left + 2
                                                , rect.Top + (rect.Height - usedSlotIcon.Height) / 2
                                                , usedSlotIcon.Width / 2
                                                , usedSlotIcon.Height);

                    // Draw usedslot icon
                    if(data.bIsDisabled)
                    {
                        g.DrawImage(usedSlotIcon, imageRect, 0, 0, imageRect.Width, imageRect.Height, GraphicsUnit.Pixel, _fadedImageAttributes);
                    }
                    else
                    {
                        g.DrawImageUnscaledAndClipped(usedSlotIcon, imageRect);
                    }

                    // Refocus rect ready to draw device icon
                    rect.X += imageRect.Width;
                    // Moves the label area and the icon position past the marker. With content at
                    // X=0, the marker spans X 2 to 10, the device icon is placed at X=10, and
                    // rect.X becomes 8.
                    rect.Width -= imageRect.Width;
                    imageRect.X += imageRect.Width;
                }

                // Create device icon
                Image deviceIcon = GetIcon(data);
                
                // Empty here means no marker was drawn, so the icon is centred on its own height.
                // Otherwise it keeps the marker's X and Top.
                if (imageRect == Rectangle.Empty)
                {
                    imageRect = new Rectangle(rect.Left + 2
                                                , rect.Top + (rect.Height - deviceIcon.Height) / 2
                                                , deviceIcon.Width
                                                , deviceIcon.Height);
                }
                else
                {
                    imageRect = new Rectangle(imageRect.Left
                                            , imageRect.Top
                                            , deviceIcon.Width
                                            , deviceIcon.Height);
                }

                // Draw device icon
                if(data.bIsDisabled)
                {
                    g.DrawImage(deviceIcon, imageRect, 0, 0, imageRect.Width, imageRect.Height, GraphicsUnit.Pixel, _fadedImageAttributes);
                }
                else
                {
                    g.DrawImage(deviceIcon, imageRect);
                }

                // Refocus rect ready to draw device label
                rect.X += deviceIcon.Width;
                // Moves the label past the icon plus 6 pixels. Continuing the marker example with
                // a 16-pixel icon, the label starts at 8+16+6=30. Without a marker it starts at
                // 22.
                rect.Width -= deviceIcon.Width;
                rect.X += 6;
                rect.Width -= 6;

                FontStyle fontStyle = data.FontStyle;

                // Both the brush and the font are created for this one draw and disposed
                // afterwards.
                using (Brush b = new SolidBrush( data.bIsDisabled ? ControlPaint.LightLight(view.ForeColor) : view.ForeColor ) )
                using (Font font = new Font(view.Font, fontStyle))
                {

                    g.DrawString(data.Label, font, b, rect, STRING_FORMAT);
                }

            }
        }

        // The host's view asks for the cell as text under this name.
        public string GetText(TreeTableViewNode node, int nColumnIndex) => GetStringRepresentation(node, nColumnIndex);

        // Return a string representation for the node.
        public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            
            NetworkNodeData data = node.CellValues[nColumnIndex] as NetworkNodeData;

            if (data == null)
            {
                return string.Empty;
            }
            else
            {
                 return data.TreeString;
            }
        }

        #endregion

        protected Image GetIcon(NetworkNodeData data)
        {
            Image image;

            // An index past the end of the list falls back to image 0. With 4 images, index 7
            // draws image 0.
            if (data.nImageIndex < _networkImageList.Images.Count)
            {
                image = _networkImageList.Images[data.nImageIndex];
            }
            else
            {
                image = _networkImageList.Images[0];
            }

            return image;
        }

    }
}
