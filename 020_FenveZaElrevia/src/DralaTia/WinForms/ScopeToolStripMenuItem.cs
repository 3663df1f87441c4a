using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenveZa.ElreVia.DralaTia.WinForms
{
    /// <summary>
    /// Menu item that carries chart settings alongside its text; the constructors pass straight
    /// through to ToolStripMenuItem.
    /// </summary>
    public class ScopeToolStripMenuItem : ToolStripMenuItem
    {
        /// <summary>
        /// Set by the code that builds the menu; this class neither reads nor checks these values.
        /// </summary>
        public string ScopeName { get; set; }
        public int ScopeParam { get; set; }
        public bool ScopePaused { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:System.Windows.Forms.ToolStripMenuItem" /> class.</summary>
        public ScopeToolStripMenuItem()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:System.Windows.Forms.ToolStripMenuItem" /> class with the specified text.</summary>
        /// <param name="text">The text to display for this <see cref="T:System.Windows.Forms.ToolStripMenuItem" />. </param>
        public ScopeToolStripMenuItem(string text)
            : base(text)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:System.Windows.Forms.ToolStripMenuItem" /> class with the specified text and image.</summary>
        /// <param name="text">The text for this <see cref="T:System.Windows.Forms.ToolStripMenuItem" />.</param>
        /// <param name="image">The <see cref="T:System.Drawing.Image" /> associated with this <see cref="T:System.Windows.Forms.ToolStripMenuItem" />.</param>
        public ScopeToolStripMenuItem(string text, Image image)
            : base(text, image)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:System.Windows.Forms.ToolStripMenuItem" /> class with the specified text, image, and on-click event handler.</summary>
        /// <param name="text">The text for this <see cref="T:System.Windows.Forms.ToolStripMenuItem" />.</param>
        /// <param name="image">The <see cref="T:System.Drawing.Image" /> associated with this <see cref="T:System.Windows.Forms.ToolStripMenuItem" />.</param>
        /// <param name="onClick">The <see cref="T:System.EventHandler" /> to invoke when this <see cref="T:System.Windows.Forms.ToolStripMenuItem" /> is clicked.</param>
        public ScopeToolStripMenuItem(string text, Image image, EventHandler onClick)
            : base(text, image, onClick)
        {
        }
    }
}
