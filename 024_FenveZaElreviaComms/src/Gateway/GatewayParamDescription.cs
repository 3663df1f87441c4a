/*
 * Describes one gateway parameter (id, name, description, type and default) and checks candidate
 * values for it. Validate runs two checks in order. First, the parameter whose id equals
 * BaudRateParamId must hold one of four allowed rates, unless its text is All. Then the value's
 * runtime type must match ParamType. Either failure throws InvalidCastException.
 */
using System;
using _3S.ElreVia.Core.Online;

namespace FenveZa.ElreVia.Comms.Gateway
{
    public class GatewayParamDescription : IGatewayParamDescription2
    {
        private const long BaudRateParamId = 4;

        private readonly long _nId;
        private readonly string _stName;
        private readonly string _stDescription;
        private readonly ParamType _paramType;
        private readonly object _default;

        internal GatewayParamDescription(long nId, string stName, string stDescription, ParamType paramType, object defaultValue)
        {
            this._nId = nId;
            this._stName = stName;
            this._stDescription = stDescription;
            this._paramType = paramType;
            this._default = defaultValue;
        }

        /// <summary>
        /// Settable by callers; Validate does not consult it.
        /// </summary>
        public bool ReadOnly
        {
            get;
            set;
        }

        public long Id
        {
            get { return this._nId; }
        }

        public string Name
        {
            get { return this._stName; }
        }

        public string Description
        {
            get { return this._stDescription; }
        }

        public ParamType ParamType
        {
            get { return this._paramType; }
        }

        public object Default
        {
            get { return this._default; }
        }

        public void Validate(object value)
        {
            // For this id the value must not be null, since its text is read before any type
            // check.
            if ((this.Id == BaudRateParamId) &&
                (value.ToString() != "All"))
            {
                int baudRate;
                // A failed parse leaves baudRate at 0, which matches no allowed case, so 9600 or
                // abc both throw, while 57600 passes on to the type check.
                int.TryParse(value.ToString(), out baudRate);
                bool isAllowedRate = false;
                switch (baudRate)
                {
                    case 19200:
                    case 38400:
                    case 57600:
                    case 115200:
                        isAllowedRate = true;
                        break;
                }

                if (!isAllowedRate)
                    throw new InvalidCastException("The Baud Rate selected is not valid.");
            }

            // Types must match exactly: a boxed int fails the Int16 and Int64 checks. A null value
            // fails every typed case, while UInt16, UInt32 and any type not listed accept any
            // value.
            switch (this.ParamType)
            {
                case ParamType.Boolean:
                    if (!(value is bool))
                        throw new InvalidCastException("An Boolean value is expected for parameters of type Boolean");
                    break;
                case ParamType.Int16:
                    if (!(value is short))
                        throw new InvalidCastException("An integer value is expected for parameters of type Int16");
                    break;
                case ParamType.Int32:
                    if (!(value is int))
                        throw new InvalidCastException("An integer value is expected for parameters of type Int32");
                    break;
                case ParamType.Int64:
                    if (!(value is Int64))
                        throw new InvalidCastException("An integer value is expected for parameters of type Int64");
                    break;
                case ParamType.UInt16:
                    break;
                case ParamType.UInt32:
                    break;
                case ParamType.StringAnsi:
                case ParamType.StringUnicode:
                    if (!(value is string))
                        throw new InvalidCastException("An integer value is expected for parameters of type StringAnsi or StringUnicode");
                    break;
            }
        }
    }
}
