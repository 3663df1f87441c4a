using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core;
using _3S.ElreVia.IECTextEditor;
using _3S.ElreVia.InputAssistant;
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.VisualElem.Trace.Common;
// using _3S.ElreVia.VisualElem.Trace.Objects; (host namespace that nothing here uses; the stand-in has no type in it)
using _3S.ElreVia.VisualStyles;
using _3S.ElreVia.DataSourcesObject;
using _3S.ElreVia.TraceObject;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance.Axis
{
	internal sealed class
		AxisSettingsControlController : AbstractTraceConfigController, IAxisSettingsControlViewListener
	{
		#region Constructors and Destructors

		internal
			AxisSettingsControlController(IAxisSettingsControlModelListener axisSettingsControlModelListener,
				ITraceMgrPacket traceMgrPacketWorkingCopy,
				ulong? ulTaskCycleTimeMicros, int iProjectHandle, Guid gdVisualization, ETraceMgrPacketConsumer eConsumer,
				Guid gdApplication, IDataSourceObject dataSource)
			: base(iProjectHandle, gdApplication, gdVisualization, dataSource)
		{
			_axisSettingsControlModelListener = axisSettingsControlModelListener;
			_traceMgrPacketWorkingCopy = traceMgrPacketWorkingCopy;
			_ulTaskCycleTimeMicros = ulTaskCycleTimeMicros;
			_htErrors = new Dictionary<EditorPosition, object>();

			string stMessage = null;
			_styleColors = Utils.GetStyleColors(iProjectHandle, gdVisualization, out stMessage);
			_styleFonts = Utils.GetStyleFonts(iProjectHandle, gdVisualization, out stMessage);
			_eConsumer = eConsumer;

			// Set up input assistant categories
			_inputAssistantCategories = new IInputAssistantCategory[1];
			_inputAssistantCategories[0] = CreateVarInputCategory(Strings.TraceVariablesCategory,
				s_PrimitiveTypeClasses,
				OnInputAssistantVariable, out _bAllowPointerForVariable);
			_intellisenseCategoriesVariable = new IInputAssistantCategory[]
			{
				_inputAssistantCategories[0]
			};
		}

		#endregion Constructors and Destructors

		#region Instance Methods

		protected override IInputAssistantCategory[] IntellisenseCategories => _intellisenseCategoriesVariable;

		#endregion Instance Methods

		#region Private Methods
		///////////////////////////////////////////////////////////////////////////
		/* VALUE ERROR HANDLING */
		private void AddError(EditorPosition eEditorPosition)
		{
			if (false == _htErrors.ContainsKey(eEditorPosition))
			{
				_htErrors.Add(eEditorPosition, null);
			}
		}

		////////////////////////////////////////////////////////////////////////
		private void RemoveError(EditorPosition eEditorPosition)
		{
			_htErrors.Remove(eEditorPosition);
		}

		/// <summary>
		///     Derives the style font from our axis' font if we don't have a stored
		///     StyleFont yet.
		/// </summary>
		internal INamedFontDescription DeriveNamedStyleFont(INamedFontDescription namedFont, IFontDesc fontDesc)
		{
			if (null == namedFont)
			{
				if (null == fontDesc)
				{
					return null;
				}
				return new ExplicitFontDescription(fontDesc, fontDesc as IFontDesc2);
			}
			return namedFont;
		}

		////////////////////////////////////////////////////////////////////////
		public bool HasValidConfiguration(out string stErrorReason)
		{
			// An additional Y axis needs a visible, non-empty description. A description that is
			// filled in but turned off counts as missing.
			if (EAxis.AdditionalYAxis == _eAxis)
			{
				string stDescription = null;
				if (_axisSettingsWorkingCopy.DrawDescription)
				{
					stDescription = _axisSettingsWorkingCopy.Description;
				}
				if (true == string.IsNullOrEmpty(stDescription))
				{
					stErrorReason = Strings.TraceAdditionalYAxisWithoutDescription_Error;
					return false;
				}
			}

			stErrorReason = null;
			// Only Minimum, Maximum and Length are tracked in _htErrors; tick mark errors are
			// shown but do not block the configuration.
			return 0 == _htErrors.Count;
		}

		////////////////////////////////////////////////////////////////////////
		#region [IAxisSettingsControlViewListener implementation]
		/// <summary>
		///     Initializes UI with data from the settings
		/// </summary>
		public void Initialize(IAxisSettings axisSettings, EAxis eAxis, ITraceMgrPacket traceMgrPacketWorkingCopy, ETraceMgrPacketConsumer eConsumer)
		{
			// The cast requires at least IAxisSettings2; newer interfaces are checked for
			// separately later.
			_axisSettingsWorkingCopy = (IAxisSettings2)axisSettings;
			_eAxis = eAxis;
			_bMicroSeconds = Utils.IsResolutionMicroseconds(traceMgrPacketWorkingCopy);

			_axisSettingsControlModelListener.SetVisible(EditorPosition.DescriptionAvailable,
				EAxis.TimeAxis != _eAxis);
			_axisSettingsControlModelListener.SetVisible(EditorPosition.DescriptionText,
				EAxis.TimeAxis != _eAxis);
			_axisSettingsControlModelListener.SetVisible(EditorPosition.FixedLength,
				EAxis.TimeAxis == _eAxis);
			_axisSettingsControlModelListener.SetVisible(EditorPosition.Length,
				EAxis.TimeAxis == _eAxis);

			_axisSettingsControlModelListener.InitializeVariableSelection(_inputAssistantCategories, IntelliSenseItemsCallback, eAxis);

			// When a variable name is stored, the limit field shows the variable instead of its
			// numeric value.
			IAxisSettings5 axisSettings5 = _axisSettingsWorkingCopy as IAxisSettings5;
			if (axisSettings5 != null && !string.IsNullOrEmpty(axisSettings5.MinimumVariable))
			{
				_axisSettingsControlModelListener.ShowMinimumValue(axisSettings5.MinimumVariable);
			}
			else
			{
				_axisSettingsControlModelListener.ShowMinimumValue(ValueToStr(_axisSettingsWorkingCopy.MinVal));
			}
			if (axisSettings5 != null && !string.IsNullOrEmpty(axisSettings5.MaximumVariable))
			{
				_axisSettingsControlModelListener.ShowMaximumValue(axisSettings5.MaximumVariable);
			}
			else
			{
				_axisSettingsControlModelListener.ShowMaximumValue(ValueToStr(_axisSettingsWorkingCopy.MaxVal));
			}

			if (EAxis.AdditionalYAxis == _eAxis)
			{
				_axisSettingsControlModelListener.ShowAxisDescriptionHint(Strings.TraceYAxisDescriptionHint_Text);
			}

			// In the recorder, the time axis limits, length, mode and tick marks are set elsewhere
			// and are hidden. In the visualization only the variable picker buttons are hidden.
			if (ETraceMgrPacketConsumer.Recorder == _eConsumer && EAxis.TimeAxis == _eAxis)
			{
				// hide attributes that are set by the recorder
				_axisSettingsControlModelListener.SetVisible(EditorPosition.DisplayMode, false);
				_axisSettingsControlModelListener.SetVisible(EditorPosition.Maximum, false);
				_axisSettingsControlModelListener.SetVisible(EditorPosition.Minimum, false);
				_axisSettingsControlModelListener.SetVisible(EditorPosition.Length, false);
				_axisSettingsControlModelListener.SetVisible(EditorPosition.TickMarks, false);
			}
			else if (_eConsumer == ETraceMgrPacketConsumer.Visualization && EAxis.TimeAxis == _eAxis)
			{
				// hide attributes that are set by the visualization(buttons could be used to select time)
				_axisSettingsControlModelListener.SetVisible(EditorPosition.MaximumButton, false);
				_axisSettingsControlModelListener.SetVisible(EditorPosition.MinimumButton, false);
			}

			_axisSettingsControlModelListener.ShowDisplayMode(_axisSettingsWorkingCopy.Mode);
			AdjustAccessibility(_axisSettingsWorkingCopy.Mode);
			_axisSettingsControlModelListener.ShowRange(ValueToStr(_axisSettingsWorkingCopy.Range));

			_axisSettingsControlModelListener.ShowGrid(_axisSettingsWorkingCopy.DrawGrid);
			_axisSettingsControlModelListener.SetEnabled(EditorPosition.GridColor, _axisSettingsWorkingCopy.DrawGrid);

			IAxisSettings3 axisSettings3 = (_axisSettingsWorkingCopy as IAxisSettings3);
			INamedStyleColor namedStyleColor = null;
			INamedFontDescription namedFont = null;
			// The plain ARGB grid color is always passed along, so settings without IAxisSettings3
			// still show a color when namedStyleColor is null.
			int argbColor = _axisSettingsWorkingCopy.GridColor.ToArgb();
			if (null == axisSettings3)
			{
				namedFont = DeriveNamedStyleFont(null, _axisSettingsWorkingCopy.Font);
			}
			else
			{
				namedStyleColor = axisSettings3.GridStyleColor;
				namedFont = DeriveNamedStyleFont(axisSettings3.StyleFont, axisSettings3.Font);
			}
			_axisSettingsControlModelListener.ShowStyleColors(_styleColors);
			_axisSettingsControlModelListener.ShowGridColor(namedStyleColor, argbColor);

			_axisSettingsControlModelListener.ShowDescription(_axisSettingsWorkingCopy.DrawDescription);
			_axisSettingsControlModelListener.SetEnabled(EditorPosition.DescriptionText,
				_axisSettingsWorkingCopy.DrawDescription);
			_axisSettingsControlModelListener.ShowDescription(_axisSettingsWorkingCopy.Description);

			_stTickMarkDistance = ValueToStr(_axisSettingsWorkingCopy.TickMarkFixedDistance);
			_axisSettingsControlModelListener.ShowFixedSpacing(_axisSettingsWorkingCopy.TickMarkFixedSpacing);
			_axisSettingsControlModelListener.ShowTickMarkDistance(_stTickMarkDistance);
			_axisSettingsControlModelListener.ShowTickMarkSubdivisions(
				_axisSettingsWorkingCopy.TickMarkFixedSubdivisions);

			_axisSettingsControlModelListener.ShowStyleFonts(_styleFonts);
			_axisSettingsControlModelListener.ShowFont(namedFont);
		}
		#endregion
		/// <summary>event that is raised if values have changed</summary>
		public event EventHandler ConfigChanged;
		#region [IAxisSettingsControlViewListener implementation]
		/// <summary>
		/// is called if the view scale type changed
		/// </summary>
		/// <param name="eAxisScaleMode"></param>
		public void DisplayModeChanged(EAxisScaleMode eAxisScaleMode)
		{
			_axisSettingsWorkingCopy.Mode = eAxisScaleMode;
			AdjustAccessibility(eAxisScaleMode);

			// Changing the mode or the limits changes GetRange and field accessibility, so the
			// tick mark checks are rerun to update their error display.
			double dDistance = 0.0;
			CheckTickMarkDistance(out dDistance);
			CheckTickMarkSubdivisions(_axisSettingsWorkingCopy.TickMarkFixedSubdivisions);

			ValueChanged();
		}
		#endregion
		/// <summary>
		/// Precompile utilities
		/// </summary>
		public static IPreCompileUtilities5 PCU => (IPreCompileUtilities5)APEnvironment.LanguageModelUtilities.PreCompileUtils;

		private static bool IsDeclaredInLibrary(Guid gdTemp, out IPreCompileUtilities2 pcu2, out IProject lib)
		{
			lib = null;
			pcu2 = PCU;

			IPreCompileContext pcc;
			APEnvironment.LanguageModelMgr.FindSignature(gdTemp, out pcc);

			if (pcc != null)
			{
				lib = APEnvironment.Engine.Projects.Projects.FirstOrDefault(proj => proj.Id == pcc.LibraryPath);
			}

			// Returns true only when a library project matches the signature's library path and
			// the utilities support CreateContext2.
			return lib != null && pcu2 != null;
		}

		/// <summary>
		/// Determines if the variable is outside of the project to determine its language model context
		/// </summary>
		/// <param name="stVarIn">Name of the variable. This is also used to return its actual path.</param>
		/// <returns></returns>
		private IEvaluationContext DetermineLanguageModelContext(int nProj, Guid gdApp, Guid gdObj, ref string stVarIn, out bool bIsVariable)
		{
			// For a variable declared outside the visualization, the evaluation context is
			// switched to its declaring signature, or to its library when it comes from one. This
			// lets the initial value be resolved in the scope where the variable is declared.
			bIsVariable = false;
			IEvaluationContext ec = PCU.CreateContext(gdApp, gdObj);

			string stVariable = stVarIn;
			if (!String.IsNullOrEmpty(stVariable))
			{
				Guid hSig = PCU.GetDeclaringSignature(ec, stVariable);
				if (hSig != Guid.Empty)
				{
					IPreCompileUtilities2 pcu2;
					IProject lib;
					if (IsDeclaredInLibrary(hSig, out pcu2, out lib))
					{
						int hLib = lib.Handle;
						ec = pcu2.CreateContext2(hLib, APEnvironment.Engine.Projects.PrimaryProject.Handle, hSig);
					}
					else
					{
						ec = PCU.CreateContext(gdApp, hSig);
					}
					IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stVariable, false, false, false, false);
					IExpression var = ((IParser2)APEnvironment.LanguageModelMgr.CreateParser(scanner)).ParseExpression();
					// A dotted access such as a.b is reduced to its right-hand part, because the
					// switched context already stands in the declaring scope. stVarIn is changed
					// for the caller through ref.
					if (var is ICompoAccessExpression)
					{
						stVarIn = ((ICompoAccessExpression) var).Right.ToString();
					}
					bIsVariable = true;
				}
			}
			return ec;
		}

		/// <summary>Checks MinVal/MaxVal to contain a variable and updates the IAxisSettings5 storage.</summary>
		public void MinMaxValueChangedAxisSettings5(bool bMin, IAxisSettings5 axisSettings5, string stMinimumValue,
			string stMaximumValue)
		{
			// An empty argument means the other limit was not edited (the input assistant passes
			// string.Empty for it), so the stored variable name is reused and the variable isn't
			// lost.
			if (string.IsNullOrEmpty(stMinimumValue) &&
			    !string.IsNullOrEmpty(axisSettings5.MinimumVariable))
			{
				stMinimumValue = axisSettings5.MinimumVariable;
			}
			if (string.IsNullOrEmpty(stMaximumValue) &&
			    !string.IsNullOrEmpty(axisSettings5.MaximumVariable))
			{
				stMaximumValue = axisSettings5.MaximumVariable;
			}

			// stValMin/stValMax hold the resolved numeric text used for validation, while
			// stMinimumValue/stMaximumValue keep what the user typed, which may be a variable
			// name, for storage.
			string stValMin = string.Empty;
			string stValMax = string.Empty;
			bool bMinInit = true;
			bool bMaxInit = true;
			bool bMinIsVariable = true;
			bool bMaxIsVariable = true;
			if (!string.IsNullOrEmpty(stMinimumValue))
			{
				string value = stMinimumValue;
				IEvaluationContext ct = DetermineLanguageModelContext(_iProjectHandle, _gdApplication, _gdVisualization,
					ref value, out bMinIsVariable);
				IExpression tpValue;
				IEvaluationContext tpContext;
				if (PCU.DetermineInitialValue(ct, value, out tpValue, out tpContext) ==
				    InitialValueResult.NoError && tpValue != null)
				{
					stValMin = tpValue.ToString();
				}
				else
				{
					// A literal that fails to resolve keeps bMinInit true, so CheckMinMax reports
					// a format error; only a resolvable variable with no initial value gets the
					// "no init value" message.
					if (bMinIsVariable)
					{
						bMinInit = false;
					}
					stValMin = stMinimumValue;
				}
			}
			if (!string.IsNullOrEmpty(stMaximumValue))
			{
				string value = stMaximumValue;
				IEvaluationContext ct = DetermineLanguageModelContext(_iProjectHandle, _gdApplication, _gdVisualization,
					ref value, out bMaxIsVariable);
				IExpression tpValue;
				IEvaluationContext tpContext;
				if (PCU.DetermineInitialValue(ct, value, out tpValue, out tpContext) ==
				    InitialValueResult.NoError && tpValue != null)
				{
					stValMax = tpValue.ToString();
				}
				else
				{
					if (bMaxIsVariable)
					{
						bMaxInit = false;
					}
					stValMax = stMaximumValue;
				}
			}

			double dMin = 0;
			double dMax = 0;
			// A side left empty falls back to the stored numeric limit, so the pair can still be
			// compared. Example: min edited to "5" with no max given compares 5 against the
			// current MaxVal.
			if (string.IsNullOrEmpty(stValMin))
			{
				stValMin = axisSettings5.MinVal.ToString();
			}
			if (string.IsNullOrEmpty(stValMax))
			{
				stValMax = axisSettings5.MaxVal.ToString();
			}
			// Limits and variable names are written only when the pair is valid, so an invalid
			// entry never partly updates the stored settings.
			if (CheckMinMax(bMin, stValMin, stValMax, bMinInit, bMaxInit, out dMin, out dMax))
			{
				axisSettings5.MaxVal = dMax;
				axisSettings5.MinVal = dMin;
				axisSettings5.MinimumVariable = stMinimumValue;
				axisSettings5.MaximumVariable = stMaximumValue;
			}
		}

		#region [IAxisSettingsControlViewListener implementation]
		/// <summary>
		/// is called after MinValue has changed
		/// </summary>
		/// <param name="stMinimumValue">new min. value as string</param>
		public void MinimumValueChanged(string stMinimumValue, string stMaximumValue)
		{
			if (_axisSettingsWorkingCopy is IAxisSettings5)
			{
				MinMaxValueChangedAxisSettings5(true, _axisSettingsWorkingCopy as IAxisSettings5, stMinimumValue, stMaximumValue);
			}
			else
			{
				double dMin = 0.0;
				double dMax = 0.0;
				if (CheckMinMax(true, stMinimumValue, stMaximumValue, true, true, out dMin, out dMax))
				{
					_axisSettingsWorkingCopy.MaxVal = dMax;
					_axisSettingsWorkingCopy.MinVal = dMin;
				}
			}

			double dDistance = 0.0;
			CheckTickMarkDistance(out dDistance);
			CheckTickMarkSubdivisions(_axisSettingsWorkingCopy.TickMarkFixedSubdivisions);

			// call valuChanged event
			ValueChanged();
		}

		////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// is called after MaxValue has changed
		/// </summary>
		/// <param name="stMaximumValue">new max. value as string</param>
		public void MaximumValueChanged(string stMinimumValue, string stMaximumValue)
		{
			if (_axisSettingsWorkingCopy is IAxisSettings5)
			{
				MinMaxValueChangedAxisSettings5(false, _axisSettingsWorkingCopy as IAxisSettings5, stMinimumValue, stMaximumValue);
			}
			else
			{
				double dMin = 0.0;
				double dMax = 0.0;
				if (CheckMinMax(false, stMinimumValue, stMaximumValue, true, true, out dMin, out dMax))
				{
					_axisSettingsWorkingCopy.MaxVal = dMax;
					_axisSettingsWorkingCopy.MinVal = dMin;
				}
			}

			double dDistance = 0.0;
			CheckTickMarkDistance(out dDistance);
			CheckTickMarkSubdivisions(_axisSettingsWorkingCopy.TickMarkFixedSubdivisions);

			// call valuChanged event
			ValueChanged();
		}

		////////////////////////////////////////////////////////////////////////
		/// <summary>
		///     Called after the time range has changed
		/// </summary>
		/// <param name="stLength"> string of the time range</param>
		public void LengthChanged(string stLength)
		{
			double dLength = 0.0;

			// A failed length is recorded in _htErrors, which also blocks buffer recalculation in
			// ValueChanged.
			if (CheckLength(stLength, out dLength))
			{
				_axisSettingsWorkingCopy.Range = dLength;
				RemoveError(EditorPosition.Length);
			}
			else
			{
				AddError(EditorPosition.Length);
			}

			double dDistance = 0.0;
			// check if distance is valid then save it
			CheckTickMarkDistance(out dDistance);
			CheckTickMarkSubdivisions(_axisSettingsWorkingCopy.TickMarkFixedSubdivisions);

			// call valuChanged event
			ValueChanged();
		}

		////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// is called if the checkbox "show grid" is set or reset
		/// </summary>
		/// <param name="bGrid">isChecked</param>
		public void GridChanged(bool bGrid)
		{
			// save value to ivewrecordcurve
			_axisSettingsWorkingCopy.DrawGrid = bGrid;

			// enable or disable the "grid color" textfield
			_axisSettingsControlModelListener.SetEnabled(EditorPosition.GridColor, bGrid);

			// call valuChanged event
			ValueChanged();
		}

		/// <summary>
		/// Called if a color for the grid has changed
		/// </summary>
		public void GridColorChanged(INamedStyleColor color)
		{
			IAxisSettings3 axisSettings3 = _axisSettingsWorkingCopy as IAxisSettings3;
			if (null != axisSettings3)
			{
				axisSettings3.GridStyleColor = color;
			}
			// save grid color to ivewrecordcurve
			_axisSettingsWorkingCopy.GridColor = color.OriginalColor;

			// call valuChanged event
			ValueChanged();
		}

		////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// is called if the checkbox "description available" is set or reset
		/// </summary>
		/// <param name="bDescriptionAvailable">isChecked</param>
		public void DescriptionChanged(bool bDescriptionAvailable)
		{
			_axisSettingsWorkingCopy.DrawDescription = bDescriptionAvailable;

			// enable or disable the "description field"
			_axisSettingsControlModelListener.SetEnabled(EditorPosition.DescriptionText, bDescriptionAvailable);

			// call valuChanged event
			ValueChanged();
		}

		////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// is called if the text in the description textfield has changed
		/// </summary>
		/// <param name="stDescriptionText">the new text</param>
		public void DescriptionChanged(string stDescriptionText)
		{
			// save new text to ivewrecordcurve
			_axisSettingsWorkingCopy.Description = stDescriptionText;

			// call valuChanged event
			ValueChanged();
		}

		////////////////////////////////////////////////////////////////////////
		/// <summary>
		///     is called if the font in the description is changed
		/// </summary>
		public void FontChanged(INamedFontDescription font)
		{
			IAxisSettings3 axisSettings3 = _axisSettingsWorkingCopy as IAxisSettings3;
			if (null != axisSettings3)
			{
				axisSettings3.StyleFont = font;
			}
			// The plain font is updated as well as the style font, so older settings interfaces
			// stay in step.
			_axisSettingsWorkingCopy.Font.Name = font.Name;
			_axisSettingsWorkingCopy.Font.Size = (float)font.Size;
			IFontDesc2 fd2 = _axisSettingsWorkingCopy.Font as IFontDesc2;
			if (null != fd2)
			{
				fd2.Flags = (uint)Utils.GetFontFlags(font.Style);
			}

			// call valuChanged event
			ValueChanged();
		}

		////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// is called after the tick mark distance checkbox changed
		/// </summary>
		public void FixedSpacingChanged(bool bFixedSpacing)
		{
			_axisSettingsWorkingCopy.TickMarkFixedSpacing = bFixedSpacing;
			AdjustAccessibility(_axisSettingsWorkingCopy.Mode);

			// call valuChanged event
			ValueChanged();
		}

		////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// is called after the tick mark distance changed
		/// </summary>
		public void TickMarkDistanceChanged(string stDistance)
		{
			_stTickMarkDistance = stDistance;
			double dDistance = 0.0;
			CheckTickMarkDistance(out dDistance);
			// Any non-zero distance is stored, even one the check flags: tick mark errors are shown
			// but do not block, and the range checks are rerun on the typed text whenever the
			// limits change. CheckTickMarkDistance leaves dDistance at 0 on a parse failure.
			if (1e-10 < Math.Abs(dDistance))
			{
				_axisSettingsWorkingCopy.TickMarkFixedDistance = dDistance;

				// call valuChanged event
				ValueChanged();
			}
		}

		////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// is called after the tick mark subdivisions changed
		/// </summary>
		public void TickMarkSubdivisionsChanged(string stCountSubdivisions)
		{
			// The tick mark subdivisions check is limited to the range 1..10. A parse failure sets
			// the value to 0, so nothing is stored.
			int iCountSubdivisions = 1;
			bool bValid = CheckTickMarkSubdivisions(stCountSubdivisions, ref iCountSubdivisions);
			if (bValid && 0 < iCountSubdivisions)
			{
				_axisSettingsWorkingCopy.TickMarkFixedSubdivisions = iCountSubdivisions;

				// call valuChanged event
				ValueChanged();
			}
		}
		#endregion
		/// <summary>
		/// Parse axis value from string into double
		/// </summary>
		/// <param name="st"></param>
		/// <param name="d"></param>
		/// <returns></returns>
		private bool ParseAxisVal(string st, out double d)
		{
			// use duration parser for time axis
			if (EAxis.TimeAxis == _eAxis)
			{
				return TraceConfigurationUtilitiesWrapper.ParseDuration(st, _bMicroSeconds, out d);
			}
			return APEnvironment.TraceConfigurationUtilities.ParseIECToDouble(st, out d);
		}

		////////////////////////////////////////////////////////////////////////
		/// <summary>
		///     Checks MinVal/MaxVal to be valid and updates the tracage object
		///     and the UI.
		/// </summary>
		private bool CheckMinMax(bool bMin, string stMinVal, string stMaxVal, bool bMinInit, bool bMaxInit, out double dMin,
			out double dMax)
		{
			// Each check overwrites eEditorPosition and stProblem before the next runs, so when
			// validation fails the error belongs to the first field that failed. When both limits
			// parse but min is not below max, the error goes to whichever field the user just
			// edited (bMin).
			dMin = 0.0f;
			dMax = 0.0f;
			EditorPosition eEditorPosition = EditorPosition.Undefined;
			string stProblem = string.Empty;
			bool bValid = true;
			if (bValid)
			{
				bValid = ParseAxisVal(stMinVal, out dMin);
				eEditorPosition = EditorPosition.Minimum;
				// A failed parse of a variable that has no initial value reports ErrNoInitValue
				// rather than a format error, so the user learns the variable is known but can't
				// be resolved to a number.
				if (!bMinInit)
				{
					stProblem = Strings.ErrNoInitValue;
				}
				else
				{
					stProblem = Strings.ErrInvalidFormat;
				}
			}
			if (bValid)
			{
				bValid = ParseAxisVal(stMaxVal, out dMax);
				eEditorPosition = EditorPosition.Maximum;
				if (!bMaxInit)
				{
					stProblem = Strings.ErrNoInitValue;
				}
				else
				{
					stProblem = Strings.ErrInvalidFormat;
				}
			}
			if (bValid)
			{
				bValid = dMin < dMax;
				if (bMin)
				{
					eEditorPosition = EditorPosition.Minimum;
				}
				else
				{
					eEditorPosition = EditorPosition.Maximum;
				}
				stProblem = Strings.ErrMinNotLessThanMax;
			}

			// On success both Minimum and Maximum errors are cleared together, because fixing one
			// limit can resolve a min/max ordering error that was shown on the other.
			if (bValid)
			{
				// clear error warnings
				_axisSettingsControlModelListener.ShowError(EditorPosition.Minimum, string.Empty);
				_axisSettingsControlModelListener.ShowError(EditorPosition.Maximum, string.Empty);
				RemoveError(EditorPosition.Minimum);
				RemoveError(EditorPosition.Maximum);
			}
			else
			{
				// show error warnings
				_axisSettingsControlModelListener.ShowError(eEditorPosition, stProblem);
				AddError(eEditorPosition);
			}

			return bValid;
		}

		/// <summary>
		///     Checks whether a length has been specified textually in a correct format and updates
		///     the UI
		/// </summary>
		private bool CheckLength(string stLength, out double dLength)
		{
			dLength = 0.0;

			bool bValid = true;
			string stProblem = string.Empty;
			if (bValid)
			{
				bValid = ParseAxisVal(stLength, out dLength);
				stProblem = Strings.ErrInvalidFormat;
			}
			if (bValid)
			{
				// A length must be strictly positive; zero is rejected.
				bValid = 0.0 < dLength;
				stProblem = Strings.ErrLengthNotPositive;
			}
			if (bValid)
			{
				stProblem = string.Empty;
			}

			// show error warnings
			_axisSettingsControlModelListener.ShowError(EditorPosition.Length, stProblem);

			return bValid;
		}

		////////////////////////////////////////////////////////////////////////
		/// <summary>
		///     Returns a string representation of the given value using the unit of the axis.
		/// </summary>
		private string ValueToStr(double dValue)
		{
			if (EAxis.TimeAxis == _eAxis)
			{
				if (_bMicroSeconds) // for micro seconds time axis
				{
					return APEnvironment.TraceConfigurationUtilities.LTimeToStr(dValue, 1);
				}
				return TraceConfigurationUtilitiesWrapper.TimeToStr(dValue, 1);
			}
			return APEnvironment.TraceConfigurationUtilities.ValueToStr(dValue, 1);
		}

		////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// </summary>
		/// <param name="eAxisScaleMode"></param>
		private void AdjustAccessibility(EAxisScaleMode eAxisScaleMode)
		{
			// adjust accessibility of edit fields according to current display mode
			switch (eAxisScaleMode)
			{
				// Sliding history has no editable limits or length. Fixed limits uses min and max,
				// and a sliding window uses only length.
				case EAxisScaleMode.SlidingHistory:
					_axisSettingsControlModelListener.SetEnabled(EditorPosition.Minimum, false);
					_axisSettingsControlModelListener.SetEnabled(EditorPosition.Maximum, false);
					_axisSettingsControlModelListener.SetEnabled(EditorPosition.Length, false);
					break;

				case EAxisScaleMode.FixedLimits:
					_axisSettingsControlModelListener.SetEnabled(EditorPosition.Minimum, true);
					_axisSettingsControlModelListener.SetEnabled(EditorPosition.Maximum, true);
					_axisSettingsControlModelListener.SetEnabled(EditorPosition.Length, false);
					break;

				case EAxisScaleMode.SlidingWindow:
					_axisSettingsControlModelListener.SetEnabled(EditorPosition.Minimum, false);
					_axisSettingsControlModelListener.SetEnabled(EditorPosition.Maximum, false);
					_axisSettingsControlModelListener.SetEnabled(EditorPosition.Length, true);
					break;
			}

			bool bCheck = (EAxisScaleMode.SlidingHistory != eAxisScaleMode);
			_axisSettingsControlModelListener.SetEnabled(EditorPosition.TickMarks, bCheck);
			_axisSettingsControlModelListener.SetEnabled(EditorPosition.FixedSpacing, bCheck);
			// Distance and subdivisions are editable only when fixed spacing is on and the mode is
			// not sliding history, the same condition under which they are validated.
			bCheck = bCheck && _axisSettingsWorkingCopy.TickMarkFixedSpacing;
			_axisSettingsControlModelListener.SetEnabled(EditorPosition.TickMarkDistance, bCheck);
			_axisSettingsControlModelListener.SetEnabled(EditorPosition.TickMarkSubdivisions, bCheck);
		}

		////////////////////////////////////////////////////////////////////////
		/// <summary>
		///     Helper void called if any value has changed, calls the ConfigChanged event.
		/// </summary>
		private void ValueChanged()
		{
			ConfigChanged?.Invoke(this, new EventArgs());

			// The buffer size is recalculated only for a time axis that has no outstanding
			// Minimum, Maximum or Length errors, so invalid input never changes the packet's
			// buffer.
			if (EAxis.TimeAxis == _eAxis && 0 == _htErrors.Count)
			{
				Utils.CalculateBufferSize(Utils.GetTimeAxisRange(_axisSettingsWorkingCopy, _bMicroSeconds), _ulTaskCycleTimeMicros,
					_traceMgrPacketWorkingCopy.EveryNCycles, _traceMgrPacketWorkingCopy);
			}
		}

		/// <summary>Checks the tick mark distance and updates its corresponding UI element.</summary>
		private bool CheckTickMarkDistance(out double dDistance)
		{
			dDistance = 0.0;
			bool bValid = true;
			string stProblem = null;
			double dRange = GetRange();

			// check distance only if mark spacing is fixed and scale mode isn't sliding history
			if (_axisSettingsWorkingCopy.TickMarkFixedSpacing
			    && EAxisScaleMode.SlidingHistory != _axisSettingsWorkingCopy.Mode)
			{
				if (bValid)
				{
					bValid = ParseAxisVal(_stTickMarkDistance, out dDistance);
					stProblem = Strings.ErrInvalidFormat;
				}
				if (bValid)
				{
					bValid = 0.0 < dDistance;
					stProblem = Strings.ErrTickMarkDistanceNotPositive;
				}
				if (bValid)
				{
					// The range must hold no more than 20 tick marks and more than one. Example:
					// range 100 with distance 4 gives 25, which is too small a distance; distance
					// 100 gives 1, which is too large.
					bValid = (dRange / dDistance <= 20.0);
					stProblem = Strings.ErrTickMarkDistanceTooSmall;
				}
				if (bValid)
				{
					bValid = (dRange / dDistance > 1.0);
					stProblem = Strings.ErrTickMarkDistanceTooLarge;
				}
			}
			if (bValid)
			{
				stProblem = string.Empty;
			}

			// show error warnings
			_axisSettingsControlModelListener.ShowError(EditorPosition.TickMarkDistance, stProblem);

			return bValid;
		}

		/// <summary>Checks the tick mark subdivisions and updates its corresponding UI element.</summary>
		private bool CheckTickMarkSubdivisions(int iCountSubdivisions)
		{
			// Passing a null string skips parsing and only range-checks the stored count.
			return CheckTickMarkSubdivisions(null, ref iCountSubdivisions);
		}

		/// <summary>Checks the tick mark subdivisions and updates its corresponding UI element.</summary>
		private bool CheckTickMarkSubdivisions(string stTickMarkSubdivisions, ref int iCountSubdivisions)
		{
			bool bValid = true;
			string stProblem = null;

			if (_axisSettingsWorkingCopy.TickMarkFixedSpacing
			    && EAxisScaleMode.SlidingHistory != _axisSettingsWorkingCopy.Mode)
			{
				if (bValid && null != stTickMarkSubdivisions)
				{
					bValid = int.TryParse(stTickMarkSubdivisions, NumberStyles.Integer, NumberFormatInfo.InvariantInfo,
						out iCountSubdivisions);
					stProblem = Strings.ErrInvalidFormat;
				}
				if (bValid)
				{
					bValid = 0 < iCountSubdivisions;
					stProblem = Strings.ErrTickMarkSubdivisionsNotPositive;
				}
				if (bValid)
				{
					bValid = iCountSubdivisions <= 10;
					stProblem = Strings.ErrTickMarkSubdivisionsTooMany;
				}
			}
			if (bValid)
			{
				stProblem = string.Empty;
			}

			// show error warnings
			_axisSettingsControlModelListener.ShowError(EditorPosition.TickMarkSubdivisions, stProblem);

			return bValid;
		}

		/// <summary>
		///     Calculates the current range based on the current display mode and the corresponding
		///     values of Min/Max (fix mode) or Range (sliding mode)
		/// </summary>
		private double GetRange()
		{
			double dRange = 0.0;
			switch (_axisSettingsWorkingCopy.Mode)
			{
				// A sliding history has no defined range here, so 0 is returned.
				case EAxisScaleMode.SlidingHistory:
					dRange = 0.0;
					break;

				case EAxisScaleMode.FixedLimits:
					dRange = _axisSettingsWorkingCopy.MaxVal - _axisSettingsWorkingCopy.MinVal;
					break;

				case EAxisScaleMode.SlidingWindow:
					dRange = _axisSettingsWorkingCopy.Range;
					break;
			}

			return dRange;
		}

		/// <summary>
		/// Copies the base fields, then each newer interface's fields only when both source and
		/// target implement it. A mismatched pair silently keeps the target's own values for those
		/// fields.
		/// </summary>
		internal static void CopyTo(IAxisSettings source, IAxisSettings target)
		{
			target.Color = source.Color;
			target.Description = source.Description;
			target.DrawDescription = source.DrawDescription;
			target.DrawGrid = source.DrawGrid;
			// Font values are copied into the target's existing font object rather than replacing
			// the reference.
			target.Font.Name = source.Font.Name;
			target.Font.Size = source.Font.Size;
			if (target.Font is IFontDesc2 && source.Font is IFontDesc2)
			{
				((IFontDesc2)target.Font).Flags = ((IFontDesc2)source.Font).Flags;
			}
			target.GridColor = source.GridColor;
			target.MaxVal = source.MaxVal;
			target.MinVal = source.MinVal;
			target.Mode = source.Mode;
			target.Range = source.Range;

			IAxisSettings2 axisSettings2Source = source as IAxisSettings2;
			IAxisSettings2 axisSettings2Target = target as IAxisSettings2;
			if (null != axisSettings2Source && null != axisSettings2Target)
			{
				axisSettings2Target.TickMarkFixedSpacing = axisSettings2Source.TickMarkFixedSpacing;
				axisSettings2Target.TickMarkFixedDistance = axisSettings2Source.TickMarkFixedDistance;
				axisSettings2Target.TickMarkFixedSubdivisions = axisSettings2Source.TickMarkFixedSubdivisions;
			}

			IAxisSettings3 axisSettings3Source = source as IAxisSettings3;
			IAxisSettings3 axisSettings3Target = target as IAxisSettings3;
			if (null != axisSettings3Source && null != axisSettings3Target)
			{
				axisSettings3Target.GridStyleColor = axisSettings3Source.GridStyleColor;
				axisSettings3Target.StyleFont = axisSettings3Source.StyleFont;
			}

			IAxisSettings4 axisSettings4Source = source as IAxisSettings4;
			IAxisSettings4 axisSettings4Target = target as IAxisSettings4;
			if (null != axisSettings4Source && null != axisSettings4Target)
			{
				axisSettings4Target.AxisStyleColor = axisSettings4Source.AxisStyleColor;
			}

			IAxisSettings5 axisSettings5Source = source as IAxisSettings5;
			IAxisSettings5 axisSettings5Target = target as IAxisSettings5;
			if (null != axisSettings5Source && null != axisSettings5Target)
			{
				axisSettings5Target.MinimumVariable = axisSettings5Source.MinimumVariable;
				axisSettings5Target.MaximumVariable = axisSettings5Source.MaximumVariable;
			}
		}

		public void LauchInputAssistant(IWin32Window owner, EditorPosition eEditorPosition)
		{
			string stVariable = null;
			switch (eEditorPosition)
			{
				case EditorPosition.Minimum:
					// A chosen variable is fed through the normal change path with the other limit
					// empty, so the stored variable for that limit is kept, and it is then shown
					// in the field.
					stVariable = LauchInputAssistant(owner, _inputAssistantCategories);
					if (!String.IsNullOrEmpty(stVariable))
					{
						MinimumValueChanged(stVariable, string.Empty);
						_axisSettingsControlModelListener.ShowMinimumValue(stVariable);
					}
					break;
				case EditorPosition.Maximum:
					stVariable = LauchInputAssistant(owner, _inputAssistantCategories);
					if (!String.IsNullOrEmpty(stVariable))
					{
						MaximumValueChanged(string.Empty, stVariable);
						_axisSettingsControlModelListener.ShowMaximumValue(stVariable);
					}
					break;
				default:
					Debug.Assert(false, "LauchInputAssistant: Unsupported EditorPosition value passed");
					break;
			}
		}
		#endregion Private Methods
		///////////////////////////////////////////////////////////////////////////

		#region Instance Fields

		private IAxisSettingsControlModelListener _axisSettingsControlModelListener;
		private IAxisSettings2 _axisSettingsWorkingCopy;
		private ITraceMgrPacket _traceMgrPacketWorkingCopy;
		private ulong? _ulTaskCycleTimeMicros;
		private EAxis _eAxis;
		private // indicates if microseconds are used instead of milliseconds
		bool _bMicroSeconds;

		/// <summary>
		///     Temporarily variable used for input in the tick mark distance editor field, since the conversions between
		///     double, seconds, and string might create a different double value than before.
		/// </summary>
		private string _stTickMarkDistance;

		private Dictionary<EditorPosition, object> _htErrors;
		private ICollection<IVisualizationStyleEntry> _styleColors;
		private ICollection<IVisualizationStyleEntry> _styleFonts;
		private ETraceMgrPacketConsumer _eConsumer;
		private IInputAssistantCategory[] _inputAssistantCategories;
		private IInputAssistantCategory[] _intellisenseCategoriesVariable;
		private bool _bAllowPointerForVariable;
		#endregion Instance Fields
	}
}
