/*
 * A message category that implements the core IMessageCategory interface directly. Its display
 * text comes from Strings.TripMessageCategory, and it supplies no icon.
 */
using _3S.ElreVia.Core.Components;
using System.Drawing;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Commands.AddObject;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Messages
{
    [TypeGuid("{4C1ADCBF-B3B4-4CC2-968A-C2530BE3A2A9}")]
    public class TripMessageCategory : _3S.ElreVia.Core.Messages.IMessageCategory
    {
        #region IMessageCategory Members

        public string Text
        {
            get { return Strings.TripMessageCategory; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        #endregion
    }
}
