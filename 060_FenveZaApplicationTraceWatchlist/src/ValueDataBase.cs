/*
 * Base for the values shown for a watch item. It ties each value to a non-null TraceWatchItem and
 * fixes the value, constant and forced flags at construction; subclasses decide enum display,
 * toggling and text. Constant, Forced and Value are virtual, so a subclass may report something
 * other than the stored fields.
 */
namespace FenveZa.Application.TraceWatchlist
{
    using System;

    abstract class ValueDataBase
    {
        private bool _constant;
        private bool _forced;
        private TraceWatchItem _traceWatchItem;
        private object _value;

        internal ValueDataBase(TraceWatchItem traceWatchItem, object value, bool constant, bool forced)
        {
            // RawValueData reads this item in IsEnum, so a null item is rejected here.
            if (traceWatchItem == null)
            {
                throw new ArgumentNullException("traceWatchItem");
            }
            _traceWatchItem = traceWatchItem;
            _value = value;
            _constant = constant;
            _forced = forced;
        }

        public virtual bool Constant
        {
            get
            {
                return _constant;
            }
        }

        public virtual bool Forced
        {
            get
            {
                return _forced;
            }
        }

        public abstract bool IsEnum { get; }

        public TraceWatchItem TraceWatchItem
        {
            get
            {
                return _traceWatchItem;
            }
        }

        public abstract bool Toggleable { get; }

        public virtual object Value
        {
            get
            {
                return _value;
            }
        }

        public abstract override string ToString();
    }
}
