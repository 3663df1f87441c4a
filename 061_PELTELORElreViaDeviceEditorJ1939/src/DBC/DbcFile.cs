/*
 * Reads a J1939 DBC file and turns it into parameter groups, signals and ECUs. Parse first runs
 * ParseFile, where a set of element parsers takes the file line by line. On success,
 * LoadParameterGroups converts the extended-frame messages into parameter groups and indexes them
 * by sender name, receiver address and receiver name. LoadEcus then builds the ECUs from those
 * indexes. The ParameterGroups and Signals properties stay null until a parse succeeds, and both
 * are built lazily from the sender index on first access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;
using PELTELOR.ElreVia.DeviceEditorJ1939.DBC.Attributes;
using PELTELOR.ElreVia.DeviceEditorJ1939.DBC.ElementParser;
using PELTELOR.ElreVia.DeviceEditorJ1939.Extensions;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC
{
    public class DbcFile
    {
        /// <summary>
        /// Each parser collects one kind of DBC element while ParseFile runs; the load methods read
        /// their results only after the whole file has been consumed.
        /// </summary>
        readonly AttributeParser _attributeParser = new AttributeParser();
        readonly CommentParser _commentParser = new CommentParser();
        readonly EcuParser _ecuParser = new EcuParser();
        readonly ExtendedValueTypeParser _extendedValueTypeParser = new ExtendedValueTypeParser();
        /// <summary>
        /// Holds the same parser instances as the fields above, in try order. ParseFile reorders
        /// this list while reading, so its order is not fixed after a parse.
        /// </summary>
        readonly List<IDbcElementParser> _elementParsers;
        readonly MessageParser _messageParser = new MessageParser();
        readonly SenderParser _senderParser = new SenderParser();

        /// <summary>
        /// ECUs keyed by their DBC node name; null until LoadEcus runs.
        /// </summary>
        Dictionary<string, Ecu> _ecus;
        /// <summary>
        /// Set only when the file existed, raised no exception and at least one element was
        /// recognised; the lazy properties build nothing while it is false.
        /// </summary>
        bool _fileParsed;
        /// <summary>
        /// Destination address taken from the CAN identifier of each point-to-point group, keyed by
        /// the group object it was built with.
        /// </summary>
        Dictionary<ParameterGroup, ushort> _p2pDestinationAddress;
        Dictionary<uint, ParameterGroup> _parameterGroups;
        /// <summary>
        /// Point-to-point groups indexed by the destination address encoded in their identifier;
        /// the J1939 null and global addresses (0xFE and above) are never entered.
        /// </summary>
        Dictionary<ushort, List<ParameterGroup>> _parameterGroupsByReceiverAddress;
        /// <summary>
        /// Point-to-point groups indexed by the node names that signals list as receivers, each
        /// group at most once per name.
        /// </summary>
        Dictionary<string, List<ParameterGroup>> _parameterGroupsByReceiverName;
        /// <summary>
        /// Every non-independent group, listed under each node that sends it, including the
        /// placeholder node Vector__XXX.
        /// </summary>
        Dictionary<string, List<ParameterGroup>> _parameterGroupsBySenderName;
        List<Signal> _signals;
        /// <summary>
        /// The first message named VECTOR__INDEPENDENT_SIG_MSG; its signals are kept apart from the
        /// sender and receiver indexes.
        /// </summary>
        ParameterGroup _vectorIndependentSigMessage;

        public DbcFile(string filePath)
        {
            // The parsers are tried in this order for each line until one accepts it.
            _elementParsers = new List<IDbcElementParser>
                              {
                                  _ecuParser,
                                  _messageParser,
                                  _senderParser,
                                  _commentParser,
                                  _attributeParser,
                                  _extendedValueTypeParser
                              };

            FilePath = filePath;
        }

        public string FilePath
        {
            get;
        }

        /// <summary>
        /// Builds a new list on each call but returns the same Ecu objects; null before LoadEcus
        /// has run.
        /// </summary>
        public List<Ecu> Ecus => _ecus?.Values.ToList();

        public Dictionary<uint, ParameterGroup> ParameterGroups
        {
            // Builds a PGN-keyed map once, on first access after a successful parse, then returns
            // the cached map. One group is kept per PGN even when several senders share it.
            get
            {
                if (_parameterGroups == null && _fileParsed)
                {
                    _parameterGroups = new Dictionary<uint, ParameterGroup>();

                    //Sender  Vector__XXX muss zuerst geholt werden -> sonst führt ließt nachfolgender ECU das PG als Rx und das fehlt dann beim Tx
                    List<ParameterGroup> parameterGroups;
                    const string sVectorXxx = "Vector__XXX";
                    // Vector__XXX groups are entered first with the indexer, so a later group with
                    // the same PGN under this sender replaces an earlier one.
                    if (_parameterGroupsBySenderName.TryGetValue(sVectorXxx, out parameterGroups))
                    {
                        foreach (ParameterGroup parameterGroup in parameterGroups)
                        {
                            _parameterGroups[parameterGroup.uiPGN] = parameterGroup;
                        }
                    }
                    foreach (string sEcuName in _parameterGroupsBySenderName.Keys)
                    {
                        if (sEcuName == sVectorXxx)
                        {
                            continue;
                        }

                        parameterGroups = _parameterGroupsBySenderName[sEcuName];
                        // For real senders the first group seen for a PGN wins. Which sender that
                        // is depends on the dictionary's key enumeration order.
                        foreach (ParameterGroup parameterGroup in
                                 parameterGroups.Where(pg => !_parameterGroups.ContainsKey(pg.uiPGN)))
                        {
                            _parameterGroups.Add(parameterGroup.uiPGN, parameterGroup);
                        }
                    }
                }

                return _parameterGroups;
            }
        }

        public List<Signal> Signals
        {
            get
            {
                // Flattens the signals of every group in ParameterGroups, then appends the
                // unlinked signals. The result is cached like ParameterGroups.
                if (_signals == null && _fileParsed)
                {
                    _signals = new List<Signal>();
                    ParameterGroups
                        .ToList()
                        .Select(pair => pair.Value)
                        .Select(pg => pg.SignalList)
                        .ForEach(list => list.ToList().ForEach(signal => _signals.Add(signal)));

                    //Zusätzlich werden noch die am Bus vorhandenen, aber nicht verlinkten Signale angebunden 
                    if (_vectorIndependentSigMessage != null)
                    {
                        _signals.AddRange(_vectorIndependentSigMessage.SignalList);
                    }
                }

                return _signals;
            }
        }

        /// <summary>
        /// Returns the independent message's own signal list rather than a copy, or a fresh empty
        /// list when no such message exists.
        /// </summary>
        public List<Signal> UnlinkedSignals => _vectorIndependentSigMessage?.SignalList ?? new List<Signal>();

        /// <summary>
        /// Returns false when the file is missing, nothing was recognised or a parser threw. The
        /// load steps run only after a full successful read, because they depend on all parsers
        /// being filled.
        /// </summary>
        public bool Parse(ErrorReporter reporter)
        {
            bool blSuccessful = ParseFile(reporter);
            if (blSuccessful)
            {
                LoadParameterGroups(reporter);
                LoadEcus(reporter);
            }

            return blSuccessful;
        }

        /// <summary>
        /// Rebuilds the four indexes from scratch for every parsed message, so a repeated parse
        /// does not keep stale entries in them.
        /// </summary>
        void LoadParameterGroups(ErrorReporter reporter)
        {
            _parameterGroupsBySenderName = new Dictionary<string, List<ParameterGroup>>();
            _parameterGroupsByReceiverAddress = new Dictionary<ushort, List<ParameterGroup>>();
            _parameterGroupsByReceiverName = new Dictionary<string, List<ParameterGroup>>();
            _p2pDestinationAddress = new Dictionary<ParameterGroup, ushort>();

            foreach (DbcMessage dbcMessage in _messageParser.Messages)
            {
                //ignore standard CAN messages
                if ((dbcMessage.Id & 0x80000000) == 0)
                {
                    continue;
                }

                ushort ushDestination = 0;
                // The 18 bits above the source-address byte form the PGN. Example: id 0x98FEF100
                // gives (0x98FEF1 & 0x3FFFF) = 0xFEF1.
                PGN pgn = new PGN { uiPGN = (dbcMessage.Id >> 8) & 0x003FFFF };
                // For a point-to-point PGN the PDU-specific byte is a destination address, not
                // part of the PGN. Example: 0xEA25 stores destination 0x25 and becomes PGN 0xEA00.
                if (pgn.Type == ParameterGroup.PGType.P2P)
                {
                    ushDestination = pgn.PDUSpecific;
                    pgn.PDUSpecific = 0;
                }

                ParameterGroup pg = new ParameterGroup
                                    {
                                        sName = dbcMessage.Name,
                                        SignalList = new List<Signal>(),
                                        uiPGN = pgn.uiPGN,
                                        byPriority = (byte)((dbcMessage.Id >> 26) & 0x07),
                                        usLength = (ushort)dbcMessage.Length
                                    };
                if (pgn.Type == ParameterGroup.PGType.P2P)
                {
                    _p2pDestinationAddress[pg] = ushDestination;
                }

                MessageComment messageComment;
                if (_commentParser.MessageComments.TryGetValue(dbcMessage.Id, out messageComment))
                {
                    pg.sDescription = messageComment.Comment;
                }

                // Descriptions are normalised to empty strings so later string concatenation and
                // display never see null.
                pg.sDescription = pg.sDescription ?? string.Empty;

                _extendedValueTypeParser.ExtendedValueTypes.TryGetValue(
                                                                        dbcMessage.Id,
                                                                        out
                                                                        Dictionary<string, ExtendedValueTypeParser
                                                                                    .ExtendedValueType> extendedValueTypeDictionary);
                _attributeParser.MessageAttributes.TryGetValue(dbcMessage.Id, out MessageAttributes messageAttributes);

                // Multiplexed and multiplexer-switch signals are deduplicated by start bit,
                // because only one of them can be mapped per bit position.
                int iMultiplexorSwitchSkipCount = 0;
                SortedList<uint, DbcSignal> multiplexedSignalMap = new SortedList<uint, DbcSignal>();
                foreach (DbcSignal dbcSignal in dbcMessage.Signals)
                {
                    if (dbcSignal.IsMultiplexedSignal || dbcSignal.IsMultiplexerSwitch)
                    {
                        if (multiplexedSignalMap.TryGetValue(dbcSignal.StartBit, out DbcSignal multiplexer))
                        {
                            // A stored multiplexed signal with a higher switch value gives way. It
                            // leaves the map, and any signal already placed at that bit position
                            // is removed. Example: m3 at bit 8, then m1 at bit 8: m1 replaces m3,
                            // and a later m2 at bit 8 is skipped.
                            if (multiplexer.IsMultiplexedSignal &&
                                multiplexer.MultiplexerSwitchValue > dbcSignal.MultiplexerSwitchValue)
                            {
                                multiplexedSignalMap.Remove(dbcSignal.StartBit);
                                pg.SignalList.RemoveAll(item => item.Link.usBitPos == multiplexer.StartBit);
                            }
                            else
                            {
                                // Otherwise the new signal is dropped, including whenever the
                                // stored entry is a multiplexer switch. The count feeds the
                                // warning after the loop.
                                iMultiplexorSwitchSkipCount++;
                                continue;
                            }
                        }

                        multiplexedSignalMap.Add(dbcSignal.StartBit, dbcSignal);
                    }

                    Signal signal = new Signal
                                    {
                                        sName = dbcSignal.Name,
                                        bBigEndian = (dbcSignal.ByteOrder == ByteOrder.Motorola),
                                        dMax = dbcSignal.Max,
                                        dMin = dbcSignal.Min,
                                        dOffset = dbcSignal.Offset,
                                        dScaling = dbcSignal.Factor,
                                        usBitSize = dbcSignal.Length,
                                        eDatatype = (dbcSignal.Signed ? J1939Datatype.SIGNED : J1939Datatype.UNSIGNED),
                                        sUnit = dbcSignal.Unit ?? string.Empty
                                    };

                    string sDescription = string.Empty;
                    ExtendedValueTypeParser.ExtendedValueType extendedValueType;
                    SignalAttributes signalAttributes;

                    // The comparison with true folds a missing message comment, missing signal
                    // comments and a failed lookup into one false.
                    if (messageComment?.SignalComments?.TryGetValue(dbcSignal.Name, out sDescription) == true)
                    {
                        signal.sDescription = sDescription;
                    }

                    signal.sDescription = signal.sDescription ?? string.Empty;

                    // This default only gives the out variable a value. Any lookup result other
                    // than Float or Double leaves the signed/unsigned type set above.
                    extendedValueType = ExtendedValueTypeParser.ExtendedValueType.SignedOrUnsigned;
                    if (extendedValueTypeDictionary?.TryGetValue(dbcSignal.Name, out extendedValueType) == true)
                    {
                        switch (extendedValueType)
                        {
                            case ExtendedValueTypeParser.ExtendedValueType.Float:
                                signal.eDatatype = J1939Datatype.FLOAT;
                                break;
                            case ExtendedValueTypeParser.ExtendedValueType.Double:
                                signal.eDatatype = J1939Datatype.DOUBLE;
                                break;
                        }
                    }

                    signalAttributes = null;
                    if (messageAttributes?.Signals?.TryGetValue(dbcSignal.Name, out signalAttributes) == true)
                    {
                        // SPN stays at its default when the attribute is absent or null.
                        if (signalAttributes.SPN != null)
                            signal.uiSPN = signalAttributes.SPN.Value;
                    }

                    signal.Link = new Signal.PGLink { uiPGN = pg.uiPGN, usBitPos = dbcSignal.StartBit };
                    // A multiplexed signal whose name ends in its switch value as two hex digits
                    // loses that suffix, matched case-insensitively. Example: "Speed_0A" with
                    // switch value 10 becomes "Speed".
                    if (dbcSignal.IsMultiplexedSignal && dbcSignal.Name.EndsWith($@"_{dbcSignal.MultiplexerSwitchValue:X2}", StringComparison.InvariantCultureIgnoreCase))
                    {
                        signal.sName = dbcSignal.Name.Remove(dbcSignal.Name.LastIndexOf("_", StringComparison.Ordinal));
                    }

                    pg.SignalList.Add(signal);
                }

                // Signals end up ordered by start bit, whatever order the DBC listed them in.
                pg.SignalList.Sort((left, right) => left.Link.usBitPos.CompareTo(right.Link.usBitPos));

                if (iMultiplexorSwitchSkipCount > 0)
                {
                    reporter?.AddLogMessage(Severity.Warning, -1,
                                            string.Format(DbcErrorStrings.MultiplexorSignalSkipped, dbcMessage.Name,
                                                          iMultiplexorSwitchSkipCount));
                }

                // The independent-signal message is kept aside and never indexed by sender or
                // receiver. Only the first occurrence is stored.
                if (pg.sName.Equals("VECTOR__INDEPENDENT_SIG_MSG"))
                {
                    if (_vectorIndependentSigMessage == null)
                    {
                        _vectorIndependentSigMessage = pg;
                    }

                    continue;
                }

                //eine Rx - Message hat mehrere Sender
                if (!_senderParser.Sender.TryGetValue(dbcMessage.Id, out List<string> sender))
                {
                    sender = new List<string>();
                }

                if (!sender.Contains(dbcMessage.Sender))
                {
                    sender.Add(dbcMessage.Sender);
                }

                foreach (string s in sender)
                {
                    if (!_parameterGroupsBySenderName.TryGetValue(s, out List<ParameterGroup> listPgRx))
                    {
                        listPgRx = new List<ParameterGroup>();
                        _parameterGroupsBySenderName[s] = listPgRx;
                    }

                    _parameterGroupsBySenderName[s].Add(pg);
                }

                // Only point-to-point groups go into the receiver indexes; broadcast groups are
                // reachable by sender alone.
                if (pg.Type != ParameterGroup.PGType.P2P)
                {
                    continue;
                }

                //Adresse aus ID entnehmen zum Empfänger
                if (ushDestination < 0xFE)
                {
                    if (!_parameterGroupsByReceiverAddress.TryGetValue(ushDestination, out List<ParameterGroup> pgList))
                    {
                        pgList = new List<ParameterGroup>();
                        _parameterGroupsByReceiverAddress[ushDestination] = pgList;
                    }

                    pgList.Add(pg);
                }

                //in Signalen auch den Empfänger finden
                foreach (string s in dbcMessage.Signals.Where(dbcSignal => dbcSignal.Receiver != null).SelectMany(dbcSignal => dbcSignal.Receiver, (dbcSignal, receiver) => new { dbcSignal, receiver }).Where(e => !e.receiver.Equals(@"Vector__XXX")).Select(e => e.receiver))
                {
                    if (!_parameterGroupsByReceiverName.TryGetValue(s, out List<ParameterGroup> pgList))
                    {
                        pgList = new List<ParameterGroup>();
                        _parameterGroupsByReceiverName[s] = pgList;
                    }

                    if (!pgList.Contains(pg))
                    {
                        pgList.Add(pg);
                    }
                }
            }
        }

        /// <summary>
        /// Needs LoadParameterGroups to have filled the indexes. Works in three passes: build each
        /// ECU with its Tx and Rx candidate lists, resolve point-to-point Rx groups to their
        /// senders, then drop stack-managed groups.
        /// </summary>
        void LoadEcus(ErrorReporter reporter)
        {
            // Maps each point-to-point group to the ECU that transmits it. With several sending
            // ECUs, the one processed last wins.
            Dictionary<ParameterGroup, Ecu> p2pSender = new Dictionary<ParameterGroup, Ecu>();

            //zum Referenzieren der Eltern(ECU zum PG) müssen erst alle ECUs angelegt werden vor dem Auffüllen
            Dictionary<Ecu, List<ParameterGroup>> parentReceiver
                = new Dictionary<Ecu, List<ParameterGroup>>();
            _ecus = new Dictionary<string, Ecu>();
            foreach (string ecuName in _ecuParser.Ecus)
            {
                Ecu ecu = new Ecu { Name = ecuName };

                //description
                _commentParser.EcuComments.TryGetValue(ecuName, out ecu.Description);
                ecu.Description = ecu.Description ?? string.Empty;

                if (_attributeParser.EcuAttributes.TryGetValue(ecuName, out EcuAttributes ecuAttributes))
                {
                    ecu.EcuName = ecuAttributes.EcuName;

                    //default address
                    ecu.PreferredAddress = ecuAttributes.StationAddress ?? 0xFE;
                }

                //ecu tx indexes
                List<ConfigParameterGroup> noP2PReceiverAddressList = new List<ConfigParameterGroup>();
                if (_parameterGroupsBySenderName.TryGetValue(ecuName, out List<ParameterGroup> pgList))
                {
                    // Each sent group is wrapped as a transmit configuration. A point-to-point
                    // group gets its destination byte from the identifier.
                    ecu.TxParameterGroups.AddRange(pgList.Select(pg =>
                                                                 {
                                                                     ConfigParameterGroup parameterGroup =
                                                                         new ConfigParameterGroup(true, pg);
                                                                     if (parameterGroup.Type == ParameterGroup
                                                                             .PGType.P2P)
                                                                     {
                                                                         if (_p2pDestinationAddress.TryGetValue(pg,
                                                                                 out ushort destination))
                                                                         {
                                                                             parameterGroup.TxSettings.byDestination =
                                                                                 (byte)destination;
                                                                         }
                                                                         else
                                                                         {
                                                                             // Groups without a known destination are recorded
                                                                             // here and removed below. AddRange has already
                                                                             // enumerated the Select, so the list is complete by
                                                                             // then.
                                                                             noP2PReceiverAddressList.Add(
                                                                                 parameterGroup);
                                                                         }
                                                                     }

                                                                     return parameterGroup;
                                                                 }));
                }

                noP2PReceiverAddressList.ForEach(pg => ecu.TxParameterGroups.Remove(pg));

                //map p2p sender with pgs
                pgList?.ForEach(pg =>
                                {
                                    if (pg.Type == ParameterGroup.PGType.P2P)
                                    {
                                        p2pSender[pg] = ecu;
                                    }
                                });

                //ecu rx indexes
                List<ParameterGroup> pgRxList = new List<ParameterGroup>();
                // An ECU receives a group either through its preferred address or by being named
                // as a signal receiver. Distinct merges groups found both ways.
                if (!_parameterGroupsByReceiverAddress.TryGetValue(ecu.PreferredAddress, out List<ParameterGroup> pgList1))
                {
                    pgList1 = new List<ParameterGroup>();
                }

                if (!_parameterGroupsByReceiverName.TryGetValue(ecuName, out List<ParameterGroup> pgList2))
                {
                    pgList2 = new List<ParameterGroup>();
                }

                pgRxList.AddRange(pgList1);
                pgRxList.AddRange(pgList2);
                pgRxList = pgRxList.Distinct().ToList();
                parentReceiver[ecu] = pgRxList;

                _ecus[ecuName] = ecu;
            }

            //fill parent device for pgs
            foreach (KeyValuePair<Ecu, List<ParameterGroup>> kvp in parentReceiver)
            {
                Ecu rxEcu = kvp.Key;
                foreach (ParameterGroup p2pPg in kvp.Value)
                {
                    // A received group becomes an Rx entry only when some ECU sends it. Its source
                    // address is that sender's preferred address, which is why every ECU must
                    // exist before this pass.
                    if (p2pSender.TryGetValue(p2pPg, out Ecu sender))
                    {
                        ConfigParameterGroup pg = new ConfigParameterGroup(false, p2pPg)
                                                  { SourceAddress = sender.PreferredAddress };
                        rxEcu.RxP2PParameterGroups.Add(pg);
                    }
                }
            }

            //DM1 und DM2 sind stackspezifisch und werden deshalb hier rausgefiltert
            foreach (Ecu ecu in Ecus)
            {
                // FindAll returns new lists, so removing from the ECU's own lists inside ForEach
                // does not change the list being iterated.
                List<ConfigParameterGroup> txParameterGroups =
                    ecu.TxParameterGroups.FindAll(pg => pg.IsPgManagedByCommunicationStack());
                List<ConfigParameterGroup> rxParameterGroups =
                    ecu.RxP2PParameterGroups.FindAll(pg => pg.IsPgManagedByCommunicationStack());
                txParameterGroups.ForEach(pg =>
                                          {
                                              // DM1 and DM2 groups get their own warning text; all
                                              // other stack-managed groups share a generic one.
                                              // Both kinds are removed.
                                              if (pg.IsDM1Message() || pg.IsDM2Message())
                                              {
                                                  reporter?.AddLogMessage(Severity.Warning, -1,
                                                                          string.Format(DbcErrorStrings.DmMessageSkipped,
                                                                                        ecu.Name,
                                                                                        pg.sName + " (" +
                                                                                        pg.sDescription + ")"));
                                              }
                                              else
                                              {
                                                  reporter?.AddLogMessage(Severity.Warning, -1,
                                                                          string.Format(
                                                                                        DbcErrorStrings
                                                                                            .StackSpecificPgSkipped,
                                                                                        ecu.Name,
                                                                                        pg.sName + " (" +
                                                                                        pg.sDescription + ")"));
                                              }

                                              ecu.TxParameterGroups.Remove(pg);
                                          });
                // The same filtering and warnings are applied to the point-to-point Rx groups.
                rxParameterGroups.ForEach(pg =>
                                          {
                                              if (pg.IsDM1Message() || pg.IsDM2Message())
                                              {
                                                  reporter?.AddLogMessage(Severity.Warning, -1,
                                                                          string.Format(DbcErrorStrings.DmMessageSkipped,
                                                                                        ecu.Name,
                                                                                        pg.sName + " (" +
                                                                                        pg.sDescription + ")"));
                                              }
                                              else
                                              {
                                                  reporter?.AddLogMessage(Severity.Warning, -1,
                                                                          string.Format(
                                                                                        DbcErrorStrings
                                                                                            .StackSpecificPgSkipped,
                                                                                        ecu.Name,
                                                                                        pg.sName + " (" +
                                                                                        pg.sDescription + ")"));
                                              }

                                              ecu.RxP2PParameterGroups.Remove(pg);
                                          });
            }
        }

        /// <summary>
        /// Reads the file line by line. For each non-blank line the parsers are offered the reader
        /// until one consumes an element, which may span several lines.
        /// </summary>
        bool ParseFile(ErrorReporter reporter)
        {
            bool fileExists = false;
            bool successfulParsing = false;
            foreach (IDbcElementParser elementParser in _elementParsers)
            {
                // Clearing first keeps results of a previous parse from mixing with this file.
                elementParser.Clear();
            }

            if (AuthFile.Exists(FilePath))
            {
                fileExists = true;
                using (PeekLineStreamReader file = new PeekLineStreamReader(FilePath, true))
                {
                    while (!file.EndOfStream)
                    {
                        // The line is only peeked. A parser that recognises it advances the reader
                        // itself, and CurrentLine shows whether anything was consumed.
                        string line = file.PeekLine();
                        int lineNumber = file.CurrentLine;
                        if (!string.IsNullOrWhiteSpace(line))
                        {
                            try
                            {
                                IDbcElementParser parserThatParsedElement = null;
                                foreach (IDbcElementParser elementParser in _elementParsers)
                                {
                                    if (elementParser.Parse(file, reporter))
                                    {
                                        successfulParsing = true;
                                        parserThatParsedElement = elementParser;
                                        break;
                                    }
                                }

                                // The parser that just matched is swapped to the front of the
                                // list, so consecutive lines of the same element kind match on the
                                // first try.
                                if (parserThatParsedElement != null && !ReferenceEquals(_elementParsers[0], parserThatParsedElement))
                                {
                                    _elementParsers[_elementParsers.IndexOf(parserThatParsedElement)] =
                                        _elementParsers[0];
                                    _elementParsers[0] = parserThatParsedElement;
                                }
                            }
                            catch (Exception e)
                            {
                                reporter?.AddLogMessage(Severity.Error, file.CurrentLine, e.Message);
                                // An exception marks the whole parse as failed, but reading
                                // continues so later errors are reported too.
                                fileExists = false;
                            }
                        }

                        // When no parser consumed the line, as with blank or unrecognised lines,
                        // it is skipped here; otherwise the loop would peek the same line forever.
                        if (lineNumber == file.CurrentLine)
                        {
                            file.ReadLine();
                        }
                    }
                }
            }

            // A file that exists but contains no recognisable element still counts as a failed
            // parse.
            _fileParsed = fileExists && successfulParsing;
            return _fileParsed;
        }
    }
}
