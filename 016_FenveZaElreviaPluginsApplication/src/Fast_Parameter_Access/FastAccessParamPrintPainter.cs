/*
 * Turns a fast-access parameter list into printable text. The constructor formats every parameter
 * definition as one line up front and wraps the result in a StringReader. Each PrintPage call
 * hands that same reader to PrintHelper, so the reading position carries over from page to page.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using FenveZa.MachineControlStudio.Common.Helpers;
using _3S.ElreVia.Core.Printing;
using _3S.ElreVia.Utilities;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Fast_Parameter_Access
{
    internal class FastAccessParamPrintPainter : IPrintPainter
    {
        private StringReader _reader;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="faplo">The faplo.</param>
        /// <exception cref="System.ArgumentNullException">faplo</exception>
        internal FastAccessParamPrintPainter(IFastAccessParameterListObject faplo)
        {
            if (faplo is null) { throw new ArgumentNullException("faplo"); }

            LStringBuilder sb = new LStringBuilder();
             BuildString(sb, faplo.ParametersList);

            _reader = new StringReader(sb.ToString());
        }
        private static void BuildString(LStringBuilder sb, ReadOnlyCollection<IFastAccessParameterDefinition> items)
        {
            // A null list yields an empty string, so the printout has no lines.
            if (!(items is null))
            {
                foreach (FastAccessParameterDefinition item in items)
                {
                    // Menu is zero-padded to two digits and Parameter to three, so Menu 5 and
                    // Parameter 12 give the line M05.P012.
                    sb.AppendLine("M" + item.Menu.ToString("D2") + ".P" + item.Parameter.ToString("D3"));
                }
            }
        }
        /// <summary>
        /// Prints the page.
        /// </summary>
        /// <param name="g">The g.</param>
        /// <param name="pageRect">The page rect.</param>
        /// <param name="nConsumedHeight">Height of the n consumed.</param>
        public bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight)
        {
            return PrintHelper.PrintPage(g, pageRect, out nConsumedHeight, _reader);
        }
    }
}
