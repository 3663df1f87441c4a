/*
 * Maps a memory location from an offline boot application build back to the source statement that
 * produced it, when a create-boot-application batch command carries a "codemap=<area>x<offset>"
 * argument. After the boot handler parses area and offset, MapMemoryLocationToPou indexes the
 * project's POUs and their methods, actions, transitions and property accessors by object guid,
 * finds the compiled POU whose code range holds the offset, and rebuilds offset ranges for each
 * source position from the compiler's breakpoint data. Results go to the build message category,
 * and a mapped statement is opened and selected in its editor through SelectPouLineInEditor. That
 * method parks the target in _mappedPou and, if an editor is already open, waits for its
 * ViewClosed event before reopening. If no application POU matches, compiled library POUs are
 * checked through their reflected LibraryPath, and failing that a warning is written.
 */
using _3S.ElreVia.ActionObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.ImplementationObject;
using _3S.ElreVia.MethodObject;
using _3S.ElreVia.POUObject;
using _3S.ElreVia.PropertyObject;
using _3S.ElreVia.TransitionObject;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.CodeMapping;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.NGA_Error_Locator;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.SystemEventHandlers
{
    /// <summary>
    /// Local event listener for loading of application as part of batch command.
    ///
    /// Used to find and map the UBA codemap to a POU method.
    /// </summary>
    [SystemInterface("FenveZa.Elrevia.Plugins.ApplicationsProgramming.SystemEventHandlers.OnCodeMappingUBAMonitor")]
    [TypeGuid("{AEB22716-856C-47BE-843D-D26F643D06B9}")]
    internal class OnCodeMappingUBAMonitor : ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Pending editor target: the POU's meta stub and the source position to select.
        /// SelectPouLineInEditor writes it, and OpenPouEditorSelectLine consumes and clears it,
        /// either directly or from Frame_ViewClosed.
        /// </summary>
        private Tuple<IMetaObjectStub, long> _mappedPou;

        #region Implementation of ISystemInstanceRequiresInitialization

        /// <summary>
        /// Init method of IApplicationSystemEventListener
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            // Every offline boot application creation reaches the handler, but it only acts when a
            // create-boot-application batch command is executing with arguments.
            APEnvironment.OnlineMgr.AfterOfflineBootApplication += OnlineMgr_AfterOfflineBootApplication;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Event fired after a boot application has been created offline
        /// </summary>
        private void OnlineMgr_AfterOfflineBootApplication(object sender, OnlineEventArgs e)
        {
            // The null check below leaves the handler without effect unless the executing
            // create-boot-application command supplies arguments.
            var bootApplicationArgs = APEnvironment.OperationManager.ExecutingBatchCommands.FirstOrDefault(bc => bc.Key == CommandGuids.Elrevia.CreateBootApplicationCommand).Value;
            if (bootApplicationArgs != null)
            {
                foreach (var arg in bootApplicationArgs)
                {
                    // Contains is not a prefix test, so the marker may appear anywhere in the
                    // argument. Only the first argument containing it is processed, because every
                    // path out of the try ends in break.
                    if (arg.Contains("codemap="))
                    {
                        try
                        {
                            // Example: "codemap=3x1024" becomes "3x1024" and splits into "3" and
                            // "1024". An argument without an 'x' yields a single element, so
                            // args[1] throws and the catch reports it.
                            var args = arg.Replace("codemap=", "").Split('x');
                            ushort area;
                            int offset;
                            // Area must fit a ushort and offset an int. If either parse fails,
                            // nothing is mapped and no message is written, but the loop still
                            // breaks and the reference file is still deleted.
                            if (ushort.TryParse(args[0], out area) && int.TryParse(args[1], out offset))
                            {
                                // e.GuidObject identifies the application whose boot application
                                // was created. Only an ICTApplication of type
                                // NextGenApplicationsModule is mapped.
                                var app = SystemInstances.ObjectMgr.GetObjectToRead(APEnvironment.PrimaryProjectHandle, e.GuidObject).Object as ICTApplication;
                                if (app != null && app.ApplicationType == CTProgramImageType.NextGenApplicationsModule)
                                {
                                    MapMemoryLocationToPou(app, area, offset);
                                }
                            }

                            break;
                        }
                        catch (Exception ex)
                        {
                            // Failures inside MapMemoryLocationToPou's per-POU and library steps
                            // arrive as CodeMappingException carrying the offset, giving for
                            // example "Error mapping code position at offset 1024: ...". Other
                            // exceptions, such as the index error from a missing 'x', get no
                            // offset text.
                            var codeMappingEx = ex as CodeMappingException;
                            var offset = codeMappingEx != null ? $" at offset {codeMappingEx.Offset}" : string.Empty;
                            MessageHelper.AddMessage(MessageHelper.BuildCategoryGuid, "Error mapping code position" + offset + ": " + ex.Message, Severity.Error);
                            break;
                        }
                        finally
                        {
                            // Removing any line mapper UBA reference file.
                            if (File.Exists(CodeMappingHelper.CodeMapperUBAFile))
                            {
                                // This runs after success, failure and a failed parse alike, so
                                // the code mapper UBA file is removed whenever a codemap argument
                                // is seen.
                                File.Delete(CodeMappingHelper.CodeMapperUBAFile);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Will map a given memory location to a POU line of code.
        /// </summary>
        /// <param name="app"></param>
        /// <param name="area"></param>
        /// <param name="offset"></param>
        /// <param name="generateRefFile"></param>
        private void MapMemoryLocationToPou(ICTApplication app, ushort area, int offset, bool generateRefFile = false)
        {
            // breakpointPou is passed by ref to every GetBreakpointByCodePosition call and shared
            // across them. conditionExpression receives the FBD condition from
            // IsConditionStatement.
            ICompiledPOU breakpointPou = null;
            IExpression conditionExpression = null;

            // get all POUs in project
            var projectPous = ProjectHelper.FindAllObjects<IPOUObject>().Where(p => p.MetaObject.ParentObjectGuid == Guid.Empty);
            // get all POUS in App
            var appOnlyPous = ProjectHelper.FindAllObjectsBelow<IPOUObject>(app.MetaObject);

            // build map of all POUs in project (including any from libraries)
            // map will contain:
            //   - key guid of POU
            //   - value Mapped POU with POU name and Type
            var appPous = new Dictionary<Guid, IMappedPOU>();
            // This takes the top-level project POUs (no parent) plus those under the application,
            // with an empty fallback when appOnlyPous is null. This Add is outside any try, so a
            // POU guid present in both sets makes Dictionary.Add throw, which ends the mapping in
            // the caller's catch.
            foreach (var pou in projectPous.Concat(appOnlyPous ?? Enumerable.Empty<IPOUObject>()))
            {
                // Top-level entries carry only implementation type and name. Sub-POU details go
                // through the other constructor below.
                appPous.Add(pou.MetaObject.ObjectGuid, new MappedPOU(pou.Implementation.GetPouImplementationType(), pou.MetaObject.Name));

                // Get Actions or Methods from POU
                foreach (var actionOrMethod in ProjectHelper.FindAllObjectsBelow<IObject>(pou.MetaObject))
                {
                    try
                    {
                        // get Implementation for action or method
                        var parentPouName = string.Empty;
                        IImplementationObject imp = null;
                        SubPOUObjectType subPouType = SubPOUObjectType.None;
                        var isPropertySetter = false;
                        // Each supported child kind fills imp and subPouType. A duplicate guid or
                        // lookup error in this block is swallowed by the empty catch, so one bad
                        // child does not stop indexing.
                        switch (actionOrMethod)
                        {
                            case IPOUMethodObject method:
                                imp = method.Implementation;
                                subPouType = SubPOUObjectType.Method;
                                break;
                            case IActionObject action:
                                imp = action.Implementation;
                                subPouType = SubPOUObjectType.Action;
                                break;
                            case ITransitionObject transition:
                                imp = transition.Implementation;
                                subPouType = SubPOUObjectType.Transition;
                                break;
                            case IPropertyAccessorObject property:
                                // An accessor with no property above it breaks out with imp still
                                // null and is not indexed.
                                var parentProp = ProjectHelper.FindObjectAbove<IPropertyObject>(property.MetaObject);
                                if (parentProp == null)
                                {
                                    break;
                                }

                                imp = property.Implementation;
                                // IsGetAccessor false marks a setter, later shown as "(Set)" in
                                // the path. Getters stay false and show as "(Get)".
                                if (!property.IsGetAccessor)
                                {
                                    isPropertySetter = true;
                                }
                                subPouType = SubPOUObjectType.PropertyAccessor;
                                // For accessors, the name passed on is the owning property's name
                                // rather than the accessor object's own name.
                                parentPouName = parentProp.MetaObject.Name;
                                break;
                            default:
                                // continue skips any other child type without adding an entry.
                                continue;
                        }

                        if (imp != null)
                        {
                            var pouType = imp.GetPouImplementationType();
                            var mappedActionOrMethod = new MappedPOU(pouType,
                                                                     subPouType,
                                                                     pou.MetaObject.Name,
                                                                     isPropertySetter,
                                                                     subPouType == SubPOUObjectType.PropertyAccessor ? parentPouName : actionOrMethod.MetaObject.Name);
                            // The entry is keyed by the child's own guid, so a compiled method,
                            // action, transition or accessor is found directly by its ObjectGuid.
                            appPous.Add(actionOrMethod.MetaObject.ObjectGuid, mappedActionOrMethod);
                        }
                    }
                    catch (Exception)
                    {
                        // all sorts of poos can exception here, meh
                    }
                }
            }

            // get compile context for app  
            var context = APEnvironment.LanguageModelMgr.GetCompileContext(app.MetaObject.ObjectGuid) as ICompileContext13;
            // If the application's compile context is missing or is not an ICompileContext13, the
            // method returns without any message.
            if (context != null)
            {
                var positionMapped = false;

                // get implementation objects for poos found at memory location
                var compiledPous = context.GetAllCompiledPOUsEx().Where(cp => cp.CompiledCode != null && cp.CompiledCode.Location != null);
                // compiledPous is a deferred query, so it is evaluated again for the library
                // search below. Only compiled POUs with code, a location and an entry in appPous
                // are examined here.
                foreach (var compiledPou in compiledPous.Where(cp => appPous.ContainsKey(cp.ObjectGuid)))
                {
                    try
                    {
                        // build poo structure 
                        var appPou = appPous[compiledPou.ObjectGuid];
                        var pouType = appPou.PouType;
                        var pouArea = compiledPou.CompiledCode.Location.Area;
                        var pouStartOffset = compiledPou.CompiledCode.Location.Offset;
                        // The range includes both ends: a start of 100 with CodeSize 20 accepts
                        // offsets 100 to 120.
                        var pouEndOffset = pouStartOffset + compiledPou.CompiledCode.CodeSize;

                        // valid memory location
                        if (area == pouArea && offset >= pouStartOffset && offset <= pouEndOffset)
                        {
                            // get all breakpoint positions for this poo that can be hit
                            var positions = new List<Tuple<long, int>>();
                            // Every offset in the range is probed. Each offset that maps to a
                            // breakpoint records its source position with the offset, so the list
                            // stays in ascending offset order.
                            for (var i = pouStartOffset; i <= pouEndOffset; i++)
                            {
                                try
                                {
                                    // An exception for a single offset is dropped, so the scan
                                    // continues with the next one.
                                    var breakpoint = context.GetBreakpointByCodePosition(pouArea, (uint)i, ref breakpointPou);
                                    if (breakpoint != null)
                                    {
                                        positions.Add(new Tuple<long, int>(breakpoint.Position.Position, i));
                                    }
                                }
                                catch
                                {
                                    // totally fails in breakpoint.Position if multiple statements in a line
                                }
                            }

                            // get all codepositions from breakpoints
                            var uniquePositions = positions.Select(p => p.Item1)?.Distinct();
                            // Each distinct source position becomes one CodePosition. It spans
                            // from its first recorded offset up to one before the entry that
                            // follows its last recorded offset, or up to pouEndOffset when no
                            // entry follows.
                            var codePositions = new List<CodePosition>();
                            foreach (var pos in uniquePositions)
                            {
                                var positionOffsets = positions.Where(p => p.Item1 == pos);
                                if (positionOffsets?.Count() > 0)
                                {
                                    // start with the first
                                    var startOffset = positionOffsets.First().Item2;
                                    // find the next one and use that as the previous one, if none then it goes to end of pou
                                    var nextIndex = positions.FindIndex(i => i.Item2 == positionOffsets.Last().Item2) + 1;
                                    // Example with pouEndOffset 120 and positions (P1,100),
                                    // (P1,101), (P2,105). P1 starts at 100; its last offset 101
                                    // sits at index 1 and the next entry is 105, so P1 ends at
                                    // 104. P2's entry is the last one, so P2 spans 105 to 120.
                                    var endOffset = nextIndex <= positions.Count() - 1 ? positions[nextIndex].Item2 - 1 : pouEndOffset;

                                    // save code position
                                    codePositions.Add(new CodePosition(pos, startOffset, endOffset));
                                }
                            }

                            // get the code position which has our memory location 
                            if (offset >= 0)
                            {
                                // In that example, offset 103 falls in P1's range of 100 to 104.
                                // The first CodePosition in list order whose range holds the
                                // offset wins.
                                var mappedPos = codePositions.FirstOrDefault(cp => offset >= cp.StartOffset && offset <= cp.EndOffset);
                                if (mappedPos != null)
                                {
                                    // Comment and sequence statements are filtered out before the
                                    // statement at the mapped source position is looked up.
                                    var statements = compiledPou.GetFilteredStatements(new List<StatementFilters>() { StatementFilters.ExcludeCommentStatements, StatementFilters.ExcludeSequenceStatements });
                                    // Marking success skips the library fallback and the not-found
                                    // warning below.
                                    positionMapped = true;

                                    // build path string
                                    var pouPath = appPou.Name;
                                    // Sub-POUs are shown as "ParentPouName > Name" when a parent
                                    // name is set, and property accessors get " (Get)" or " (Set)"
                                    // appended, for example "A > B (Get)".
                                    if (appPou.SubPouType != SubPOUObjectType.None)
                                    {
                                        if (!string.IsNullOrWhiteSpace(appPou.ParentPouName))
                                        {
                                            pouPath = $"{appPou.ParentPouName} > {appPou.Name}";
                                        }

                                        if (appPou.SubPouType == SubPOUObjectType.PropertyAccessor)
                                        {
                                            var accessorType = appPou.IsPropertySetter ? "Set" : "Get";
                                            pouPath = $"{pouPath} ({accessorType})";
                                        }
                                    }

                                    // add messages and highlight in editor
                                    MessageHelper.AddMessage(MessageHelper.BuildCategoryGuid, $"MCi application error located in {pouPath}. Selecting in editor...", Severity.Information);
                                    // If no statement has exactly this position, no statement
                                    // message is written, but the editor is still opened at the
                                    // position.
                                    var stmnt = statements.FirstOrDefault(s => s.Position.Position == mappedPos.Position);
                                    if (stmnt != null)
                                    {
                                        // if the statement is an opening brace, look for the actual statement at the same position
                                        if (stmnt.ToString().StartsWith("{"))
                                        {
                                            // When the match is an opening brace, the first other
                                            // statement at the same position that is not a brace
                                            // replaces it. If none exists, the brace is kept.
                                            // Position may be null here, hence the
                                            // null-conditional.
                                            foreach (var statement in statements)
                                            {
                                                if (statement.Position?.Position == mappedPos.Position &&
                                                    !statement.ToString().StartsWith("{"))
                                                {
                                                    stmnt = statement;
                                                    break;
                                                }
                                            }
                                        }
                                        // For function block diagrams, a condition statement is reported
                                        // by its condition expression instead of the whole
                                        // statement text.
                                        var stmntStr = pouType == POUType.FBD 
                                            && CodeMappingHelper.IsConditionStatement(stmnt, out conditionExpression)
                                            ? conditionExpression.ToString() : stmnt.ToString();
                                        MessageHelper.AddMessage(MessageHelper.BuildCategoryGuid, $"Error statement: {stmntStr}", Severity.Information);
                                    }
                                    // Selection uses the compiled POU's guid, which for a method,
                                    // action, transition or accessor is the child object itself.
                                    SelectPouLineInEditor(compiledPou.ObjectGuid, mappedPos.Position);
                                }
                            }
                            // We found our poo so we can bail if we don't need to generate as ref file
                            if (!generateRefFile)
                            {
                                // The only call here leaves generateRefFile false, so the loop
                                // stops at the first POU whose range holds the offset, even when
                                // no breakpoint range covered it.
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure for a candidate POU, including in the editor selection, is
                        // rethrown with the requested offset so the caller can report it.
                        throw new CodeMappingException(ex.Message, offset);
                    }
                }

                // Negative offsets reach neither the library search nor the not-found warning.
                if (offset >= 0 && !positionMapped)
                {
                    // check if in library
                    var libPous = new List<Tuple<ICompiledPOU4, string>>();
                    try
                    {
                        foreach (var compiledPou in compiledPous)
                        {
                            var objType = compiledPou.GetType();
                            // The library path is read by reflection from a LibraryPath property
                            // on the runtime type. A type without that property yields null and is
                            // skipped.
                            var libraryPath = objType?.GetProperty("LibraryPath")?.GetValue(compiledPou, null) as string;// need to get library path because .LibraryInfo is not set!
                            if (libraryPath is string library && !string.IsNullOrWhiteSpace(library))
                            {
                                libPous.Add(new Tuple<ICompiledPOU4, string>(compiledPou, library));
                            }
                        }
                        foreach (var libPou in libPous)
                        {
                            // valid memory location
                            var pouArea = libPou.Item1.CompiledCode.Location.Area;
                            var pouStartOffset = libPou.Item1.CompiledCode.Location.Offset;
                            var pouEndOffset = pouStartOffset + libPou.Item1.CompiledCode.CodeSize;
                            // This is the same inclusive range test as above. Only the first
                            // library POU whose range holds the offset is reported.
                            if (area == pouArea && offset >= pouStartOffset && offset <= pouEndOffset)
                            {
                                // found, write details and expected POU
                                var cultInfo = CultureInfo.CurrentUICulture.TextInfo;
                                // ToTitleCase uses the current UI culture, so for example "motion
                                // lib" is shown as "Motion Lib". No editor selection is attempted
                                // for library POUs.
                                MessageHelper.AddMessage(MessageHelper.BuildCategoryGuid, $"MCi application error located in library - {cultInfo.ToTitleCase(libPou.Item2)}, POU name: {libPou.Item1.Name}", Severity.Information);
                                MessageHelper.AddMessage(MessageHelper.BuildCategoryGuid, "(Error statement cannot be selected in editor for a library POU)", Severity.Information);
                                positionMapped = true;
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new CodeMappingException(ex.Message, offset);
                    }

                    // This is reached only when neither an application POU nor a library POU
                    // covered the offset.
                    if (!positionMapped)
                    {
                        MessageHelper.AddMessage(MessageHelper.BuildCategoryGuid, $"MCi application error at memory area {area} and offset {offset} could not be found", Severity.Warning);
                    }
                }
            }
        }

        /// <summary>
        /// Stores the target as pending state, then either opens the editor at once or, when an
        /// editor view for the POU is already open, closes it and leaves the reopen to
        /// Frame_ViewClosed.
        /// </summary>
        private void SelectPouLineInEditor(Guid pouId, long codePosition)
        {
            // An unknown guid yields no stub, so nothing is opened, although the messages above
            // have already been written.
            var metaObj = SystemInstances.ObjectMgr.GetMetaObjectStub(APEnvironment.PrimaryProjectHandle, pouId);
            if (metaObj != null)
            {
                // store pou info and close any pou editor if already open
                _mappedPou = new Tuple<IMetaObjectStub, long>(metaObj, codePosition);
                var editor = SystemInstances.Engine.Frame.GetEditorViews(metaObj).FirstOrDefault();
                if (editor != null)
                {
                    // Subscribing before CloseView means the close notification cannot be missed.
                    SystemInstances.Engine.Frame.ViewClosed += Frame_ViewClosed;
                    SystemInstances.Engine.Frame.CloseView(editor);
                }
                else
                {
                    OpenPouEditorSelectLine();
                }
            }
        }

        private void OpenPouEditorSelectLine()
        {
            // Nothing is pending, for example because the selection has already run.
            if (_mappedPou == null)
            {
                return;
            }

            // select line in editor
            var defaultEditorViewFactory = SystemInstances.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(_mappedPou.Item1.ObjectType, _mappedPou.Item1.EmbeddedObjectTypes);
            // The POU opens with its type's default editor view factory. If the resulting view is
            // not an IEditor, the selection is skipped.
            var editorView = SystemInstances.Engine.Frame.OpenEditorView(_mappedPou.Item1, defaultEditorViewFactory, null) as IEditor;
            editorView?.Select(_mappedPou.Item2, 0);

            // Clearing the field means the pending target is used at most once.
            _mappedPou = null;
        }

        /// <summary>
        /// Any view closing while this handler is attached triggers the reopen.
        /// </summary>
        private void Frame_ViewClosed(object sender, ViewEventArgs e)
        {
            OpenPouEditorSelectLine();
            // Detaching here means later view closes no longer reopen anything.
            SystemInstances.Engine.Frame.ViewClosed -= Frame_ViewClosed;
        }

        #endregion
    }
}
