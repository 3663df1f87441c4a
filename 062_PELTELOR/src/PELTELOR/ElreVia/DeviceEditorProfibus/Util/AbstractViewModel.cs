/*
 * Links a device editor's parameter set to a view model. ParameterSetAdapter fetches parameters
 * into typed wrappers and writes formatted values back, and ParamUtil converts between byte data
 * and IEC array text. UpdateHandler listens both to the editor frame's ParameterChanged event and
 * to the model's PropertyChanged event, and uses flags so that a load does not mark the model
 * dirty and a save does not trigger a reload. AbstractViewModel is the base for models that raise
 * PropertyChanged and implement LoadData and SaveData against a connector.
 */
using System;
using System.Linq;
using System.Text;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.Core.LanguageModel;
using System.ComponentModel;
using _3S.ElreVia.Utilities;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Util
{
    public class ParameterSetAdapter
    {
        private IParameterSet2 pset;

        public ParameterSetAdapter(IParameterSet2 pset)
        {
            this.pset = pset;
        }

        /// <summary>
        /// Each Read method only attaches the parameter found by id to a new typed wrapper, without
        /// checking the lookup result.
        /// </summary>
        public ArrayParameter<T> ReadArray<T>(long paramID) where T : IConvertible
        {
            ArrayParameter<T> res = new ArrayParameter<T>();
            res.Parameter = pset.GetParameter(paramID);
            return res;
        }

        public StructParameter ReadStruct(long paramID)
        {
            StructParameter extPara = new StructParameter();
            extPara.Parameter = pset.GetParameter(paramID);
            return extPara;

        }

        public NumberParameter<T> ReadNumber<T>(long paramID) where T : IConvertible
        {
            NumberParameter<T> res = new NumberParameter<T>();
            res.Parameter = pset.GetParameter(paramID);
            return res;
        }

        public RangeParameter<T> ReadRange<T>(long paramID) where T : IConvertible
        {
            RangeParameter<T> res = new RangeParameter<T>();
            res.Parameter = pset.GetParameter(paramID);
            return res;
        }

        public BooleanParameter ReadBool(long paramID)
        {
            BooleanParameter o = new BooleanParameter();
            o.Parameter = pset.GetParameter(paramID);
            return o;
        }

        public StringParameter ReadString(long paramID)
        {
            StringParameter o = new StringParameter();
            o.Parameter = pset.GetParameter(paramID);
            return o;
        }

        public EnumerationParameter<T> ReadEnumeration<T>(long paramID) where T : IConvertible
        {
            EnumerationParameter<T> o = new EnumerationParameter<T>();
            o.Parameter = pset.GetParameter(paramID);
            return o;
        }

        /// <summary>
        /// Only a 4-byte array yields text such as [10, 0, 0, 1]; any other length gives null,
        /// which the string overload writes as '' for a string parameter and as null otherwise.
        /// </summary>
        public void Write(long paramID, byte[] ipBytes)
        {
            string value = ParamUtil.CreateArrayStringFromIP(ipBytes);
            Write(paramID, value);
        }

        /// <summary>
        /// An unknown id is ignored. String-class parameters get the text wrapped in single quotes
        /// as an IEC literal, so abc becomes 'abc'; other types get it verbatim.
        /// </summary>
        public void Write(long paramID, string txt)
        {
            IParameter extPara = pset.GetParameter(paramID);
            if (extPara != null)
            {
                if (ConvertIEC.GetTypeClass(extPara.BaseType) == TypeClass.String)
                    extPara.Value = "'" + txt + "'";
                else
                    extPara.Value = txt;
            }
        }

        /// <summary>
        /// The bool and object overloads leave formatting to ConvertIEC.Format for this parameter
        /// and also skip unknown ids.
        /// </summary>
        public void Write(long paramID, bool boolValue)
        {
            IParameter extPara = pset.GetParameter(paramID);
            if (extPara != null)
            {
                string txt = ConvertIEC.Format(boolValue, extPara);
                extPara.Value = txt;
            }
        }

        public void Write(long paramID, object value)
        {
            IParameter extPara = pset.GetParameter(paramID);
            if (extPara != null)
            {
                string txt = ConvertIEC.Format(value, extPara);
                extPara.Value = txt;
            }
        }

    }

    public class ParamUtil
    {
        /// <summary>
        /// Whitespace runs collapse to one space, then the text splits on brackets and commas with
        /// empty parts dropped, so [1, 2, 3] gives 1, then 2 and 3 each with a leading space,
        /// before parsing. A part that fails to parse throws with the whole input in the message,
        /// and error is only ever set to false.
        /// </summary>
        static public T[] CreateNumericArray<T>(string stValue, out bool error) where T : IConvertible
        {
            String sValue = Regex.Replace(stValue, @"\s+", " ");
            // array[1..1,1..1] of int := [1]
            // split by '[' ',' ']'
            String[] numericValues = sValue.Split(new char[] { '[', ',', ']' }, StringSplitOptions.RemoveEmptyEntries);

            T[] res = Array.ConvertAll(numericValues, part =>
            {
                T data;
                bool bError;
                if (ConvertIEC.TryParseNumeric(part, out data, out bError))
                    return data;
                else
                    throw new Exception("Error converting array: " + stValue);
            });

            error = false;
            return res;
        }

        /// <summary>
        /// Formats bytes as [1,2,3] with no spaces; an empty array gives [].
        /// </summary>
        internal static string CreateIECArray(byte[] data)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            for (int i = 0; i < data.Length; i++)
            {
                sb.Append(data[i]);
                if (i < data.Length - 1)
                    sb.Append(",");
            }
            sb.Append("]");
            return sb.ToString();
        }

        static public String CreateArrayStringFromIP(byte[] ipBytes)
        {
            if (ipBytes != null && ipBytes.Length == 4)
            {
                string value = "[" + ipBytes[0].ToString() + ", " + ipBytes[1].ToString() + ", " + ipBytes[2].ToString() + ", " + ipBytes[3].ToString() + "]";
                return value;
            }
            return null;
        }
    }

    public class ExtEnumerationValue<T> : IEnumerationValue
    {
        private string _identifier;
        private string _visibleName;
        private string _description;
        private T _value;

        /// <summary>
        /// The identifier, names and description are copied once here, so this object keeps the
        /// values the source enumeration value had at construction.
        /// </summary>
        public ExtEnumerationValue(IEnumerationValue iEnum, T value)
        {
            _identifier = iEnum.Identifier;
            _visibleName = iEnum.VisibleName;
            _description = iEnum.Description;
            _value = value;
        }
        public T Value
        {
            get { return _value; }
        }

        #region IEnumerationValue Members

        public string Identifier
        {
            get { return _identifier; }
        }

        public string VisibleName
        {
            get { return _visibleName; }
        }

        public string Description
        {
            get { return _description; }
        }

        #endregion
    }

    /// <summary>
    /// "Dirty" handling => controls update the data model and the model updates the underlying
    /// IParameterSet.
    /// </summary>
    public class UpdateHandler : IDisposable
    {
        IConnectorEditor _editor;
        IParameterDataModel _model;
        /// <summary>
        /// Dirty flag: set by the first model change after a load and cleared after every load or
        /// save.
        /// </summary>
        private bool _bModelChanged;
        /// <summary>
        /// Whether a writable connector was available when the model first changed.
        /// </summary>
        private bool _bEditable;
        /// <summary>
        /// _bLoading suppresses OnModelChanged while the model loads and blocks nested loads;
        /// _bSaving stops a save's own ParameterChanged events from reloading the model.
        /// </summary>
        private bool _bLoading;
        private bool _bSaving;

        public IConnectorEditor Editor
        {
            get { return _editor; }
        }

        /// <summary>
        /// Subscribes to both events; Dispose must be called to detach them, because the editor
        /// frame's event otherwise keeps this handler and the model reachable.
        /// </summary>
        public UpdateHandler(IConnectorEditor editor, IParameterDataModel model)
        {
            _editor = editor;
            _editor.ConnectorEditorFrame.ParameterChanged += new ParameterChangedEventHandler(OnParameterChanged);
            _model = model;
            _model.PropertyChanged += new PropertyChangedEventHandler(OnModelChanged);
        }

        public void OnParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            var id = e.Parameter.Id;

            // Parameter changes raised during this handler's own save are ignored; otherwise the
            // model decides through CheckReload whether to reload from the connector.
            if (_bSaving)
                return;

            if (_model.CheckReload(sender, e))
            {
                LoadData();
            }
        }

        private void OnModelChanged(object sender, PropertyChangedEventArgs e)
        {

            // Only the first change after a load counts, and changes made during LoadData are
            // ignored. If no writable connector exists, the edit is discarded at once by
            // reloading, which also clears the dirty flag.
            if (_bModelChanged == false && _bLoading == false)
            {
                _bModelChanged = true;

                _bEditable = GetConnector(true) != null;
                if (!_bEditable)
                {
                    LoadData();
                }
            }
        }

        private void LoadData()
        {
            // The finally block resets both flags even if the model's LoadData throws, so a failed
            // load still leaves the model marked clean.
            if (_bLoading == false)
            {
                _bLoading = true;
                try
                {

                    _model.LoadData(GetConnector(false));
                }
                finally
                {
                    _bLoading = false;
                    _bModelChanged = false;
                }
            }
        }

        private void SaveData(bool force)
        {
            // Saves only when dirty unless forced, passing the writable connector, which is null
            // when the handler has no editor.
            if (_bModelChanged || force)
            {
                _bSaving = true;
                try
                {

                    _model.SaveData(GetConnector(true));
                }
                finally
                {
                    _bSaving = false;
                    _bModelChanged = false;
                }
            }
        }

        /// <summary>
        /// gets the connector channel (in the right status : read or write)
        /// </summary>
        /// <param name="writable"></param>
        /// <returns></returns>
        public IConnector GetConnector(bool writable)
        {
            IConnector connector = null;
            if (_editor != null)
            {
                connector = _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, writable);
            }
            return connector;
        }

        public void Dispose()
        {
            // New delegate instances still unsubscribe, because delegates compare equal when their
            // target and method match.
            if (_editor != null)
                _editor.ConnectorEditorFrame.ParameterChanged -= new ParameterChangedEventHandler(OnParameterChanged);

            if (_model != null)
                _model.PropertyChanged -= new PropertyChangedEventHandler(OnModelChanged);
        }

        /// <summary>
        /// Does nothing while a load is already running.
        /// </summary>
        internal void Reload()
        {
            LoadData();
        }

        /// <summary>
        /// Save(false) does nothing; Save(true) forces a save even when the model is not dirty.
        /// </summary>
        internal void Save(bool bCommit)
        {
            if (bCommit)
                SaveData(true);
        }
    }

    public abstract class AbstractViewModel : INotifyPropertyChanged, IParameterDataModel
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(String info)
        {
            // With EnableEvents false no PropertyChanged is raised, so UpdateHandler neither marks
            // the model dirty nor reloads it.
            if (PropertyChanged != null && EnableEvents)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        /// <summary>
        /// Defines whether to accept a ParameterChanged event (to reload the channel based on the parameters)
        /// The viewmodel can, e.g., decide to not reload on dignostic changes (to prevent to overwrite the user
        /// inputs)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public virtual bool CheckReload(Object sender, ParameterChangedEventArgs e)
        {
            return true;
        }

        /// <summary>
        /// UpdateHandler passes a read connector to LoadData and a writable one to SaveData; either
        /// can be null when the handler has no editor.
        /// </summary>
        public abstract void LoadData(IConnector con);
        public abstract void SaveData(IConnector con);

        public bool EnableEvents
        {
            get { return _bEnableEvents; }
            set { _bEnableEvents = value; }
        }
        bool _bEnableEvents = true;
    }

}
