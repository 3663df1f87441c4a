/*
 * Holds a value that was read, together with its type class and a converter that renders it as
 * literal text. Enum detection looks at the type of the watched item's online expression, toggling
 * is allowed only for boolean and bit types, and the displayed text falls back to something else
 * when conversion fails.
 */
namespace FenveZa.Application.TraceWatchlist
{
    using System;
    using _3S.ElreVia.Core.LanguageModel;

    class RawValueData : ValueDataBase
    {
        private IConverterToIEC _converter;
        private TypeClass _typeClass;

        public RawValueData(TraceWatchItem traceWatchItem, TypeClass typeClass, object value, IConverterToIEC converter, bool constant, bool forced)
            : base (traceWatchItem, value, constant, forced)
        {
            // The converter is required because ToString passes every non-null value through it.
            if (converter == null)
            {
                throw new ArgumentNullException("converter");
            }
            _typeClass = typeClass;
            _converter = converter;
        }

        public override bool IsEnum
        {
            get
            {
                // Any link in this chain may be null, and a missing link makes the result false.
                if ((this.TraceWatchItem != null) && (this.TraceWatchItem.OnlineVarRef != null) && (this.TraceWatchItem.OnlineVarRef.Expression != null) && (this.TraceWatchItem.OnlineVarRef.Expression.Type != null))
                {
                    if (this.TraceWatchItem.OnlineVarRef.Expression.Type.Class == TypeClass.Enum)
                    {
                        return true;
                    }
                    // A reference counts as an enum when its base type is an enum.
                    if ((this.TraceWatchItem.OnlineVarRef.Expression.Type.Class == TypeClass.Reference) && (this.TraceWatchItem.OnlineVarRef.Expression.Type.BaseType != null))
                    {
                        return (this.TraceWatchItem.OnlineVarRef.Expression.Type.BaseType.Class == TypeClass.Enum);
                    }
                }
                return false;
            }
        }

        public override bool Toggleable
        {
            get
            {
                return ((_typeClass == TypeClass.Bool) || (_typeClass == TypeClass.Bit));
            }
        }

        public TypeClass TypeClass
        {
            get
            {
                return _typeClass;
            }
        }

        public override string ToString()
        {
            try
            {
                // A null value displays as empty text.
                return ((Value != null) ? _converter.GetLiteralText(Value, _typeClass) : string.Empty);
            }
            catch (Exception exception)
            {
                // When conversion throws, a string value is shown as it is; any other value is
                // replaced by the exception message.
                if (Value is string)
                {
                    return (string) Value;
                }
                return string.Format("{0}", exception.Message);
            }
        }
    }
}
