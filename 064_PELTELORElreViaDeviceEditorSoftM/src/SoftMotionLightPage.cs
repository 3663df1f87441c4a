/*
 * Shows and edits an axis's movement type, position period and velocity ramp type through a
 * connector taken from the device context, and hosts scaling, mapping and online subcontrols.
 * ReadParams copies parameter values into the controls, and _ehDataChanged, wired to the radio
 * buttons and the period text box, writes the controls back. Both end by validating the period and
 * calling SetVisibility. The m_bUpdatingData flag keeps the change events raised by filling the
 * controls from writing those values straight back.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.OnlineHelp;
using _3S.ElreVia.Utilities;
using _3S.ElreVia;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
	[AssociatedOnlineHelpTopic("elrevia_softmotion_light.chm::/_sm_f_softmotionlight.htm")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/softmotionlight_deviceconfiguration.htm")]
    internal partial class SoftMotionLightPage : UserControl, ISMEditorPage, IEditorPage, IEditorPageAppearance
    {
        /// <summary>
        /// Supplies read connectors (GetConnector(false)) for display and write connectors
        /// (GetConnector(true)) for edits.
        /// </summary>
        private ISMDeviceContext m_smc = null;
        /// <summary>
        /// True while controls are filled from code. For example, rbRotary.Checked = true in
        /// ReadParams raises CheckedChanged, and the flag makes _ehDataChanged ignore it.
        /// </summary>
        private bool m_bUpdatingData = false;

        public SoftMotionLightPage(ISMDeviceContext smc) : base()
        {
            InitializeComponent();
            m_smc = smc;
            // The scaling control receives a delegate to GetConnector rather than a connector
            // instance.
            m_scalingSettings.Initialize(new GetConnectorT(GetConnector));
            m_mappingControl.Initialize(new SoftMotionService(m_smc));
            m_onlineControl.Initialize(m_smc);
        }

        private IConnector GetConnector(bool bWrite)
        {
            return m_smc.GetConnector(bWrite);
        }

        /// <summary>
        /// The movement-type buttons and the period box are shown only when their parameter is
        /// ReadWrite. A missing movement parameter shows both buttons and hides the rotary group. A
        /// missing period parameter hides the box. Any exception, including a null connector, hides
        /// the mapping group.
        /// </summary>
        public void SetVisibility()
        {
            m_bUpdatingData = true;
            IConnector connector = GetConnector(false);
            APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            try
            {
                IParameter param = connector.HostParameterSet.GetParameter((long)DeviceParameter.MOVEMENTTYPE);
                if (param != null)
                {
                    rbRotary.Visible = param.GetAccessRight(false) == AccessRight.ReadWrite;
                    rbLinear.Visible = param.GetAccessRight(false) == AccessRight.ReadWrite;
                    // This follows the button state at call time, so it reflects values only after
                    // ReadParams has set the radio buttons.
                    gbRotarySettings.Visible = rbRotary.Checked;
                }
                else
                {
                    rbRotary.Visible = true;
                    rbLinear.Visible = true;
                    gbRotarySettings.Visible = false;
                }

                param = connector.HostParameterSet.GetParameter((long)DeviceParameter.POSITIONPERIOD);
                if (param != null)
                {
                    tbPositionPeriod.Visible = param.GetAccessRight(false) == AccessRight.ReadWrite;
                }
                else
                {
                    tbPositionPeriod.Visible = false;
                }
                gbMapping.Visible = m_mappingControl.HasMappings();
            }
            catch
            {
                gbMapping.Visible = false;
            }
            m_bUpdatingData = false;
            CheckIfInputsCorrect();
        }

        /// <summary>
        /// Does nothing while an update is running or when no read connector exists.
        /// </summary>
        public void ReadParams()
        {
            IConnector connector = GetConnector(false);
            if (!m_bUpdatingData && connector != null)
            {
                m_bUpdatingData = true;
                //Converter from IEC
                IConverterFromIEC _util = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                try
                {
                    m_scalingSettings.ReadParams();

                    IParameter param = connector.HostParameterSet.GetParameter((long)DeviceParameter.MOVEMENTTYPE);
                    if (param != null)
                    {
                        object value = null;
                        TypeClass itemType = TypeClass.Unknown;
                        _util.GetInteger(param.Value, out value, out itemType);
                        // The IEC converter turns the parameter text into an integer object, which
                        // is then parsed as long. For example, a value of 1 gives movementtype 1
                        // and checks rbLinear. A value other than 0 or 1 leaves both buttons
                        // unchecked.
                        long movementtype = (long.Parse(value.ToString()));
                        rbRotary.Checked = movementtype == 0;
                        rbLinear.Checked = movementtype == 1;
                    }

                    param = connector.HostParameterSet.GetParameter((long)DeviceParameter.POSITIONPERIOD);
                    if (param != null)
                    {
                        tbPositionPeriod.Text = param.Value;
                        
                    }

                    // RAMPTYPE has no null test. If it is absent, the exception reaches the catch,
                    // which hides the mapping group and skips m_mappingControl.ReadParams.
                    IParameter rampParam = connector.HostParameterSet.GetParameter((long)DeviceParameter.RAMPTYPE);
                    object rampValue = null;
                    TypeClass rampType = TypeClass.Unknown;
                    _util.GetInteger(rampParam.Value, out rampValue, out rampType);
                    long rampTypeVelocity = (long.Parse(rampValue.ToString()));

					rbVelTrapez.Checked = rampTypeVelocity == 0;
					rbVelSin2.Checked = rampTypeVelocity == 1;

                    m_mappingControl.ReadParams();
                    gbMapping.Visible = m_mappingControl.HasMappings();
                }
                catch
                {
                    gbMapping.Visible = false;
                }
                // The flag is cleared before SetVisibility, because SetVisibility sets and clears
                // the flag itself.
                m_bUpdatingData = false;
                CheckIfInputsCorrect();
                SetVisibility();
            }
        }

        /// <summary>
        /// Writes all three values whichever control raised the event. Exceptions raised while
        /// writing are swallowed.
        /// </summary>
        private void _ehDataChanged(object sender, EventArgs e)
        {
            if (!m_bUpdatingData)
            {
                m_bUpdatingData = true;
                IConnector connector = GetConnector(true);
                if (connector != null)
                {
                    try
                    {
                        // Movement type and period are written only if the set contains them,
                        // while RAMPTYPE is written unconditionally.
                        if (connector.HostParameterSet.Contains((long)DeviceParameter.MOVEMENTTYPE))
                        {
                            connector.HostParameterSet.GetParameter((long)DeviceParameter.MOVEMENTTYPE).Value = rbRotary.Checked ? "0" : "1";
                        }
                        if (connector.HostParameterSet.Contains((long)DeviceParameter.POSITIONPERIOD))
                        {
                            connector.HostParameterSet.GetParameter((long)DeviceParameter.POSITIONPERIOD).Value = tbPositionPeriod.Text;
                        }
                        // Stays "0" (trapezoid) when neither ramp button is checked.
                        string sRampValue = "0";
                        if (rbVelTrapez.Checked)
                        {
                            sRampValue = "0";

                        }
                        else if (rbVelSin2.Checked)
                        {
                            sRampValue = "1";
                        }

                        connector.HostParameterSet.GetParameter((long)DeviceParameter.RAMPTYPE).Value = sRampValue;

                        gbRotarySettings.Visible = rbRotary.Checked;
                    }
                    catch
                    {
                    }
                }
                else
                {
                    // The flag is cleared first, since ReadParams returns at once while it is set.
                    // The displayed values are then reloaded from the read connector.
                    m_bUpdatingData = false;
                    ReadParams();
                    
                }

                m_bUpdatingData = false;
                CheckIfInputsCorrect();
                SetVisibility();
            }
        }

        /// <summary>
        /// bValid starts false and only General.CheckREALSetEP sets it, through ref.
        /// CheckPositionPeriod then works on the same error provider and text box, but it does not
        /// change the return value.
        /// </summary>
        private bool CheckIfInputsCorrect()
        {
            bool bValid = false;
            General.CheckREALSetEP(epPositionPeriod, tbPositionPeriod, tbPositionPeriod.Text,
                        true, false, false,
                        ref bValid);
            ScalingSettings_Full.CheckPositionPeriod(GetConnector(false), epPositionPeriod, tbPositionPeriod);
            return bValid;
        }

        #region IEditorPage Members

        /// <summary>
        /// No login or logout work is done here, because the online subcontrol got the device
        /// context in the constructor.
        /// </summary>
        public void BeforeLogin()
        {
        }

        public void AfterLogin()
        {
        }

        public void BeforeLogout()
        {
        }

        #endregion

        #region IEditorPageAppearance Members

        public Control Control
        {
            get { return this; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public string PageName
        {
            get { return Strings.SoftMotionLightPageName; }
        }

        public string PageIdentifier
        {
            // A fixed identifier, unlike PageName, which comes from the localized Strings
            // resource.
            get { return "SMLPage"; }
        }

        #endregion
    }
}
