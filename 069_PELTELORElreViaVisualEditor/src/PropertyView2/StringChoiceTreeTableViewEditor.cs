/*
 * Edits a string cell with an editable drop-down. The constructor copies the choices once,
 * optionally wrapping each non-blank one in apostrophes; BeginEdit fills a ComboBox from them and
 * preselects the entry whose text equals the cell value; AcceptEdit returns the chosen entry or,
 * for typed text, whatever GetTextListOrVariable makes of it. The extended subclass overrides that
 * hook to keep names of known variables unquoted and to return the quoted form of typed names that
 * match a listed entry.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.PropertyView2;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.PropertyView2
{
   public class StringChoiceTreeTableViewEditor : ITreeTableViewEditor
   {
      /// <summary>
      /// When true, choices are stored with surrounding apostrophes and typed text is matched in
      /// that form.
      /// </summary>
      protected readonly bool _bResultWithApostrophe;
      /// <summary>
      /// Holds the prepared choices; the subclass also searches it when resolving typed text.
      /// </summary>
      protected readonly ArrayList _items = new ArrayList();
      private readonly bool _bSorted;

      public StringChoiceTreeTableViewEditor(ICollection items, bool bResultWithApostrophe = true, bool bSorted = false)
      {
         _bResultWithApostrophe = bResultWithApostrophe;
         // AddComboboxItems reads _bResultWithApostrophe, so that field must be set before the
         // call.
         AddComboboxItems(items);
         _bSorted = bSorted;
      }

      public Control BeginEdit(ITreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
      {
         if (node == null)
            throw new ArgumentNullException("node");

         ITreeTableView view = node.View;
         if (view == null)
            throw new ArgumentException("The node is not associated with a view.");

         ComboBox comboBox = new ComboBox();
         comboBox.BackColor = view.BackColor;
         comboBox.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.ValueRectangle);

         // DropDown style lets the user type a value outside the list, which AcceptEdit then
         // resolves.
         comboBox.DropDownStyle = ComboBoxStyle.DropDown;
         comboBox.Font = view.Font;
         comboBox.ForeColor = view.ForeColor;
         comboBox.IntegralHeight = true;
         comboBox.Sorted = _bSorted;

         // The cell value must be a string or null; it is compared with each item's converted
         // text.
         String stConvertedStringOfValue = (String)node.CellValues[nColumnIndex];
         int nSelPos = 0;

         String stItemToSelect = String.Empty;
         int nPosition = 0;
         foreach (Object item in _items)
         {
            String stConvertedStringOfItem = ConvertToString(item);
            // If several items match, the last one wins.
            if (stConvertedStringOfItem.Equals(stConvertedStringOfValue)) // result: nSelPos = nPosition
            {
               nSelPos = nPosition;
               stItemToSelect = stConvertedStringOfItem;
            }

            comboBox.Items.Add(stConvertedStringOfItem);
            nPosition++;
         }

         // Sorting reorders the ComboBox items, so the position gathered above no longer applies
         // and the match is selected by text; unsorted, an unmatched value still selects the first
         // item.
         if (_bSorted)
            comboBox.SelectedItem = stItemToSelect;
         else if (comboBox.Items.Count > 0)
            comboBox.SelectedIndex = nSelPos;

         return comboBox;
      }

      public object AcceptEdit(ITreeTableViewNode node, Control control)
      {
         // A selected entry is returned as is; free text goes through GetTextListOrVariable.
         if (((ComboBox)(control)).SelectedIndex >= 0)
         {
            return ((ComboBox)(control)).SelectedItem;
         }
         else
         {
            return GetTextListOrVariable(((ComboBox)control).Text);
         }
      }

      public bool OneClickEdit(ITreeTableViewNode node, int nColumnIndex)
      {
         return false;
      }

      /// <summary>
      /// Uses the value's TypeConverter and returns null when the value is null or cannot be
      /// converted to a string.
      /// </summary>
      protected virtual string ConvertToString(Object value)
      {
         if (value != null)
         {
            System.ComponentModel.TypeConverter typeConverter = System.ComponentModel.TypeDescriptor.GetConverter(value);
            if (typeConverter != null && typeConverter.CanConvertTo(typeof(String)))
            {
               return typeConverter.ConvertToString(value);
            }
         }
         return null;
      }

      /// <summary>
      /// With apostrophes on, each item's ToString is quoted unless blank, so an empty entry stays
      /// empty and List1 becomes 'List1'; otherwise the items are added unchanged.
      /// </summary>
      void AddComboboxItems(ICollection items)
      {
         if (_bResultWithApostrophe)
         {
            foreach (Object item in items)
            {
               String stConvertedStringOfItem = item.ToString();
               if (!String.IsNullOrWhiteSpace(stConvertedStringOfItem))
               {
                  stConvertedStringOfItem = '\'' + stConvertedStringOfItem + '\'';
               }
               _items.Add(stConvertedStringOfItem);
            }
         }
         else
         {
            _items.AddRange(items);
         }
      }

      /// <summary>
      /// Base behavior returns the typed text unchanged.
      /// </summary>
      protected virtual String GetTextListOrVariable(String stName)
      {
         return stName;
      }
   }

   public class ExtendedStringChoiceTreeTableViewEditor : StringChoiceTreeTableViewEditor
   {
      private readonly int _projectHandle;
      private readonly Guid _objGuid;

      public ExtendedStringChoiceTreeTableViewEditor(ICollection items, bool bResultWithApostrophe, bool bSorted, int nProjectHandle, Guid objGuid) :
         base(items, bResultWithApostrophe, bSorted)
      {
         // Any negative handle is normalized to -1, the value that disables variable lookup.
         if (nProjectHandle > -1)
            _projectHandle = nProjectHandle;
         else
            _projectHandle = -1;

         _objGuid = objGuid;
      }

      /// <summary>
      /// Blank text gives an empty string, a known variable name comes back unquoted, a name that
      /// matches a listed entry once quoted returns that entry, and anything else comes back as
      /// typed; e.g. typing List1 while 'List1' is listed returns 'List1'.
      /// </summary>
      protected override String GetTextListOrVariable(String stName)
      {
         if (String.IsNullOrWhiteSpace(stName))
            return String.Empty;

         String stTextlistItemName = stName;

         if (FindVariable(stTextlistItemName))
            return stName;

         // Text is quoted only when it has neither a leading nor a trailing apostrophe.
         if (_bResultWithApostrophe && (!stName.StartsWith("'") && !stName.EndsWith("'")))
            stTextlistItemName = "'" + stName + "'";

         if (_items.Contains(stTextlistItemName))
            return stTextlistItemName;

         return stName;
      }

      /// <summary>
      /// Looks first among the variables of the visual object given by _projectHandle and _objGuid,
      /// matching names without regard to case, then among the identifiers of all precompile
      /// contexts.
      /// </summary>
      bool FindVariable(String stTextlistItem)
      {
         // values without apostrophe are expected to be variables
         if (stTextlistItem.StartsWith("'"))
            return false;

         // Without a project object nothing is looked up.
         if (_projectHandle == -1 || _objGuid == Guid.Empty)
            return false;


         IMetaObject objMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(_projectHandle, _objGuid);

         // check for variable in dm
         IVisualInterfaceService service = APEnvironment.CreateVisualInterfaceService();
         service.Initialize((IVisualObject)objMetaObject.Object);
         IVisualInterfaceVariables localVariables = service.GetVariables(GetVariablesRequest.All);
         foreach (IVisualInterfaceVariable localVariable in localVariables)
         {
            if (String.Compare(localVariable.Name, stTextlistItem, StringComparison.OrdinalIgnoreCase) == 0)
               return true;
         }

         // check for variable in project
         foreach (IPreCompileContext preCompileContext in APEnvironment.LanguageModelMgr.AllPreCompileContexts(false, true))
         {
            // Any identifier info that carries a Variable counts as a match.
            foreach (IIdentifierInfo info in preCompileContext.GetIdentifierInfo(preCompileContext.ApplicationGuid, stTextlistItem))
            {
               if (info.Variable != null)
                  return true;
            }
         }

         return false;
      }
   }
}
