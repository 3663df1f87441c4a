namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// element of the connection combobox
    /// </summary>
    public class ConnectionItem
    {
        /// <summary>
        /// text of the item
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// value of the item
        /// </summary>
        public ConnectionCheck Value { get; set; }

        /// <summary>
        /// The combobox shows this text, so a null Text shows as an empty entry.
        /// </summary>
        public override string ToString()
	    {
            return Text;
	    }
    }

    /// <summary>
    /// Pairs a numeric primary mode with its display name; both are fixed at construction.
    /// </summary>
    public class PrimaryModeObjects
    {
        private uint _uiMode;
        private string _stMode;

        public PrimaryModeObjects(uint uiMOde, string stMode)
        {
            _uiMode = uiMOde;
            _stMode = stMode;
        }

        public override string ToString()
	    {
            // Shows the name followed by the number, e.g. mode 3 named "Cyclic" gives "Cyclic:
            // (3)".
            return _stMode + ":  (" + _uiMode.ToString() + ")";
	    }   
    
        public uint Mode
        {
            get { return _uiMode; }
        }

        public string ModeName
        {
            get { return _stMode; }
        }
    }
}
