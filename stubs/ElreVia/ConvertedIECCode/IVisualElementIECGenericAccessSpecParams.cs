// Stand-in for the host platform: the numbers of an element's special inputs (its sub-elements) for SetValuesGeneric.
namespace _3S.ElreVia.ConvertedIECCode
{
    public enum IVisualElementIECGenericAccessSpecParams : long
    {
        IN_ppSubElements = -1,
        IN_pnSubElementIDs = -2,
        IN_nSubElementCount = -3,
    }
}
