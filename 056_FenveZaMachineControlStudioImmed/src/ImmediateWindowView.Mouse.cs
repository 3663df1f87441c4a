namespace FenveZa.MachineControlStudio.ImmediateWindow
{
    using System.Windows;
    using System.Windows.Input;

    public sealed partial class ImmediateWindowView
    {
        /// <summary>
        /// The position of a mouse event of the text editor (the sender) in this view's
        /// coordinates, where the host shows the context menu.
        /// </summary>
        private System.Drawing.Point TranslateMouseLocation(object sender, MouseButtonEventArgs e)
        {
            var element = (UIElement)sender;
            Point screen = element.PointToScreen(e.GetPosition(element));
            return this.PointToClient(new System.Drawing.Point((int)screen.X, (int)screen.Y));
        }
    }
}
