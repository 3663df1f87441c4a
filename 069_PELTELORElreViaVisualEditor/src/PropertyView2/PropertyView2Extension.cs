/*
 * Supplies custom renderers and editors for property view items, chosen by item type and Tag. Font
 * items get NamedFontRenderer and a font editor, access-rights items get user-management controls,
 * text-list and image-pool items get drop-down choice editors, and default items tagged
 * "TheElementType" get a frame element type control. The Wrap methods then decorate the given
 * renderer or editor with a constant-or-expression wrapper when the item asks for one, either
 * through a ConstantWithOptionalExpressionType Tag or a "ConstantOrExpression" entry in its
 * IPropertyViewItem3 Tags. Null is returned when no case applies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.PropertyView;
using _3S.ElreVia.PropertyView2;
using PELTELOR.ElreVia.VisualEditor.PropertyViewCommon;
using _3S.ElreVia.VisualElem;
using VisualElem = _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.PropertyView2
{
   [TypeGuid("{3AD3299A-3510-44F1-9345-D1502DFE2B81}")]
   public class PropertyView2Extension : IPropertyView2Extension
   {
      public ITreeTableViewRenderer CreateTreeTableViewRenderer(IPropertyViewItem item)
      {
         switch (item.Type)
         {
            case PropertyViewType.Font:
               // Only font items whose Tag is a named-font list get the custom renderer; other
               // font items fall through to null.
               if (item.Tag is IEnumerable<INamedFontDescription>)
               {
                  return NamedFontRenderer.Singleton;
               }
               break;

            case PropertyViewType.AccessRights:
               return new UserManagementRenderer();

            case PropertyViewType.Default:
               // Equals is called on the Tag, so a string Tag matches by content.
               if (item.Tag != null && item.Tag.Equals("TheElementType"))
               {
                  return new FrameElementTypeRendererEditor();
               }
               break;
         }


         return null;
      }

      private bool HasConstantOrExpression(IPropertyViewItem item)
      {
         return (item.Tag is ConstantWithOptionalExpressionType || 
                 (item is IPropertyViewItem3 && ((IPropertyViewItem3)item).Tags.ContainsKey("ConstantOrExpression")) );
      }
      /// <summary>
      /// The Tags entry takes precedence over the Tag; if neither holds the constant type, the cast
      /// of Tag throws, so callers check HasConstantOrExpression first.
      /// </summary>
      private ConstantWithOptionalExpressionType GetConstantWithOptionalExpressionType(IPropertyViewItem item)
      {
         if (item is IPropertyViewItem3 && ((IPropertyViewItem3)item).Tags.ContainsKey("ConstantOrExpression"))
            return (ConstantWithOptionalExpressionType)((IPropertyViewItem3)item).Tags["ConstantOrExpression"];
         else
            return (ConstantWithOptionalExpressionType)item.Tag;
      }

      //Application for VisualElem.ConstantWithOptionalExpression
      public void WrapTreeTableViewRenderer(IPropertyViewItem item, ref ITreeTableViewRenderer renderer)
      {
         // Replaces the caller's renderer with a wrapper around it; items without the constant
         // marker keep their renderer.
         if (HasConstantOrExpression(item))
         {
            var constantType = GetConstantWithOptionalExpressionType(item);
            renderer = new GenericPropertyViewRendererWrapperConstantWithOptionalExpression(renderer, constantType);
         }
      }

      //Application for VisualElem.ConstantWithOptionalExpression
      public Boolean UseConstantTreeTableViewEditor(IPropertyViewItem item)
      {
         // Through the Tag, only the Constant value counts, and only when the editor factory can
         // build constant editors; a Tags entry qualifies whatever its value or factory.
         if (item.Tag is ConstantWithOptionalExpressionType && 
             (ConstantWithOptionalExpressionType)item.Tag == ConstantWithOptionalExpressionType.Constant &&
             item.EditorFactory is IConstantWithOptionalExpressionFactory)
         {
            return true;
         }
         if (item is IPropertyViewItem3 && ((IPropertyViewItem3)item).Tags.ContainsKey("ConstantOrExpression"))
         {
            return true;
         }
         return false;
      }

      ITreeTableViewEditor CreateNamedFontEditor(IPropertyViewItem item, IEnumerable<INamedFontDescription> namedFonts)
      {
         Guard.NotNull(namedFonts, "namedFonts");
         object fonts = null;

         if (item is IPropertyViewItem3)
         {
            ((IPropertyViewItem3)item).Tags.TryGetValue("FontAndColorConstaint", out fonts);
         }

         // Target fonts and colors come from the "FontAndColorConstaint" Tags entry, an ArrayList
         // with the IVisualTargetFonts first and optionally a Color array second. Any other
         // element count yields no editor, and elements of the wrong type become null through the
         // as casts.
         if (fonts != null && fonts is ArrayList)
         {
            ArrayList colorAndfonts = fonts as ArrayList;
            if (colorAndfonts.Count == 1)
            {
               return new NamedFontEditor(namedFonts, colorAndfonts[0] as IVisualTargetFonts, null);
            }
            if (colorAndfonts.Count == 2)
            {
               return new NamedFontEditor(namedFonts, colorAndfonts[0] as IVisualTargetFonts, colorAndfonts[1] as Color[]);
            }
            return null;
         }
         else
         {
            // Without that entry the editor opens the standard font dialog.
            return new NamedFontEditor(namedFonts);
         }
      }

      ITreeTableViewEditor CreateFontEditor(IPropertyViewItem item)
      {
         // A named-font list in Tag leads to NamedFontEditor; an ArrayList Tag with one or two
         // entries, laid out as above, leads to TargetFontTreeTableViewEditor; anything else gives
         // null.
         IEnumerable<INamedFontDescription> namedFonts = item.Tag as IEnumerable<INamedFontDescription>;

         if (namedFonts != null)
         {
            return CreateNamedFontEditor(item, namedFonts);
         }

         if (item.Tag != null && item.Tag is ArrayList)
         {
            ArrayList colorAndfonts = item.Tag as ArrayList;
            if (colorAndfonts.Count == 1)
            {
               return new TargetFontTreeTableViewEditor(colorAndfonts[0] as IVisualTargetFonts, null);
            }
            if (colorAndfonts.Count == 2)
            {
               return new TargetFontTreeTableViewEditor(colorAndfonts[0] as IVisualTargetFonts, colorAndfonts[1] as Color[]);
            }
         }
         return null;
      }

      public ITreeTableViewEditor CreateTreeTableViewEditor(IPropertyViewItem item)
      {
         switch (item.Type)
         {
            case PropertyViewType.Font:
               return CreateFontEditor(item);

            case PropertyViewType.TextList:
               var listIDandNames = DynamicTextListProvider.GetDynamicTextLists();

               // No editor is created when no text lists exist; otherwise an empty first entry
               // lets the user pick an empty value.
               if (listIDandNames.Count > 0)
               {
                  listIDandNames.Insert(0, String.Empty);
                  // -1 and Guid.Empty mean no project object, in which case the editor skips its
                  // variable lookup.
                  int nProjectHandle = -1;
                  Guid objGuid = Guid.Empty;

                  var tupleProjHandleObjGuid = item.Tag as Tuple<int,Guid>;
                  if (tupleProjHandleObjGuid != null)
                  {
                     nProjectHandle = tupleProjHandleObjGuid.Item1;
                     objGuid = tupleProjHandleObjGuid.Item2;
                  }

                  // Sorted and quoted: entries are wrapped in apostrophes, and typed text may be
                  // resolved to a list entry or a variable.
                  return new ExtendedStringChoiceTreeTableViewEditor(listIDandNames, true, true, nProjectHandle, objGuid);
               }

               break;

            case PropertyViewType.ImagePoolEntry:
               var imagePools = DynamicImagePoolListProvider.GetDynamicImagePools();

               if (imagePools.Count > 0)
               {
                  imagePools.Insert(0, String.Empty);
                  // Like text lists but unsorted, quoted, and without variable lookup.
                  return new StringChoiceTreeTableViewEditor(imagePools, true);
               }

               break;

            case PropertyViewType.AccessRights:
               Guid ownerGUID = Guid.Empty;

               // if tag of the PropertyViewItem has IUserManagementTag-Interface
               // bind the ownerGUID to the editor
               if (item.Tag != null && item.Tag is IUserManagementTag)
               {
                  ownerGUID = (item.Tag as IUserManagementTag).OwnerGuid;
               }

               return new AccessRightsEditor(ownerGUID);

            case PropertyViewType.Default:
               if (item.Tag != null && item.Tag.Equals("TheElementType"))
               {
                  return new FrameElementTypeRendererEditor();
               }
               break;
         }

         return null;
      }

      public void WrapTreeTableViewEditor(IPropertyViewItem item, Boolean constantEditor, ref ITreeTableViewEditor editor)
      {
         // Takes the constant type from the Tags entry first, then from Tag, whose cast throws if
         // it does not hold the constant type. The wrapper gets the factory only if it implements
         // IConstantWithOptionalExpressionFactory, otherwise null.
         if (constantEditor == true)
         {
            ConstantWithOptionalExpressionType constantType;

            var item3 = item as IPropertyViewItem3;
            if (item3 != null && item3.Tags.ContainsKey("ConstantOrExpression"))
            {
               constantType = (ConstantWithOptionalExpressionType)item3.Tags["ConstantOrExpression"];
            }
            else
            {
               constantType = (ConstantWithOptionalExpressionType)item.Tag;
            }

            editor = new GenericPropertyViewEditorWrapperConstantWithOptionalExpression(editor, item.Type, constantType, 
                                                                                        item.EditorFactory as IConstantWithOptionalExpressionFactory);
         }
      }
   }
}
