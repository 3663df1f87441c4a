// Stand-in for the host platform: a product's look of a view (OEM customization "Frame"/"ViewAppearance").
using System.Drawing;

namespace _3S.ElreVia.Core.Views
{
    public delegate void ViewAppearanceDelegate(IView view, out string stCaption, out string stDescription, out Icon smallIcon, out Icon largeIcon);
}
