/*
 * Signature for creating and adding a message from text; every other argument is optional and
 * defaults to NormalText and Severity.Text.
 */
using System;
using _3S.ElreVia.Core.Messages;

namespace ELREVIA.ZALDETOR.Connector.Plugin.UI
{
    internal delegate ZALDETORMessage CreateAndAddMessageDelegate(string text, int? projectHandle = null, Guid? objectGuid = null, ZALDETORMessage.ColorFor colorFor = ZALDETORMessage.ColorFor.NormalText, Severity severity = Severity.Text, Action<ZALDETORMessage> handler = null);
}
