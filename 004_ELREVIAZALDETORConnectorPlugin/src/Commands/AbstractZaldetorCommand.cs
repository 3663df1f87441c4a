/*
 * Shared base for the plugin's commands. It gives each derived command its batch command words,
 * its category, its tooltip and a default large icon, and it offers helpers for batch execution.
 * Derived commands call AssertExecuteBatchArguments first in ExecuteBatch and then read arguments
 * by position. ParseArchiveItems and ParseOrGetApplications treat a position past the end of the
 * arguments as a value that was not given. BatchCommand is built on first read and then cached for
 * the life of the instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ELREVIA.ZALDETOR.AutomationServerCommon;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Objects;
using Newtonsoft.Json;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Commands {
    public abstract class AbstractZALDETORCommand {
        /// <summary>
        /// Backing cache for BatchCommand; it stays null until the first read and is never reset
        /// afterwards.
        /// </summary>
        private string[]? _batchCommand;

        /// <summary>
        /// Derived from the class name, e.g. CreateBootApplicationArchiveCommand gives {"ZALDETOR",
        /// "createbootapplicationarchive"}; renaming the class changes the batch command.
        /// </summary>
        public string[] BatchCommand =>
            _batchCommand ??= new[] { "ZALDETOR", this.GetType().Name.Replace("Command", String.Empty).ToLowerInvariant() };

        /// <summary>
        /// Every derived command reports this one category GUID, so they are all grouped under the
        /// same category.
        /// </summary>
        public Guid Category => ZALDETORCommandCategory.TypeGuid;

        public abstract System.Drawing.Icon SmallIcon { get; }

        /// <summary>
        /// Falls back to the small icon, so a derived class that returns null for SmallIcon also
        /// gets null here unless it overrides this.
        /// </summary>
        public virtual System.Drawing.Icon LargeIcon => this.SmallIcon;

        public abstract string Name { get; }

        public string ToolTipText => this.Name;

        /// <summary>
        /// Both UI hooks are empty and not virtual, so derived classes cannot attach behaviour to
        /// being added to or removed from the UI.
        /// </summary>
        public void AddedToUI() {
        }

        public void RemovedFromUI() {
        }

        /// <summary>
        /// Bounds are inclusive. With minCount 3 and maxCount 3, three arguments pass, two throw
        /// BatchTooFewArgumentsException and four throw BatchTooManyArgumentsException. A null
        /// array throws before either count is checked.
        /// </summary>
        protected void AssertExecuteBatchArguments(string[] arguments, int minCount, int maxCount) {
            if (arguments == null) {
                throw new ArgumentNullException(nameof(arguments));
            }

            if (arguments.Length < minCount) {
                throw new BatchTooFewArgumentsException(this.BatchCommand, arguments.Length, minCount);
            }

            if (arguments.Length > maxCount) {
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, maxCount);
            }
        }

        public static Icon Bitmap2Icon(Bitmap image) {
            return Icon.FromHandle(image.GetHicon());
        }

        /// <summary>
        /// False when there is no primary project; otherwise the workflow service decides from the
        /// project's handle.
        /// </summary>
        protected bool IsPrimaryProjectConnected =>
            APEnvironment.Engine.Projects.PrimaryProject is { } project && APEnvironment.ZaldetorWorkflowService.IsProjectConnected(project.Handle);

        /// <summary>
        /// Returns null when the index is past the end, when the argument is blank, or when it is
        /// the text "null" in any letter case. For example, {"x", "NULL"} with index 1 gives null.
        /// Any other text is deserialized as a JSON array, and malformed JSON throws from Json.NET.
        /// </summary>
        protected static List<JsonItemImpl>? ParseArchiveItems(String[] arguments, Int32 archiveItemIndex) {
            List<JsonItemImpl>? archiveItems = arguments.Length > archiveItemIndex
                                                   && !String.IsNullOrWhiteSpace(arguments[archiveItemIndex])
                                                   && !arguments[archiveItemIndex].Equals("null",
                                                           StringComparison.OrdinalIgnoreCase)
                                                   ? JsonConvert.DeserializeObject<List<JsonItemImpl>>(arguments[archiveItemIndex])
                                                   : null;
            return archiveItems;
        }

        /// <summary>
        /// Uses the same rules as ParseArchiveItems for an absent value before reading the argument
        /// as a JSON list of strings.
        /// </summary>
        protected static void ParseAdditionalFiles(String[] arguments, Int32 additionalFileIndex) {
            if (arguments.Length > additionalFileIndex
                && !String.IsNullOrWhiteSpace(arguments[additionalFileIndex])
                && !arguments[additionalFileIndex].Equals("null", StringComparison.OrdinalIgnoreCase)) {
                List<String>? fileList = JsonConvert.DeserializeObject<List<string>>(arguments[additionalFileIndex]);
                if (fileList.Any()) {
                    throw new NotImplementedException("Additional files not yet implemented!");
                }
            }
        }

        /// <summary>
        /// When no argument is at index, the workflow service picks the applications by
        /// pre-checking the project with a null selection. Otherwise the argument is split on
        /// commas, and each part is parsed as a GUID and resolved to a stub in input order. For
        /// example, "g1,g2" yields two stubs. A part that is not a valid GUID makes the Guid
        /// constructor throw.
        /// </summary>
        protected static IReadOnlyList<IMetaObjectStub> ParseOrGetApplications(String[] args, Int32 projectHandle, Int32 index) {
            if (index >= args.Length) {
                return APEnvironment.ZaldetorWorkflowService.PreCheckApplications(projectHandle, null);
            } else {
                return args[index]
                       .Split(',')
                       .Select(og => APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, new Guid(og)))
                       .ToList();
            }
        }
    }
}
