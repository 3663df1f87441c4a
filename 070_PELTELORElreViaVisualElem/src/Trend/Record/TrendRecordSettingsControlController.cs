/*
 * Drives the trend-recording settings editor: view events arrive through the listener methods, are
 * parsed and checked, written to the trend recording object, the trace packet working copy or one
 * of three limit objects, and the result or a warning is pushed back through the model listener.
 * The constructor gets the recording object from the storage configurator and seeds the limit
 * objects from its current limit. EvaluateTargetSettings reads device target settings into the
 * maximum record count and storage size fields, which the count and size handlers use as upper
 * bounds when they are above zero. The measurement cycle shown is recomputed whenever the task or
 * cycle step changes.
 */
using _3S.ElreVia.VisualElem;
namespace PELTELOR.ElreVia.VisualElem.Trend.Record
{
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;

    using _3S.ElreVia.Core;
    // using _3S.ElreVia.Core.Control.Controls; (host namespace that nothing here uses; the stand-in has no type in it)
    using _3S.ElreVia.Core.TargetSettings;
    // using _3S.ElreVia.Core.UndoManager; (host namespace that nothing here uses; the stand-in has no type in it)
    // using _3S.ElreVia.Core.VariableReferences; (host namespace that nothing here uses; the stand-in has no type in it)
    using _3S.ElreVia.DataSourcesObject;
    using _3S.ElreVia.DeviceObject;
    using _3S.ElreVia.IECTextEditor;
    // using _3S.ElreVia.FPTrace; (host namespace that nothing here uses; the stand-in has no type in it)
    // using _3S.ElreVia.FPTrace.Dialogs; (host namespace that nothing here uses; the stand-in has no type in it)
    using _3S.ElreVia.RuntimeStorage;
    using _3S.ElreVia.TraceObject;
    using _3S.ElreVia.TrendRecordingObjects;
    using _3S.ElreVia.VisualElem.Trace.Common;
    using _3S.ElreVia.VisualElem.Trace.Common.Task;
    using _3S.ElreVia.VisualElem.Trace.Record;

    #region TrendRecordControlController

    internal class TrendRecordSettingsControlController : RecordSettingsControlController,
        ITrendRecordSettingsControlViewListener, IRecordSettingsControlViewListener
    {
        #region fields
        /// <summary>
        /// Stays null when the configurator is not an ITrendStorageConfigurator3.
        /// </summary>
        internal ITrendRecordingObject3 _trendRecordObj = null;
        private readonly ITrendRecordSettingsControlModelListener2 _trendRecordSettingsControlModelListener;
        /// <summary>
        /// Null until a task is chosen; while null the time between samples is shown as an empty
        /// string.
        /// </summary>
        private ulong? m_ulTaskCycleTimeMicros = null;
        /// <summary>
        /// Set in the constructor and cleared by the first non-empty entry in
        /// MaxNumberOfVariablesChanged, so the confirmation prompt appears at most once per
        /// controller.
        /// </summary>
        private bool _bFirstChangeOfMaxNumberOfVariables;
        private readonly IFileLimit _noLimit;
        private readonly ICountRecordsLimit _countRecordsLimit;
        private readonly IStorageSizeLimit _storageSizeLimit;
        /// <summary>
        /// Zero means the record count is not checked against a maximum.
        /// </summary>
        private int iMaxNumberOfRecords = 0;
        private int iMaxStorageSize = 0;
        /// <summary>
        /// The storage maximum converted to bytes; zero turns off the size and unit checks.
        /// </summary>
        private ulong ulMaxStorageSizeByte = 0;
        private StorageSizeUnit eMaxUnit = StorageSizeUnit.Byte;
        #endregion

        #region consts
        /// <summary>
        /// Twenty step values: every cycle from 1 to 15, then 20, 100, 200, 500 and 1000.
        /// </summary>
        private static readonly uint[] s_CycleSteps = new uint[] 
        {
            1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, // Every nth PLC cycle (n = 1, .., 15)
            20, 100, 200, 500, 1000 // Every nth PLC cycle (n = 20, 100, 200, 500, 1000)
        };
        #endregion

        #region construction
        internal TrendRecordSettingsControlController(ITrendRecordSettingsControlModelListener2 recordSettingsControlModelListener,
            int iProjectHandle, Guid gdApplication, Guid gdVisualization, ETraceMgrPacketConsumer eConsumer,
            ITrendStorageConfigurator trendStorageConfigurator, IDataSourceObject dataSource)
            : base(recordSettingsControlModelListener, iProjectHandle, gdApplication, gdVisualization, eConsumer, trendStorageConfigurator, dataSource)
        {
            _trendRecordSettingsControlModelListener = recordSettingsControlModelListener;

            // The recording object is only obtained through the ITrendStorageConfigurator3
            // interface; the finally block asserts in debug builds when none was obtained,
            // including when the call throws.
            ITrendStorageConfigurator3 trendStorageConfigurator3 = trendStorageConfigurator as ITrendStorageConfigurator3;
            if (trendStorageConfigurator3 != null)
            {
                try
                {
                    this._trendRecordObj = (ITrendRecordingObject3)trendStorageConfigurator3.GetTrendStorageObject();
                }
                finally
                {
                    if (this._trendRecordObj == null)
                    {
                        Debug.Assert(false, "TrendRecordSettingsControlController: _trendRecordObj is null");
                    }
                }
            }

            // Three separate limit objects are kept so that switching the limit type in
            // LimitChanged swaps objects and does not lose the values entered for the other types.
            this._noLimit = APEnvironment.CreateNoLimit();
            this._countRecordsLimit = APEnvironment.CreateCountRecordsLimit();
            this._storageSizeLimit = APEnvironment.CreateStorageSizeLimit();

            // With no recording object this falls through as NoLimit and all three fresh limits
            // are kept; otherwise the fresh object for the current type is replaced by the stored
            // one so the editor starts from its values.
            switch (_trendRecordObj != null ? _trendRecordObj.Limit.Type : FileLimit.NoLimit)
            {
                case FileLimit.CountOfRecords:
                    {
                        ICountRecordsLimit countLimit = _trendRecordObj.Limit as ICountRecordsLimit;
                        if (countLimit != null)
                        {
                            this._countRecordsLimit = countLimit;
                        }
                        break;
                    }
                case FileLimit.StorageSize:
                    {
                        IStorageSizeLimit storageLimit = _trendRecordObj.Limit as IStorageSizeLimit;
                        if (storageLimit != null)
                        {
                            this._storageSizeLimit = storageLimit;
                        }
                        break;
                    }
            }
            _bFirstChangeOfMaxNumberOfVariables = true;
        }
        #endregion construction

        private void EvaluateTargetSettings()
        {
            IDeviceObject deviceObject = Utils.GetDeviceObject(_iProjectHandle, _gdApplication);
            // The target settings are looked up by the device identification of the application's
            // device; if they are not ITargetSettings2 no maximum is read and all limits stay
            // zero.
            ITargetSettings2 targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObject.DeviceIdentification) as ITargetSettings2;
            if (targetSettings == null)
            {
                return;
            }


            //MaximumStorage
            if (_trendRecordObj != null && _trendRecordObj.Limit.Type != FileLimit.NoLimit)
            {
                // The NoLimit radio button is only shown or hidden while the current limit is not
                // NoLimit; it is hidden only when the HideNoLimit setting exists and is true.
                if (targetSettings.HasSetting("trendrecording\\HideNoLimit") && LocalTargetSettings.HideNoLimit.GetBoolValue(targetSettings))
                {
                    _trendRecordSettingsControlModelListener.ShowRadioNoLimit(false);
                }
                else
                {
                    _trendRecordSettingsControlModelListener.ShowRadioNoLimit(true);
                }

            }

            if (targetSettings.HasSetting("trendrecording\\MaxValueNumberOfRecords"))
            {
                iMaxNumberOfRecords = LocalTargetSettings.MaxValueNumberOfRecords.GetIntValue(targetSettings);
            }
            //MaximumStorageValue
            if (targetSettings.HasSetting("trendrecording\\MaxValueStorageSize"))
            {
                iMaxStorageSize = LocalTargetSettings.MaxValueStorageSize.GetIntValue(targetSettings);
            }

            // The unit setting is only read when a positive storage maximum exists; otherwise
            // eMaxUnit keeps its value.
            if (iMaxStorageSize > 0)
            {
                if (targetSettings.HasSetting("trendrecording\\MaxUnitStorageSize"))
                {
                    string stMaxUnit = LocalTargetSettings.MaxUnitStorageSize.GetStringValue(targetSettings);
                    eMaxUnit = HelperGetStorageSizeUnitByString(stMaxUnit);
                }
            }

            if (iMaxStorageSize > 0)
            {
                // Max StorageSize in Byte rechnen
                ulMaxStorageSizeByte = (ulong)iMaxStorageSize;
                StorageSizeUnit unit = eMaxUnit;
                // Each pass divides the unit's numeric value by KByte's and multiplies the byte
                // total by KByte's, so the number of passes equals how many times the unit value
                // can be divided down before it is no longer above Byte.
                while (unit > StorageSizeUnit.Byte)
                {
                    unit = (StorageSizeUnit)((long)unit / (long)StorageSizeUnit.KByte);
                    ulMaxStorageSizeByte *= (ulong)StorageSizeUnit.KByte;
                }
            }
        }

        /// <summary>
        /// NoLimit disables all three fields; StorageSize enables value and unit; CountOfRecords
        /// enables only the record count.
        /// </summary>
        private void EnableLimitComponents(FileLimit limit)
        {
            _trendRecordSettingsControlModelListener.SetEnabledInTrendStorage(EditorPositionTrendStorage.MaximumStorageValue, FileLimit.StorageSize == limit);
            _trendRecordSettingsControlModelListener.SetEnabledInTrendStorage(EditorPositionTrendStorage.MaximumStorageUnit, FileLimit.StorageSize == limit);
            _trendRecordSettingsControlModelListener.SetEnabledInTrendStorage(EditorPositionTrendStorage.CountRecordsValue, FileLimit.CountOfRecords == limit);
        }

        #region methods on IRecordSettingsControlViewListener
        public void TrendRecordsettingTypeChanged(bool bUseInterval)
        {
            RetrieveModifiableObjectOfOwningEditor();

            this._trendRecordSettingsControlModelListener.ShowIntervalSettings(bUseInterval);
            // true selects interval-wise recording, false cyclic recording, and the interval
            // fields are shown or hidden to match.
            this._trendRecordObj.RecordingMode = bUseInterval ? ETrendRecordingMode.Intervalwise : ETrendRecordingMode.Cyclic;
        }

        public void IntervalValueChanged(string intervaltime)
        {
            RetrieveModifiableObjectOfOwningEditor();

            uint uiTime = 0;

            if (!String.IsNullOrEmpty(intervaltime))
            {
                // TryParse leaves 0 on failure, so text such as "abc" or a negative number is
                // shown and stored as 0.
                UInt32.TryParse(intervaltime, out uiTime);
            }

            this._trendRecordSettingsControlModelListener.ShowIntervalTimeValue(uiTime);

            // The check uses the unit already stored on the recording object, because only the
            // value changed.
            bool bWarning = this.CheckIntervalValueAndUnit(uiTime, this._trendRecordObj.IntervalTimeUnit);
            string message = string.Empty;
            if (bWarning)
            {
                message = Strings.Trend_IntervalError;
            }
            this._trendRecordSettingsControlModelListener.ShowError(EditorPosition.IntervalValueAndUnit, message);

            if (this._trendRecordObj != null)
            {
                this._trendRecordObj.IntervalTimeValue = uiTime;
            }
        }

        public void IntervalUnitChanged(ETimeUnits unit)
        {
            RetrieveModifiableObjectOfOwningEditor();

            this._trendRecordSettingsControlModelListener.ShowIntervalTimeUnit(unit);

            // Here the new unit is checked against the stored value, the reverse of
            // IntervalValueChanged, so changing either side revalidates the pair.
            bool bWarning = this.CheckIntervalValueAndUnit(_trendRecordObj.IntervalTimeValue, unit);
            string message = string.Empty;
            if (bWarning)
            {
                message = Strings.Trend_IntervalError;
            }
            this._trendRecordSettingsControlModelListener.ShowError(EditorPosition.IntervalValueAndUnit, message);

            if (this._trendRecordObj != null)
            {
                this._trendRecordObj.IntervalTimeUnit = unit;
            }
        }

        /// <summary>
        /// Returns true when the interval is invalid for its unit. Microseconds must be a multiple
        /// of 10, so 25 warns and 30 passes; the other four limits all equal 40 days: 3,456,000
        /// seconds, 57,600 minutes, 960 hours or 40 days. A value of 961 hours warns, 960 does not.
        /// Units not listed never warn.
        /// </summary>
        public bool CheckIntervalValueAndUnit(uint uiTime, ETimeUnits TimeUnit)
        {
            bool bWarning = false;

            switch (TimeUnit)
            {
                case ETimeUnits.Microsecond:
                    if (uiTime % 10 != 0)
                    {
                        bWarning = true;
                    }
                    break;
                case ETimeUnits.Second:
                    if (uiTime > (960 * 60 * 60))
                    {
                        bWarning = true;
                    }
                    break;
                case ETimeUnits.Minute:
                    if (uiTime > (16 * 60 * 60))
                    {
                        bWarning = true;
                    }
                    break;
                case ETimeUnits.Hour:
                    if (uiTime > (16 * 60))
                    {
                        bWarning = true;
                    }
                    break;
                case ETimeUnits.Day:
                    if (uiTime > 40)
                    {
                        bWarning = true;
                    }
                    break;
            }

            return bWarning;
        }

        public void IntervalTaskPriorityChanged(string taskPrio)
        {
            RetrieveModifiableObjectOfOwningEditor();

            short iPrio = 0;

            if (!String.IsNullOrEmpty(taskPrio))
            {
                // Parse failure or a value outside the short range leaves 0; only values above 31
                // set the error text, so 32 shows the error, yet the value is still stored.
                Int16.TryParse(taskPrio, out iPrio);
            }

            this._trendRecordSettingsControlModelListener.ShowIntervalTaskPriority(iPrio);

            string message = String.Empty;
            if (iPrio > 31)
            {
                message = Strings.IntervalTaskPriority_Error;
            }
            this._trendRecordSettingsControlModelListener.ShowError(EditorPosition.IntervalTaskPriority, message);

            if (this._trendRecordObj != null)
            {
                this._trendRecordObj.IntervalTaskPriority = iPrio;
            }
        }
        public void TaskChangedUpdateValues(ITaskWrapper task)
        {
            RetrieveModifiableObjectOfOwningEditor();

            // The task is recorded in the working copy of the trace packet, and its cycle time is
            // cached for the sample-time display.
            _traceMgrPacketWorkingCopy.TaskName = task.Name;
            this._trendRecordSettingsControlModelListener.ShowError(EditorPosition.Task, String.Empty);

            this.m_ulTaskCycleTimeMicros = task.GetTaskCycleTimeMicros(_iProjectHandle, _gdApplication);
            MeasurementCycleChanged();
        }

        public void AdditionalRuntimeBufferForNMillisecondsChanged(string stMilliseconds)
        {
            RetrieveModifiableObjectOfOwningEditor();

            ITraceMgrPacket2 traceMgrPacket2 = _traceMgrPacketWorkingCopy as ITraceMgrPacket2;
            if (traceMgrPacket2 != null)
            {
                UInt32 uiMilliseconds = 0;

                if (!String.IsNullOrEmpty(stMilliseconds))
                {
                    UInt32.TryParse(stMilliseconds, out uiMilliseconds);
                }

                // Zero is accepted and stored but shows a warning instead of an empty message.
                traceMgrPacket2.AdditionalRuntimeBufferForNMilliseconds = uiMilliseconds;
                string stMessage = string.Empty;
                if (uiMilliseconds == 0)
                {
                    stMessage = Strings.NoAdditionalRuntimeBufferForNMilliseconds_Warning;
                }

                this._trendRecordSettingsControlModelListener.ShowError(EditorPosition.AdditionalRuntimeBufferForNMilliseconds, stMessage);
                ITraceMgrPacket2 tm = _traceMgrPacketWorkingCopy as ITraceMgrPacket2;
                if (tm != null)
                {
                    tm.AdditionalRuntimeBufferForNMilliseconds = uiMilliseconds;
                }
            }
        }
        public void CycleStepChanged(ulong ulCycleStep)
        {
            RetrieveModifiableObjectOfOwningEditor();

            // The step is stored on the packet working copy and the time between samples is
            // refreshed from the cached task cycle time.
            this._traceMgrPacketWorkingCopy.EveryNCycles = (uint)ulCycleStep;
            MeasurementCycleChanged();
        }

        public void MaxNumberOfVariablesChanged(string stMaxNumberOfVariables)
        {
            RetrieveModifiableObjectOfOwningEditor();

            bool bValueisWrong = false;
            string stErrorMessage = string.Empty;
            // An empty entry is rejected without prompting and without clearing the first-change
            // flag.
            if (string.IsNullOrEmpty(stMaxNumberOfVariables))
            {
                bValueisWrong = true;
            }
            else
            {
                // When the user changes the maximum number of traced variables for the first time then there is a question
                if (this._bFirstChangeOfMaxNumberOfVariables && _3S.ElreVia.Core.PromptResult.No == APEnvironment.MessageService.Prompt(Strings.ChangeOfMaxNumberOfVariables_Message, _3S.ElreVia.Core.PromptChoice.YesNo, _3S.ElreVia.Core.PromptResult.No, string.Empty, null))
                {
                    bValueisWrong = true;
                }
                this._bFirstChangeOfMaxNumberOfVariables = false;

                try
                {
                    if (!bValueisWrong)
                    {
                        // Convert.ToByte accepts 0 to 255: "256" or "-1" raise OverflowException
                        // and "abc" raises FormatException, both handled as a wrong value.
                        this._trendRecordObj.MaxNumberOfVariables = Convert.ToByte(stMaxNumberOfVariables);
                    }
                }
                catch (OverflowException)
                {
                    bValueisWrong = true;
                }
                catch (FormatException)
                {
                    bValueisWrong = true;
                }
            }

            if (bValueisWrong)
            {
                // A rejected entry is replaced in the view by the value still stored on the
                // recording object.
                this._trendRecordSettingsControlModelListener.ShowMaxNumberOfVariables(this._trendRecordObj.MaxNumberOfVariables);
                stErrorMessage = Strings.Trendrecord_warning;
            }
            this._trendRecordSettingsControlModelListener.ShowWarning(EditorPosition.MaxNumberOfVariables, stErrorMessage);
        }

        public void StoreEveryNMillisecondsChanged(string stStoreEveryNMilliseconds)
        {
            RetrieveModifiableObjectOfOwningEditor();

            bool bValueisWrong = false;
            string stErrorMessage = string.Empty;
            if (string.IsNullOrEmpty(stStoreEveryNMilliseconds))
            {
                bValueisWrong = true;
            }
            else
            {
                try
                {
                    // Values above UInt32.MaxValue or non-numeric text leave the stored value
                    // unchanged and restore it in the view.
                    this._trendRecordObj.StoreEveryNMilliseconds = Convert.ToUInt32(stStoreEveryNMilliseconds);
                }
                catch (OverflowException)
                {
                    bValueisWrong = true;
                }
                catch (FormatException)
                {
                    bValueisWrong = true;
                }
            }


            if (bValueisWrong)
            {
                this._trendRecordSettingsControlModelListener.ShowStoreEveryNMilliseconds(this._trendRecordObj.StoreEveryNMilliseconds);
                stErrorMessage = Strings.Trendrecord_warning;
            }
            this._trendRecordSettingsControlModelListener.ShowWarning(EditorPosition.TrendStorageStoreEveryNMilliseconds, stErrorMessage);
        }

        public void LimitChanged(FileLimit limit)
        {
            RetrieveModifiableObjectOfOwningEditor();

            // The recording object receives one of the controller's own limit instances, so values
            // typed before switching away are still there when switching back.
            switch (limit)
            {
                case FileLimit.CountOfRecords:
                    this._trendRecordObj.Limit = this._countRecordsLimit;
                    break;
                case FileLimit.StorageSize:
                    this._trendRecordObj.Limit = this._storageSizeLimit;
                    break;
                case FileLimit.NoLimit:
                    this._trendRecordObj.Limit = this._noLimit;
                    break;
            }
            
            EnableLimitComponents(limit);
        }

        public void CountRecordsChanged(ulong ulCountRecords)
        {
            string message = String.Empty;
            // A maximum of zero or less means the count is stored without any check.
            if (this.iMaxNumberOfRecords > 0)
            {
                bool bValueIsWrong = false;
                try
                {
                    // The checked cast turns counts above int.MaxValue into an OverflowException,
                    // treated like any count above the maximum. With a maximum of 1000, entering
                    // 1500 is rejected and the view is reset to the stored count.
                    if (checked((int)ulCountRecords) > this.iMaxNumberOfRecords)
                    {
                        bValueIsWrong = true;
                    }
                }
                catch (OverflowException)
                {
                    bValueIsWrong = true;
                }

                if (bValueIsWrong)
                {
                    this._trendRecordSettingsControlModelListener.CountRecordsChanged(this._countRecordsLimit.CountRecords);
                    message = Strings.TrendRecord_Storage_MaxValueWarning;
                }
                else
                {
                    this._countRecordsLimit.CountRecords = ulCountRecords;
                }
            }
            else
            {
                this._countRecordsLimit.CountRecords = ulCountRecords;
            }

            this._trendRecordSettingsControlModelListener.ShowWarning(EditorPosition.TrendStorageLimitNumberOfRecords, message);
        }

        public void StorageSizeChanged(ulong ulSize)
        {
            string message = String.Empty;
            // The size is only checked when a storage maximum was read from the target settings.
            if (this.ulMaxStorageSizeByte > 0)
            {
                message = this.StorageSizeChanged_CheckMax(ulSize);
            }
            else
            {
                this._storageSizeLimit.Size = ulSize;
            }

            this._trendRecordSettingsControlModelListener.ShowWarning(EditorPosition.TrendStorageLimitStorageSize, message);
        }

        public void StorageSizeUnitChanged(StorageSizeUnit unit)
        {
            string message = String.Empty;
            if (this.ulMaxStorageSizeByte > 0)
            {
                message = this.StorageSizeUnitChanged_CheckMax(unit);
            }
            else
            {
                this._storageSizeLimit.Unit = unit;
            }

            this._trendRecordSettingsControlModelListener.ShowWarning(EditorPosition.TrendStorageLimitStorageSize, message);
        }
        #endregion

        #region methods
        /// <summary>
        /// Returns the warning text, or empty when the new size in the current unit fits within the
        /// maximum and is stored.
        /// </summary>
        private string StorageSizeChanged_CheckMax(ulong ulSize)
        {
            bool bValueIsWrong = false;
            string message = String.Empty;

            try
            {
                // in Byte umrechnen und testen
                if (this.HelperCalculateValueInBytes(ulSize, this._storageSizeLimit.Unit) > this.ulMaxStorageSizeByte)
                {
                    bValueIsWrong = true;
                }
            }
            catch (OverflowException)
            {
                bValueIsWrong = true;
            }

            if (bValueIsWrong)
            {
                // When even the stored size exceeds the maximum, the view, not the limit object,
                // is set to the maximum value and unit, using KByte when the maximum is in bytes;
                // otherwise the view goes back to the stored size.
                if (HelperCalculateValueInBytes(this._storageSizeLimit.Size, this._storageSizeLimit.Unit) > this.ulMaxStorageSizeByte)
                {
                    if (eMaxUnit == StorageSizeUnit.Byte)
                    {
                        this._trendRecordSettingsControlModelListener.StorageSizeUnitChanged(StorageSizeUnit.KByte);
                    }
                    else
                    {
                        this._trendRecordSettingsControlModelListener.StorageSizeUnitChanged((StorageSizeUnit)this.eMaxUnit);
                    }
                    this._trendRecordSettingsControlModelListener.StorageSizeChanged((ulong)this.iMaxStorageSize);
                }
                else
                {
                    this._trendRecordSettingsControlModelListener.StorageSizeChanged(this._storageSizeLimit.Size);	
                }
                
                message = Strings.TrendRecord_Storage_MaxValueWarning;
            }
            else
            {
                this._storageSizeLimit.Size = ulSize;
            }
            return message;
        }

        /// <summary>
        /// Like StorageSizeChanged_CheckMax but checks the stored size in the proposed unit,
        /// restores the stored unit in the view when only the new unit is too large, and returns
        /// Trendrecord_warning as its message.
        /// </summary>
        private string StorageSizeUnitChanged_CheckMax(StorageSizeUnit unit)
        {
            bool bValueIsWrong = false;
            string message = String.Empty;

            try
            {
                // in Byte umrechnen und testen
                if (this.HelperCalculateValueInBytes(_storageSizeLimit.Size, unit) > this.ulMaxStorageSizeByte)
                {
                    bValueIsWrong = true;
                }
            }
            catch (OverflowException)
            {
                bValueIsWrong = true;
            }

            if (bValueIsWrong)
            {
                if (HelperCalculateValueInBytes(this._storageSizeLimit.Size, this._storageSizeLimit.Unit) > this.ulMaxStorageSizeByte)
                {
                    if (eMaxUnit == StorageSizeUnit.Byte)
                    {
                        this._trendRecordSettingsControlModelListener.StorageSizeUnitChanged(StorageSizeUnit.KByte);
                    }
                    else
                    {
                        this._trendRecordSettingsControlModelListener.StorageSizeUnitChanged((StorageSizeUnit)this.eMaxUnit);
                    }
                    this._trendRecordSettingsControlModelListener.StorageSizeChanged((ulong)this.iMaxStorageSize);
                }
                else
                {
                    this._trendRecordSettingsControlModelListener.StorageSizeUnitChanged(this._storageSizeLimit.Unit);	
                }
                
                message = Strings.Trendrecord_warning;
            }
            else
            {
                this._storageSizeLimit.Unit = unit;
            }
            
            return message;
        }

        private void MeasurementCycleChanged()
        {
            string stMeasurementCycle = string.Empty;
            if (m_ulTaskCycleTimeMicros != null)
            {
                // Task cycle time multiplied by the step; a 10,000 µs task with every 5th cycle
                // gives 50,000 µs, then formatted by TimeToStr.
                double dMeasurementCycleMicros = m_ulTaskCycleTimeMicros.Value * _traceMgrPacketWorkingCopy.EveryNCycles;
                stMeasurementCycle = APEnvironment.TraceConfigurationUtilities.TimeToStr(dMeasurementCycleMicros, -1d);
            }
            this._trendRecordSettingsControlModelListener.ShowTimeBetweenSamples(stMeasurementCycle);
        }

        // Convertiert ein String in StorageSizeUnit Value.
        private StorageSizeUnit HelperGetStorageSizeUnitByString(string stUnit)
        {
            // Strings other than "B", "KB", "MB" and "GB" fall back to Byte, and matching is
            // case-sensitive, so "kb" also gives Byte.
            StorageSizeUnit eUnit = StorageSizeUnit.Byte;

            switch (stUnit)
            {
                case "B":
                    eUnit = StorageSizeUnit.Byte;
                    break;
                case "KB":
                    eUnit = StorageSizeUnit.KByte;
                    break;
                case "MB":
                    eUnit = StorageSizeUnit.MByte;
                    break;
                case "GB":
                    eUnit = StorageSizeUnit.GByte;
                    break;
                default:
                    break;
            }
            return eUnit;
        }

        // Uint64 Wert wird auf Byte hochgerechnet.
        private ulong HelperCalculateValueInBytes (ulong Value, StorageSizeUnit unit)
        {
            // Uses the same division loop as EvaluateTargetSettings, so both byte values compared
            // in the check methods are scaled the same way.
            ulong ulReturnValue = Value;
            while (unit > StorageSizeUnit.Byte)
            {
                unit = (StorageSizeUnit)((long)unit / (long)StorageSizeUnit.KByte);
                ulReturnValue *= (ulong)StorageSizeUnit.KByte;
            }

            return ulReturnValue;
        }
        #endregion
    }
    #endregion // TrendRecordControlController
}
