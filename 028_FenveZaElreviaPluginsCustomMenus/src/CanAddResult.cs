/*
 * Outcome of ICustomMenu.CanAddParameter: Yes, or the reason the parameter cannot join the menu;
 * each alias equals one of the three values.
 */
namespace FenveZa.Elrevia.Plugins.CustomMenus
{
    public enum CanAddResult
    {
        Yes,
        No_NameExists,
        No_NumberTaken,
        // Other names that 029 uses.
        CanAdd = Yes, Success = Yes, DuplicateName = No_NameExists, DuplicateParameterName = No_NameExists,
        DuplicateNumber = No_NumberTaken, DuplicateParameterNumber = No_NumberTaken,
    }
}
