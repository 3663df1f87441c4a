using System;
using System.Windows.Forms;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
    #region class MappingControl
    /// <summary>
    /// Enables user to edit additional mappings for I/Os.
    /// </summary>
    internal partial class MappingControl : UserControl
    {
        #region Member variables
        /// <summary>
        /// the config of the SoftMotion CAA module
        /// </summary>
        private ISoftMotionService m_sms;		
        /// <summary>
        /// flag to check whether data are updated
        /// prevents reading when data are read from config
        /// </summary>
        private bool m_bUpdatingData;
        /// <summary>
        /// the number of Inputstandardmappings
        /// </summary>
        private int m_iNumberInputs;
        /// <summary>
        /// the number of Outputstandardmappings
        /// </summary>
        private int m_iNumberOutputs;
        #endregion

        #region Constructors
        /// <summary>
        /// Class constructor.
        /// </summary>
        public MappingControl()
        {
            InitializeComponent();
            m_iNumberInputs = 0;
            m_iNumberOutputs = 0;
        }

        /// <summary>
        /// Called when control is resized
        /// </summary>
        /// <param name="e">Event data</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            const int iMargin = 4;
            const int iSpace = 28 + 12;
            // The grids share what remains after 40 pixels and eight 4-pixel margins. At the
            // 200-pixel minimum height this is 200 - 40 - 32 = 128, so each grid gets 64. The
            // (iHeight + 1) / 2 below gives an odd pixel to the outputs: 129 splits into 64 and
            // 65.
            int iHeight = (Height - iSpace) - 8 * iMargin;
            // Below 4 pixels the layout is left unchanged, so neither grid gets a zero or negative
            // height.
            if (iHeight >= 4)
            {
                m_dgvInputs.Height = iHeight / 2;
                // With integer math, 3 * 4 / 2 gives a 6-pixel gap above the outputs label.
                lOutputs.Top = m_dgvInputs.Bottom + 3 * iMargin/2;
                m_dgvOutputs.Top = lOutputs.Bottom + 3;
                m_dgvOutputs.Height = (iHeight + 1) / 2;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Initialize this control
        /// </summary>
        /// <param name="sms">the softmotion config</param>
        public void Initialize(ISoftMotionService sms)
        {		
            m_sms = sms;     
            // The tables are set up and their row counts stored before values from the config are
            // read into them.
            m_iNumberInputs = m_sms.SetMappingTable("Inputs", DeviceParameter.NUMBEROFINPUTSTANDARDMAPPINGS, m_dgvInputs);
            m_iNumberOutputs = m_sms.SetMappingTable("Outputs", DeviceParameter.NUMBEROFOUTPUTSTANDARDMAPPINGS, m_dgvOutputs);
            m_sms.ReadMappingParamsFromConfig(m_iNumberInputs, DeviceParameter.NUMBEROFINPUTSTANDARDMAPPINGS, m_dgvInputs);
            m_sms.ReadMappingParamsFromConfig(m_iNumberOutputs, DeviceParameter.NUMBEROFOUTPUTSTANDARDMAPPINGS, m_dgvOutputs);
        }

        /// <summary>
        /// Check if mappings are there
        /// </summary>
        /// <returns>true if at least 1 mapping</returns>
        public bool HasMappings()
        {
            return m_iNumberInputs + m_iNumberOutputs > 0 && ParamsPresent();
        }

        /// <summary>
        /// Update tables reading config
        /// </summary>
        public void ReadParams()
        {                       
            if (!m_bUpdatingData && m_sms != null)
            {                
                // While the flag is set, AutoMapChanged and MappingChanged return at once. Setting
                // m_cbAutoMap.Checked below raises CheckedChanged, and without the flag the value
                // just read would be written back and could start automatic mapping.
                m_bUpdatingData = true; 
                // If any of the three parameters is missing, the checkbox and the tables keep
                // their current state.
                if (ParamsPresent())
                {
                    m_cbAutoMap.Enabled = true;
                    IConnector connector = m_sms.Connector;
                    // ToUpper makes the match case-insensitive, and any value other than TRUE
                    // leaves the box unchecked.
                    m_cbAutoMap.Checked = connector.HostParameterSet.GetParameter(DeviceParameter.AUTOMATICMAPPING).Value.ToUpper().Equals("TRUE");
                    m_sms.ReadMappingParamsFromConfig(m_iNumberInputs, DeviceParameter.NUMBEROFINPUTSTANDARDMAPPINGS, m_dgvInputs);
                    m_sms.ReadMappingParamsFromConfig(m_iNumberOutputs, DeviceParameter.NUMBEROFOUTPUTSTANDARDMAPPINGS, m_dgvOutputs);
                    m_sms.UpdateMappingTable(m_dgvInputs, m_dgvOutputs, ref m_iNumberInputs, ref m_iNumberOutputs);
                }
                m_bUpdatingData = false;
            }
        }

        /// <summary>
        /// Check if all needed parameters are there
        /// </summary>
        /// <returns>true if all parameter present</returns>
        private bool ParamsPresent()
        {
            if (m_sms != null)
            {
                IConnector connector = m_sms.Connector;
                return connector.HostParameterSet.Contains(DeviceParameter.NUMBEROFOUTPUTSTANDARDMAPPINGS) &&
                    connector.HostParameterSet.Contains(DeviceParameter.NUMBEROFINPUTSTANDARDMAPPINGS) &&
                    connector.HostParameterSet.Contains(DeviceParameter.AUTOMATICMAPPING);
            }
            return false;
        }

        /// <summary>
        /// Called when checkbox for automatic mapping got changed
        /// Checks automatic mapping and writes new row count inside config
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event data</param>
        private void AutoMapChanged(object sender, EventArgs e)
        {          
            if (!m_bUpdatingData && m_sms != null)
            {                
                m_bUpdatingData = true;
                m_sms.RequestWritableConnector();
                m_sms.Connector.HostParameterSet.GetParameter(DeviceParameter.AUTOMATICMAPPING).Value = m_cbAutoMap.Checked ? "TRUE" : "FALSE";
                if (m_cbAutoMap.Checked)
                {
                    // Automatic mapping runs only when the box is checked. Clearing it keeps the
                    // current mappings.
                    m_sms.DoAutoMapping();
                }
                // The row counts are passed by ref and may be changed here, so later reads and
                // writes use the new counts.
                m_sms.UpdateMappingTable(m_dgvInputs, m_dgvOutputs, ref m_iNumberInputs, ref m_iNumberOutputs);
                m_bUpdatingData = false;
            }
        }
        
        /// <summary>
        /// Called when cell inside grid got ended
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">Event data</param>
        private void MappingChanged(object sender, DataGridViewCellEventArgs e)
        {            
            if (!m_bUpdatingData && m_sms != null)
            {                
                m_bUpdatingData = true;
                // these are needed to keep mapping calculation working
                // they will catch double not parsable
                APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                m_sms.RequestWritableConnector();
                // Any exception while reading the grids is swallowed, so the flag below is still
                // reset and later edits are still handled.
                try
                {
                    m_sms.ReadParamsFromMappingTable(m_iNumberInputs, DeviceParameter.NUMBEROFINPUTSTANDARDMAPPINGS, m_dgvInputs);                
                    m_sms.ReadParamsFromMappingTable(m_iNumberOutputs, DeviceParameter.NUMBEROFOUTPUTSTANDARDMAPPINGS, m_dgvOutputs);
                }
                catch
                {
                }
                m_bUpdatingData = false;
            }
        }
        #endregion

        #region Free resources
        /// <summary>
        /// Clean-up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
    #endregion
}
