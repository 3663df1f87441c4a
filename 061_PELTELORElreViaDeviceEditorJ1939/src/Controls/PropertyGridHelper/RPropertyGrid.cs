using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper
{
    /// <summary>
    /// PropertyGrid that supports readonly properties
    /// </summary>
    public class RPropertyGrid : PropertyGrid
    {
        public RPropertyGrid()
        { 

        }

        private bool _bReadOnly = false;

        /// <summary>
        /// set to true to make all custom properties readonly
        /// </summary>
        public bool ReadOnly
        {
            get { return _bReadOnly; }
            set
            {
                _bReadOnly = value;
                // Applies at once to the current selection. Selections that are not a
                // Dictionary<uint, CustomProperty> are ignored.
                SetReadOnly(SelectedObject, value);
            }
        }

        protected override void OnSelectedObjectsChanged(EventArgs e)
        {
            // when object that is selected changes, the readonly restrictions can get lost, so we reenable them here
            SetReadOnly(SelectedObject, _bReadOnly);

            // The flags are set before the base call so SelectedObjectsChanged handlers already
            // see them.
            base.OnSelectedObjectsChanged(e);
        }

        /// <summary>
        /// A null selection matches nothing. A previously selected container keeps the
        /// ForceReadOnly value it was given.
        /// </summary>
        private void SetReadOnly(object selectedObject, bool bReadOnly)
        {        
            if(selectedObject is Dictionary<uint, CustomProperty>)
            {
                Dictionary<uint, CustomProperty>  CustomPropertyContainer = (selectedObject as Dictionary<uint, CustomProperty>);

                foreach(CustomProperty Property in CustomPropertyContainer.Values)
                {
                    // Uses ForceReadOnly so each property's own IsReadOnly setting survives and
                    // comes back when cleared.
                    Property.ForceReadOnly = bReadOnly;
                }
            }
        }
    }
}
