namespace FenveZa.OfflineCyclicData.Python.Links
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using FenveZa.MachineControlStudio.Common.Helpers;
    using FenveZa.OfflineCyclicData.Links;
    using FenveZa.OfflineCyclicData.Links.Mappings;
    using FenveZa.OfflineCyclicData.Python.Links.Mappings;
    using static FenveZa.OfflineCyclicDataInterfaces.Python.Identifiers;
    using FenveZa.OfflineCyclicDataInterfaces.Python.Links;
    using FenveZa.OfflineCyclicDataInterfaces.Python.Links.Mappings;
    using FenveZa.OfflineCyclicDataInterfaces.Python.Devices;
    using _3S.ElreVia.DeviceObject;
    using _3S.ElreVia.ScriptEngine;

    /// <summary>
    /// Implements the script interface for a CyclicLink
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("A81152AA-538B-4a5c-8365-DF9E98CA596D")]
    internal class ScriptCyclicLink : IScriptCyclicLink
    {
        /// <summary>
        /// The client executer helper.
        /// </summary>
        private IScriptExecutor4 _executer;

        /// <summary>
        /// The link managed by the class
        /// </summary>
        private ICyclicLink _link;

        /// <summary>
        /// The name of the coupler status word mapping
        /// </summary>
        private const string StatWord = "StatusWord";

        /// <summary>
        /// The name of the coupler control word mapping
        /// </summary>
        private const string CtrlWord = "ControlWord";

        /// <summary>
        /// The IEC object type of the status / control word mapping.
        /// </summary>
        private const string UINTMappingType = "std:UINT";

        /// <summary>
        /// The default sub index of input and output mappings.
        /// </summary>
        private const byte DefaultSubindex = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptCyclicLink"/> class.
        /// </summary>
        /// <param name="executor">executer helper</param>
        /// <param name="link">cyclic link</param>
        public ScriptCyclicLink(IScriptExecutor4 executor, ICyclicLink link)
        {
            this._executer = executor;
            this._link = link;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public object name { get { return this._link.LinkName; } }

        /// <summary>
        /// Gets the mappings.
        /// </summary>
        public object mappings
        {
            get
            {
                // Each call builds a new list of new wrappers, so scripts get a snapshot and not a
                // live view of the link's mappings.
                List<IScriptMapping> mappings = new List<IScriptMapping>();
                foreach (IMapping m in this._link.Mappings)
                {
                    mappings.Add(new ScriptMapping(this._executer, m));
                }

                return mappings;
            }
        }

        /// <summary>
        /// Gets the link identifier.
        /// </summary>
        public int LinkId { get { return this._link.LinkId; } }

        /// <summary>
        /// Gets the active mappings.
        /// </summary>
        public int ActiveMappings
        {
            get
            {
                // Only non-Empty mappings count as active. Where never yields null, so the null
                // check always passes.
                var activeMappings = this._link.Mappings.Where(m => m.Type != MappingType.Empty);
                return activeMappings == null ? 0 : activeMappings.Count();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has iec object mappings.
        /// </summary>
        public object[] HasIecObjectMappings
        {
            get
            {
                //First check if any mapping have IEC Object definition or not.
                var mappings = this._link.Mappings.Where(m => m.Type != MappingType.Empty);
                if (mappings != null)
                {
                    // The first flag is true when any active mapping carries a non-blank IEC
                    // object type.
                    bool isIecMapping = mappings.Any(m => !string.IsNullOrWhiteSpace(m.IecObjectType));
                    // First make sure if StatCtrl word mapping exists for coupler, if it's there, then link are mapping with IecObject.
                    bool isStatCtrlMapping = false;
                    // A publishing link looks for the coupler status word, and a receiving link
                    // looks for the control word. An exact name match is needed here, while
                    // NoExistingMappingModules matches on the prefix.
                    if (this.Publishing == true)
                    {
                        if (mappings.Any(m => m.Name == StatWord))
                        {
                            isStatCtrlMapping = true;
                        }
                    }
                    else
                    {
                        if (mappings.Any(m => m.Name == CtrlWord))
                        {
                            isStatCtrlMapping = true;
                        }
                    }
                    
                    // Scripts receive a two-element array in this order: [has IEC mappings, has
                    // status/control word mapping].
                    return new object[] { isIecMapping, isStatCtrlMapping };
                }

                return new object[] { false, false };
            }
        }

        /// <summary>
        /// Gets a value indicating whether [publishing].
        /// </summary>
        public bool Publishing
        {
            get { return this._link.LinkDirection == LinkDirection.Publish; }
        }

        /// <summary>
        /// Gets the cyclic link.
        /// </summary>
        /// <returns>cyclic link</returns>
        public ICyclicLink GetCyclicLink()
        {
            return this._link;
        }

        ///<inheritdoc />
        public void AddDefaultIecObjectMappings(bool publishing, IScriptIoCoupler coupler)
        {
            // The result of this call is never used further down in the method.
            var links = CyclicSysInstances.LinkManager.GetReadOnlyLinks(this._link.LinkId);
            
            //Take list of Associate Modules which are Input and Check with existing cyclic links if any modules are already mapped.
            var modules = coupler.GetCurrentIoModules().Where((mod) => publishing ? mod.Type[1] == IN : mod.Type[1] == OUT);
            if (modules != null)
            {
                // Item2 of the result tells CreateIecObjectMappings whether to add the status or
                // control word as well.
                Tuple<List<IScriptIoModule>, bool> noExisitingMap = this.NoExistingMappingModules(modules.ToList(), publishing);
                if (noExisitingMap.Item1.Count > 0)
                {
                    this.CreateIecObjectMappings(noExisitingMap.Item1, noExisitingMap.Item2, publishing ? LinkDirection.Publish : LinkDirection.Subscribe);
                }
            }
        }

        /// <summary>
        /// List Associate Modules which has not been existing in cyclic link.
        /// </summary>
        /// <param name="modules">Existing associate modules</param>
        /// <param name="publishing">Mappings for input coupler or output coupler</param>
        /// <returns>List of modules which hasn't been mapped currently.</returns>
        private Tuple<List<IScriptIoModule>, bool> NoExistingMappingModules(List<IScriptIoModule> modules, bool publishing)
        {
            // The list starts as a copy of every candidate module. The loop below removes the
            // modules that another link already maps.
            List<IScriptIoModule> noExisting = new List<IScriptIoModule>(modules);

            //Check for any other links which mapping same type of mapping which HMI is looking to map necessary mapping
            //Also check if StatusWord mapping is there or not.
            bool hasStatCtrlNotBeenMapped = true;
            // Every other link is checked, and the current link is skipped. A status or control
            // word mapped on any other link stops a second one being created here.
            foreach (ICyclicLink er in CyclicSysInstances.LinkManager.GetReadOnlyLinks().Where((ICyclicLink l) => l.LinkId != this._link.LinkId))
            {
                // The match is on the name prefix, so names such as "StatusWord2" also count as
                // already mapped.
                if (er.Mappings.Any((IMapping m) => publishing ? m.Name.StartsWith(StatWord) : m.Name.StartsWith(CtrlWord)))
                {
                    hasStatCtrlNotBeenMapped = false;
                }

                foreach (IScriptIoModule module in modules)
                {
                    // A module's mappings name it as their owner; a name prefix would also match
                    // another module whose name starts with this one's ("AI" and "AI_1").
                    if (!er.Mappings.Any((IMapping m) => m.Owner == module.DeviceId) ||
                        !noExisting.Contains(module))
                    {
                        continue;
                    }

                    noExisting.Remove(module);
                }
            }

            return new Tuple<List<IScriptIoModule>, bool>(noExisting, hasStatCtrlNotBeenMapped);
        }

        /// <summary>
        /// Add mappings for Analog cards or Digital Cards. For Analog Cards Individual Mapping would be 
        /// created for Each Channels whereas, for Digital Cards, Individual Mapping would be Created 
        /// for Module irrespective of the channels available.
        /// </summary>
        /// <param name="modules">Modules</param>
        /// <param name="statCtrlWordMapping">Boolean value determining if we are adding StatCtrl Word Mapping for Coupler</param>
        /// <param name="direction">Direction of Module</param>
        private void CreateIecObjectMappings(List<IScriptIoModule> modules, bool statCtrlWordMapping, LinkDirection direction)
        {
            //Take Available empty mappings.
            int mappingAvailable = this._link.Mappings.Count(m => m.Type == MappingType.Empty);

            // The "- 1 > 0" test always leaves at least one Empty mapping free. With 2 free slots,
            // 1 is used and 1 is left.
            if (statCtrlWordMapping == true && mappingAvailable - 1 > 0)
            {
                // Setting Type away from Empty takes this slot out of the next FirstOrDefault
                // search, so the mappings fill in order.
                IMapping mapping = this._link.Mappings.FirstOrDefault(m => m.Type == MappingType.Empty);
                if (mapping != null)
                {
                    //Find Slave Couple in Mapping and assign control/status word mapping accordingly
                    if (direction == LinkDirection.Publish)
                    {
                        mapping.Name = StatWord;
                        mapping.Type = MappingType.Can401;
                        mapping.Description = "Read the status word for the coupler";
                        // The status and control words use fixed CAN indexes and sub index 0. Here
                        // the status word uses Can401 and the control word uses Single.
                        mapping.CanIndex = 8193;
                        mapping.CanSubIndex = 0;
                    }
                    else
                    {
                        mapping.Name = CtrlWord;
                        mapping.Type = MappingType.Single;
                        mapping.Description = "Write the control word for the coupler";
                        mapping.CanIndex = 8194;
                        mapping.CanSubIndex = 0;
                    }

                    mapping.IecObjectType = UINTMappingType;
                    // The owner is the device above the first module, which is the coupler. This
                    // line needs a non-empty module list, and the caller makes sure of that.
                    mapping.Owner = ProjectHelper.FindObjectAbove<IDeviceObject>(modules.FirstOrDefault().DeviceId).MetaObject.ObjectGuid;

                    // Kept in step with the slots taken so the checks below still see the right
                    // number of free mappings.
                    --mappingAvailable;
                }
            }

            foreach (IScriptIoModule module in modules)
            {
                string ident = module.Type[0];
                string slot = module.Type[1];
                // A digital module takes one mapping for the whole module, whatever its channel
                // count.
                if (ident == DigitalIdent)
                {
                    // As with the status word, one Empty mapping is always left free. If there is
                    // no room, the module is skipped quietly.
                    if (mappingAvailable - 1 > 0)
                    {
                        IMapping mapping = this._link.Mappings.FirstOrDefault(m => m.Type == MappingType.Empty);
                        if (mapping != null)
                        {
                            mapping.Name = module.Name;
                            // The IEC type name is built from the slot and the channel count. An
                            // IN module with 8 channels gives "RTMoEIO_DigitalIN8" when IN is
                            // "IN".
                            mapping.IecObjectType = string.Format("RTMoEIO_Digital{0}{1}", slot, module.Channels);
                            this.ApplyGenericMappingProperties(mapping, module, slot);
                            mapping.CanSubIndex = DefaultSubindex;

                            if (slot == OUT)
                            {
                                // Only output modules get a channel mask.
                                this.SetDefaultMask(mapping, module.Channels);
                            }

                            --mappingAvailable;
                        }
                    }
                }
                else
                {
                    // An analog module needs one mapping per channel. It is added only if at least
                    // one slot stays free afterwards: 4 channels need 5 or more free slots.
                    if (mappingAvailable - module.Channels > 0)
                    {
                        for (int j = 0; j < module.Channels; ++j)
                        {
                            IMapping mapping = this._link.Mappings.FirstOrDefault(m => m.Type == MappingType.Empty);
                            if (mapping != null)
                            {
                                // Channels are named from 0, so module "AI1" gives "AI1_Channel0",
                                // "AI1_Channel1" and so on.
                                mapping.Name = string.Format("{0}_Channel{1}", module.Name, j);
                                mapping.IecObjectType = string.Format("RTMoEIO_Analog{0}{1}", slot, module.Channels);
                                this.ApplyGenericMappingProperties(mapping, module, slot);
                                // The sub index counts from 1. Channel 0 maps to sub index 1.
                                mapping.CanSubIndex = Convert.ToByte(j + 1);

                                --mappingAvailable;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Apply properties which would be common for all the modules.
        /// </summary>
        /// <param name="mapping">Mapping Type</param>
        /// <param name="module">Module</param>
        /// <param name="inOut">Slot Direction</param>
        private void ApplyGenericMappingProperties(IMapping mapping, IScriptIoModule module, string inOut)
        {
            // Inputs read through Can401 mappings and outputs write through Single mappings.
            mapping.Type = inOut == IN ? MappingType.Can401 : MappingType.Single;
            mapping.Owner = module.DeviceId;
            mapping.Description = module.Description;
            // IndexString is read as hex after its first two characters are dropped. "0x6000"
            // gives 24576. A string of under two characters, or one that is not hex, throws here.
            mapping.CanIndex = ushort.Parse(module.IndexString.Substring(2), System.Globalization.NumberStyles.HexNumber);
        }

        /// <summary>
        /// Sets the default mask.
        /// </summary>
        /// <param name="mapping">The mapping.</param>
        /// <param name="points">The points.</param>
        private void SetDefaultMask(IMapping mapping, int points)
        {
            // The mask has one bit set for each channel: 2^points - 1. Any other channel count
            // leaves the mask unchanged.
            switch (points)
            {
                case 4:
                    mapping.Mask = 15;
                    break;
                case 8: 
                    mapping.Mask = 255; 
                    break;
                case 16:
                    mapping.Mask = 65535; 
                    break;
                case 32: 
                    mapping.Mask = 4294967295; 
                    break;
            }
        }
    }
}
