using System;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>The alarm class an alarm refers to is neither found by guid nor by name.</summary>
    internal sealed class AlarmClassNotFoundException : Exception
    {
        internal AlarmClassNotFoundException(string stAlarmClassName) : base(Strings.AlarmClassNotFound_Error)
        {
            AlarmClassName = stAlarmClassName;
        }

        internal string AlarmClassName { get; }
    }

    /// <summary>The alarm storage an alarm group refers to is neither found by guid nor by name.</summary>
    internal sealed class AlarmStorageNotFoundException : Exception
    {
        internal AlarmStorageNotFoundException(string stAlarmStorageName) : base(Strings.AlarmStorageObjectNotFound_Error)
        {
            AlarmStorageName = stAlarmStorageName;
        }

        internal string AlarmStorageName { get; }
    }

    /// <summary>The text list an alarm group refers to is neither found by guid nor by name.</summary>
    internal sealed class TextListNotFoundException : Exception
    {
        internal TextListNotFoundException(string stTextListName) : base(string.Format(Strings.TextListNotFound_Error, stTextListName))
        {
            TextListName = stTextListName;
        }

        internal string TextListName { get; }
    }

    /// <summary>An observation lacks a setting its code needs; EditorPosition tells which, or None.</summary>
    internal sealed class IncompleteConfigurationException : Exception
    {
        internal IncompleteConfigurationException(EditorPosition editorPosition) : base(Strings.IncompleteConfiguration_Error)
        {
            EditorPosition = editorPosition;
        }

        internal EditorPosition EditorPosition { get; }
    }

    /// <summary>The kinds of literal that Utils.AddExpression leaves out.</summary>
    internal enum EKindOfLiteral
    {
        None,
        Boolean,
        Numeric
    }
}
