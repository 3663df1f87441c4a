/*
 * Names the message category under which network data messages are listed; it has no icon.
 */
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;
using System.Drawing;

namespace FenveZa.OfflineCyclicData.Messages
{
    [TypeGuid("{D6B37D55-7CE6-42F9-8401-17705FC5DA7B}")]
    internal class CyclicMessageCategory : IMessageCategory
    {
        public Icon Icon { get { return null; } }

        public string Text { get { return "Network Data"; } }
    }
}
