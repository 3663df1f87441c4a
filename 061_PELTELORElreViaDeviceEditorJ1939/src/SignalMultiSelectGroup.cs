/*
 * Gives several selected signals one shared property grid with a single entry, the
 * enable-conversion flag. When the grid is first built, the entry shows the flag if every signal
 * agrees and is blank when they differ. A change made in the shared grid is written into each
 * signal's own enable-conversion grid entry, skipping entries that are read-only.
 */
using PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    public class SignalMultiSelectGroup
    {
        private PropertyContainer _PropertyList = null; // property container
        /// <summary>
        /// Held by reference, and the group reads and edits the signals in this list.
        /// </summary>
        private List<ConfigSignal> SignalList;

        /// <summary>
        /// Same key as ConfigSignal.ENABLECONV_ID, so the same number indexes each signal's own
        /// grid.
        /// </summary>
        public const uint ENABLECONV_ID = 0x09;

        public SignalMultiSelectGroup(List<ConfigSignal> Signals)
        {
            this.SignalList = Signals;
        }

        #region Propertiy container (data grid)

        // returns property container (data grid) used in signal editor
        public PropertyContainer PropertyList
        {
            get
            {
                if (_PropertyList == null)
                    InitializeProperties();
                return _PropertyList;
            }
        }

        #endregion Propertiy container (data grid)

        private void InitializeProperties()
        {
            _PropertyList = new PropertyContainer();
            _PropertyList.PropertyValueChanged += new PropertyValueChangedHandler(PropertyList_PropertyValueChanged);

            // determine value for group
            bool currentEnConvValue = false;
            // enConvDiffers stays true while every signal has the same flag as the first and turns
            // false at the first mismatch. With an empty list it stays true, and the entry shows
            // "False".
            bool enConvDiffers = true;
            if (SignalList.Count > 0)
            {
                currentEnConvValue = SignalList[0].bEnableConversion;

                for (int i = 1; i < SignalList.Count; i++)
                {
                    if (currentEnConvValue != SignalList[i].bEnableConversion)
                    {
                        enConvDiffers = false;
                        break;
                    }
                }
            }

            #region conversion

            // A blank value is shown when the signals disagree.
            StringCustomProperty sConversion = new StringCustomProperty(ENABLECONV_ID, Strings.EnableConv, Strings.EnableConvDescription, Strings.ConversionCategory, (enConvDiffers) ? currentEnConvValue.ToString() : "");
            sConversion.SetDropDownStyle(new string[] { "True", "False" }, false);
            _PropertyList.Add(sConversion);


            #endregion conversion
        }

        #region Event Handling

        // method called after change in property grid
        private void PropertyList_PropertyValueChanged(object sender, PropertyValueChangedArgs e)
        {
            CustomProperty cp = e.ChangedProperty;

            if (cp.Key == ENABLECONV_ID)
            {
                // Reading cs.PropertyList builds that signal's grid if needed. Signals whose entry
                // is read-only, such as those over 64 bits, are skipped.
                foreach (ConfigSignal cs in this.SignalList)
                {
                    if(cs.PropertyList[ENABLECONV_ID].IsReadOnly == false)
                        cs.PropertyList[ENABLECONV_ID].Value = cp.Value;
                }
            }
        }
        #endregion
    }
}
