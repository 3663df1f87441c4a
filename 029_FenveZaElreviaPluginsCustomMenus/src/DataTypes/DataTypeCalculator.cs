/*
 * Counts how many parameters are registered for each storage type (PowerDownSave, UserSave,
 * Volatile) and each data size (1, 8, 16, 32 bits), and checks each count against a limit. Each
 * combination is held by an IDataTypeSizeCounter in a two-level dictionary. The limits come from
 * the Memory sections of the device description XML for the chosen menu type. When that XML cannot
 * be read, hard-coded defaults for the menu type are used instead. After a constructor builds the
 * store, it subscribes to every counter's Added, Cleared and Removed events and re-raises them as
 * one Change event. Initialise loads existing parameters with those events held back, then raises
 * Change once; after that, AddParameter throws when a counter is full.
 */
using System;
using System.Collections.Generic;

using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;

using FenveZa.Elrevia.Plugins.CustomMenus.Exceptions;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.ElreviaTypes;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.Elrevia.Plugins.CustomMenus.DataTypes
{
    /// <summary>
    /// Keeps a count of total parameters stored in each memory type and data size.
    /// </summary>
    public class DataTypeCalculator : IDataTypeCalculator
    {
        /// <summary>
        /// Values of a Memory element's Type attribute. PopulateMaximumStorageFromDdf maps each one
        /// to a StorageTypeOptions key and skips any Memory whose Type matches none of them.
        /// </summary>
        private const string PowerDownSaveTypeNodeIdentifier = "PowerDownSave";
        private const string UserSaveTypeNodeIdentifier = "UserSave";
        private const string VolatileTypeNodeIdentifier = "Volatile";

        /// <summary>
        /// Maps storage type, then data size, to the counter that holds that combination's
        /// registrations and limit. Every lookup indexes both levels directly, so a storage type or
        /// size missing here makes the Dictionary indexer throw KeyNotFoundException. The default
        /// stores hold all three storage types and all four sizes, but a store built from the DDF
        /// holds only what the XML lists.
        /// </summary>
        private Dictionary<StorageTypeOptions, Dictionary<DataTypeSize, IDataTypeSizeCounter>> _store;
        /// <summary>
        /// True only while Initialise is registering parameters. During that time BumpEvent drops
        /// the events those registrations cause, so Initialise can raise a single Change at the
        /// end.
        /// </summary>
        private bool _suppressEvents;

        /// <summary>
        /// An event raised when a parameter has been added or removed.
        /// </summary>
        public event EventHandler Change;

        /// <summary>
        /// Gets a value indicating whether the slave processor has supplied the data type options yet.
        /// </summary>
        public bool IsInitialised { get; set; }

        /// <summary>
        /// Gets the store.
        /// </summary>
        public IDictionary<StorageTypeOptions, Dictionary<DataTypeSize, IDataTypeSizeCounter>> Store
        {
            get
            {
                // Returns the live dictionary, not a copy. Counters put into it after construction
                // are never subscribed to, so their activity never raises Change.
                return _store;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataTypeCalculator"/> class.
        /// </summary>
        public DataTypeCalculator()
        {
            // Parameterless construction never reads a DDF; it always uses the standard-menu
            // limits from CreateDefaultStore.
            CreateDefaultStore();
            // Every counter's events are routed to BumpEvent, which is how any single counter's
            // activity reaches Change.
            foreach (KeyValuePair<StorageTypeOptions, Dictionary<DataTypeSize, IDataTypeSizeCounter>> storageType in _store)
            {
                this.HookEvent(storageType.Value);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataTypeCalculator"/> class.
        /// </summary>
        /// <param name="cmEditor">The iec editor.</param>
        /// <param name="customMenuType">The type of custom menu.</param>
        /// <exception cref="NullReferenceException"></exception>
        public DataTypeCalculator(IEditor cmEditor, CustomMenuType customMenuType)
        {
            // If the editor has no object to read, no store is built, and the null check after the
            // try block throws NullReferenceException.
            IMetaObject deviceMetaObject = cmEditor.GetObjectToRead();
            if (deviceMetaObject != null)
            {
                IDeviceObject deviceObject = deviceMetaObject.Object.FindObjectAbove<IDeviceObject>();

                // Any exception here lands in the catch and falls back to the hard-coded limits
                // for the menu type. This includes a null device object (dereferenced when its
                // DeviceInfo is read), malformed XML, a missing CustomMenus, menu or Memory node,
                // a non-numeric Max, and a duplicate Memory Type or Size.
                try
                {
                    PopulateMaximumStorageFromDdf(deviceObject.DeviceInfo.Custom, customMenuType);
                    if (_store == null)
                    {
                        // Defaults are chosen by menu type: Standard and Extended each have their
                        // own store, and every other value, ApplicationMenu included, gets
                        // CreateApplicationMenuStore.
                        if (customMenuType == CustomMenuType.Standard)
                        {
                            CreateDefaultStore();
                        }
                        else if (customMenuType == CustomMenuType.Extended)
                        {
                            CreateExtendedMenusDefaultStore();
                        }
                        else
                        {
                            CreateApplicationMenuStore();
                        }
                    }
                }
                catch (Exception)
                {
                    // The catch uses the same menu-type choice, so a DDF that cannot be parsed
                    // yields the same limits as the no-store branch above.
                    if (customMenuType == CustomMenuType.Standard)
                    {
                        CreateDefaultStore();
                    }
                    else if (customMenuType == CustomMenuType.Extended)
                    {
                        CreateExtendedMenusDefaultStore();
                    }
                    else
                    {
                        CreateApplicationMenuStore();
                    }
                }
            }

            // The store can still be null here only when the editor returned no object. Every
            // other path either parses the DDF or falls back to a default store.
            if (_store == null)
            {
                throw new NullReferenceException("An issue occurred creating the data type calculator");
            }

            foreach (KeyValuePair<StorageTypeOptions, Dictionary<DataTypeSize, IDataTypeSizeCounter>> storageType in _store)
            {
                this.HookEvent(storageType.Value);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataTypeCalculator"/> class.
        /// </summary>
        /// <param name="customString">The xml string containing the CustomMenu section of the DDF.</param>
        /// <param name="customMenuType">Type of the custom menu.</param>
        public DataTypeCalculator(string customString, CustomMenuType customMenuType)
        {
            // Works like the editor overload but takes the DDF custom section directly. Any parse
            // failure falls back to the menu type's default limits.
            try
            {
                PopulateMaximumStorageFromDdf(customString, customMenuType);
                if (_store == null)
                {
                    if (customMenuType == CustomMenuType.Standard)
                    {
                        CreateDefaultStore();
                    }
                    else if (customMenuType == CustomMenuType.Extended)
                    {
                        CreateExtendedMenusDefaultStore();
                    }
                    else
                    {
                        CreateApplicationMenuStore();
                    }
                }
            }
            catch (Exception)
            {
                if (customMenuType == CustomMenuType.Standard)
                {
                    CreateDefaultStore();
                }
                else if (customMenuType == CustomMenuType.Extended)
                {
                    CreateExtendedMenusDefaultStore();
                }
                else
                {
                    CreateApplicationMenuStore();
                }
            }

            if (_store == null)
            {
                throw new NullReferenceException("An issue occurred creating the data type calculator");
            }

            foreach (KeyValuePair<StorageTypeOptions, Dictionary<DataTypeSize, IDataTypeSizeCounter>> storageType in _store)
            {
                this.HookEvent(storageType.Value);
            }
        }

        /// <summary>
        /// Adds a list of parameters.
        /// </summary>
        public void Initialise(IEnumerable<ICustomParameter> parameterList)
        {
            // Registration goes through InitialAddParameter, which skips the CanAdd check and
            // swallows any exception from Register. A parameter that Register rejects is left
            // uncounted, and the loop moves on to the next one.
            _suppressEvents = true;
            foreach (var parameter in parameterList)
            {
                InitialAddParameter(parameter);
            }

            // Once IsInitialised is set, AddParameter stops silently ignoring parameters that do
            // not fit and throws MaximumDataTypeAllowedException for them instead.
            IsInitialised = true;
            _suppressEvents = false;

            // Send out a single change event after initialisation is complete.
            BumpEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Checks to see if a parameter can be added to the data type calculator for the slave device.
        /// </summary>
        /// <param name="parameter">The parameter to check.</param>
        /// <returns>True if the parameter can be added to the device determined by SLP data.</returns>
        public bool CanAddParameter(ICustomParameter parameter)
        {
            // The parameter's StorageType picks the outer entry, and its DataType, converted to a
            // bit size, picks the counter; the counter decides whether it fits. Either lookup
            // throws KeyNotFoundException when the store has no such entry.
            return _store[parameter.StorageType][parameter.DataType.TypeToSizeConverter()].CanAdd(parameter);
        }

        /// <summary>
        /// Attempts to add a parameter to the data type calculator for a device.
        /// </summary>
        /// <param name="parameter">The parameter to be added.</param>
        public void AddParameter(ICustomParameter parameter)
        {
            
            // There are three outcomes. The parameter is registered when the counter accepts it.
            // Once the calculator is initialised, a parameter that does not fit throws
            // MaximumDataTypeAllowedException carrying the full counter's size. Before
            // initialisation, such a parameter is dropped with no error or event.
            if (CanAddParameter(parameter))
            {
                try
                {
                    _store[parameter.StorageType][parameter.DataType.TypeToSizeConverter()].Register(parameter);
                }
                catch
                {
                    throw;
                }
            }
            else if (IsInitialised)
            {
                throw new MaximumDataTypeAllowedException(
                    _store[parameter.StorageType][parameter.DataType.TypeToSizeConverter()].Size);
            }
        }

        public void AddMenu(ICustomMenu customMenu)
        {
            try
            {
                // Parameters are added one at a time in the order of ParametersList.Values. If one
                // throws, those already registered stay counted, as nothing is rolled back.
                foreach (var param in customMenu.ParametersList.Values)
                {
                    AddParameter(param);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Removes an parameter from the data type calculator for a device.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public void RemoveParameter(ICustomParameter parameter)
        {
            try
            {
                // There is no existence check; how an unregistered parameter is handled is left to
                // the counter's UnRegister.
                _store[parameter.StorageType][parameter.DataType.TypeToSizeConverter()].UnRegister(parameter);
            }
            catch
            {
                throw;
            }
        }

        public void RemoveMenu(ICustomMenu customMenu)
        {
            try
            {
                // Unregisters directly, using the same two lookups as RemoveParameter. A failure
                // part-way leaves the earlier parameters already removed.
                foreach (var param in customMenu.ParametersList.Values)
                {
                    _store[param.StorageType][param.DataType.TypeToSizeConverter()].UnRegister(param);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Empties the data type calculator.
        /// </summary>
        public void Clear()
        {
            // Counters are emptied but keep their limits, so the calculator stays usable
            // afterwards. Change is raised by whatever Cleared events the counters fire, not once
            // for the whole call.
            foreach (KeyValuePair<StorageTypeOptions, Dictionary<DataTypeSize, IDataTypeSizeCounter>> storageType in _store)
            {
                foreach (KeyValuePair<DataTypeSize, IDataTypeSizeCounter> dataSize in storageType.Value)
                {
                    dataSize.Value.Clear();
                }
            }
        }

        /// <summary>
        /// Populates the extended and standard custom menu data types from the ddf file .
        /// </summary>
        /// <param name="customXmlString">The xml string containing the CustomMenu section of the DDF.</param>
        public void PopulateMaximumStorageFromDdf(string customXmlString, CustomMenuType customMenuType)
        {
            // Builds into a local dictionary and assigns _store only at the end, so an exception
            // during parsing leaves any existing store unchanged. The new counters are not
            // subscribed here; the constructors hook their events after this method returns.
            var xmlDocument = new System.Xml.XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities that the string
            // refers to.
            xmlDocument.XmlResolver = null;
            var store = new Dictionary<StorageTypeOptions, Dictionary<DataTypeSize, IDataTypeSizeCounter>>();
            xmlDocument.LoadXml(customXmlString);
            if (xmlDocument.DocumentElement == null)
            {
                throw new CustomMenuNodeNotInDdfException();
            }

            // Searches every descendant of the root, so CustomMenus may sit at any depth. Each
            // SelectSingleNode returns the first match in document order.
            var customMenusNode = xmlDocument.DocumentElement.SelectSingleNode("descendant::CustomMenus");
            if (customMenusNode == null)
            {
                throw new CustomMenuNodeNotInDdfException();
            }

            System.Xml.XmlNode memoriesNode = null;

            // The menu type picks which section supplies the Memory limits. A CustomMenuType
            // outside these three leaves memoriesNode null, which ends in
            // CustomMenuNodeNotInDdfException.
            if (customMenuType == CustomMenuType.Standard)
            {
                memoriesNode = customMenusNode.SelectSingleNode("descendant::CustomMenu");
            }
            else if(customMenuType == CustomMenuType.Extended)
            {
                memoriesNode = customMenusNode.SelectSingleNode("descendant::ExtendedMenus");
            }
            else if(customMenuType == CustomMenuType.ApplicationMenu)
            {
                memoriesNode = customMenusNode.SelectSingleNode("descendant::OptionApplicationMenus");
            }

            if (memoriesNode == null)
            {
                throw new CustomMenuNodeNotInDdfException();
            }

            var memories = memoriesNode.SelectNodes("descendant::Memory");
            if (memories == null)
            {
                throw new CustomMenuNodeNotInDdfException();
            }

            // Each recognised Memory adds one storage type. A second Memory with the same Type
            // makes Add throw ArgumentException, and unknown Types are skipped, so the result can
            // lack storage types or even be empty. For example, a section holding only Volatile
            // and UserSave Memory elements gives a two-entry store, and every PowerDownSave lookup
            // then throws KeyNotFoundException.
            foreach (System.Xml.XmlElement memory in memories)
            {
                switch (memory.GetAttribute("Type"))
                {
                    case PowerDownSaveTypeNodeIdentifier:
                        store.Add(StorageTypeOptions.PowerDownSave, this.GetMaxInfo(memory));
                        break;
                    case UserSaveTypeNodeIdentifier:
                        store.Add(StorageTypeOptions.UserSave, this.GetMaxInfo(memory));
                        break;
                    case VolatileTypeNodeIdentifier:
                        store.Add(StorageTypeOptions.Volatile, this.GetMaxInfo(memory));
                        break;
                }
            }

            this._store = store;
        }

        /// <summary>
        /// Returns the next data size type the passed parameter can be added to.
        /// </summary>
        /// <param name="parameter">The parameter to check.</param>
        /// <returns>True if the param have been assigned a next data size type.</returns>
        public bool GetNextParameterType(ICustomParameter parameter)
        {
            // Acts only when the parameter does not fit its current storage type and size. A
            // parameter that already fits returns false with its settings untouched.
            bool found = false;
            if (!CanAddParameter(parameter))
            {
                // Walks storage types by enum value from Volatile to PowerDownSave, and within
                // each, data types from Unsigned8 to Real32. Each candidate is written into the
                // parameter itself, and the search stops at the first one a counter accepts. The
                // inner break leaves only the data type loop, so the outer CanAddParameter repeats
                // the check to decide whether to stop. If nothing fits, false is returned and the
                // parameter keeps PowerDownSave and Real32, the last pair tried. A candidate whose
                // storage type or size is missing from the store throws KeyNotFoundException
                // mid-search.
                for (var st = StorageTypeOptions.Volatile; st <= StorageTypeOptions.PowerDownSave; st++)
                {
                    for (var st2 = DataTypeOptions.Unsigned8; st2 <= DataTypeOptions.Real32; st2++)
                    {
                        parameter.DataType = st2;
                        parameter.StorageType = st;
                        if (CanAddParameter(parameter))
                        {
                            break;
                        }
                    }

                    if (CanAddParameter(parameter))
                    {
                        found = true;
                        break;
                    }
                }

                return found;
            }

            return false;
        }

        /// <summary>
        /// Adds a parameter to the DataTypeCalculator when loading already assigned parameters (during V2.x to v3.0 upgrade).
        /// </summary>
        /// <param name="parameter">The parameter to add.</param>
        /// <returns>True if the parameter was added successfully.</returns>
        private bool InitialAddParameter(ICustomParameter parameter)
        {
            try
            {
                _store[parameter.StorageType][parameter.DataType.TypeToSizeConverter()].Register(parameter);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Standard-menu limits for use when no DDF limits are available. The second
        /// DataTypeSizeCounter argument is the slot GetMaxInfo fills from the Max attribute; here
        /// PowerDownSave gets 0 for the 1-bit and 8-bit sizes.
        /// </summary>
        private void CreateDefaultStore()
        {
            _store = new Dictionary<StorageTypeOptions, Dictionary<DataTypeSize, IDataTypeSizeCounter>> 
                         {
                             {
                                 StorageTypeOptions.PowerDownSave, new Dictionary<DataTypeSize, IDataTypeSizeCounter>
                                                                       {
                                                                           { DataTypeSize.Bit1, new DataTypeSizeCounter(DataTypeSize.Bit1, 0) }, 
                                                                           { DataTypeSize.Bit8, new DataTypeSizeCounter(DataTypeSize.Bit8, 0) }, 
                                                                           { DataTypeSize.Bit16, new DataTypeSizeCounter(DataTypeSize.Bit16, 1) }, 
                                                                           { DataTypeSize.Bit32, new DataTypeSizeCounter(DataTypeSize.Bit32, 1) }
                                                                       } 
                             },
                             {
                                 StorageTypeOptions.UserSave, new Dictionary<DataTypeSize, IDataTypeSizeCounter>
                                                                  {
                                                                      { DataTypeSize.Bit1, new DataTypeSizeCounter(DataTypeSize.Bit1, 16) },
                                                                      { DataTypeSize.Bit8, new DataTypeSizeCounter(DataTypeSize.Bit8, 16 ) }, 
                                                                      { DataTypeSize.Bit16, new DataTypeSizeCounter(DataTypeSize.Bit16, 32) }, 
                                                                      { DataTypeSize.Bit32, new DataTypeSizeCounter(DataTypeSize.Bit32, 4) }
                                                                  } 
                             }, 
                             {
                                 StorageTypeOptions.Volatile, new Dictionary<DataTypeSize, IDataTypeSizeCounter>
                                                                  {
                                                                      { DataTypeSize.Bit1, new DataTypeSizeCounter(DataTypeSize.Bit1, 16) }, 
                                                                      { DataTypeSize.Bit8, new DataTypeSizeCounter(DataTypeSize.Bit8, 16) }, 
                                                                      { DataTypeSize.Bit16, new DataTypeSizeCounter(DataTypeSize.Bit16, 32) },
                                                                      { DataTypeSize.Bit32, new DataTypeSizeCounter(DataTypeSize.Bit32, 4) }
                                                                  } 
                             }
                         };
        }

        /// <summary>
        /// Creates the data type calculator store based up the extended menu upper limits.
        /// </summary>
        private void CreateExtendedMenusDefaultStore()
        {
            _store = new Dictionary<StorageTypeOptions, Dictionary<DataTypeSize, IDataTypeSizeCounter>> 
                         {
                             {
                                 StorageTypeOptions.PowerDownSave, new Dictionary<DataTypeSize, IDataTypeSizeCounter>
                                                                       {
                                                                           { DataTypeSize.Bit1, new DataTypeSizeCounter(DataTypeSize.Bit1, 10) }, 
                                                                           { DataTypeSize.Bit8, new DataTypeSizeCounter(DataTypeSize.Bit8, 10) }, 
                                                                           { DataTypeSize.Bit16, new DataTypeSizeCounter(DataTypeSize.Bit16, 20) }, 
                                                                           { DataTypeSize.Bit32, new DataTypeSizeCounter(DataTypeSize.Bit32, 10) }
                                                                       } 
                             },
                             {
                                 StorageTypeOptions.UserSave, new Dictionary<DataTypeSize, IDataTypeSizeCounter>
                                                                  {
                                                                      { DataTypeSize.Bit1, new DataTypeSizeCounter(DataTypeSize.Bit1, 70) },
                                                                      { DataTypeSize.Bit8, new DataTypeSizeCounter(DataTypeSize.Bit8, 80 ) }, 
                                                                      { DataTypeSize.Bit16, new DataTypeSizeCounter(DataTypeSize.Bit16, 120) }, 
                                                                      { DataTypeSize.Bit32, new DataTypeSizeCounter(DataTypeSize.Bit32, 40) }
                                                                  } 
                             }, 
                             {
                                 StorageTypeOptions.Volatile, new Dictionary<DataTypeSize, IDataTypeSizeCounter>
                                                                  {
                                                                      { DataTypeSize.Bit1, new DataTypeSizeCounter(DataTypeSize.Bit1, 30) }, 
                                                                      { DataTypeSize.Bit8, new DataTypeSizeCounter(DataTypeSize.Bit8, 30) }, 
                                                                      { DataTypeSize.Bit16, new DataTypeSizeCounter(DataTypeSize.Bit16, 60) },
                                                                      { DataTypeSize.Bit32, new DataTypeSizeCounter(DataTypeSize.Bit32, 20) }
                                                                  } 
                             }
                         };
        }

        /// <summary>
        /// Creates the data type calculator store based up the application menu upper limits.
        /// </summary>
        private void CreateApplicationMenuStore()
        {
            // Same limits as CreateDefaultStore except for 32-bit, which is 32 instead of 4 for
            // both UserSave and Volatile.
            _store = new Dictionary<StorageTypeOptions, Dictionary<DataTypeSize, IDataTypeSizeCounter>> 
                         {
                             {
                                 StorageTypeOptions.PowerDownSave, new Dictionary<DataTypeSize, IDataTypeSizeCounter>
                                                                       {
                                                                           { DataTypeSize.Bit1, new DataTypeSizeCounter(DataTypeSize.Bit1, 0) }, 
                                                                           { DataTypeSize.Bit8, new DataTypeSizeCounter(DataTypeSize.Bit8, 0) }, 
                                                                           { DataTypeSize.Bit16, new DataTypeSizeCounter(DataTypeSize.Bit16, 1) }, 
                                                                           { DataTypeSize.Bit32, new DataTypeSizeCounter(DataTypeSize.Bit32, 1) }
                                                                       } 
                             },
                             {
                                 StorageTypeOptions.UserSave, new Dictionary<DataTypeSize, IDataTypeSizeCounter>
                                                                  {
                                                                      { DataTypeSize.Bit1, new DataTypeSizeCounter(DataTypeSize.Bit1, 16) },
                                                                      { DataTypeSize.Bit8, new DataTypeSizeCounter(DataTypeSize.Bit8, 16 ) }, 
                                                                      { DataTypeSize.Bit16, new DataTypeSizeCounter(DataTypeSize.Bit16, 32) }, 
                                                                      { DataTypeSize.Bit32, new DataTypeSizeCounter(DataTypeSize.Bit32, 32) }
                                                                  } 
                             }, 
                             {
                                 StorageTypeOptions.Volatile, new Dictionary<DataTypeSize, IDataTypeSizeCounter>
                                                                  {
                                                                      { DataTypeSize.Bit1, new DataTypeSizeCounter(DataTypeSize.Bit1, 16) }, 
                                                                      { DataTypeSize.Bit8, new DataTypeSizeCounter(DataTypeSize.Bit8, 16) }, 
                                                                      { DataTypeSize.Bit16, new DataTypeSizeCounter(DataTypeSize.Bit16, 32) },
                                                                      { DataTypeSize.Bit32, new DataTypeSizeCounter(DataTypeSize.Bit32, 32) }
                                                                  } 
                             }
                         };
        }

        /// <summary>
        /// Calculates the maximum store based upon the ddf data.
        /// </summary>
        /// <param name="memory">The memory section in the ddf.</param>
        /// <returns>A dictionary containing the maximum varation of data that can be stored in the device.</returns>
        private Dictionary<DataTypeSize, IDataTypeSizeCounter> GetMaxInfo(System.Xml.XmlElement memory)
        {
            // Each Parameters element under the Memory contributes one size and its limit. Sizes
            // that are not listed are absent from the result, and unrecognised Size values are
            // ignored.
            var newStore = new Dictionary<DataTypeSize, IDataTypeSizeCounter>();
            var parameters = memory.SelectNodes("descendant::Parameters");

            if (parameters == null)
            {
                throw new CustomMenuNodeNotInDdfException();
            }

            foreach (System.Xml.XmlElement parameter in parameters)
            {
                // Max is parsed before the Size switch, so a missing or non-numeric Max throws
                // FormatException even when the element's Size would be ignored. A repeated Size
                // throws ArgumentException from Add. For example, Size 16 with Max 120 yields a
                // Bit16 counter limited to 120.
                var max = int.Parse(parameter.GetAttribute("Max"));

                switch (parameter.GetAttribute("Size"))
                {
                        case "1":
                            {
                                newStore.Add(DataTypeSize.Bit1, new DataTypeSizeCounter(DataTypeSize.Bit1, max));
                                break;
                            }

                        case "8":
                            {
                                newStore.Add(DataTypeSize.Bit8, new DataTypeSizeCounter(DataTypeSize.Bit8, max));
                                break;
                            }

                        case "16":
                            {
                                newStore.Add(DataTypeSize.Bit16, new DataTypeSizeCounter(DataTypeSize.Bit16, max));
                                break;
                            }

                        case "32":
                            {
                                newStore.Add(DataTypeSize.Bit32, new DataTypeSizeCounter(DataTypeSize.Bit32, max));
                                break;
                            }
                }
            }

            return newStore;
        }

        /// <summary>
        /// Called only from the constructors, so only counters present at construction time feed
        /// Change.
        /// </summary>
        private void HookEvent(Dictionary<DataTypeSize, IDataTypeSizeCounter> counter)
        {
            foreach (var dataSize in counter)
            {
                this.HookEventCounter(dataSize.Value);
            }
        }

        private void HookEventCounter(IDataTypeSizeCounter counter)
        {
            counter.Added += this.BumpEvent;
            counter.Cleared += this.BumpEvent;
            counter.Removed += this.BumpEvent;
        }

        /// <summary>
        /// Forwards the counter's own sender and args, so Change handlers receive the counter
        /// rather than the calculator. The exception is the event Initialise raises, which passes
        /// the calculator itself. Nothing is raised while _suppressEvents is set.
        /// </summary>
        private void BumpEvent(object sender, EventArgs e)
        {
            if (this.Change != null && !_suppressEvents)
            {
                this.Change(sender, e);
            }
        }

    }
}
