/*
 * Property-view extension that supplies custom renderers and editors for font, user-management,
 * dynamic text and image, and element-type properties. It also wraps existing renderers and
 * editors for properties that can hold a constant or an optional expression. Each Create method
 * switches on the item's type and Tag and returns null when it has nothing special to offer. A
 * ConstantWithOptionalExpressionType is looked up first in the item's Tags under
 * "ConstantOrExpression" and otherwise taken from the item's Tag. The same lookup drives both
 * WrapTreeTableViewRenderer and WrapTreeTableViewEditor.
 */
using System;
using System.Collections.Generic;
using Drawing = System.Drawing;

using System.Collections;

using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.PropertyView;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.VisualElem;
using VisualElem = _3S.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualEditor.PropertyViewCommon;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.PropertyView
{
    [TypeGuid("{C2168A4E-61BD-4806-BB97-F38D1B7AAE99}")]
    public class PropertyViewExtension : IPropertyViewExtension
    {
        #region IPropertyViewExtension Members

        public object CreateTreeTableViewRenderer(IPropertyViewItem item)
        {
            switch (item.Type)
            {
                case (PropertyViewType.Font):
                    // Only font items whose Tag lists named fonts get the shared
                    // NamedFontRenderer; other font items fall through to null.
                    if (item.Tag is IEnumerable<INamedFontDescription>)
                    {
                        return NamedFontRenderer.Singleton;
                    }
                    break;
                case(PropertyViewType.UserManagement):
                    return new UserManagementRenderer();
                case(PropertyViewType.String):
                    // The Tag is compared with Equals, so any Tag equal to the string
                    // "TheElementType" selects the element-type control, which serves as both
                    // renderer and editor.
                    if (item.Tag != null && item.Tag.Equals("TheElementType"))
                    {
                        return new FrameElementTypeRendererEditor();
                    }
                    break;

            }

            return null;
        }

        /// <summary>
        /// True when the Tag itself is a ConstantWithOptionalExpressionType or the item carries a
        /// "ConstantOrExpression" entry in its Tags.
        /// </summary>
        bool HasConstantOrExpression(_3S.ElreVia.PropertyView.IPropertyViewItem item)
        {
            if( item.Tag is VisualElem.ConstantWithOptionalExpressionType)
                return true;

            IPropertyViewItem3 item3 = item as IPropertyViewItem3;
            if (item3 != null && item3.Tags.ContainsKey("ConstantOrExpression"))
                return true;

            return false;
        }

        /// <summary>
        /// The Tags entry takes precedence over Tag; the value found must be a
        /// ConstantWithOptionalExpressionType, or the cast throws.
        /// </summary>
        VisualElem.ConstantWithOptionalExpressionType GetConstantWithOptionalExpressionType(_3S.ElreVia.PropertyView.IPropertyViewItem item)
        {
            IPropertyViewItem3 item3 = item as IPropertyViewItem3;
            if (item3 != null && item3.Tags.ContainsKey("ConstantOrExpression"))
                return (VisualElem.ConstantWithOptionalExpressionType)(item3.Tags["ConstantOrExpression"]);

            return (VisualElem.ConstantWithOptionalExpressionType)item.Tag;
        }

        public void WrapTreeTableViewRenderer(IPropertyViewItem item, ref Object renderer)
        {
            if (HasConstantOrExpression(item))
            {
                VisualElem.ConstantWithOptionalExpressionType type = GetConstantWithOptionalExpressionType(item);

                // The old renderer is replaced by the wrapper and is used only through it; a
                // renderer that is not an ITreeTableViewRenderer is passed on as null.
                renderer = new GenericPropertyViewRendererWrapperConstantWithOptionalExpression(renderer as ITreeTableViewRenderer, type);
            }
        }

        public bool UseConstantTreeTableViewEditor(IPropertyViewItem item)
        {
            // Through the Tag, the constant editor applies only when the type is the zero value
            // and the editor factory implements IConstantWithOptionalExpressionFactory. A non-zero
            // Tag type therefore gets a wrapped renderer but no constant editor.
            if (item.Tag is VisualElem.ConstantWithOptionalExpressionType &&
                ((VisualElem.ConstantWithOptionalExpressionType)item.Tag) == (VisualElem.ConstantWithOptionalExpressionType)0 &&
                item.EditorFactory is VisualElem.IConstantWithOptionalExpressionFactory)
                return true;


            IPropertyViewItem3 item3 = item as IPropertyViewItem3;
            // A "ConstantOrExpression" entry in Tags switches the constant editor on whatever its
            // value and factory.
            if (item3 != null && item3.Tags.ContainsKey("ConstantOrExpression"))
                return true;

            return false;
        }

        public object CreateTreeTableViewEditor(_3S.ElreVia.PropertyView.IPropertyViewItem item)
        {
            switch (item.Type)
            {
                case (PropertyViewType.Font):
                    {
                        IEnumerable<VisualElem.INamedFontDescription> namedFonts =
                            item.Tag as IEnumerable<VisualElem.INamedFontDescription>;
                        if (namedFonts != null)
                        {
                            // An optional constraint list under Tags gives target fonts at index 0
                            // and, when present, colors at index 1.
                            object fontAndColorConstraint = null;

                            if (item is IPropertyViewItem3)
                                ((IPropertyViewItem3)item).Tags.TryGetValue("FontAndColorConstaint", out fontAndColorConstraint);

                            if (fontAndColorConstraint != null && fontAndColorConstraint is System.Collections.ArrayList)
                            {
                                ArrayList arrayList = fontAndColorConstraint as ArrayList;
                                // Only lists with one or two entries yield an editor; any other
                                // count ends with null.
                                if (arrayList.Count == 1)
                                    return new NamedFontEditor(namedFonts, arrayList[0] as IVisualTargetFonts, null);
                                else if (arrayList.Count == 2)
                                    return new NamedFontEditor(namedFonts, arrayList[0] as IVisualTargetFonts, arrayList[1] as Drawing.Color[]);
                            }
                            else
                                return new NamedFontEditor(namedFonts);
                        }
                        else if (item.Tag != null && item.Tag is ArrayList)
                        {
                            // A Tag that is an ArrayList without named fonts opens the target font
                            // dialog directly; it must also hold one or two entries.
                            ArrayList arrayList = item.Tag as ArrayList;
                            if (arrayList.Count == 1)
                                return new TargetFontTreeTableViewEditor(arrayList[0] as IVisualTargetFonts, null);
                            else if (arrayList.Count == 2)
                                return new TargetFontTreeTableViewEditor(arrayList[0] as IVisualTargetFonts, arrayList[1] as Drawing.Color[]);
                        }
                    }
                    break;
                case (PropertyViewType.DynamicText):

                    ArrayList dynamics = DynamicTextListProvider.GetDynamicTextLists();
                    if (dynamics.Count > 0)
                    {
                        // The choice list starts with an empty string ahead of the provided
                        // entries; with no entries the item gets no editor.
                        dynamics.Insert(0, string.Empty);
                        return new StringChoiceTreeTableViewEditor(dynamics, true, true);
                    }

                    break;
                case (PropertyViewType.DynamicImage):
                    ArrayList dynamicImages = DynamicImagePoolListProvider.GetDynamicImagePools();
                    if (dynamicImages.Count > 0)
                    {
                        dynamicImages.Insert(0, string.Empty);
                        return new StringChoiceTreeTableViewEditor(dynamicImages);
                    }
                    break;
                case (PropertyViewType.UserManagement):
                    // Without a user-management Tag, the editor gets Guid.Empty as owner.
                    Guid ownerGuid = Guid.Empty;
                    if (item.Tag != null && item.Tag is VisualElem.IUserManagementTag)
                        ownerGuid = (item.Tag as VisualElem.IUserManagementTag).OwnerGuid;

                    return new AccessRightsEditor(ownerGuid);
                case (PropertyViewType.String):
                    if (item.Tag != null && item.Tag.Equals("TheElementType"))
                    {
                        return new FrameElementTypeRendererEditor();
                    }
                    break;
            }
            return null;
        }

        public void WrapTreeTableViewEditor(IPropertyViewItem item, bool constantEditor, ref Object editor)
        {
            // When constantEditor is false the editor is left unchanged.
            if (constantEditor)
            {
                VisualElem.ConstantWithOptionalExpressionType type;

                IPropertyViewItem3 item3 = item as IPropertyViewItem3;
                // Same lookup order as GetConstantWithOptionalExpressionType: the Tags entry
                // first, then the Tag, which must then hold the type.
                if (item3 != null && item3.Tags.ContainsKey("ConstantOrExpression"))
                    type = (VisualElem.ConstantWithOptionalExpressionType)(item3.Tags["ConstantOrExpression"]);
                else
                    type = (VisualElem.ConstantWithOptionalExpressionType)item.Tag;

                // The factory is passed as null when EditorFactory does not implement
                // IConstantWithOptionalExpressionFactory.
                editor = new GenericPropertyViewEditorWrapperConstantWithOptionalExpression(
                    editor as ITreeTableViewEditor, item.Type,
                    type, item.EditorFactory as VisualElem.IConstantWithOptionalExpressionFactory);
            }
        }

        #endregion
    }
}
