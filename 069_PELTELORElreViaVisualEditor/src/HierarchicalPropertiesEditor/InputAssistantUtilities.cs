/*
 * Converts Input Assistant results into one small item shape with a name, description and icon,
 * used to fill completion lists. Language-model identifier infos and Input Assistant items are
 * each wrapped, so names, comments and icons are read from the wrapped object on each property
 * access; identifier icons come from IconHelper. A separate helper flattens the items of several
 * categories into parallel icon, text and description arrays.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.InputAssistant;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using IntelliSenseItem = InputAssistantUtilities.IIntellisenseItem;

    /// <summary>
    /// A set of common object used by all forms of intellisense using the Input Assistent.
    /// </summary>
    internal abstract class InputAssistantUtilities
    {
        /// <summary>
        /// Answer to the callback given to the intellisense control.
        /// </summary>
        internal static void GetIntellisenseCallbackHelperOutput(IInputAssistantCategory[] categories, int nProjectHandle, Guid guidObject, 
            out Icon[] icons, out string[] texts, out string[] descriptions)
        {
            // Outputs start as null, so an empty category array leaves all three arrays null
            // rather than empty.
            icons = null;
            texts = null;
            descriptions = null;

            // categories must not be null, since reading Length on null throws.
            if (categories.Length == 0)
                 return;

            // Items of all categories are concatenated in category order, each queried with
            // structured view off; the list is built once, so the categories are not queried again
            // for each of the three arrays below.
            var inputAssistantItems = categories.SelectMany(cat => cat.GetItems(false, nProjectHandle, guidObject)).ToList();
            // The arrays are parallel: index i in each describes the same item.
            icons = inputAssistantItems.Select(item => item.Icon).ToArray();
            texts = inputAssistantItems.Select(item => item.Name).ToArray();
            descriptions = inputAssistantItems.Select(item => item.Name).ToArray();
        }

        #region converting helpers
        /// <summary>
        /// A null input gives an empty list rather than null, so callers can project the result
        /// directly.
        /// </summary>
        internal static List<IntelliSenseItem> BuildIntellisensItems(IIdentifierInfo[] iis)
        {
            if (iis == null)
                return new List<IntelliSenseItem>();

            // convert to InputAssistent IntellisenseItems
            List<IntelliSenseItem> toReturn = new List<IntelliSenseItem>(iis.Length);
            // Each identifier becomes exactly one wrapper; a null element throws in the wrapper
            // constructor.
            foreach (IIdentifierInfo ii in iis)
                toReturn.Add(new IdentifierInfoIntellisenseItem(ii));

            return toReturn;
        }

        /// <summary>
        /// Wrapper class that exposes the IIdentifierInfo given to the constructor
        /// as an IntellisenseItem
        /// </summary>
        private class IdentifierInfoIntellisenseItem : IntelliSenseItem
        {
            private readonly IIdentifierInfo _identInfo;
            public IdentifierInfoIntellisenseItem(IIdentifierInfo ident)
            {
                _identInfo = ident ?? throw new ArgumentNullException("ident");
            }
            public string Name
            {
                get { return _identInfo.Name; }
            }
            public string Description
            {
                // A missing comment becomes an empty string, so descriptions are never null.
                get { return _identInfo.Comment ?? string.Empty; }
            }
            public Icon Icon
            {
                // Computed on every read, and for signatures this runs IconHelper's project and
                // object lookups each time.
                get { return IconHelper.GetIcon(_identInfo); }
            }
        }


        /// <summary>
        /// Only items that also implement IInputAssistantItem2 are kept, because the wrapper needs
        /// their Comment and Icon; for example, three items of which one lacks it give two entries.
        /// </summary>
        internal static List<IntelliSenseItem> BuildIntellisensItems(IInputAssistantItem[] ias)
        {
            if (ias == null)
                return new List<IntelliSenseItem>();

            // convert to InputAssistent IntellisenseItems
            List<IntelliSenseItem> toReturn = new List<IntelliSenseItem>(ias.Length);
            foreach (IInputAssistantItem ia in ias)
            {
                if (ia is IInputAssistantItem2)
                    toReturn.Add(new InputAssistantItemIntellisenseItem(ia as IInputAssistantItem2));
            }

            return toReturn;
        }

        /// <summary>
        /// Wrapper class that exposes the IInputAssistantItem2 given to the constructor
        /// as an IntellisenseItem
        /// </summary>
        private class InputAssistantItemIntellisenseItem : IntelliSenseItem
        {
            private readonly IInputAssistantItem2 _item;
            public InputAssistantItemIntellisenseItem(IInputAssistantItem2 item)
            {
                // Null is rejected here; the caller's type test already excludes null items.
                _item = item ?? throw new ArgumentNullException("item");
            }
            public string Name
            {
                get { return _item.Name; }
            }
            public string Description
            {
                get { return _item.Comment ?? string.Empty; }
            }
            public Icon Icon
            {
                get { return _item.Icon; }
            }
        }
        /// <summary>
        /// The shape every wrapper exposes; the editor's completion code reads these three members
        /// into parallel arrays.
        /// </summary>
        internal interface IIntellisenseItem
        {
            string Name { get; }
            string Description { get; }
            Icon Icon { get; }
        }

        #endregion
    }
}
