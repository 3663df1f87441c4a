/*
 * Placeholder value with no content: it is not constant and not forced, it is never treated as an
 * enum or as toggleable, and it displays as an empty string.
 */
namespace FenveZa.Application.TraceWatchlist
{
    using _3S.ElreVia.Core.LanguageModel;

    class EmptyValueData : ValueDataBase
    {
        public EmptyValueData(TraceWatchItem traceWatchItem)
            : base(traceWatchItem, null, false, false)
        {
        }

        public override bool IsEnum
        {
            get
            {
                return false;
            }
        }

        public override bool Toggleable
        {
            get
            {
                return false;
            }
        }

        public override string ToString()
        {
            return string.Empty;
        }
    }
}
