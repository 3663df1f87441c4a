/*
 * Turns every read-only cyclic link into a plain-text report once, when the painter is built, and
 * then prints that text page by page. The StringReader keeps its position between PrintPage calls,
 * so each page continues where the last one stopped. Each link's block holds its id and direction,
 * the non-empty mappings, then the timing and handler settings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

using _3S.ElreVia.Core.Printing;
using _3S.ElreVia.Utilities;

using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.OfflineCyclicData.Links;
using FenveZa.OfflineCyclicData.Links.Mappings;

namespace FenveZa.OfflineCyclicData.Editors.WinformsHost
{
    class CyclicLinkPrintPainter : IPrintPainter
    {
        /// <summary>
        /// The position advances with every page printed, so one painter prints the report once.
        /// </summary>
        private StringReader _reader;

        internal CyclicLinkPrintPainter(ILinkManager lm)
        {
            if (lm == null)
                throw new ArgumentNullException(nameof(lm));

            // The text is captured here, so changes made to the links later do not appear in the
            // report.
            var sb = new LStringBuilder();
            CyclicLinkPrintPainter.BuildString(sb,lm.GetReadOnlyLinks());
            this._reader = new StringReader(sb.ToString());
        }


        private static void BuildString(LStringBuilder sb, IEnumerable<ICyclicLink> links)
        {
            foreach (var lk in links)
            {
                // Example: a path of "Link1 (Drive2)" with the link name "Link1" becomes
                // "(Drive2)", and the outer parentheses are then trimmed to leave "Drive2".
                var tmpName = lk.FullDevicePathName.Replace(lk.LinkName + " ", "").Trim(new[] { '(', ')' });
                // Publish links are labelled as transmitters; every other direction is labelled as
                // a receiver.
                var suffix = lk.LinkDirection == LinkDirection.Publish  ? " (Transmitter - " + tmpName + ")" : " (Reciever - " + tmpName + ")";
                sb.AppendLine("Link ID: " + lk.LinkId + suffix); 

                sb.AppendLine(Environment.NewLine + "Mappings:" + Environment.NewLine);

                foreach (var lm in lk.Mappings)
                {
                    if (lm.Type == MappingType.Empty)
                        continue;
                    // A slot of 255 prints as "Self"; any other value prints as its number, for
                    // example 3 prints "3".
                    sb.AppendLine("Name: " + lm.Name +
                                  ", Menu: "+ lm.Menu +
                                  ", Parameter: " + lm.Param +
                                  ", Slot: " + (lm.Slot != 255 ? lm.Slot.ToString() : "Self"));
                }

                sb.AppendLine(Environment.NewLine + "Settings:" + Environment.NewLine);
                sb.AppendLine("Sample Period: " + lk.SamplePeriod + "ms");
                sb.AppendLine("Transport Address: " + lk.TransportAddress);
                sb.AppendLine("Timout Handler - Action: " + lk.TimeoutHandler.Action + ", Timeout: " + lk.TimeoutHandler.Timeout);
                sb.AppendLine("Late data handler - Action: " + lk.LateDataHandler.Action + Environment.NewLine);
            }
        }
        

        #region IPrintPainter Members

        public bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight)
        {
            // The prefixes passed here match the heading lines that BuildString writes.
            return PrintHelper.PrintPage(g, pageRect, out nConsumedHeight, this._reader, new string[] { "Link ID:", "Mappings:", "Settings:" });
        }

        #endregion
    }
}
