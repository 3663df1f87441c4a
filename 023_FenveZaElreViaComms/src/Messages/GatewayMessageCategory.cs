namespace FenveZa.ElreVia.Comms.Messages
{
    using System.Drawing;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.Messages;

    /// <summary>
    /// Gateway Message Category.
    /// </summary>
    [TypeGuidAttribute("{F072BBFE-C2FE-4C54-99C8-A2AD20F2A90B}")]
    public class GatewayMessageCategory : IMessageCategory
    {
        #region IMessageCategory Members

        /// <summary>
        /// Gets the Text.
        /// </summary>
        public string Text
        {
            // This fixed text is the category name shown for gateway scan messages.
            get { return "Gateway Scan"; }
        }

        /// <summary>
        /// Gets the Icon.
        /// </summary>
        public Icon Icon
        {
            // No icon is supplied for this category.
            get { return null; }
        }

        #endregion
    }
}
