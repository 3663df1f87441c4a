/*
 * Works out which cyclic links owned by the monitored device need global variable lists, and
 * builds the parameter entries for them. GetRequiredLinks sorts each link of that device into an
 * IN, OUT or coupler IO group and keeps the coupler dictionary in step. RequiredObjects stores
 * that result, and GetParameterAccessEntries turns it into code blocks for each list. Initialize
 * must run first, because it creates the monitored object and the coupler dictionary, and
 * RequiredObjects must be read before GetParameterAccessEntries, which reads the stored result.
 * Coupler IO mappings become PLC register pointer bindings; IN and OUT mappings become standard
 * parameter entries.
 */
namespace FenveZa.OfflineCyclicData.AutoCode
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using _3S.ElreVia.ApplicationObject;
    using _3S.ElreVia.Core.Messages;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.DeviceObject;
    using FenveZa.MachineControlStudio.AutoCode;
    using FenveZa.MachineControlStudio.AutoCode.RequiredObjects;
    using FenveZa.MachineControlStudio.Common;
    using FenveZa.MachineControlStudio.Common.Helpers;
    using FenveZa.OfflineCyclicData.Devices;
    using FenveZa.OfflineCyclicData.Links;
    using FenveZa.OfflineCyclicData.Links.Mappings;

    public class AutoCodeGenerator : IAutoCodeGenerator
    {
        #region Fields

        /// <summary>
        /// Prefixes of a mapping's IEC object type, matched case-sensitively with StartsWith to
        /// pick the code shape for an IO mapping.
        /// </summary>
        private const string AnalogIdent      = "RTMoEIO_Analog";
        private const string DigitalOutIdent  = "RTMoEIO_DigitalOutput";
        private const string DualChannelIdent = "RTMoEIO_DualChl";
        private const string EncoderIdent     = "RTMoEIO_SpecialEncoder";

        /// <summary>
        /// Fixed keys for the IN and OUT lists; RequiredObjects requests them, and
        /// GetParameterAccessEntries files the matching code blocks under them.
        /// </summary>
        private readonly Guid _gvlInId  = new Guid("{1FD99C80-F915-48E4-895B-817726F3EE6A}");
        private readonly Guid _gvlOutId = new Guid("{B83398CE-F4FA-4EFE-912F-C968BDE59398}");

        /// <summary>
        /// Maps each coupler object GUID to the coupler's name; created in Initialize and kept by
        /// GetRequiredLinks so it holds only the couplers found on the last pass, with their
        /// current names.
        /// </summary>
        private Dictionary<Guid, string> _gvlCouplerIds;
        /// <summary>
        /// Result of the last GetRequiredLinks call made through RequiredObjects;
        /// GetParameterAccessEntries reads it and does not refresh it.
        /// </summary>
        private AutoCodeRequiredLinks    _requiredLinks;

        #endregion

        #region Interface Members

        /// <inheritdoc />
        public bool AllowOnlineChange => false;

        /// <inheritdoc />
        public Guid ApplicationObjectId
            => ProjectHelper.FindObjectIdBelow<IApplicationObject>(
                ProjectHelper.FindObjectAbove<IDeviceObject>(this.PrimaryMonitoredObject.ObjectId));

        /// <inheritdoc />
        public Guid CodeGeneratorId => new Guid("{B142AC0E-26B4-4970-9779-69184E3650BF}");

        /// <inheritdoc />
        public bool Enabled => this.GetRequiredLinks().Links.Any();

        /// <inheritdoc />
        public IMonitoredObject PrimaryMonitoredObject { get; private set; }

        /// <inheritdoc />
        public List<IRequiredObject> RequiredObjects
        {
            // Refreshes the stored link result, then asks for one parameter access object per
            // coupler, named after that coupler, plus the IN and OUT lists only when some link
            // needs them. With no matching links the list is empty.
            get
            {
                List<IRequiredObject> requiredObjects = new List<IRequiredObject>();
                this._requiredLinks = this.GetRequiredLinks();
                if (this._requiredLinks.RequiresIoGvl)
                {
                    foreach (KeyValuePair<Guid, string> couplerId in this._gvlCouplerIds)
                    {
                        requiredObjects.Add(
                            APEnvironment.AutoCodeManager.Factories.CreateRequiredParameterAccessCodeObject(
                                couplerId.Key,
                                couplerId.Value,
                                false,
                                false));
                    }
                }

                if (this._requiredLinks.RequiresInGvl)
                {
                    requiredObjects.Add(
                        APEnvironment.AutoCodeManager.Factories.CreateRequiredParameterAccessCodeObject(
                            this._gvlInId,
                            "IN",
                            false,
                            false));
                }

                if (this._requiredLinks.RequiresOutGvl)
                {
                    requiredObjects.Add(
                        APEnvironment.AutoCodeManager.Factories.CreateRequiredParameterAccessCodeObject(
                            this._gvlOutId,
                            "OUT",
                            false,
                            false));
                }

                return requiredObjects;
            }
        }

        /// <inheritdoc />
        public List<IMonitoredObject> SecondaryMonitoredObjects
        {
            // Monitors each coupler currently in the dictionary, so the set follows the last
            // GetRequiredLinks call; before any such call it is empty.
            get
            {
                List<IMonitoredObject> objects = new List<IMonitoredObject>();

                foreach (KeyValuePair<Guid, string> couplerId in this._gvlCouplerIds)
                {
                    objects.Add(
                        APEnvironment.AutoCodeManager.Factories.CreateMonitoredObject(
                            couplerId.Key,
                            0,
                            1));
                }

                return objects;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// True when the type starts with the dual-channel or encoder prefix; both kinds are
        /// handled as one group in code generation.
        /// </summary>
        private bool IsSpecDualChlModule(string ident)
            => ident.StartsWith(DualChannelIdent) || ident.StartsWith(EncoderIdent);

        /// <summary>
        /// Decides direction from substrings of the type and checks input before output, so a type
        /// holding both "Input" and "Output" counts as input. For example, a type starting with the
        /// encoder prefix and containing "Input" gives Input; one with neither marker gives
        /// Undefined.
        /// </summary>
        private MappingDirection GetSpecDualChlMappingDir(string ident)
        {
            if (!this.IsSpecDualChlModule(ident))
            {
                return MappingDirection.Undefined;
            }

            string iecObjType = ident;

            if (iecObjType.Contains("DualChl_AI") || iecObjType.Contains("Input"))
            {
                return MappingDirection.Input;
            }

            if (iecObjType.Contains("DualChl_AO") || iecObjType.Contains("Output"))
            {
                return MappingDirection.Output;
            }

            return MappingDirection.Undefined;
        }

        /// <summary>
        /// Turns a menu from 70 to 79 into a register name and pads the parameter to three digits:
        /// menu 72 with parameter 5 gives "_R.P005". Any other menu throws
        /// InvalidOperationException, so callers must only pass mappings on these menus.
        /// </summary>
        private string GenerateMappingAddress(int menu, int param)
        {
            string plcRegister;
            switch (menu)
            {
                case 70:
                    plcRegister = "_P.P{0}";
                    break;
                case 71:
                    plcRegister = "_Q.P{0}";
                    break;
                case 72:
                    plcRegister = "_R.P{0}";
                    break;
                case 73:
                    plcRegister = "_S.P{0}";
                    break;
                case 74:
                    plcRegister = "_T.P{0}";
                    break;
                case 75:
                    plcRegister = "_U.P{0}";
                    break;
                case 76:
                    plcRegister = "_V.P{0}";
                    break;
                case 77:
                    plcRegister = "_W.P{0}";
                    break;
                case 78:
                    plcRegister = "_X.P{0}";
                    break;
                case 79:
                    plcRegister = "_Y.P{0}";
                    break;
                default:
                    throw new InvalidOperationException(
                        "Only PLC Register menus can be referenced for AccessType.PlcRegister");
            }

            // The D3 format pads but does not cut, so a parameter of 1234 keeps all four digits.
            return string.Format(plcRegister, param.ToString("D3"));
        }

        /// <summary>
        /// Builds one code block from a group of mappings that share an owner, taking name, type
        /// and comment from the first mapping, and returns null for an empty group. Standard or
        /// missing IEC types fall back to a standard parameter entry; other types become a PLC
        /// register declaration of the form "Name : Type := (pointers);".
        /// </summary>
        private AutoCodeParameter GenerateIoMappingCodeBlock(
            IEnumerable<IMapping> mappings,
            string linkName,
            int linkId)
        {
            List<IMapping> mappingsList = mappings.ToList();

            if (!mappingsList.Any())
            {
                return null;
            }

            IMapping baseMapping = mappingsList.First();

            // Lower-cased only for the standard-type test; the code below uses the original
            // casing, so its prefix checks are case-sensitive.
            string iecObjectType = !string.IsNullOrEmpty(baseMapping.IecObjectType)
                                       ? baseMapping.IecObjectType.ToLowerInvariant()
                                       : string.Empty;
            bool isStdIecType = string.IsNullOrEmpty(iecObjectType) || iecObjectType.StartsWith("std:");

            if (isStdIecType)
            {
                // Called with iecStd set and NameOnly mode, so the entry keeps the mapping's own
                // name when it has a description, and gets slot 255.
                return this.GenerateStandardParameterCodeBlock(
                    baseMapping,
                    false,
                    linkName,
                    linkId,
                    MappingMode.NameOnly,
                    true);
            }

            AutoCodeParameter codeBlock = new AutoCodeParameter {AccessType = ParameterAccessType.PlcRegister};

            string valueString = baseMapping.Name + " : " + baseMapping.IecObjectType;

            bool isSpecDualChlModule = this.IsSpecDualChlModule(baseMapping.IecObjectType);

            if (baseMapping.IecObjectType.StartsWith(AnalogIdent))
            {
                // This check is case-insensitive, unlike the prefix test above it; any analog type
                // without "input" in it is labelled as output.
                codeBlock.Comment = baseMapping.IecObjectType.ToLowerInvariant().Contains("input")
                                        ? "Analogue Input"
                                        : "Analogue Output";
            }
            else if (isSpecDualChlModule)
            {
                codeBlock.Comment = "Dual Channel Analogue";
            }
            else
            {
                codeBlock.Comment = baseMapping.Description;
            }

            if (baseMapping.IecObjectType.StartsWith(DigitalOutIdent))
            {
                // Digital output uses one pointer plus the bit mask: menu 70, parameter 12 and
                // mask M give "ptRawValue0 := ADR(_P.P012), Mask := M".
                string mappingString = string.Format(
                    "ptRawValue0 := ADR({0}), Mask := {1}",
                    this.GenerateMappingAddress(baseMapping.Menu, baseMapping.Param),
                    baseMapping.Mask);
                codeBlock.IoTypeValue = valueString + " := (" + mappingString + ");";
            }
            else if ((baseMapping.IecObjectType.StartsWith(AnalogIdent) || isSpecDualChlModule))
            {
                // Analog and dual-channel blocks are named after the owning object rather than the
                // mapping, so all channels of one module share one declaration.
                string objectName = APEnvironment.ObjectMgr
                    .GetMetaObjectStub(APEnvironment.PrimaryProjectHandle, baseMapping.Owner).Name;
                if (isSpecDualChlModule)
                {
                    // Dual-channel names get a direction suffix so the input and output halves of
                    // one module get distinct names; an Undefined direction adds nothing.
                    MappingDirection mapDir = this.GetSpecDualChlMappingDir(baseMapping.IecObjectType);
                    string dirString;

                    switch (mapDir)
                    {
                        case MappingDirection.Output:
                            dirString = "_Output";
                            break;
                        case MappingDirection.Input:
                            dirString = "_Input";
                            break;
                        default:
                            dirString = string.Empty;
                            break;
                    }

                    objectName += dirString;
                }

                valueString = objectName + " : " + baseMapping.IecObjectType;
                StringBuilder sb = new StringBuilder();

                // Each mapping in the group adds one pointer: owner "AI1" with Channel0 at menu
                // 70, parameter 1, and Channel1 at parameter 2 gives "ptRawValue0 := ADR(_P.P001),
                // ptRawValue1 := ADR(_P.P002)".
                foreach (IMapping singleMapping in mappingsList)
                {
                    // Takes the text from "Channel" onward and uses its eighth character (index 7)
                    // as the channel digit, e.g. "AI_Channel2" gives "2". Only one digit is read,
                    // so channel 12 would give "1". If the name has no "Channel", the mapping is
                    // skipped.
                    int channelIndex = singleMapping.Name.IndexOf("Channel", StringComparison.Ordinal);
                    string channelId = channelIndex >= 0 ? singleMapping.Name.Substring(channelIndex) : null;
                    if (!(channelId is null) && channelId.Length >= 8)
                    {
                        string channelNumberString = channelId.Substring(7, 1);
                        sb.Append(
                            "ptRawValue" + channelNumberString + " := ADR("
                            + this.GenerateMappingAddress(singleMapping.Menu, singleMapping.Param) + "), ");
                    }
                }

                // Removes the trailing separator left by the loop; if no mapping had a channel
                // name, the parentheses end up empty.
                codeBlock.IoTypeValue = valueString + " := (" + sb.ToString().TrimEnd(' ', ',') + ");";
            }
            else
            {
                // Any other non-standard type binds a single pointer to the first mapping's
                // register, with no mask.
                string mappingString = "ptRawValue0 := ADR("
                                       + this.GenerateMappingAddress(baseMapping.Menu, baseMapping.Param) + ")";
                codeBlock.IoTypeValue = valueString + " := (" + mappingString + ");";
            }

            return codeBlock;
        }

        /// <summary>
        /// Builds a plain parameter entry. iecStd marks the standard IEC path, which keeps the
        /// mapping name, picks the data type from the IEC type and turns bit access off. Otherwise
        /// the name is prefixed with the link, so link 3 and mapping "Speed" give "Link3_Speed",
        /// typed DINT with bit access.
        /// </summary>
        private AutoCodeParameter GenerateStandardParameterCodeBlock(
            IMapping mapping,
            bool readOnly,
            string linkName,
            int linkId,
            MappingMode mode,
            bool iecStd = false)
        {
            AutoCodeParameter codeBlock = new AutoCodeParameter {ReadOnly = readOnly};

            // With iecStd set but no description, the Link prefix is still used.
            codeBlock.Name = iecStd && mapping.Description != null
                                 ? mapping.Name ?? string.Empty
                                 : $"Link{linkId}_{mapping.Name}";

            codeBlock.Menu = mapping.Menu;
            codeBlock.Parameter = mapping.Param;

            // Only Variable mode carries the mapping's slot; other modes get 255.
            codeBlock.Slot = mode == MappingMode.Variable ? mapping.Slot : 255;

            codeBlock.DataType = iecStd
                                     ? this.GetStdIecDataType(mapping.IecObjectType?.ToLowerInvariant() ?? string.Empty)
                                     : IecDataType.DINT;

            // Register access applies only outside Variable mode and only for menus 70 to 79:
            // NameOnly on menu 75 gives PlcRegister, while Variable on menu 75 gives Normal.
            codeBlock.AccessType = (mode != MappingMode.Variable) && (mapping.Menu >= 70)
                                   && (mapping.Menu <= 79)
                                       ? ParameterAccessType.PlcRegister
                                       : ParameterAccessType.Normal;

            codeBlock.Comment = iecStd ? mapping.Description ?? "Custom Mapping" : $"Mapping for {linkName} ({linkId})";

            codeBlock.BitAccess = !iecStd;

            return codeBlock;
        }

        /// <summary>
        /// Walks each link whose readable parent device is the monitored object and classifies it.
        /// Links with IEC mappings on either side need a coupler, found on a counterpart link with
        /// the same id and opposite direction, and go to the IO group. Links without IEC mappings
        /// go to OUT when publishing and to IN otherwise. Rewrites the coupler dictionary as a side
        /// effect, which both Enabled and RequiredObjects trigger.
        /// </summary>
        private AutoCodeRequiredLinks GetRequiredLinks()
        {
            AutoCodeRequiredLinks requiredLinks = new AutoCodeRequiredLinks();
            List<Guid> couplerGuids = new List<Guid>();

            foreach (ICyclicLink link in CyclicSysInstances.LinkManager.GetReadOnlyLinks())
            {
                IMetaObject metaObject = link.GetParentToRead<ILinkDevice>()?.MetaObject;

                if ((metaObject is null) || (metaObject.ObjectGuid != this.PrimaryMonitoredObject.ObjectId))
                {
                    continue;
                }

                // Counterparts are the other side of the same link id; the query is lazy and runs
                // again at each use below.
                IEnumerable<ICyclicLink> otherLinks =
                    CyclicSysInstances.LinkManager.GetReadOnlyLinks().Where(
                        l => (l.LinkId == link.LinkId) && (l.LinkDirection != link.LinkDirection));

                bool containsIecMappings = link.IecObjectMappings
                                           || otherLinks.Any(ol => ol.IecObjectMappings);

                if (containsIecMappings)
                {
                    // A link with no mappings, or with only Empty ones, is left out entirely.
                    if (!link.Mappings.All(m => m.Type == MappingType.Empty))
                    {
                        // A publishing link with more than one counterpart takes its coupler from
                        // the first counterpart whose parent is a coupler; if none of its mappings
                        // has an IEC type, it becomes a direct OUT block instead.
                        bool linkOutputFBCZ = link.LinkDirection == LinkDirection.Publish && otherLinks.Count() > 1;
                        IDeviceObject coupler = null;
                        bool isDirectOutBlock = false;

                        if (linkOutputFBCZ)
                        {
                            if (link.Mappings.Any(m => m.IecObjectType != null))
                            {
                                foreach (ICyclicLink otherLink in otherLinks)
                                {
                                    IDeviceObject parent = otherLink.GetParentToRead<IDeviceObject>();
                                    if ((parent != null) && DeviceTypeHelper.IsCoupler(parent))
                                    {
                                        coupler = parent;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                isDirectOutBlock = true;
                            }
                        }
                        else
                        {
                            // Otherwise only the first counterpart is checked; if its parent is
                            // not a coupler, no coupler is set.
                            ICyclicLink firstValidLink = otherLinks.FirstOrDefault();
                            if (firstValidLink?.GetParentToRead<IDeviceObject>() is IDeviceObject couplerParent
                                && DeviceTypeHelper.IsCoupler(couplerParent))
                            {
                                coupler = couplerParent;
                            }
                        }

                        // A link that ends with neither a coupler nor a direct OUT block is left
                        // out of the result.
                        if (coupler != null)
                        {
                            Guid couplerGuid = coupler.MetaObject.ObjectGuid;
                            if (!couplerGuids.Contains(couplerGuid))
                            {
                                couplerGuids.Add(couplerGuid);
                            }

                            // Adds a new coupler or refreshes a renamed one, so RequiredObjects
                            // uses the current name.
                            if (!this._gvlCouplerIds.ContainsKey(couplerGuid))
                            {
                                this._gvlCouplerIds.Add(couplerGuid, coupler.MetaObject.Name);
                            }
                            else if (this._gvlCouplerIds.TryGetValue(couplerGuid, out string couplerName)
                                     && couplerName != coupler.MetaObject.Name)
                            {
                                this._gvlCouplerIds[couplerGuid] = coupler.MetaObject.Name;
                            }

                            requiredLinks.RequiresIoGvl = true;
                            requiredLinks.Links.Add(new AutoCodeLinkObject(link, AutoCodeLinkType.IO, couplerGuid));
                        }
                        else if (isDirectOutBlock)
                        {
                            requiredLinks.RequiresOutGvl = true;
                            requiredLinks.Links.Add(new AutoCodeLinkObject(link, AutoCodeLinkType.OUT));
                        }
                    }
                }
                else if (link.LinkDirection == LinkDirection.Publish)
                {
                    requiredLinks.RequiresOutGvl = true;
                    requiredLinks.Links.Add(new AutoCodeLinkObject(link, AutoCodeLinkType.OUT));
                }
                else
                {
                    requiredLinks.RequiresInGvl = true;
                    requiredLinks.Links.Add(new AutoCodeLinkObject(link, AutoCodeLinkType.IN));
                }
            }

            // Iterates over a copy of the keys because entries are removed during the loop;
            // couplers that no link references any more drop out.
            foreach (Guid key in new List<Guid>(this._gvlCouplerIds.Keys))
            {
                if (!couplerGuids.Contains(key))
                {
                    this._gvlCouplerIds.Remove(key);
                }
            }

            return requiredLinks;
        }

        /// <summary>
        /// Expects a lower-cased type; only these three names map to their own type, and any other
        /// string, including an empty or upper-case one, gives DINT.
        /// </summary>
        private IecDataType GetStdIecDataType(string type)
        {
            switch (type)
            {
                case "std:udint":
                    return IecDataType.UDINT;
                case "std:uint":
                    return IecDataType.UINT;
                case "std:int":
                    return IecDataType.INT;
                default:
                    return IecDataType.DINT;
            }
        }

        /// <inheritdoc />
        public void AfterGenerate(object generatorState)
        {
            // No additional actions
        }

        /// <inheritdoc />
        public object BeforeGenerate() => null;

        /// <inheritdoc />
        public void Dispose()
        {
            // No additional actions
        }

        /// <inheritdoc />
        public bool GenerateCode(object generatorState, Dictionary<Guid, IMetaObject> objects) => true;

        /// <inheritdoc />
        public List<IGlobalsConfigEntry> GenerateGlobalsConfigEntries(object generatorState) => null;

        /// <inheritdoc />
        public List<IGlobalsConfigMappingEntry> GenerateGlobalsConfigMappingEntries(object generatorState) => null;

        /// <inheritdoc />
        public Dictionary<IMessageCategory, List<IMessage>> GetBuildMessages() => null;

        /// <inheritdoc />
        public Dictionary<Guid, IEnumerable<IAutoCodeParameter>> GetParameterAccessEntries()
        {
            // Builds code blocks keyed by list: one entry per coupler from its IO links, then the
            // IN list and the OUT list. A key is added only when its list has blocks, so an empty
            // result means nothing to generate. Reads _requiredLinks, so RequiredObjects must have
            // run first.
            Dictionary<Guid, IEnumerable<IAutoCodeParameter>> gvlParams = new Dictionary<Guid, IEnumerable<IAutoCodeParameter>>();

            foreach (KeyValuePair<Guid, string> coupler in this._gvlCouplerIds)
            {
                List<IAutoCodeParameter> gvlCodeBlocks = new List<IAutoCodeParameter>();

                foreach (AutoCodeLinkObject req in this._requiredLinks.Links.Where(
                    l => (l.LinkType == AutoCodeLinkType.IO) && (l.CouplerGuid == coupler.Key)))
                {
                    List<IMapping> cumulativeMappings = new List<IMapping>();

                    // Mappings already used in an earlier analog group are skipped, so each
                    // multi-channel module yields one block.
                    foreach (IMapping mapping in req.Link.Mappings.Where(m => m.Type != MappingType.Empty))
                    {
                        if (cumulativeMappings.Contains(mapping))
                        {
                            continue;
                        }

                        List<IMapping> justMapping = new List<IMapping>();

                        // A null type fails the pattern and goes to the default case.
                        switch (mapping.IecObjectType)
                        {
                            case string str when str.StartsWith(AnalogIdent) || this.IsSpecDualChlModule(str):

                                // Gathers every mapping in the link with the same owner, including
                                // Empty ones, so all of a module's channels go into one block.
                                justMapping.AddRange(
                                    from m in req.Link.Mappings
                                    where m.Owner == mapping.Owner
                                    select m);

                                // Only groups with more than one mapping are recorded as done; a
                                // single-mapping group holds just the current mapping, which is
                                // not visited again.
                                if (justMapping.Count > 1)
                                {
                                    foreach (IMapping analogMap in justMapping)
                                    {
                                        cumulativeMappings.Add(analogMap);
                                    }
                                }

                                break;
                            default:
                                justMapping.Add(mapping);
                                break;
                        }

                        gvlCodeBlocks.Add(
                            this.GenerateIoMappingCodeBlock(
                                justMapping,
                                req.Name,
                                req.Id));
                    }
                }

                if (gvlCodeBlocks.Any())
                {
                    if (!gvlParams.ContainsKey(coupler.Key))
                    {
                        gvlParams.Add(coupler.Key, new List<IAutoCodeParameter>());
                    }

                    gvlParams[coupler.Key] = gvlCodeBlocks;
                }
            }

            List<IAutoCodeParameter> gvlInCodeBlocks = new List<IAutoCodeParameter>();
            foreach (AutoCodeLinkObject req in this._requiredLinks.Links.Where(
                l => l.LinkType == AutoCodeLinkType.IN))
            {
                foreach (IMapping mapping in req.Link.Mappings.Where(m => m.Type != MappingType.Empty))
                {
                    // IN entries are read-only when the link subscribes and carry the link's own
                    // mapping mode, so slot and register access follow that mode.
                    gvlInCodeBlocks.Add(
                        this.GenerateStandardParameterCodeBlock(
                            mapping,
                            req.LinkDirection == LinkDirection.Subscribe,
                            req.Name,
                            req.Id,
                            req.MappingMode));
                }
            }

            if (gvlInCodeBlocks.Any())
            {
                if (!gvlParams.ContainsKey(this._gvlInId))
                {
                    gvlParams.Add(this._gvlInId, new List<IAutoCodeParameter>());
                }

                gvlParams[this._gvlInId] = gvlInCodeBlocks;
            }

            List<IAutoCodeParameter> gvlOutCodeBlocks = new List<IAutoCodeParameter>();
            foreach (AutoCodeLinkObject req in this._requiredLinks.Links.Where(
                l => l.LinkType == AutoCodeLinkType.OUT))
            {
                foreach (IMapping mapping in req.Link.Mappings.Where(m => m.Type != MappingType.Empty))
                {
                    // Built the same way as IN entries; the split only decides which list key they
                    // are filed under.
                    gvlOutCodeBlocks.Add(
                        this.GenerateStandardParameterCodeBlock(
                            mapping,
                            req.LinkDirection == LinkDirection.Subscribe,
                            req.Name,
                            req.Id,
                            req.MappingMode));
                }
            }

            if (gvlOutCodeBlocks.Any())
            {
                if (!gvlParams.ContainsKey(this._gvlOutId))
                {
                    gvlParams.Add(this._gvlOutId, new List<IAutoCodeParameter>());
                }

                gvlParams[this._gvlOutId] = gvlOutCodeBlocks;
            }

            return gvlParams;
        }

        /// <inheritdoc />
        public bool Initialize(Guid masterObjectId)
        {
            // The master object becomes the primary monitored object and the coupler dictionary is
            // reset; both must exist before any other member runs.
            this.PrimaryMonitoredObject = APEnvironment.AutoCodeManager.Factories.CreateMonitoredObject(
                masterObjectId,
                0,
                -1);

            this._gvlCouplerIds = new Dictionary<Guid, string>();

            // Succeeds only when an application object exists below the nearest device above the
            // master object.
            return this.ApplicationObjectId != Guid.Empty;
        }

        #endregion
    }
}
