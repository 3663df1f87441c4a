using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.Elrevia.Plugins.CustomMenus.Helpers;
using FenveZa.MachineControlStudio.AutoCode;
using FenveZa.MachineControlStudio.AutoCode.RequiredObjects;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
// using UnifedGlobalObjectService.To; // library namespace that nothing here uses (no library declares it)
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;

namespace FenveZa.Elrevia.Plugins.CustomMenus.AutoCode
{
    /// <summary>
    /// Generator used to create necessary GVLs for all custom menus in the project
    /// </summary>
    public class AutoCodeGenerator : IAutoCodeGenerator
    {
        /// <summary>
        /// Dictionary with custom menu guids as keys (same as GVL guids) and menu names as values. Will be used to generate part of .pwe files
        /// </summary>
        private Dictionary<Guid, string> _customMenuGvls;
        /// <inheritdoc/>
        public bool AllowOnlineChange => false;
        /// <inheritdoc/>
        public Guid ApplicationObjectId
        {
            get
            {
                // Walks up from the monitored object to its application; any other result,
                // including none, yields Guid.Empty.
                IApplicationObject app = ProjectHelper.FindObjectAbove<IApplicationObject>(PrimaryMonitoredObject.ObjectId);
                if (app is IOnlineApplicationObject online)
                    return online.ApplicationGuid;

                // Guid.Empty makes Initialize return false, so the generator is not used without
                // an online application.
                return Guid.Empty;
            }
        }
        /// <inheritdoc/>
        public Guid CodeGeneratorId =>
            new Guid("{90055DB6-24D9-4B60-AC21-0A56DE1FDD7D}");
        /// <inheritdoc/>
        public bool Enabled
        {
            get
            {
                // Reads the collections on every call, so the result follows the current state of
                // the project rather than a cached copy.
                List<ICustomMenuCollection> collections = GetCustomMenuCollections()?.MenuCollectionsList ?? new List<ICustomMenuCollection>();
                if (collections.Count > 0)
                {
                    // True as soon as one menu in any collection has at least one parameter; menus
                    // without parameters never enable the generator.
                    return collections
                        .SelectMany(coll => coll.MenusList)
                        .Any(menu => menu.ParametersList.Count > 0);
                }

                return false;
            }
        }
        /// <inheritdoc/>
        public IMonitoredObject PrimaryMonitoredObject
        {
            get; private set;
        }
        /// <inheritdoc/>
        public List<IRequiredObject> RequiredObjects
        {
            get
            {
                List<IRequiredObject> requiredList = new List<IRequiredObject>();

                // Brings the cached menu list up to date first, so renamed, added or deleted menus
                // are reflected in the required objects.
                RefreshCustomMenuGvls();
                foreach (KeyValuePair<Guid, string> custMenu in _customMenuGvls)
                {
                    requiredList.Add(
                        APEnvironment.AutoCodeManager.Factories.CreateRequiredParameterAccessCodeObject(custMenu.Key, custMenu.Value ?? "", false, false)
                    );
                }

                return requiredList;
            }
        }
        /// <inheritdoc/>
        public List<IMonitoredObject> SecondaryMonitoredObjects
        {
            get
            {
                List<IMonitoredObject> secondaryList = new List<IMonitoredObject>();

                // Uses the list as last refreshed by RequiredObjects and does not refresh it here,
                // so it is empty until RequiredObjects has been read once.
                foreach (var custMenu in _customMenuGvls)
                {
                    secondaryList.Add(
                        APEnvironment.AutoCodeManager.Factories.CreateMonitoredObject(custMenu.Key, 0, 0)
                    );
                }

                return secondaryList;
            }
        }

        /// <summary>
        /// Convert Custom Menu data type enum to MCS automation interface enum
        /// </summary>
        /// <param name="dataType">Original type from GVL</param>
        private IecDataType ConvertMenuDataType(DataTypeOptions dataType)
        {
            switch (dataType)
            {
                case DataTypeOptions.BOOL_Bit:
                    return IecDataType.BOOL;
                case DataTypeOptions.USINT_BitString8:
                    return IecDataType.USINT;
                case DataTypeOptions.SINT:
                    return IecDataType.SINT;
                case DataTypeOptions.INT:
                    return IecDataType.INT;
                case DataTypeOptions.UINT_BitString16:
                    return IecDataType.UINT;
                case DataTypeOptions.UDINT_BitString32:
                    return IecDataType.UDINT;
                case DataTypeOptions.DINT:
                    return IecDataType.DINT;
                default:
                    // Any data type not listed above, including one added to DataTypeOptions
                    // later, throws instead of mapping silently.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Generate usable declaration of CustomParameter for AutoCode
        /// </summary>
        /// <param name="type">Type of project</param>
        /// <param name="menu">Source menu</param>
        /// <param name="param">Source custom parameter</param>
        /// <param name="bLreal">Marks, if the type should be LREAL</param>
        /// <returns>Ready parameter for Custom Menu GVL</returns>
        private IAutoCodeParameter GenerateCustomMenuAutoParam(CTProgramImageType type, ICustomMenu menu, ICustomParameter param, bool bLreal)
        {
            // The leading newline puts the tooltip on its own comment line below the
            // parameter-number line.
            string tooltip = !string.IsNullOrWhiteSpace(param.Tooltip) ? $"\n// { param.Tooltip }" : string.Empty;
            // The precision note goes only on the raw integer entry; the LREAL entry already
            // carries the decimals.
            string precision = param.DecimalPlaces > 0 && !bLreal ? $"\n// Precision is { param.DecimalPlaces } decimal place(s)." : string.Empty;

            int final_menu_num;
            // Slot menus keep their own number; other menus in an Option_slot application use the
            // fixed number 67108864, otherwise their own number.
            if (menu.MenuType == CustomMenuType.Slot)
                final_menu_num = menu.MenuNumber;
            else final_menu_num = type == CTProgramImageType.Option_slot ? 67108864 : menu.MenuNumber;

            // Example: parameter 5 with two decimal places in an RFC-A menu gives the comment
            // "Parameter Number 5. Mode(s) RFC-A." plus the precision line, and the name gets the
            // suffix _Raw.
            return new AutoCodeParameter()
            {
                Comment = $"Parameter Number { param.ParameterNumber }. Mode(s) { GetMenuModesComment(menu) }.{ tooltip }{ precision }",
                Name = param.ParameterName + (param.DecimalPlaces > 0 && !bLreal ? "_Raw" : string.Empty),
                AccessType = ParameterAccessType.Read_write,
                Slot = menu.MenuType == CustomMenuType.Slot ? 255 : (int)Slot.Drive,
                Menu = final_menu_num,
                Parameter = param.ParameterNumber,
                ReadOnly = false,
                BitAccess = param.DataType != DataTypeOptions.BOOL_Bit,
                DataType = bLreal ? IecDataType.LREAL : ConvertMenuDataType(param.DataType)
            };
        }

        /// <summary>
        /// Gets a custom menu collection of this project. Only use when you really need it! Call once and store it in a variable
        /// </summary>
        /// <returns>CustomMenuCollections that is part of this project (if any is present)</returns>
        private ICustomMenuCollections GetCustomMenuCollections()
        {
            // Returns null if the monitored object cannot be read or is not a custom menu
            // collection.
            return APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.PrimaryProjectHandle, PrimaryMonitoredObject.ObjectId)
                ?.Object as ICustomMenuCollections;
        }

        /// <summary>
        /// Generate comment with used Motor Control modes for a custom menu
        /// </summary>
        /// <param name="menu">Custom menu from which to read the modes</param>
        /// <returns>Comment text (" not formatted by "//" characters)</returns>
        private string GetMenuModesComment(ICustomMenu menu)
        {
            // Each mode is padded with spaces and the ends trimmed, so two modes come out as
            // "OpenLoop  RFC-A" with a double space between.
            string modes = string.Empty;
            if (menu.OpenLoop)
                modes += " OpenLoop ";
            if (menu.RFC_A)
                modes += " RFC-A ";
            if (menu.RFC_S)
                modes += " RFC-S ";
            if (menu.Regen)
                modes += " Regen ";
            return modes.Trim();
        }

        /// <summary>
        /// Goes through CustomMenus and update the list of customMenuGvls
        /// </summary>
        private void RefreshCustomMenuGvls()
        {
            // Collects the menus seen in this pass, so entries for menus that were deleted or
            // emptied can be dropped afterwards.
            var existingMenus = new List<Guid>();

            var customMenuCollsList = GetCustomMenuCollections()?.MenuCollectionsList;
            if (customMenuCollsList != null)
            {
                //goes through menu collections of the project
                foreach (ICustomMenuCollection menuColl in customMenuCollsList)
                {
                    //goes through individual menus
                    foreach (ICustomMenu menu in menuColl.MenusList)
                    {
                        //if the menu has any parameters, generate gvl, otherwise skip
                        if (menu.ParametersList.Count > 0)
                        {
                            // The GVL key is the menu guid, so this relies on CheckCustomMenuGuids
                            // having given every menu a non-empty guid.
                            existingMenus.Add(menu.MenuGuid);
                            if (!_customMenuGvls.ContainsKey(menu.MenuGuid))
                            {
                                _customMenuGvls.Add(menu.MenuGuid, menu.MenuName);
                            }
                            else if (_customMenuGvls?[menu.MenuGuid] != menu.MenuName)
                                _customMenuGvls[menu.MenuGuid] = menu.MenuName;
                        }
                    }
                }
            }

            // Iterates over a copy of the keys, because removing from the dictionary while
            // enumerating it directly would throw.
            foreach (Guid gvlGuid in new List<Guid>(_customMenuGvls.Keys))
            {
                if (!existingMenus.Contains(gvlGuid))
                    _customMenuGvls.Remove(gvlGuid);
            }
        }

        /// <inheritdoc/>
        public void AfterGenerate(object generatorState)
        {

        }

        /// <inheritdoc/>
        public object BeforeGenerate()
        {
            // Deletes every generated menu GVL below the application before each generation, so
            // GVLs from earlier runs cannot outlive their menu.
            Guid[] guids = ProjectHelper.FindAllObjectIdsBelow<CustomMenuGVLObject2>(ApplicationObjectId).ToArray();
            foreach (var guid in guids)
            {
                APEnvironment.ObjectMgr.RemoveObject(APEnvironment.PrimaryProjectHandle, guid);
            }
            return null;
        }

        /// <inheritdoc/>
        public void Dispose()
        {

        }

        /// <inheritdoc/>
        public bool GenerateCode(object generatorState, Dictionary<Guid, IMetaObject> objects)
        {
            return true;
        }

        /// <inheritdoc/>
        public List<IGlobalsConfigEntry> GenerateGlobalsConfigEntries(object generatorState)
        {

            return null;
        }

        /// <inheritdoc/>
        public List<IGlobalsConfigMappingEntry> GenerateGlobalsConfigMappingEntries(object generatorState)
        {

            return null;
        }

        /// <inheritdoc/>
        public Dictionary<IMessageCategory, List<IMessage>> GetBuildMessages()
        {
            return null;
        }

        /// <inheritdoc/>
        public Dictionary<Guid, IEnumerable<IAutoCodeParameter>> GetParameterAccessEntries()
        {
            var gloabalsMenuGVLemtries = new Dictionary<Guid, IEnumerable<IAutoCodeParameter>>();

            ICTApplication ap = ProjectHelper.FindObjectAbove<ICTApplication>(this.PrimaryMonitoredObject.ObjectId);
            // Without an ICTApplication above the monitored object, no entries are produced and an
            // empty dictionary is returned.
            if (ap != null)
            {
                var custMenuCollection = GetCustomMenuCollections()?.MenuCollectionsList;
                if (custMenuCollection != null)
                {
                    //goes through menu collections of the project
                    foreach (var menuColl in custMenuCollection)
                    {
                        //goes through individual menus
                        foreach (var menu in menuColl.MenusList)
                        {
                            Guid menuGuid = menu.MenuGuid;
                            List<IAutoCodeParameter> items = new List<IAutoCodeParameter>();

                            //goes through parameters
                            foreach (var param in menu.ParametersList)
                            {
                                // Every parameter gets a raw entry with its native integer type.
                                items.Add(GenerateCustomMenuAutoParam(ap.ApplicationType, menu, param.Value, false));
                                // Parameters with decimal places get a second LREAL entry with the
                                // same address, holding the scaled value.
                                if (param.Value.DecimalPlaces > 0)
                                {
                                    items.Add(GenerateCustomMenuAutoParam(ap.ApplicationType, menu, param.Value, true));
                                }
                            }

                            // Menus without parameters are left out, which matches the menus kept
                            // by RefreshCustomMenuGvls.
                            if (items.Count > 0)
                                gloabalsMenuGVLemtries.Add(menuGuid, items);
                        }
                    }
                }
            }

            return gloabalsMenuGVLemtries;
        }

        /// <inheritdoc/>
        public bool Initialize(Guid masterObjectId)
        {
            // Must run before any other member is used: nearly all of them rely on
            // PrimaryMonitoredObject and _customMenuGvls.
            this.PrimaryMonitoredObject = APEnvironment.AutoCodeManager.Factories.CreateMonitoredObject(masterObjectId, 0, -1);

            _customMenuGvls = new Dictionary<Guid, string>();

            // Returns false when the master object has no online application above it.
            return ApplicationObjectId != Guid.Empty;
        }
    }
}
