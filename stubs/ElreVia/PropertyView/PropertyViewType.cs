// Stand-in for the host platform: how the property view edits a property.
namespace _3S.ElreVia.PropertyView
{
    public enum PropertyViewType
    {
        REAL,
        ENUM,
        String,
        Info,
        Text,
        Time,
        Category,
        Int,
        Bool,
        Byte,
        Word,
        DWord,
        Single,
        Double,
        Combo,
        Font,
        UserManagement,
        DynamicText,
        DynamicImage,
        CheckBoxObject,
        NumericUpDownObject,
        Default,
        AccessRights,
        TextList,
        ImagePoolEntry,
        /// <summary>A part of a value (a member of a structured one).</summary>
        SubValue,
    }
}
