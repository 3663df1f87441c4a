using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>What a notification action does (set a variable, execute a command, call a function block).</summary>
    public interface IAlarmNotifiable
    {
        string Name { get; }

        /// <summary>The searchable texts, at positions below the action's cell.</summary>
        SearchableTextBlock[] GetSearchableTextBlocks(EditorPosition position, int iRow);

        string GetContentString(EditorPosition position);

        IMessage Replace(EditorPosition position, short nPositionOffset, int nLength, string stReplacement);
    }
}
