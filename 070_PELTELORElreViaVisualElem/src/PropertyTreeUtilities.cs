using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;
using _3S.ElreVia.Controls;
// using _3S.ElreVia.Controls.PropertyView; (host namespace that nothing here uses; the stand-in has no type in it)
using _3S.ElreVia.Core.LanguageModel;
// using _3S.ElreVia.Core.Variables; (host namespace that nothing here uses; the stand-in has no type in it)
// using _3S.ElreVia.Core.VisualElementModel; (host namespace that nothing here uses; the stand-in has no type in it)
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.ImagePool;
using _3S.ElreVia.LanguageModelUtilities;
// using _3S.ElreVia.ObjectManager; (host namespace that nothing here uses; the stand-in has no type in it)
using _3S.ElreVia.Utilities;
using _3S.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualPaintCommands;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
    internal static class PropertyTreeUtilities
    {
        /// <summary>
        /// Null children reach the Debug.Assert and, in release builds, throw on node.Item.
        /// </summary>
        private static void CollectCategoriesRecursive(IPropertyViewNode2 node, Dictionary<string, object> dictCategories)
        {
            System.Diagnostics.Debug.Assert(node != null);
            System.Diagnostics.Debug.Assert(dictCategories != null);

            // recursively collect all unique categories used under 'node'
            if (!string.IsNullOrEmpty(node.Item.Category))
            {
                // A category may hold several names joined by '|'. Each name is added separately
                // and empty parts are dropped.
                var catlist = node.Item.Category.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var cat in catlist)
                    dictCategories[cat] = null; // we don't need the value; just use the dictionary to get a unique list of keys
            }

            for (int i = 0; i < node.ChildCount; ++i)
                CollectCategoriesRecursive(node.GetChild(i) as IPropertyViewNode2, dictCategories);
        }
        /// <summary>
        /// Returns a category string which contains all categories of 'node' and its children. The categories are unique and sorted.
        /// </summary>
        /// <returns>string with categories seperated by pipe symbol|</returns>
        public static string GetCategoryCombinationOfAllChildren(IPropertyViewNode2 node)
        {
            if (node == null)
                throw new ArgumentNullException(nameof(node));

            var dictCategories = new Dictionary<string, object>();
            CollectCategoriesRecursive(node, dictCategories);

            var lstCategories = new List<string>(dictCategories.Count);
            lstCategories.AddRange(dictCategories.Keys);
            // Sorting makes the result independent of tree order. For example, children "B|A" and
            // "A" give "A|B".
            lstCategories.Sort();

            return string.Join("|", lstCategories.ToArray());
        }

        /// <summary>
        /// Overwrites the category of every descendant with the same string. An empty string is
        /// allowed, only null is rejected.
        /// </summary>
        internal static void AssignCategoryRecursively(IPropertyViewNode2 node, string stCategory)
        {
            if (node == null)
                throw new ArgumentNullException(nameof(node));

            if (stCategory == null)
                throw new ArgumentNullException(nameof(stCategory));

            node.Item.Category = stCategory;
            for (int i = 0; i < node.ChildCount; ++i)
                AssignCategoryRecursively(node.GetChild(i) as IPropertyViewNode2, stCategory);
        }
    }
}
