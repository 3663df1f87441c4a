using _3S.ElreVia.Core.Printing;
using _3S.ElreVia.Utilities;
using FenveZa.MachineControlStudio.Common.Helpers;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace FenveZa.Elrevia.Plugins.CustomMenus
{
    /// <summary>
    /// This is the class that "draws" the new document to a set of print rows
    /// This does not really "draw" - it prepares the data by putting it in row form
    /// from a text form
    /// </summary>
    class CustomMenusPrintPainter : IPrintPainter
    {
        internal CustomMenusPrintPainter(ICustomMenuCollections cmc)
        {
            if (cmc == null)
            {
                throw new ArgumentNullException(nameof(cmc));
            }
            LStringBuilder sb = new LStringBuilder();
            BuildString(sb, cmc.MenuCollectionsList);
            _reader = new StringReader(sb.ToString());
        }

        // A stream reader for the generated tool string.
        // This is the mechanism by which we allow the Elrevia print machinery to read the menu first.
        private StringReader _reader;
        // This will provide a nice looking "tab" between items
        private const string itemSpacer = "     ";

        #region IPrintPainter Members

        // This takes the print text and copies it to the print surface.
        public bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight)
        {
            // The "Menu Number:" marker is handed to the print helper together with the generated
            // text.
            return PrintHelper.PrintPage(g, pageRect, out nConsumedHeight, _reader, new string[] { "Menu Number:" });
        }

        // Here we build the text and make sure that we respect the newlines that we put in for format docs etc
        private void BuildString(LStringBuilder sb, List<ICustomMenuCollection> customMenus)
        {
            // For each collection text...
            foreach (ICustomMenuCollection cmColl in customMenus)
            {
                // ... for each menu in that collection...
                foreach (ICustomMenu cm in cmColl.MenusList)
                {
                    // The DDF for the WPU01/02 panels are bugged, if there are no hmi parameters defined then don't add a
                    // menu definition
                    if (cm.ParametersList?.Count > 0)
                    {
                        // Each menu starts with a header line followed by a blank line, so each
                        // section in the printed text begins at a "Menu Number:" line.
                        sb.AppendLine("Menu Number: " + cm.MenuNumber + itemSpacer + "Menu Name: " + cm.MenuName + Environment.NewLine);
                        // ... for each cm entry in the menu...
                        foreach (KeyValuePair<int, ICustomParameter> cmEntry in cm.ParametersList)
                        {
                            sb.AppendLine("Parameter Name: " + cmEntry.Value.ParameterName);
                            sb.AppendLine("Storage Type: " + cmEntry.Value.StorageTypeViaString);
                            sb.AppendLine("Data Type: " + cmEntry.Value.DataTypeViaString);
                            sb.AppendLine("Unit: " + cmEntry.Value.UnitsViaString);
                            sb.AppendLine("Minimum: " + cmEntry.Value.MinValue.ToString());
                            sb.AppendLine("Maximum: " + cmEntry.Value.MaxValue.ToString());
                            sb.AppendLine("Decimal Places: " + cmEntry.Value.DecimalPlaces.ToString());
                            // Caption and tooltip lines are left out when they are null or empty,
                            // so the listing shows only fields that are set.
                            if (cmEntry.Value.Caption?.Length > 0)
                            {
                                sb.AppendLine("Caption: " + cmEntry.Value.Caption);
                            }

                            if (cmEntry.Value.Tooltip?.Length > 0)
                            {
                                sb.AppendLine("Tooltip: " + cmEntry.Value.Tooltip);
                            }
                            // AppendLine of a newline leaves a blank line between parameters.
                            sb.AppendLine(Environment.NewLine);

                        }
                    }
                }
            }

            // Remove the very last '\n' if the last char in the builder is a '\n' as it will add extra spaces
            if (sb.Length > 0 && sb[sb.Length - 1] == '\n')
            {
                // Only the single final character is removed; any blank lines before it are kept.
                sb.Remove(sb.Length - 1, 1);
            }
        }

        #endregion
    }
}
