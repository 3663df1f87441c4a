/*
 * Estimates how much of a byte budget a custom menu would leave free. It builds a throwaway menu
 * from a component-manager instance, copies each of the custom menu's parameters into it, composes
 * the image and subtracts the image length from the budget. Data flows from the menu's mode flags
 * and ParametersList into NewCustomMenu and NewParameter, then out through ComposeImage. Nothing
 * is kept between calls.
 */
using System.Collections.Generic;
using System.Globalization;
using _3S.ElreVia.Core.Components;
using FenveZa.Elrevia.Plugins.Image;
using FenveZa.Elrevia.Plugins.CustomMenus.DataTypes;
// using FenveZa.ElreVia.Plugins.Image; // the same namespace as FenveZa.Elrevia.Plugins.Image above, in another spelling
// using FenveZa.ElreVia.Plugins.ParameterObjectHandling; // library namespace that nothing here uses (no library declares it)
// using FenveZa.ElreVia.Plugins.ParameterTableManagement; // library namespace that nothing here uses (no library declares it)
using FenveZa.MachineControlStudio.Common.Guids;

namespace FenveZa.Elrevia.Plugins.CustomMenus.Helpers
{
    /// <summary>
    ///   Contains helper methods for CustomMenus
    /// </summary>
    public static class DataHelper
    {
        /// <summary>
        /// Returns 0 for a null menu and returns availableSpace unchanged when the menu has no
        /// parameters. Otherwise it returns availableSpace minus the composed image length, so a
        /// budget of 1000 with a 240-byte image gives 760. An image larger than the budget gives a
        /// negative result. If the component instance cannot be created, spaceRemaining stays 0.
        /// </summary>
        public static int CalculateRemainingSpace(ICustomMenu customMenu, int availableSpace)
        {
            var spaceRemaining = 0;
            if (customMenu != null)
            {
                // Each enabled flag appends its fixed code in the order tested. A menu with
                // OpenLoop and Regen set therefore passes {1, 4} to NewCustomMenu.
                var objectTypes = new List<ushort>();
                objectTypes.Clear();
                if (customMenu.OpenLoop)
                {
                    objectTypes.Add(1);
                }

                if (customMenu.RFC_A)
                {
                    objectTypes.Add(2);
                }

                if (customMenu.RFC_S)
                {
                    objectTypes.Add(3);
                }

                if (customMenu.Regen)
                {
                    objectTypes.Add(4);
                }

                if (customMenu.ParametersList.Count>0)
                {
                    // A fresh instance is created on each call, so the parameters added below go
                    // only into this temporary menu and the composed image it measures.
                    var customisableMenu = ComponentManager.Singleton.CreateInstance<ICustomisableMenusWithCrc32>(ObjectGuids.Mcs.CustomisableMenuWithCrc32);

                    if (customisableMenu != null)
                    {
                        // The menu is created once, before the loop. If it is null, the per-entry
                        // check skips every parameter, but ComposeImage below still runs on the
                        // empty instance.
                        var tempMenu = customisableMenu.NewCustomMenu(customMenu.MenuNumber, MenuType.Custom, MenuSubType.ByMenuNumber, objectTypes);

                        foreach (var entry in customMenu.ParametersList)
                        {
                            
                            if (tempMenu != null)
                            {
                                RAMGroup ramGroup;

                                // Mirrors the size mapping in
                                // DataTypeConverters.TypeToSizeConverter, except that an unknown
                                // type falls back to RAMGroup.None instead of throwing.
                                switch (entry.Value.DataType)
                                {
                                    case DataTypeOptions.Bool:
                                        ramGroup = RAMGroup.Bit;
                                        break;
                                    case DataTypeOptions.Int8:
                                    case DataTypeOptions.UInt8:
                                        ramGroup = RAMGroup.Byte;
                                        break;
                                    case DataTypeOptions.Int16:
                                    case DataTypeOptions.UInt16:
                                        ramGroup = RAMGroup.Word;
                                        break;
                                    case DataTypeOptions.Int32:
                                    case DataTypeOptions.UInt32:
                                        ramGroup = RAMGroup.DWord;
                                        break;

                                    default:
                                        ramGroup = RAMGroup.None;
                                        break;
                                }

                                RAMType ramType;

                                // Every storage value other than UserSave and PowerDownSave,
                                // including Volatile itself, maps to RAMType.Volatile.
                                switch (entry.Value.StorageType)
                                {
                                    case StorageTypeOptions.UserSave:
                                        ramType = RAMType.UserSave;
                                        break;
                                    case StorageTypeOptions.PowerDownSave:
                                        ramType = RAMType.PowerDownSave;
                                        break;

                                    default:
                                        ramType = RAMType.Volatile;
                                        break;
                                }

                                var newParameter = tempMenu.NewParameter(entry.Value.ParameterNumber, ramGroup, ramType);
                                newParameter.Signed = entry.Value.IsSigned;
                                // The invariant culture keeps the textual limits independent of
                                // the user's locale; for example, a value of -1.5 is written as
                                // "-1.5" rather than "-1,5".
                                newParameter.Max = entry.Value.MaxValue.ToString(CultureInfo.InvariantCulture);
                                newParameter.Min = entry.Value.MinValue.ToString(CultureInfo.InvariantCulture);
                                newParameter.Default = entry.Value.DefaultValue.ToString(CultureInfo.InvariantCulture);

                                newParameter.Unit = (int)entry.Value.Unit;
                                newParameter.DecimalPlaces =  entry.Value.DecimalPlaces;
                                newParameter.Caption = entry.Value.Caption;
                                
                                newParameter.Help = entry.Value.Help;
                                newParameter.PseudoReadOnly = entry.Value.IsPseudoReadOnly;
                                
                                // A pseudo read-only parameter is also marked not writable in the
                                // temporary menu.
                                if (newParameter.PseudoReadOnly)
                                {
                                    newParameter.Writable = false;
                                }
                            }
                        }
                    }
               
                    if (customisableMenu != null)
                    {
                        // The image is composed from the whole instance, which holds the temporary
                        // menu and its parameters.
                        var info = customisableMenu.ComposeImage();

                        spaceRemaining = availableSpace - info.Length;
                    }

                    return spaceRemaining;
                }

                // A menu without parameters adds nothing, so the whole budget is reported as free.
                return availableSpace;
            }

            return 0;
        }

    }
}
