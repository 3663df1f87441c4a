/*
 * Backs an editor for one custom J1939 signal. It holds a ConfigSignal and exposes its fields as
 * bindable properties that raise PropertyChanged. Most setters write straight into Signal. Scaling
 * and Offset are kept as text and are parsed into Signal only when the IDataErrorInfo indexer
 * validates them, so reading Error or the indexer is what commits those two values. The two lists
 * supply the choices for byte order and data type pickers.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    public class CustomSignalModel : INotifyPropertyChanged, IDataErrorInfo
    {
        public CustomSignalModel()
        {
            SetDefaultValues();
        }

        /// <summary>
        /// Replaces Signal with a fresh object rather than resetting its fields, and raises no
        /// PropertyChanged. The text fields are rewritten from the new doubles with the invariant
        /// culture, so dScaling 1.0 becomes "1" and dOffset 0 becomes "0".
        /// </summary>
        public void SetDefaultValues()
        {
            Signal = new ConfigSignal
            {
                sName = "Signal",
                eDatatype = J1939Datatype.UNSIGNED,
                usBitSize = 1,
                dScaling = 1.0
            };
            _sScaling = Signal.dScaling.ToString(CultureInfo.InvariantCulture);
            Signal.dOffset = 0;
            _sOffset = Signal.dOffset.ToString(CultureInfo.InvariantCulture);
        }

        public ConfigSignal Signal { get; private set; }

        #region Properties

        #region INotifyOnPropertyChange

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        protected void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }
        #endregion

        #region Getter / Setter

        public uint SPN
        {
            get { return Signal.uiSPN; }
            set
            {
                Signal.uiSPN = value;
                NotifyPropertyChanged("SPN");
            }
        }

        public string Name
        {
            get { return Signal.sName; }
            set
            {
                Signal.sName = value;
                NotifyPropertyChanged("Name");
            }
        }

        public ushort BitSize
        {
            get { return Signal.usBitSize; }
            set
            {
                Signal.usBitSize = value;
                NotifyPropertyChanged("BitSize");
            }
        }

        public string Description
        {
            get { return Signal.sDescription; }
            set
            {
                Signal.sDescription = value;
                NotifyPropertyChanged("Description");
            }
        }

        public bool Conversion
        {
            get { return Signal.bEnableConversion; }
            set
            {
                Signal.bEnableConversion = value;
                NotifyPropertyChanged("Conversion");
            }
        }

        public string Unit
        {
            get { return Signal.sUnit; }
            set
            {
                Signal.sUnit = value;
                NotifyPropertyChanged("Unit");
            }
        }

        /// <summary>
        /// Holds the user's raw text; Signal.dScaling changes only after a successful parse in the
        /// indexer, and the same holds for _sOffset and dOffset.
        /// </summary>
        private string _sScaling = "1";

        public string Scaling
        {
            get { return _sScaling; }
            set
            {
                _sScaling = value;
                NotifyPropertyChanged("Scaling");
            }
        }

        private string _sOffset = "0";

        public string Offset
        {
            get { return _sOffset; }
            set
            {
                _sOffset = value;
                NotifyPropertyChanged("Offset");
            }
        }

        public bool BigEndian
        {
            get { return Signal.bBigEndian; }
            set
            {
                Signal.bBigEndian = value;
                NotifyPropertyChanged("BigEndian");
            }
        }

        public J1939Datatype DataType
        {
            get { return Signal.eDatatype; }
            set
            {
                Signal.eDatatype = value;
                NotifyPropertyChanged("DataType");
            }
        }

        private List<KeyValuePair<bool, string>> _ByteOrderList;

        /// <summary>
        /// Built once, on first read. The keys are BigEndian values, false for little endian and
        /// true for big endian, so a selected key maps directly onto BigEndian.
        /// </summary>
        public List<KeyValuePair<bool, string>> ByteOrderList
        {
            get
            {
                if (_ByteOrderList == null)
                    _ByteOrderList = new List<KeyValuePair<bool, string>>
					{
                        new KeyValuePair<bool, string>(false, Strings.ByteOrderLittleEnd),
						new KeyValuePair<bool, string>(true, Strings.ByteOrderBigEnd)
					};
                return _ByteOrderList;
            }
        }

        private List<KeyValuePair<J1939Datatype, string>> _DataTypeList;

        /// <summary>
        /// Built once, on first read; it pairs each of the four J1939Datatype values with its
        /// display text, keyed the same way as DataType.
        /// </summary>
        public List<KeyValuePair<J1939Datatype, string>> DataTypeList
        {
            get
            {
                if (_DataTypeList == null)
                    _DataTypeList = new List<KeyValuePair<J1939Datatype, string>>
                    {
                        new KeyValuePair<J1939Datatype, string>(J1939Datatype.UNSIGNED, Strings.Unsigned),
                        new KeyValuePair<J1939Datatype, string>(J1939Datatype.SIGNED, Strings.Signed),
                        new KeyValuePair<J1939Datatype, string>(J1939Datatype.FLOAT, Strings.Float),
                        new KeyValuePair<J1939Datatype, string>(J1939Datatype.DOUBLE, Strings.Double)
                    };
                return _DataTypeList;
            }
        }
        #endregion
        #endregion

        #region IDataErrorInfo
        public string Error
        {
            // Concatenates the three checks, so it is empty only when all of them pass. As a side
            // effect it also stores the parsed scaling and offset into Signal.
            get { return this["Scaling"] + this["Offset"] + this["Name"]; }
        }

        public string this[string columnName]
        {
            get
            {
                if (columnName == "Scaling")
                {
                    double dScaling;
                    // TryParse uses the current culture, while the defaults were written with the
                    // invariant one. On failure the earlier dScaling stays in Signal and only the
                    // error text comes back.
                    if (!double.TryParse(_sScaling, out dScaling))
                        return Strings.ErrorNoDoubleValue;
                    Signal.dScaling = dScaling;
                }
                else if (columnName == "Offset")
                {
                    double dOffset;
                    if (!double.TryParse(_sOffset, out dOffset))
                        return Strings.ErrorNoDoubleValue;
                    Signal.dOffset = dOffset;
                }
                else if(columnName == "Name")
                {
                    // Only null or empty fails; a name made of spaces passes.
                    if (string.IsNullOrEmpty(Signal.sName) == true)
                        return Strings.ErrorEmptyText;
                }
                // A passing check, or any column name other than these three, yields no error.
                return string.Empty;
            }
        }
        #endregion
    }
}
