/*
 * Enumerates four arrow styles: filled, hollow and backless arrows, and block.
 */
namespace FenveZa.OfflineCyclicData.Controls.Links
{
    public enum ArrowStyles
    {
        FilledArrow,
        HollowArrow,
        BacklessArrow,
        Block
    }
}
