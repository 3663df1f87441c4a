// Stand-in for the host platform: the IEC code converter's attribute names (no part names one of them).
namespace _3S.ElreVia.IECCodeConverter
{
    public static class ConverterAttributes
    {
    }
}
