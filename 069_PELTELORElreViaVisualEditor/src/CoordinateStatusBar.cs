using System.Drawing;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Views;
// using _3S.ElreVia.Core.VisualStyles; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Status field which shows the mouse position of the active visual editor.
    /// </summary>
    [TypeGuidAttribute("{2543EC53-3CA4-4036-8299-8294AAAA799C}")]
    public class CoordinateStatusBar : ITextStatusField
    {
        #region Properties ITextStatusField implementation

        /// <summary>
        /// Returns the default width.
        /// </summary>
        public int Width
        {
            get
            {
                // Fixed width in pixels.
                return 240;
            }
        }

        /// <summary>
        /// Returns the double click command.
        /// </summary>
        public ICommand DoubleClickCommand
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the back color.
        /// </summary>
        public Color BackColor
        {
            get
            {
                return Color.Transparent;
            }
        }

        /// <summary>
        /// Returns the fore color.
        /// </summary>
        public System.Drawing.Color ForeColor
        {
            get
            {
                return SystemColors.ControlText;
            }
        }

        /// <summary>
        /// Returns whether the field is visible or not.
        /// </summary>
        public bool Visible
        {
            get
            {
                // Shown only while a visual editor, plain or compound, is the active view.
                if (APEnvironment.Engine.Frame != null)
                {
                    if (APEnvironment.Engine.Frame.ActiveView is VisualEditor || APEnvironment.Engine.Frame.ActiveView is CompoundVisualEditor)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the text to display.
        /// </summary>
        public string Text
        {
            get
            {
                if (APEnvironment.Engine.Frame != null)
                {
                    if (APEnvironment.Engine.Frame.ActiveView != null)
                    {
                        if (APEnvironment.Engine.Frame.ActiveView is CompoundVisualEditor)
                        {
                            // The compound editor is checked first and its inner VisualEditor
                            // supplies the position text.
                            return ((VisualEditor)((CompoundVisualEditor)APEnvironment.Engine.Frame.ActiveView).VisualEditor).MousePositionString;
                        }
                        if (APEnvironment.Engine.Frame.ActiveView is VisualEditor)
                        {
                            return ((VisualEditor)APEnvironment.Engine.Frame.ActiveView).MousePositionString;
                        }
                    }
                }
                return string.Empty;
            }
        }
        #endregion Properties ITextStatusField implementation
    }
}
