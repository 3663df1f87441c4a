using FenveZa.Elrevia.Plugins.CustomMenus.Exceptions;
// using FenveZa.Parameters.CheckReadWrite; // library namespace that nothing here uses (its stand-in has no type in it)
using System;
using System.Collections;
using System.Collections.Generic;

namespace FenveZa.Elrevia.Plugins.CustomMenus
{
    /// <summary>
    /// Counts storage use per storage type and data-type size so that a parameter is refused once
    /// its group is full.
    /// </summary>
    public interface IDataTypeCalculator
    {
        /// <summary>
        /// Reference to the data.
        /// </summary>
        IDictionary<StorageTypeOptions, Dictionary<DataTypeSize, IDataTypeSizeCounter>> Store { get; }
        event EventHandler Change;
        /// <summary>
        /// Is it initialised.
        /// </summary>
        bool IsInitialised { get; set; }
        /// <summary>
        /// Initialise.
        /// </summary>
        /// <param name="parameterList"></param>
        void Initialise(IEnumerable<ICustomParameter> parameterList);
        /// <summary>
        /// Can add the parameter.
        /// </summary>
        /// <param name="parameter"></param>
        bool CanAddParameter(ICustomParameter parameter);
        /// <summary>
        /// Add the parameter.
        /// </summary>
        /// <param name="parameter"></param>
        void AddParameter(ICustomParameter parameter);
        /// <summary>
        /// Add a whole menu.
        /// </summary>
        /// <param name="customMenu"></param>
        void AddMenu(ICustomMenu customMenu);
        /// <summary>
        /// Remove a parameter.
        /// </summary>
        /// <param name="parameter"></param>
        void RemoveParameter(ICustomParameter parameter);
        /// <summary>
        /// Remove all the parameters from a menu.
        /// </summary>
        /// <param name="customMenu"></param>
        void RemoveMenu(ICustomMenu customMenu);
        /// <summary>
        /// Clear it.
        /// </summary>
        void Clear();
        /// <summary>
        /// Get bit storage space for the device and pre-populate the size counter.
        /// </summary>
        void PopulateMaximumStorageFromDdf(string customXmlString, CustomMenuType customMenuType);
    }

    /// <summary>
    /// A counter for one data-type size. CanAdd holds true while Count stays below MaxAllowed.
    /// Added, Removed and Cleared are raised as the count changes.
    /// </summary>
    public interface IDataTypeSizeCounter
    {
        DataTypeSize Size { get; }
        int MaxAllowed { get; }
        int Count { get; }

        event EventHandler Added;
        event EventHandler Removed;
        event EventHandler Cleared;

        bool CanAdd(ICustomParameter parameter);
        void Register(ICustomParameter parameter);
        void UnRegister(ICustomParameter parameter);
        void Clear();
    }
}
