using System.Collections.Generic;

using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;

using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.Elrevia.Plugins.CustomMenus.DataTypes
{
    /// <summary>
    /// Maintains DataTypeCalculator's for each project device.
    /// </summary>
    public class DataTypeManager
    {
        private readonly Dictionary<CustomMenuType, Dictionary<int, DataTypeCalculator>> _dataTypeCalculators;

        /// <summary>
        /// Inner dictionaries are created lazily by Exists, so this starts empty.
        /// </summary>
        public DataTypeManager()
        {
            _dataTypeCalculators = new Dictionary<CustomMenuType, Dictionary<int, DataTypeCalculator>>();
        }

        /// <summary>
        /// Gets a calculator from the Store for a specific device.
        /// </summary>
        /// <param name="customMenuType">The type of custom menu.</param>
        /// <param name="menuNumber">The menu number to get the calculator for.</param>
        /// <returns>The DataTypeCalculator of a device.</returns>
        public DataTypeCalculator GetCalculator(CustomMenuType customMenuType, int menuNumber)
        {
            DataTypeCalculator dtc = null;

            if (customMenuType == CustomMenuType.Extended)
            {
                //  This avoids creating more than one Extended Menu data type calculator
                //  throughout the application.
                menuNumber = 0;
            }

            if (Exists(customMenuType, menuNumber))
            {
                dtc = _dataTypeCalculators[customMenuType][menuNumber];
            }
            return dtc;
        }

        /// <summary>
        /// Uses Dictionary.Add, so adding a second calculator for the same key (including any
        /// second Extended menu) throws ArgumentException; call Exists first.
        /// </summary>
        public void AddCalculator(IEditor cmEditor, CustomMenuType customMenuType, int menuNumber)
        {
            if (customMenuType == CustomMenuType.Extended)
            {
                //  This avoids creating more than one Extended Menu data type calculator
                //  throughout the application.
                menuNumber = 0;
            }
            // The indexer assumes the inner dictionary exists, which is only true after Exists has
            // been called for this menu type at least once.
            _dataTypeCalculators[customMenuType].Add(menuNumber, new DataTypeCalculator(cmEditor, customMenuType));
        }

        public bool RemoveCalculator(CustomMenuType customMenuType, int menuNumber)
        {
            var rtn = false;

            // The first check runs Exists on the caller's number, but Exists maps Extended to 0
            // itself, so both checks test the same key.
            if (Exists(customMenuType, menuNumber))
            {
                //  This avoids live link deleting the extended menu control
                //  because it only keeps one data type calculator for the extendet
                //  custom menu control
                if (customMenuType == CustomMenuType.Extended)
                {
                    menuNumber = 0;
                }

                if (Exists(customMenuType, menuNumber))
                {
                    rtn = _dataTypeCalculators[customMenuType].Remove(menuNumber);
                }
            }
            return rtn;
        }

        /// <summary>
        /// Checks to see whether a calculator exists for a specific device in the Store.
        /// </summary>
        /// <param name="customMenuType">The type of custom menu.</param>
        /// <param name="menuNumber">The menu number to get the calculator for.</param>
        /// <returns>True if a calculator exists for that device.</returns>
        public bool Exists(CustomMenuType customMenuType, int menuNumber)
        {
            if (customMenuType == CustomMenuType.Extended)
            {
                //  This avoids creating more than one Extended Menu data type calculator
                //  throughout the application.
                menuNumber = 0;
            }
            if(_dataTypeCalculators.ContainsKey(customMenuType) == false)
            {
                _dataTypeCalculators.Add(customMenuType, new Dictionary<int, DataTypeCalculator>());
            }
            return _dataTypeCalculators[customMenuType].ContainsKey(menuNumber);
        }

        /// <summary>
        /// False both when no calculator exists and when one exists but has not been initialised.
        /// </summary>
        public bool IsInitialised(CustomMenuType customMenuType, int menuNumber)
        {
            var isInitialised = false;

            if (customMenuType == CustomMenuType.Extended)
            {
                //  This avoids creating more than one Extended Menu data type calculator
                //  throughout the application.
                menuNumber = 0;
            }
            if (Exists(customMenuType, menuNumber))
            {
                isInitialised = _dataTypeCalculators[customMenuType][menuNumber].IsInitialised;
            }
            return isInitialised;
        }

        /// <summary>
        /// Silently does nothing if no calculator exists for the key.
        /// </summary>
        public void Initialise(IEnumerable<ICustomParameter> parameterList ,CustomMenuType customMenuType, int menuNumber)
        {
            if (customMenuType == CustomMenuType.Extended)
            {
                //  This avoids creating more than one Extended Menu data type calculator
                //  throughout the application.
                menuNumber = 0;
            }
            if (Exists(customMenuType, menuNumber))
            {
                _dataTypeCalculators[customMenuType][menuNumber].Initialise(parameterList);
            }
        }

        /// <summary>
        /// Checks to see if a parameter can be added to DataTypeCalculator.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="customMenuType">The type of custom menu.</param>
        /// <param name="menuNumber">The menu number.</param>
        /// <returns>True if the parameter can be added.</returns>
        public bool CanAddParameter(ICustomParameter parameter, CustomMenuType customMenuType, int menuNumber)
        {
            bool rtn = false;
            if (customMenuType == CustomMenuType.Extended)
            {
                //  This avoids creating more than one Extended Menu data type calculator
                //  throughout the application.
                menuNumber = 0;
            }

            if (Exists(customMenuType, menuNumber))
            {
                rtn = _dataTypeCalculators[customMenuType][menuNumber].CanAddParameter(parameter);

            }
            return rtn;
        }

        /// <summary>
        /// Attempts to add a parameter to the DataTypeCalculator.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="customMenuType">The type of custom menu.</param>
        /// <param name="menuNumber">The menu number.</param>
        public void AddParameter(ICustomParameter parameter, CustomMenuType customMenuType, int menuNumber)
        {
            if (customMenuType == CustomMenuType.Extended)
            {
                //  This avoids creating more than one Extended Menu data type calculator
                //  throughout the application.
                menuNumber = 0;
            }
            if (Exists(customMenuType, menuNumber))
            {
                _dataTypeCalculators[customMenuType][menuNumber].AddParameter(parameter);
            }
        }

        /// <summary>
        /// Adds every parameter of the menu; may throw partway through, leaving earlier parameters
        /// registered.
        /// </summary>
        public void AddMenu(ICustomMenu customMenu, CustomMenuType customMenuType, int menuNumber)
        {
            if (customMenuType == CustomMenuType.Extended)
            {
                //  This avoids creating more than one Extended Menu data type calculator
                //  throughout the application.
                menuNumber = 0;
            }
            if (Exists(customMenuType, menuNumber))
            {
                _dataTypeCalculators[customMenuType][menuNumber].AddMenu(customMenu);
            }
        }

        /// <summary>
        /// Runs the RemoveParameter in the data type calculator.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="customMenuType">The type of custom menu.</param>
        /// <param name="menuNumber">The menu number.</param>
        public void RemoveParameter(ICustomParameter parameter, CustomMenuType customMenuType, int menuNumber)
        {
            if (customMenuType == CustomMenuType.Extended)
            {
                //  This avoids creating more than one Extended Menu data type calculator
                //  throughout the application.
                menuNumber = 0;
            }
            if (Exists(customMenuType, menuNumber))
            {
                _dataTypeCalculators[customMenuType][menuNumber].RemoveParameter(parameter);
            }
        }

        public void RemoveMenu(ICustomMenu customMenu, CustomMenuType customMenuType, int menuNumber)
        {
            if (customMenuType == CustomMenuType.Extended)
            {
                //  This avoids creating more than one Extended Menu data type calculator
                //  throughout the application.
                menuNumber = 0;
            }
            if (Exists(customMenuType, menuNumber))
            {
                _dataTypeCalculators[customMenuType][menuNumber].RemoveMenu(customMenu);
            }
        }

        /// <summary>
        /// Calculates the next new free storage type.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="customMenuType">The type of custom menu.</param>
        /// <param name="menuNumber">The menu number.</param>
        /// <returns>True if the next free storage type is assigned to the parameter.</returns>
        public bool GetNextStorageType(ICustomParameter parameter, CustomMenuType customMenuType, int menuNumber)
        {
            bool rtn = false;
            if (customMenuType == CustomMenuType.Extended)
            {
                //  This avoids creating more than one Extended Menu data type calculator
                //  throughout the application.
                menuNumber = 0;
            }
            if (Exists(customMenuType, menuNumber))
            {
                rtn =_dataTypeCalculators[customMenuType][menuNumber].GetNextParameterType(parameter);
            }
            return rtn;
        }
    }
}
