using System;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Properties;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Commands
{
    [TypeGuid( "{3832B35C-7632-4f25-9F8D-81111A3BDD53}" )]
    public class CommandCategory : ICommandCategory
    {
        /// <summary>
        /// Text is displayed in command configuration dialog.
        /// </summary>
        public string Text
        {
            get
            {
                return Resources.CommandCategoryName;
            }
        }

        /// <summary>
        /// Description of the command category.
        /// </summary>
        public string Description
        {
            get
            {
                return Resources.CommandCategoryDescription;
            }
        }

        /// <summary>
        /// Guid of the command category plugin.
        /// </summary>
        public static Guid Guid
        {
            get
            {
                // Reads the GUID from this class's own TypeGuid attribute, so the two can't drift
                // apart; the attribute must stay on the class or this indexing throws.
                return ((TypeGuidAttribute)typeof(CommandCategory).GetCustomAttributes( typeof(TypeGuidAttribute), false)[0]).Guid;
            }
        }
    }
}
