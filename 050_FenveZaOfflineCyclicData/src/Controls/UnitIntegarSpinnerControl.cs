using FenveZa.OfflineCyclicData.Utils;
using FenveZa.UICommon.WPFCustomControls;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.OfflineCyclicData.Controls
{
    /// <summary>
    /// Control View for the Task time value
    /// </summary>
    public class UnitIntegarSpinnerControl : Control, INotifyPropertyChanged
    {
        /// <summary>
        /// Private member for internal minimum value
        /// </summary>
        private long _internalMin;
        /// <summary>
        /// Private member for Internal maximum value
        /// </summary>
        private long _internalMax;
        /// <summary>
        /// Private member for Internal value property
        /// </summary>
        private long _internalValue;
        /// <summary>
        /// Private member for internal increment value
        /// </summary>
        private int _internalIncrementValue;
        /// <summary>
        /// Private member for internal reference to UI control
        /// </summary>
        private IntegerSpinnerControlEx _spinner;
        /// <summary>
        /// Bolean field to aknowdge we are rebuilding unist list
        /// </summary>
        private bool _bRebuilding;
        /// <summary>
        /// Dependency property
        /// </summary>
        public static readonly DependencyProperty SupportsNanoSecProperty;
        /// <summary>
        /// Dependency property
        /// </summary>
        public static readonly DependencyProperty SupportsMicroSecProperty;
        /// <summary>
        /// Dependency property
        /// </summary>
        public static readonly DependencyProperty SupportsMilliSecProperty;
        /// <summary>
        /// Dependency property
        /// </summary>
        public static readonly DependencyProperty SupportsSecProperty;
        /// <summary>
        /// Dependency property
        /// </summary>
        public static readonly DependencyProperty SupportsMinutesProperty;
        /// <summary>
        /// Dependency property
        /// </summary>
        public static readonly DependencyProperty SelectedTimeUnitProperty;
        /// <summary>
        /// Dependency property
        /// </summary>
        public static readonly DependencyProperty TextProperty;
        /// <summary>
        /// Dependency property
        /// </summary>
        public static readonly DependencyProperty IncrementValueProperty;
        /// <summary>
        /// Dependency property
        /// </summary>
        public static readonly DependencyProperty ValueProperty;
        /// <summary>
        /// Dependency property
        /// </summary>
        public static readonly DependencyProperty MinProperty;
        /// <summary>
        /// Dependency property
        /// </summary>
        public static readonly DependencyProperty MaxProperty;
        /// <summary>
        /// Dependency property
        /// </summary>
        public static readonly DependencyProperty StepValueProperty;
        /// <summary>
        /// Dependency property
        /// </summary>
        public static readonly DependencyProperty BaseTimeUnitProperty;
        /// <summary>
        /// Gets or sets a value indicating whether nano seconds are supported.
        /// </summary>
        /// <value>
        /// <c>true</c> if nano seconds are supported; otherwise, <c>false</c>.
        /// </value>
        public bool SupportsNanoSec
        {
            get { return (bool)GetValue(SupportsNanoSecProperty); }
            set { SetValue(SupportsNanoSecProperty, value); }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [nano micro seconds].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [nano m seconds]; otherwise, <c>false</c>.
        /// </value>
        public bool SupportsMicroSec
        {
            get { return (bool)GetValue(SupportsMicroSecProperty); }
            set { SetValue(SupportsMicroSecProperty, value); }
        }
        /// <summary>
        /// Gets or sets a value indicating whether milli seconds are supported.
        /// </summary>
        /// <value>
        /// <c>true</c> if mill seconds are supported; otherwise, <c>false</c>.
        /// </value>
        public bool SupportsMilliSec
        {
            get { return (bool)GetValue(SupportsMilliSecProperty); }
            set { SetValue(SupportsMilliSecProperty, value); }
        }
        /// <summary>
        /// Gets or sets a value indicating whether seconds are supported.
        /// </summary>
        /// <value>
        /// <c>true</c> if seconds are supported; otherwise, <c>false</c>.
        /// </value>
        public bool SupportsSec
        {
            get { return (bool)GetValue(SupportsSecProperty); }
            set { SetValue(SupportsSecProperty, value); }
        }
        /// <summary>
        /// Gets or sets a value indicating whether Minutes are supported.
        /// </summary>
        /// <value>
        /// <c>true</c> if minutes are supported; otherwise, <c>false</c>.
        /// </value>
        public bool SupportsMinutes
        {
            get { return (bool)GetValue(SupportsMinutesProperty); }
            set { SetValue(SupportsMinutesProperty, value); }
        }
        /// <summary>
        /// Gets or sets the selected unit.
        /// </summary>
        /// <value>
        /// The UI selected unit.
        /// </value>
        public TimeUnit SelectedTimeUnit
        {
            get { return (TimeUnit)GetValue(SelectedTimeUnitProperty); }
            set { SetValue(SelectedTimeUnitProperty, value); }
        }
        /// <summary>
        /// Gets or sets the base time unit.
        /// </summary>
        /// <value>
        /// The base time unit.
        /// </value>
        public TimeUnit BaseTimeUnit
        {
            get { return (TimeUnit)GetValue(BaseTimeUnitProperty); }
            set { SetValue(BaseTimeUnitProperty, value); }
        }
        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>
        /// The text.
        /// </value>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        /// <summary>
        /// Gets or sets the value in base unit.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public long Value
        {
            get { return (long)GetValue(ValueProperty); }
            set
            {
                // Clamping happens here, in the CLR wrapper, before SetValue. A direct SetValue or
                // a binding update bypasses it, so the clamp applies only when code assigns
                // through this property. With the default Min and Max of 0, any value assigned
                // here becomes 0.
                if (value > Max)
                    value = Max;
                else if (value < Min)
                    value = Min;
                SetValue(ValueProperty, value);
            }
        }
        /// <summary>
        /// Gets or sets the increment value.
        /// </summary>
        /// <value>
        /// The increment value.
        /// </value>
        public int IncrementValue
        {
            get { return (int)GetValue(IncrementValueProperty); }
            set { SetValue(IncrementValueProperty, value); }
        }
        /// <summary>
        /// Gets or sets the minimum value.
        /// </summary>
        /// <value>
        /// The minimum value.
        /// </value>
        public long Min
        {
            get { return (long)GetValue(MinProperty); }
            set { SetValue(MinProperty, value); }
        }
        /// <summary>
        /// Gets or sets the maximum value.
        /// </summary>
        /// <value>
        /// The maximum value.
        /// </value>
        public long Max
        {
            get { return (long)GetValue(MaxProperty); }
            set { SetValue(MaxProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [step value].
        /// </summary>
        /// <value>
        /// <c>true</c> if [step value]; otherwise, <c>false</c>.
        /// </value>
        public bool StepValue
        {
            get { return (bool)GetValue(StepValueProperty); }
            set { SetValue(StepValueProperty, value); }
        }
        /// <summary>
        /// Gets the units.
        /// </summary>
        /// <value>
        /// The units.
        /// </value>
        public ObservableCollection<Unit> Units { get; private set; }
        /// <summary>
        /// Gets a value indicating whether [units enabled].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [units enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool UnitsEnabled { get { return Units.Count > 1; } }
        /// <summary>
        /// Gets or sets the minimum.
        /// </summary>
        /// <value>
        /// The inetrnal minimum.
        /// </value>
        public long InternalMin
        {
            private set
            {
                if (_internalMin != value)
                {
                    _internalMin = value;
                    RaisePropertyChanged("InternalMin");
                }
            }
            get { return _internalMin; }
        }
        /// <summary>
        /// Gets or sets the inetrnal maximum.
        /// </summary>
        /// <value>
        /// The inetrnal maximum.
        /// </value>
        public long InternalMax
        {
            private set
            {
                if (_internalMax != value)
                {
                    _internalMax = value;
                    RaisePropertyChanged("InternalMax");
                }
            }
            get { return _internalMax; }
        }
        /// <summary>
        /// Gets or sets the value in the selected unit
        /// </summary>
        /// <value>
        /// The internal value.
        /// </value>
        public long InternalValue
        {
            get { return _internalValue; }
            set
            {
                if (_internalValue != value)
                {
                    // The value typed in the selected unit is converted to the base unit without
                    // rounding and pushed through Value, so Min/Max clamping applies. For example,
                    // 5 in ms with a nanosecond base gives 5000000.
                    TimeValueHelper tsh = new TimeValueHelper(SelectedTimeUnit, value, RoundingMode.None);
                    Value = tsh.As(BaseTimeUnit);

                    // This converts back to check the round trip. The backing field only accepts
                    // the value if the clamped base value maps exactly to it. Otherwise the old
                    // value is kept, and the change notification below makes the spinner show the
                    // old value again.
                    tsh = new TimeValueHelper(BaseTimeUnit, Value, RoundingMode.None);
                    if (tsh.As(SelectedTimeUnit) == value)
                        _internalValue = value;

                    // This is raised even when the value was rejected, so the bound spinner
                    // refreshes and drops input that was out of range or did not convert cleanly.
                    RaisePropertyChanged("InternalValue");
                }
            }
        }
        /// <summary>
        /// Gets or sets the inetrnal increment value.
        /// </summary>
        /// <value>
        /// The inetrnal increment value.
        /// </value>
        public int InternalIncrementValue
        {
            get { return _internalIncrementValue; }
            set
            {
                if (_internalIncrementValue != value)
                {
                    _internalIncrementValue = value;
                    RaisePropertyChanged("InternalIncrementValue");
                }
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="UnitIntegarSpinnerControl"/> class.
        /// </summary>
        public UnitIntegarSpinnerControl()
        {
            Units = new ObservableCollection<Unit>();
            LostKeyboardFocus += UnitIntegarSpinnerControl_LostKeyboardFocus;
        }
        /// <summary>
        /// Handles the LostKeyboardFocus event of the UnitIntegarSpinnerControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.KeyboardFocusChangedEventArgs"/> instance containing the event data.</param>
        private void UnitIntegarSpinnerControl_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            // _spinner is only set in OnApplyTemplate. If the template has no PART_Spinner of the
            // expected type, this line throws when focus leaves the control.
            _spinner.ValidateRefresh();
        }
        /// <summary>
        /// Initializes static members of the <see cref="UnitIntegarSpinnerControl"/> class
        /// </summary>
        static UnitIntegarSpinnerControl()
        {
            SupportsNanoSecProperty = DependencyProperty.Register("SupportsNanoSec", typeof(bool), typeof(UnitIntegarSpinnerControl), new PropertyMetadata(false, OnSupportedUnitChanged));
            SupportsMicroSecProperty = DependencyProperty.Register("SupportsMicroSec", typeof(bool), typeof(UnitIntegarSpinnerControl), new PropertyMetadata(false, OnSupportedUnitChanged));
            SupportsMilliSecProperty = DependencyProperty.Register("SupportsMilliSec", typeof(bool), typeof(UnitIntegarSpinnerControl), new PropertyMetadata(false, OnSupportedUnitChanged));
            SupportsSecProperty = DependencyProperty.Register("SupportsSec", typeof(bool), typeof(UnitIntegarSpinnerControl), new PropertyMetadata(false, OnSupportedUnitChanged));
            SupportsMinutesProperty = DependencyProperty.Register("SupportsMinutes", typeof(bool), typeof(UnitIntegarSpinnerControl), new PropertyMetadata(false, OnSupportedUnitChanged));
            SelectedTimeUnitProperty = DependencyProperty.Register("SelectedTimeUnit", typeof(TimeUnit), typeof(UnitIntegarSpinnerControl), new PropertyMetadata(TimeUnit.Nano, OnSelectedUnitChanged));

            TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(UnitIntegarSpinnerControl), new PropertyMetadata(null));
            IncrementValueProperty = DependencyProperty.Register("IncrementValue", typeof(int), typeof(UnitIntegarSpinnerControl), new FrameworkPropertyMetadata(0, OnIncrementValueChanged) { DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged });
            ValueProperty = DependencyProperty.Register("Value", typeof(long), typeof(UnitIntegarSpinnerControl), new FrameworkPropertyMetadata(0L, OnValueChanged) { BindsTwoWayByDefault = true, DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged });
            MinProperty = DependencyProperty.Register("Min", typeof(long), typeof(UnitIntegarSpinnerControl), new FrameworkPropertyMetadata(0L, OnMinMaxValueChanged) { DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged });
            MaxProperty = DependencyProperty.Register("Max", typeof(long), typeof(UnitIntegarSpinnerControl), new FrameworkPropertyMetadata(0L, OnMinMaxValueChanged) { DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged });
            StepValueProperty = DependencyProperty.Register("StepValue", typeof(bool), typeof(UnitIntegarSpinnerControl), new PropertyMetadata(false));
            BaseTimeUnitProperty = DependencyProperty.Register("BaseTimeUnit", typeof(TimeUnit), typeof(UnitIntegarSpinnerControl), new PropertyMetadata(TimeUnit.Nano));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(UnitIntegarSpinnerControl), new FrameworkPropertyMetadata(typeof(UnitIntegarSpinnerControl)));
        }
        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate" />. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // This can be null when the template lacks a matching part. OnValueChanged tolerates a
            // null here, but the focus handler does not.
            _spinner = GetTemplateChild("PART_Spinner") as IntegerSpinnerControlEx;
        }
        /// <summary>
        /// Called when on supported unit is changed.
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnSupportedUnitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UnitIntegarSpinnerControl c = d as UnitIntegarSpinnerControl;
            if (c != null)
            {
                // The order matters. The list is rebuilt first, which resets SelectedTimeUnit to
                // the base unit. The best unit is then chosen for the current Value. Only after
                // that are the limits recomputed for the unit finally selected.
                c.BuildUnitsList();
                c.SelectBestUnit();
                c.SetMinMaxValues();
            }
        }
        /// <summary>
        /// Called when [increment value changed].
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnIncrementValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UnitIntegarSpinnerControl c = d as UnitIntegarSpinnerControl;
            if (c != null)
            {
                c.SetMinMaxValues();
            }
        }
        /// <summary>
        /// Called when [minimum maximum value changed].
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnMinMaxValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UnitIntegarSpinnerControl c = d as UnitIntegarSpinnerControl;
            if (c != null)
            {
                c.SetMinMaxValues();
                if (c.Min <= c.Max)
                    c.UpdateValue(c.Value);
            }
        }
        /// <summary>
        /// Called when on selected unit is changed.
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnSelectedUnitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UnitIntegarSpinnerControl c = d as UnitIntegarSpinnerControl;
            if (c != null)
            {
                // BuildUnitsList sets SelectedTimeUnit to BaseTimeUnit as a reset. This skips
                // recomputing limits and value during that reset, because the caller recomputes
                // them after choosing a unit.
                if (c._bRebuilding)
                {
                    return;
                }

                c.SetMinMaxValues();
                // The stored base value is unchanged. Only its display form in the new unit is
                // recomputed.
                c.UpdateValue(c.Value);
            }
        }
        /// <summary>
        /// Called when [value changed].
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UnitIntegarSpinnerControl c = d as UnitIntegarSpinnerControl;
            if (c != null)
            {
                IntegerSpinnerControlEx sp = c._spinner;
                // The unit is switched automatically only when the change did not come from the
                // spin buttons or from a commit on lost focus. This stops the unit from jumping
                // while the user steps the value. For example, stepping to 1000000 ns would
                // otherwise flip the display to ms.
                if (sp == null || !c.CheckUserInteration(sp))
                {
                    //Check if a wiser unit is avaialble
                    c.SelectBestUnit();
                }

                c.UpdateValue((long)e.NewValue);
            }
        }
        /// <summary>
        /// Builds the units list.
        /// </summary>
        private void BuildUnitsList()
        {
            // This flag suppresses OnSelectedUnitChanged while SelectedTimeUnit is reset below. If
            // the throw further down happens, the flag stays true and later unit changes are
            // ignored.
            _bRebuilding = true;
            Units.Clear();
            // Resetting to the base unit makes the selection start from the unit in which Value is
            // exactly representable.
            SelectedTimeUnit = BaseTimeUnit;
            if (SupportsNanoSec)
                Units.Add(new Unit("NanoSeconds", "ns", TimeUnit.Nano));
            if (SupportsMicroSec)
                Units.Add(new Unit("MicoSeconds", "μs", TimeUnit.Micro));
            if (SupportsMilliSec)
                Units.Add(new Unit("Milliseconds", "ms", TimeUnit.Ms));
            if (SupportsSec)
                Units.Add(new Unit("Seconds", "sec", TimeUnit.Sec));
            // Enabling minutes throws from inside a property-changed callback. The units added
            // before this point remain in the list.
            if (SupportsMinutes)
                throw new InvalidOperationException("Min not supported yet");
            _bRebuilding = false;
        }
        /// <summary>
        /// Selects the best unit.
        /// </summary>
        private void SelectBestUnit()
        {
            // Zero divides evenly by every factor, so it is skipped to keep the current unit
            // rather than jumping to the largest one.
            if (Value == 0)
                return;

            switch (BaseTimeUnit)
            {
                case TimeUnit.Nano:
                    // The checks run from the largest unit to the smallest, so the coarsest
                    // supported unit that divides Value exactly wins. For example, 2000000 ns is
                    // not a whole number of seconds, so it becomes 2 ms.
                    if (Value % 1000000000L == 0 && SupportsSec)
                    {
                        SelectedTimeUnit = TimeUnit.Sec;
                        return;
                    }
                    if (Value % 1000000L == 0 && SupportsMilliSec)
                    {
                        SelectedTimeUnit = TimeUnit.Ms;
                        return;
                    }
                    if (Value % 1000L == 0 && SupportsMicroSec)
                    {
                        SelectedTimeUnit = TimeUnit.Micro;
                        return;
                    }
                    // If nothing divides evenly, or only nanoseconds are supported, the selection
                    // falls back to the base unit.
                    SelectedTimeUnit = TimeUnit.Nano;
                    break;

                case TimeUnit.Micro:
                    if (Value % 1000000L == 0 && SupportsSec)
                    {
                        SelectedTimeUnit = TimeUnit.Sec;
                        return;
                    }
                    if (Value % 1000L == 0 && SupportsMilliSec)
                    {
                        SelectedTimeUnit = TimeUnit.Ms;
                        return;
                    }
                    if (Value % 100L == 0 && SupportsMicroSec)
                    {
                        SelectedTimeUnit = TimeUnit.Micro;
                        return;
                    }
                    // With a microsecond base, the selection always ends on Micro when neither
                    // seconds nor milliseconds fit. This happens even if microseconds are not in
                    // the supported list.
                    SelectedTimeUnit = TimeUnit.Micro;

                    break;
            }
        }
        /// <summary>
        /// Sets the minimum and maximum values for the selected unit.
        /// </summary>
        private void SetMinMaxValues()
        {
            // Min is rounded up and Max is rounded down, so the limits in the selected unit stay
            // inside the base-unit range. For example, with a nanosecond base, Min 1500 and Max
            // 2500 in μs become 2 and 2.
            TimeValueHelper minHelper = new TimeValueHelper(BaseTimeUnit, Min, RoundingMode.Up);
            TimeValueHelper maxHelper = new TimeValueHelper(BaseTimeUnit, Max, RoundingMode.Down);
            // The cast to uint turns a negative IncrementValue into a very large positive value.
            // The later cast back to int then truncates the converted result.
            TimeValueHelper incrementHelper = new TimeValueHelper(BaseTimeUnit, (uint)IncrementValue, RoundingMode.None);

            InternalMin = minHelper.As(SelectedTimeUnit);
            InternalMax = maxHelper.As(SelectedTimeUnit);
            InternalIncrementValue = (int)incrementHelper.As(SelectedTimeUnit);
        }
        /// <summary>
        /// Updates the real value containe din the internal goodies.
        /// </summary>
        /// <param name="value">The new value.</param>
        private void UpdateValue(long value)
        {
            // The defaults of 0 for both Min and Max mean the limits are not configured yet. The
            // value is not pushed to the display in that case, because the Value setter would
            // clamp it to 0.
            if (Min == 0 && Max == 0)
                return;

            // This rounds up when the base value is not a whole number of the selected unit.
            // InternalValue then rejects the result because it does not convert back exactly, and
            // the previous display value is kept.
            TimeValueHelper tsm = new TimeValueHelper(BaseTimeUnit, value, RoundingMode.Up);
            InternalValue = tsm.As(SelectedTimeUnit);
        }
        /// <summary>
        /// Checks the user interation.
        /// </summary>
        /// <param name="iscx">The iscx.</param>
        /// <returns>True if interaction is by the user</returns>
        private bool CheckUserInteration(IntegerSpinnerControlEx iscx)
        {
            // A value change counts as user-driven while either spin button is pressed or has
            // keyboard focus, or while the spinner reports a change committed on lost focus.
            if (((iscx.BtnIncrease != null && (iscx.BtnIncrease.IsPressed || iscx.BtnIncrease.IsKeyboardFocused))
                        || (iscx.BtnDecrease != null && (iscx.BtnDecrease.IsPressed || iscx.BtnDecrease.IsKeyboardFocused)))
                    || iscx.LostFocusValueChange)
                return true;
            return false;
        }
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the property changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        void RaisePropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call cannot cause a null dereference.
            PropertyChangedEventHandler evt = PropertyChanged;
            if (evt != null)
                evt(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Structure defenition of an unit entry
        /// </summary>
        public struct Unit
        {
            /// <summary>
            /// Gets the text that for this unit.
            /// </summary>
            /// <value>
            /// The text.
            /// </value>
            public string Text { get; private set; }
            /// <summary>
            /// Gets the string cofrepsonding to tghis unit.
            /// </summary>
            /// <value>
            /// The unit string.
            /// </value>
            public string UnitStr { get; private set; }
            /// <summary>
            /// Gets the unit of time.
            /// </summary>
            /// <value>
            /// The unit of time.
            /// </value>
            public TimeUnit TimeUnit { get; private set; }
            /// <summary>
            /// Initializes a new instance of the <see cref="Unit"/> struct.
            /// </summary>
            /// <param name="text">The text of the unit.</param>
            /// <param name="unitStr">The unit string.</param>
            /// <param name="unit">The unit.</param>
            internal Unit(string text, string unitStr, TimeUnit unit)
                : this()
            {
                // The chained this() call is required so that the auto-property backing fields are
                // assigned before the setters run inside the struct constructor.
                Text = text;
                UnitStr = unitStr;
                TimeUnit = unit;
            }
            /// <summary>
            /// Returns a <see cref="System.String" /> that represents this instance.
            /// </summary>
            /// <returns>
            /// A <see cref="System.String" /> that represents this instance.
            /// </returns>
            public override string ToString()
            {
                // The display name is returned, so a list of units with no item template shows
                // this text.
                return Text;
            }
        }
    }
}
