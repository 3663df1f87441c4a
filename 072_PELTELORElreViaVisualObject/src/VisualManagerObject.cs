/*
 * Generates the language-model source for the visualization manager and writes it as XML into a
 * LanguageModelMixture. GenerateTargetAndWebVisuPous collects dotted setting keys such as
 * "TargetVisu.Start" in a VisuSettingsHelper, reading the manager's view settings, the single
 * target client (if there is one), target constraints and compiler version checks. It writes the
 * settings POU first and then, under some conditions, the start-visu initializer POU, both as raw
 * XML. The two dialog functions build Structured Text interface and body strings with
 * String.Format and hand them to WritePou, which emits a pou element.
 * Add_CURRENTVISU_SimulatingGVL writes a global variable list that declares CURRENTVISU, and
 * IsCurrentVisuVariableActivated reports the view setting for that variable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;

using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
// using _3S.ElreVia.Core.LanguageModel.Enums; // host namespace that nothing here uses (the stand-in has no type in it)
// using _3S.ElreVia.Core.Reference; // host namespace that nothing here uses (the stand-in has no type in it)
// using _3S.ElreVia.Core.StorageTypes; // host namespace that nothing here uses (the stand-in has no type in it)
// using _3S.ElreVia.ObjectsWin; // host namespace that nothing here uses (the stand-in has no type in it)
// using _3S.ElreVia.Core.ObjectManager; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.Core.Components;
// using _3S.ElreVia.Core.CompatibilityHooks; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.Core.TargetSettings;
// using _3S.ElreVia.Engine; // host namespace that nothing here uses (the stand-in has no type in it)
// using _3S.ElreVia.OnlineWin; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.Utilities;
// using _3S.ElreVia.OptionStorage; // host namespace that nothing here uses (the stand-in has no type in it)
// using _3S.ElreVia.EngineWin; // host namespace that nothing here uses (the stand-in has no type in it)
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using _3S.ElreVia.Compression.Checksums;
using _3S.ElreVia.ProjectInfoObject;
using _3S.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
    public partial class VisualManagerObject : GenericObject2, IVisualManagerObject11, ILanguageModelProvider, IMergeableObject, IFindReplace, IStructuredLanguageModelProvider
	{
		#region internal properties and methods

		/// <summary>
		/// Builds the __VisuSettings_ POU and possibly the __StartVisu_Init_ POU for the manager.
		/// Exactly one target client switches the TargetVisu block to that client's settings; zero
		/// or several clients use the manager's own view settings. containsWebVisu and
		/// bChangeToStartVisuAtLogout only ever add a TRUE flag. MainStartHtmFileName and
		/// remoteTargetVisu are used only from V3.5.11 on, and clients is passed through to the
		/// start-visu helper.
		/// </summary>
		private void GenerateTargetAndWebVisuPous(LanguageModelMixture lmmixture,
            ICollection<TargetVisuClientInfo> targetClients, bool containsWebVisu,
            ILibraryIdentifiers idents, bool bChangeToStartVisuAtLogout, HMIClientInfo remoteTargetVisu, string MainStartHtmFileName, bool bAddWarningStartHtm, ClientsCollection clients)
		{
		    // The assert only runs in debug builds, and targetClients.Count is read below, so a
		    // null collection would still throw later.
		    System.Diagnostics.Debug.Assert(targetClients != null, "targetClients != null");
		    // Every Add call below goes into this helper, which turns the collected settings into
		    // text only at the GenerateLanguageModelSnippet call near the end.
		    VisuSettingsHelper settingsHelper = CreateSettingsHelper();

			// Start visu initializer POUs
			String stStartVisuInit = String.Format("__StartVisu_Init_{0}", GetPOUName());

		    // Before compiler V3.3, a non-empty OldStartVisu on a VisualManagerViewSettings takes
		    // precedence. Otherwise the manager's StartVisu is used, unless a single client
		    // overrides it below.
		    String activeStartvisuName = String.Empty;
            if (!CompilerVersions.GE_V33 && (_viewSettings is VisualManagerViewSettings)
                && (!String.IsNullOrEmpty(((VisualManagerViewSettings)_viewSettings).OldStartVisu)))
            {
                activeStartvisuName = ((VisualManagerViewSettings)_viewSettings).OldStartVisu;
            }
            else
            {
                activeStartvisuName = _viewSettings.StartVisu;
            }

            #region TargetVisu
            // With exactly one client, that client drives the TargetVisu settings. A count of zero
            // or of two or more falls through to the manager's settings in the else branch.
            if (targetClients.Count == 1)
            {
                ITargetVisualizationViewSettings clientViewSettings = targetClients.First().ViewSettings;
                // A non-empty display size from the target settings overrides the client's own
                // size mode and size.
                Size targetDisplaySize = new VisualizationTargetsettings(_metaObject).TargetDisplaySize;

                settingsHelper.AddBooleanSetting("TargetVisu.Start", true);
                settingsHelper.AddBooleanSetting("TargetVisu.BestFit", clientViewSettings.BestFit);
                // BestFitForDialogs is only added when the client opts into scaling options for
                // dialogs and BestFit is also on. Otherwise the key is omitted, not written as
                // FALSE.
                if (CompilerVersions.GE_V35_11 && clientViewSettings is ICommonVisualizationClientViewSettings5
                    && ((ICommonVisualizationClientViewSettings5)clientViewSettings).UseScalingOptionsForDialogs && clientViewSettings.BestFit)
                {
                    settingsHelper.AddBooleanSetting("TargetVisu.BestFitForDialogs", true);
                }

                // Size.Empty means the target declares no fixed display. For example, a target
                // declaring 800x480 writes AutoDetect FALSE, ClientWidth 800 and ClientHeight 480,
                // whatever the client's size mode is.
                if (targetDisplaySize == Size.Empty)
                {
                    settingsHelper.AddBooleanSetting("TargetVisu.AutoDetect", clientViewSettings.ClientSizeMode == VisualClientSizeMode.AutoDetect);
                    // Width and height are written only for UserDefined. AutoDetect and any other
                    // mode leave them out.
                    if (clientViewSettings.ClientSizeMode == VisualClientSizeMode.UserDefined)
                    {
                        settingsHelper.AddDintSetting("TargetVisu.ClientWidth", clientViewSettings.ClientSize.Width);
                        settingsHelper.AddDintSetting("TargetVisu.ClientHeight", clientViewSettings.ClientSize.Height);
                    }
                }
                else
                {
                    settingsHelper.AddBooleanSetting("TargetVisu.AutoDetect", false);
                    settingsHelper.AddDintSetting("TargetVisu.ClientWidth", targetDisplaySize.Width);
                    settingsHelper.AddDintSetting("TargetVisu.ClientHeight", targetDisplaySize.Height);
                }

                if (CompilerVersions.GE_V33)
                {
                    // From V3.3 on, the single client's StartVisu replaces the start visu chosen
                    // above, and that value is the one passed to the start-visu initializer.
                    activeStartvisuName = clientViewSettings.StartVisu;
                }

                if (CompilerVersions.GE_V341)
                {
                    ICommonVisualizationClientViewSettings2 clientViewSettings2 = clientViewSettings as ICommonVisualizationClientViewSettings2;
                    VisualManagerViewSettings managerViewSettings = _viewSettings as VisualManagerViewSettings;
                    // Antialiasing is only written when the manager settings report target
                    // support. It is encoded as the integer 2 when on and 0 when off.
                    if (clientViewSettings2 != null && managerViewSettings != null && managerViewSettings.SupportsTargetVisualizationAntialiasing)
                    {
                        settingsHelper.AddDintSetting("TargetVisu.AntiAliasing", clientViewSettings2.AntiAliasing ? 2 : 0);
                    }
                }

                if (CompilerVersions.GE_V35_3_40)
                {
                    // The client's update rate is passed through unchanged as milliseconds in a
                    // DINT.
                    settingsHelper.AddDintSetting("TargetVisu.UpdateRateMs", clientViewSettings.UpdateRate);
                }

                if (CompilerVersions.GE_V35_4)
                {
                    ITargetVisualizationViewSettings3 clientViewSettings3 = (ITargetVisualizationViewSettings3)clientViewSettings;
                    if (clientViewSettings3 != null)
                    {
                        // HasKeyboard is TRUE only for InputWithKeyboard; every other operation
                        // type writes FALSE.
                        if (clientViewSettings3.ClientOperationType == eDefaultInputSetting.InputWithKeyboard)
                        {
                            settingsHelper.AddBooleanSetting("TargetVisu.HasKeyboard", true);
                        }
                        else
                        {
                            settingsHelper.AddBooleanSetting("TargetVisu.HasKeyboard", false);
                        }
                    }
                }

                if (CompilerVersions.GE_V35_6)
                {
                    ITargetVisualizationViewSettings4 clientViewSettings4 = (ITargetVisualizationViewSettings4)clientViewSettings;
                    if (clientViewSettings4 != null)
                    {
                        settingsHelper.AddBooleanSetting("TargetVisu.ScaleTypeIsotropic", clientViewSettings4.ScaleTypeIsotropic);
                    }
                }

                // Uses as, so clients that do not implement the interface simply write no
                // FillBackground setting.
                ITargetVisualizationViewSettings5 clientViewSettings5 = clientViewSettings as ITargetVisualizationViewSettings5;
                if (clientViewSettings5 != null)
                {
                    settingsHelper.AddBooleanSetting("TargetVisu.FillBackground", clientViewSettings5.FillBackground);
                }
            }
            else
            {
                // The manager-level path has no target display size override; TargetVisu.Start
                // comes from OpenTargetvisu instead of being forced to TRUE.
                settingsHelper.AddBooleanSetting("TargetVisu.Start", _viewSettings.OpenTargetvisu);
                settingsHelper.AddBooleanSetting("TargetVisu.BestFit", _viewSettings.BestFit);
                if (CompilerVersions.GE_V35_11 && _viewSettings is ICommonVisualizationClientViewSettings5
                    && ((ICommonVisualizationClientViewSettings5)_viewSettings).UseScalingOptionsForDialogs && _viewSettings.BestFit)
                {
                    settingsHelper.AddBooleanSetting("TargetVisu.BestFitForDialogs", true);
                }

                settingsHelper.AddBooleanSetting("TargetVisu.AutoDetect", _viewSettings.ClientSizeMode == VisualClientSizeMode.AutoDetect);
                if (_viewSettings.ClientSizeMode == VisualClientSizeMode.UserDefined)
                {
                    settingsHelper.AddDintSetting("TargetVisu.ClientWidth", _viewSettings.ClientSize.Width);
                    settingsHelper.AddDintSetting("TargetVisu.ClientHeight", _viewSettings.ClientSize.Height);
                }

                ITargetVisualizationViewSettings5 managerViewSettings5 = _viewSettings as ITargetVisualizationViewSettings5;
                if (managerViewSettings5 != null)
                {
                    settingsHelper.AddBooleanSetting("TargetVisu.FillBackground", managerViewSettings5.FillBackground);
                }
            }
            #endregion

            if (CompilerVersions.GE_V31_3_2)
            {
                settingsHelper.AddStringExpressionSetting("General.VisuAppname", "__ApplicationName.__ApplicationName", true);

                // UseCurrentVisuGlobally needs both V3.2 and IVisualManagerViewSettings3, the same
                // setting that IsCurrentVisuVariableActivated reads.
                if (CompilerVersions.GE_V32 && _viewSettings is IVisualManagerViewSettings3)
                    settingsHelper.AddBooleanSetting("General.UseCurrentVisuGlobally", ((IVisualManagerViewSettings3)_viewSettings).UseCurrentVisuGlobally);
            }
            else
			{
				// The literal name is taken from ApplicationName at generation time, and a null or
				// empty name only trips a debug assert.
				string stAppname = ApplicationName;
				Debug.Assert(stAppname != null && stAppname.Length > 0, "What happened here, an application should be at least one character long!");
				settingsHelper.AddStringSetting("General.VisuAppname", stAppname);
			}

			// The paint buffer size is written for every compiler version.
			settingsHelper.AddDintSetting("Memory.PaintbufferSize", _viewSettings.PaintBufferSize);

			if (CompilerVersions.GE_V34_4)
			{
                // A null style name leaves the checksum at 0. Otherwise it is a CRC32 over the
                // UTF-16 little-endian bytes from Encoding.Unicode.
                long nChecksum = 0;
				if (_ViewSettings.VisualizationStyle != null)
				{
					byte[] aStrBytes = Encoding.Unicode.GetBytes(_ViewSettings.VisualizationStyle);
					Crc32 crc = new Crc32();
					crc.Update(aStrBytes);
					nChecksum = crc.Value;
				}
				// In the default unchecked context the cast keeps the low 32 bits, so a CRC such
				// as 0xFFFFFFFF is stored as the DINT -1.
				settingsHelper.AddDintSetting("General.StyleNameChecksum", (int)nChecksum);
			}

			// The startup language is written only when it is non-empty.
			if (CompilerVersions.GE_V35_2 && !String.IsNullOrEmpty(_ViewSettings.Language))
				settingsHelper.AddStringSetting("General.VisuStartupLanguage", _ViewSettings.Language);

			if (CompilerVersions.GE_V35_3)
			{
				if (containsWebVisu)
				{
					settingsHelper.AddBooleanSetting("WebVisu.Active", true);
				}
				if (bChangeToStartVisuAtLogout)
				{
					settingsHelper.AddBooleanSetting("General.ChangeToStartVisuAtLogout", true);
				}
			}

            #region dialog ?
            if (CompilerVersions.GE_V35_4)
            {
                // Each of the three dialog names falls back to the matching VisuDialogs library
                // dialog when it is empty or null, so from V3.5.4 these keys are always present.
                if (!string.IsNullOrEmpty(_ViewSettings.NumpadDialog))
                {
                    settingsHelper.AddStringSetting("General.NumpadDialog", _ViewSettings.NumpadDialog);
                }
                else
                {
                    settingsHelper.AddStringSetting("General.NumpadDialog", "VisuDialogs.Numpad");
                }

                if (!string.IsNullOrEmpty(_ViewSettings.KeypadDialog))
                {
                    settingsHelper.AddStringSetting("General.KeypadDialog", _ViewSettings.KeypadDialog);
                }
                else
                {
                    settingsHelper.AddStringSetting("General.KeypadDialog", "VisuDialogs.Keypad");
                }

                if (!string.IsNullOrEmpty(_ViewSettings.InputWithLimitsDialog))
                {
                    settingsHelper.AddStringSetting("General.InputWithLimitsDialog", _ViewSettings.InputWithLimitsDialog);
                }
                else
                {
                    settingsHelper.AddStringSetting("General.InputWithLimitsDialog", "VisuDialogs.TextinputWithLimits");
                }

                settingsHelper.AddBooleanSetting("General.UseInputWithLimits", _ViewSettings.UseInputWithLimits);

                // NoPoolObjects is added only when the project-specific lookup returns true; false
                // writes nothing.
                if (PELTELOR.ElreVia.VisualObject.CodeGeneration.LanguageModelUtils.GetNoPoolObjectsProjectSpecific(_metaObject.ProjectHandle, true))
                {
                    settingsHelper.AddBooleanSetting("General.NoPoolObjects", true);
                }
            }

			if (CompilerVersions.GE_V35_5)
			{
				if(null != _FontsConfig)
				{
					if(null != _FontsConfig.Configuration)
					{
						// Each configured language can produce up to two settings, a font name and
						// a size factor, both keyed by the language name.
						foreach(ISingleLanguageFont sLF in _FontsConfig.Configuration)
						{
							string stSetting = "";
                            // From V3.5.17 the language prefix is lower-cased, so a language "DE"
                            // gives the key "de.LanguageSpecific.Font".
                            if (PELTELOR.ElreVia.VisualObject.CodeGeneration.CompilerVersions.GE_V35_17)
                            {
                                stSetting = sLF.Language.ToLowerInvariant();
                            }
                            else
                            {
                                stSetting = sLF.Language;
                            }
                            stSetting += ".LanguageSpecific.Font";
							// Null or empty font names are skipped, so that language keeps its
							// default font.
							if( ((null != sLF.Fontname)) && (sLF.Fontname.Length>0))
							{
								settingsHelper.AddStringSetting(stSetting, sLF.Fontname);
							}
                            // The key is rebuilt here because the line above appended the Font
                            // suffix to stSetting.
                            if (PELTELOR.ElreVia.VisualObject.CodeGeneration.CompilerVersions.GE_V35_17)
                            {
                                stSetting = sLF.Language.ToLowerInvariant();
                            }
                            else
                            {
                                stSetting = sLF.Language;
                            }
							// The exact default 1.0 is not written. Other factors are stored as
							// thousandths and truncated by the int cast: 1.25 gives 1250, 0.3333
							// gives 333.
							if( sLF.SizeFactor != 1.0f )
							{
								int nSizeFactor = (int)( 1000.0f * sLF.SizeFactor );
								stSetting += ".LanguageSpecific.Sizefactor";
								settingsHelper.AddDintSetting(stSetting, nSizeFactor);
							}
						}
					}
				}
			}
            #endregion

            // Touch handling is written as a flag word with value 1 and is not tied to a compiler
            // version check.
            IVisualManagerViewSettings9 m_ViewSettings = _viewSettings as IVisualManagerViewSettings9;
            if (m_ViewSettings != null && m_ViewSettings.TouchHandlingActive)
            {
                settingsHelper.AddDintSetting("General.TouchhandlingFlags", 1);
            }

            // MultitouchWithScrollbars is only written when it is active.
            IVisualManagerViewSettings16 m_ViewSettings16 = _viewSettings as IVisualManagerViewSettings16;
            if (m_ViewSettings16 != null && m_ViewSettings16.TouchScrollbarsActive)
            {
                settingsHelper.AddBooleanSetting("General.MultitouchWithScrollbars", true);
            }

            // add SemiTransparentDrawing flag
            int nFeatureFlag = 0;
            // nFeatureFlag is a bit set. Bit value 1 needs the semi-transparent drawing setting
            // and a target whose constraints report support for it.
            if (CompilerVersions.GE_V35_6)
            {
                bool bSemiTransparentDrawingActive = false;
                IVisualManagerViewSettings10 vws10 = _viewSettings as IVisualManagerViewSettings10;
                if (vws10 != null)
                    bSemiTransparentDrawingActive = vws10.SemiTransparentDrawingActive;
                if (bSemiTransparentDrawingActive)
                {
                    IVisualizationTargetProperties2 tp2 = _targetProperties;
                    if (tp2 != null)
                    {
                        // The constraints are cast directly to
                        // IAvailableTargetConstraintsProvider7, so this relies on the target
                        // constraints implementing that interface.
                        IAvailableTargetConstraintsProvider7 availTargetConstr7 = (IAvailableTargetConstraintsProvider7)tp2.AvailableTargetConstraints;
                        if (availTargetConstr7 != null && availTargetConstr7.SupportSemiTransparentDrawing)
                            nFeatureFlag |= 1;
                    }
                }
            }

            if (Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 12, 0) && _fontSettings != null && _fontSettings.AutoFontSizeReduction)
            {
                nFeatureFlag |= 2;
                settingsHelper.AddWarning(String.Format("{{IF NOT hasconstantvalue(__SYSTEM.Constants.RuntimeVersionNumeric, 16#03050C00, >=)}} {{warning '{0}' show_compile}}  {{END_IF}}",
                    Strings.Warning_FontSetting_AutoFontSize_NotSupportedByDevice));
            }

            // Bit value 4 is set when the visu element base is 3.5.13 or later and real paint
            // commands are supported.
            if (Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 13, 0) && CheckSupportOfRealPaintCommands())
                nFeatureFlag |= 4;

            // The bits combine: semi-transparency plus real paint commands gives 5. A value of 0
            // writes no FeatureFlag setting at all.
            if (nFeatureFlag != 0)
                settingsHelper.AddDintSetting("General.FeatureFlag", nFeatureFlag);

            #region V3.5.11 and following

            if (CompilerVersions.GE_V35_11)
            {
                // An empty or null start HTM name writes nothing. The warning about several main
                // start HTM files is only emitted when a name is present and the caller requests
                // it.
                if (!string.IsNullOrEmpty(MainStartHtmFileName))
                {
                    settingsHelper.AddStringSetting("WebVisu.StartHtm", MainStartHtmFileName);
                    if (bAddWarningStartHtm)
                    {
                        settingsHelper.AddWarning(String.Format("{{warning '{0}' show_compile}}", Strings.Warning_SeveralMainStartHtm));
                    }
                }

                // A remote target visu start visu is written only when one is configured and its
                // StartVisu is non-empty.
                if (remoteTargetVisu != null && !string.IsNullOrEmpty(remoteTargetVisu.StartVisu))
                {
                    settingsHelper.AddStringSetting("RemoteTargetVisu.StartVisu", remoteTargetVisu.StartVisu);
                }

                IVisualManagerViewSettings14 vm_viewSettings = _viewSettings as IVisualManagerViewSettings14;
                if (vm_viewSettings != null)
                {
                    // The enum is written as its integer value. The X and Y position expressions
                    // are only added for PositionedAtPosition.
                    settingsHelper.AddDintSetting("General.GlobalOpenNumpadKeypadType", (int)vm_viewSettings.GlobalOpenNumpadKeypadType);
                    if (vm_viewSettings.GlobalOpenNumpadKeypadType == GlobalOpenNumpadKeypadType.PositionedAtPosition)
                    {
                        VisualSourcePosition pragma_x = new VisualSourcePosition();
                        pragma_x.IsVisuManagerGeneralPosition = true;
                        pragma_x.VisuManagerGeneralPosition = 4;

                        settingsHelper.AddDintExpressionSetting("General.GlobalOpenNumpadKeypadPositionX",
                            vm_viewSettings.PositionX, false, pragma_x.PositionPragma);

                        VisualSourcePosition pragma_y = new VisualSourcePosition();
                        pragma_y.IsVisuManagerGeneralPosition = true;
                        pragma_y.VisuManagerGeneralPosition = 8;

                        settingsHelper.AddDintExpressionSetting("General.GlobalOpenNumpadKeypadPositionY",
                            vm_viewSettings.PositionY, false, pragma_y.PositionPragma);
                    }
                }
            }

            if (CompilerVersions.GE_V35_12)
			{
				// The key is written with the "ZGeneral" prefix as it stands, and its value comes
				// from IsAntialiasingPerSingleVisuElementPossible.
				settingsHelper.AddBooleanSetting("ZGeneral.AntialiasingPerSingleVisu", IsAntialiasingPerSingleVisuElementPossible());
			}
			if (CompilerVersions.GE_V35_14)
			{
				// UseOverlay is written for every V3.5.14 compiler. The modal-background and
				// animation settings are added only when overlay mode is on and the settings
				// implement IVisualManagerViewSettings15.
				bool bOverlayModeActive = Utilities.GenerateOverlayVisu;

				if (bOverlayModeActive && (_viewSettings is IVisualManagerViewSettings15) )
				{
					var vmViewSet = _viewSettings as IVisualManagerViewSettings15;
					settingsHelper.AddBooleanSetting("General.UseBackgroundForModalDialog", vmViewSet.UseBackgroundForModalDialog);
					settingsHelper.AddDintSetting("General.AnimationDuration", vmViewSet.AnimationDuration);
				}
				settingsHelper.AddBooleanSetting("General.UseOverlay", bOverlayModeActive);
			}
			if (CompilerVersions.GE_V35_17)
			{
				// The grayed-out painting setting is skipped when the view settings lack
				// IVisualManagerViewSettings13.
				var vmViewSet13 = _viewSettings as IVisualManagerViewSettings13;
				if(vmViewSet13 != null)
					settingsHelper.AddBooleanSetting("General.PaintDeactiveElementsGrayedOut", vmViewSet13.PaintDeactiveElementsGrayedOut);
			}
			#endregion

			// Both POU names are suffixed with GetPOUName(), so each manager gets distinct
			// settings and initializer POUs.
			String stVisuSettings = String.Format("__VisuSettings_{0}", GetPOUName());
			// WriteRaw inserts the snippet without escaping, so the helper must return well-formed
			// XML for the surrounding document. The settings POU is written before the start-visu
			// POU.
			lmmixture.XmlWriter.WriteRaw(settingsHelper.GenerateLanguageModelSnippet(CreateVisuSettingsPou(), stVisuSettings, idents, MessageGuidPragma));

            // The initializer POU is generated for a single client, for compilers before V3.3, or
            // when the visu element base is 3.5.16 or later. Several clients on an older 3.5 base
            // therefore get no initializer.
            if (targetClients.Count == 1 || !CompilerVersions.GE_V33 || (Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 16, 0)))
			{
				string stGuidPragma = MessageGuidPragma;
				// From V3.5, with one client, messages from the initializer point at the client
				// object's GUID instead of the manager's.
				if (CompilerVersions.GE_V35 && targetClients.Count == 1)
				{
					stGuidPragma = Utilities.GetMessageGuidPragma(targetClients.First().ClientObjectGuid);
				}
				// The start visu is only set where the POU condition came from the single-client
				// or pre-V3.3 case. For example, two clients with a 3.5.16 base still get the POU,
				// but with bSetStartVisu false.
				bool bSetStartVisu = (targetClients.Count == 1 || !CompilerVersions.GE_V33);

				string languageModelString = PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete.VisuStartVisuHelper.GenerateLanguageModelSnippet(CreateStartVisuInitPou(),
                    stStartVisuInit, activeStartvisuName, stGuidPragma, idents, _metaObject.ProjectHandle, _metaObject.ParentObjectGuid, clients, bSetStartVisu);
				lmmixture.XmlWriter.WriteRaw(languageModelString);
			}

		}

		#endregion

		/// <summary>
		/// generate a POU
		/// </summary>
		public static void WritePou(XmlWriter xmlWriter, Guid guidPou, string stName, string stInterface, string stBody, XmlAttribute[] attributes)
		{
			// An empty GUID fails in debug builds through Debug.Fail and throws ArgumentException
			// in every build, before anything is written.
			if (guidPou == Guid.Empty)
			{
				string stMessage = "The Guid for a GVL must not be null";
				Debug.Fail(stMessage);
				throw new ArgumentException(stMessage, "guidPou");
			}

			xmlWriter.WriteStartElement("pou");
			xmlWriter.WriteAttributeString("id", guidPou.ToString());
			xmlWriter.WriteAttributeString("name", stName);
			// Extra attributes follow id and name and must be written before the child elements,
			// because XmlWriter only accepts attributes while the start tag is still open.
			if (attributes != null)
			{
				foreach (XmlAttribute attribute in attributes)
				{
					xmlWriter.WriteAttributeString(attribute.Name, attribute.Value);
				}
			}

			// Interface and body go out as element text, so XmlWriter escapes characters such as <
			// and & in the Structured Text.
			xmlWriter.WriteElementString("interface", stInterface);
			xmlWriter.WriteElementString("body", stBody);
			xmlWriter.WriteEndElement();
		}

		#region Changepassword/settings function

		/// <summary>
		/// Writes __VisuShowChangePasswordDialog, which opens the change-password dialog for a
		/// client. stChangePasswordDialog names the dialog type, whose instance pointer is declared
		/// as &lt;name&gt;__vis, and guidChangePasswordDialog becomes the POU id.
		/// </summary>
		private void CreateShowChangePasswordDialogFunction(LanguageModelMixture lmmixture, String stChangePasswordDialog, Guid guidChangePasswordDialog)
		{
            String stFunctionInterface = String.Format(
@"{{implicit on}}FUNCTION __VisuShowChangePasswordDialog : BOOL{{implicit off}}
VAR_INPUT
	pClientData			: POINTER TO VisuElems.VisuStructClientData;
	itfVisualElement	: VisuElems.IVisualElement;
END_VAR
VAR
	itfDialogManager	: VisuElems.IDialogManager;
	itfDialog			: VisuElems.IVisualisationDialog;
	
	{{implicit on}}
	pChangePassword		: POINTER TO {0}__vis;
	{{implicit off}}
	
	itfDialogManagerSupportsCallingElement	: VisuElems.IDialogManagerSupportsCallingElement;
END_VAR
", stChangePasswordDialog);
			String beginDisableWarningC0357 = String.Empty;
			String endDisableWarningC0357 = String.Empty;
			if (CompilerVersions.GE_V35_17)
			{
				beginDisableWarningC0357 = "{warning disable C0357}\r\n        ";
				endDisableWarningC0357 = "{warning restore C0357}\r\n        ";
			}
			// The generated function returns early with an error code in three cases: no user
			// management, a user-management or change-password dialog already open, or no
			// logged-in user (empty user name). Otherwise it binds the change-password provider to
			// the dialog by REF= and opens it modally, then marks the change-password dialog as
			// open.
			String stFunctionBody = String.Format(
@"IF VisuUserManagement.g_VisuUserMgmtIntern = 0 THEN
	VisuUserManagement.g_udiLastError := VisuUserManagement.VUM_ErrorCodes.ERR_VUM_NO_USER_MANAGEMENT;
	RETURN;
END_IF

IF VisuUserManagement.g_bVisuUserMgmtDialogOpen OR VisuUserManagement.g_bVisuChangePasswordDialogOpen THEN
	VisuUserManagement.g_VisuUserMgmtIntern.SetLastError(VisuUserManagement.VUM_ErrorCodes.ERR_VUM_ANOTHER_CLIENT_EDITS_UM); 
	RETURN;
END_IF

IF pClientData^.GlobalData.CurrentUserName[0] = 0 THEN
	VisuUserManagement.g_VisuUserMgmtIntern.SetLastError(VisuUserManagement.VUM_ErrorCodes.ERR_VUM_NO_USER_LOGGED_IN); 
	RETURN;
END_IF

{{implicit on}}
itfDialogManager := VisuElems.g_VisuManager.GetDialogManager();
itfDialog := itfDialogManager.GetDialog(VisuUserManagement.g_VisuUserMgmtChangePasswordDialogName);
IF itfDialog <> 0 THEN
	IF __QUERYPOINTER(itfDialog, pChangePassword) THEN
		VisuUserManagement.g_VisuChangePasswordProvider.Initialize(VisuUserManagement.g_VisuUserMgmtIntern, pClientData);
		VisuUserManagement.g_VisuChangePasswordProvider();
		pChangePassword^.changePasswordProvider REF= VisuUserManagement.g_VisuChangePasswordProvider;
		pChangePassword^.GenInp.changePasswordProvider REF= VisuUserManagement.g_VisuChangePasswordProvider;
		
		{0}IF __QUERYINTERFACE(itfDialogManager, itfDialogManagerSupportsCallingElement) AND itfVisualElement <> 0 THEN
			itfDialogManagerSupportsCallingElement.OpenDialog4(
				itfDialog			:= itfDialog,
				pClient				:= pClientData,
				xModal				:= TRUE,
				pRect				:= 0,
				pOutputInfoList		:= 0,
				dwDialogFlags		:= VisuElems.Visu_InputFlags.None,
				itfVisualElement	:= itfVisualElement
			);
		ELSE
			itfDialogManager.OpenDialog(itfDialog, pClientData, TRUE, 0);
		END_IF
		{1}
		VisuUserManagement.g_bVisuChangePasswordDialogOpen := TRUE;
	END_IF
END_IF
{{implicit off}}
", beginDisableWarningC0357, endDisableWarningC0357);
			// A null attribute array means the pou element gets only its id and name attributes.
			WritePou(lmmixture.XmlWriter, guidChangePasswordDialog, "__VisuShowChangePasswordDialog", stFunctionInterface, stFunctionBody, null);
		}

		/// <summary>
		/// Writes __VisuShowChangeConfigDialog, which opens the user-management dialog. It follows
		/// the same pattern as the change-password function, with a different dialog type, provider
		/// and open flag.
		/// </summary>
		private void CreateShowChangeConfigDialogFunction(LanguageModelMixture lmmixture, String stChangeConfigDialog, Guid guidChangeConfigDialog)
		{
            // Besides the dialog pointer, the interface also declares pUserGroup, which the body
            // uses to check the current user's rights.
            String stFunctionInterface = String.Format(
@"{{implicit on}}FUNCTION __VisuShowChangeConfigDialog : BOOL{{implicit off}}
VAR_INPUT
	pClientData			: POINTER TO VisuElems.VisuStructClientData;
	itfVisualElement	: VisuElems.IVisualElement;
END_VAR
VAR
	itfDialogManager	: VisuElems.IDialogManager;
	itfDialog			: VisuElems.IVisualisationDialog;
	
	{{implicit on}}
	pUserManagement		: POINTER TO {0}__vis;
	{{implicit off}}

    pUserGroup			: POINTER TO VisuUserManagement.VUM_UserGroup;
	
	itfDialogManagerSupportsCallingElement	: VisuElems.IDialogManagerSupportsCallingElement;
END_VAR
", stChangeConfigDialog);
            String beginDisableWarningC0357 = String.Empty;
            String endDisableWarningC0357 = String.Empty;
            if (CompilerVersions.GE_V35_17)
            {
                beginDisableWarningC0357 = "{warning disable C0357}\r\n        ";
                endDisableWarningC0357 = "{warning restore C0357}\r\n        ";
            }
			// Instead of a logged-in user, this body needs a valid group for the current group ID
			// whose flags include USERGROUP_RIGHT_TO_CHANGE_USER. Unlike the password dialog,
			// OpenDialog4 is chosen whenever the manager supports calling elements, even if
			// itfVisualElement is 0.
			String stFunctionBody = String.Format(
@"IF VisuUserManagement.g_VisuUserMgmtIntern = 0 THEN
	VisuUserManagement.g_udiLastError := VisuUserManagement.VUM_ErrorCodes.ERR_VUM_NO_USER_MANAGEMENT;
	RETURN;
END_IF

IF VisuUserManagement.g_bVisuUserMgmtDialogOpen OR VisuUserManagement.g_bVisuChangePasswordDialogOpen THEN
	VisuUserManagement.g_VisuUserMgmtIntern.SetLastError(VisuUserManagement.VUM_ErrorCodes.ERR_VUM_ANOTHER_CLIENT_EDITS_UM); 
	RETURN;
END_IF

pUserGroup := VisuUserManagement.g_VisuUserMgmtIntern.GetGroupFromID(pClientData^.GlobalData.CurrentUserGroupID);
IF pUserGroup = 0 THEN
	VisuUserManagement.g_VisuUserMgmtIntern.SetLastError(VisuUserManagement.VUM_ErrorCodes.ERR_VUM_NO_VALID_USERGROUP_SET); 
	RETURN;
END_IF

IF (pUserGroup^.dwFlags AND VisuUserManagement.USERGROUPFLAG_RIGHT_TO_CHANGE_USER) = 0 THEN
	VisuUserManagement.g_VisuUserMgmtIntern.SetLastError(VisuUserManagement.VUM_ErrorCodes.ERR_VUM_NO_RIGHT_TO_CHANGE_USERS); 
	RETURN;
END_IF

{{implicit on}}
itfDialogManager := VisuElems.g_VisuManager.GetDialogManager();
itfDialog := itfDialogManager.GetDialog(VisuUserManagement.g_VisuUserMgmtUserManagementDialogName);
IF itfDialog <> 0 THEN
	IF __QUERYPOINTER(itfDialog, pUserManagement) THEN
		VisuUserManagement.g_VisuUserMgmtProvider.Initialize(VisuUserManagement.g_VisuUserMgmtIntern, pClientData);
		VisuUserManagement.g_VisuUserMgmtProvider();
		pUserManagement^.userManagementProvider REF= VisuUserManagement.g_VisuUserMgmtProvider;
		pUserManagement^.GenInp.userManagementProvider REF= VisuUserManagement.g_VisuUserMgmtProvider;
		
		{0}IF __QUERYINTERFACE(itfDialogManager, itfDialogManagerSupportsCallingElement) THEN
			itfDialogManagerSupportsCallingElement.OpenDialog4(
				itfDialog			:= itfDialog,
				pClient				:= pClientData,
				xModal				:= TRUE,
				pRect				:= 0,
				pOutputInfoList		:= 0,
				dwDialogFlags		:= VisuElems.Visu_InputFlags.None,
				itfVisualElement	:= itfVisualElement
			);
		ELSE
			itfDialogManager.OpenDialog(itfDialog, pClientData, TRUE, 0);
		END_IF
		{1}
		VisuUserManagement.g_bVisuUserMgmtDialogOpen := TRUE;
	END_IF
END_IF
{{implicit off}}
", beginDisableWarningC0357, endDisableWarningC0357);
			// The config function reuses WritePou, so an empty guidChangeConfigDialog throws
			// before any XML is written.
			WritePou(lmmixture.XmlWriter, guidChangeConfigDialog, "__VisuShowChangeConfigDialog", stFunctionInterface, stFunctionBody, null);
		}
		#endregion

        #region added with V3.3 - the CURRENTVISU variable
        /// <summary>
        /// Writes a global variable list that declares CURRENTVISU as a STRING. It is passed
        /// "VisuElems" and written under the GUID in _guidVisuGVL0_or_CURRENTVISU_SimulatingGVL
        /// with the link-always signature flag.
        /// </summary>
        private void Add_CURRENTVISU_SimulatingGVL(LanguageModelMixture lmMix)
        {
            CodeGeneration.Obsolete.DeclarationHelper helper = new CodeGeneration.Obsolete.DeclarationHelper(true);
            helper.AddVariable(Operator.VarGlobal, "STRING", "CURRENTVISU");
            TextualLanguageModelUtils.WriteGlobalVarList(lmMix.XmlWriter, _guidVisuGVL0_or_CURRENTVISU_SimulatingGVL, "VisuElems", helper, MessageGuidPragma, "", VisuSignatureFlag.LinkAlways);
        }

        /// <summary>
        /// returns true if the an own variable "CURRENTVISU" should be generated
        /// </summary>
        private bool IsCurrentVisuVariableActivated
        {
            // Returns false when there are no view settings or they do not implement
            // IVisualManagerViewSettings3. Otherwise it returns UseCurrentVisuGlobally, the same
            // value written as General.UseCurrentVisuGlobally.
            get
            {
                bool bVariableActivated = false;

                if (_viewSettings != null)
                {
                    IVisualManagerViewSettings3 vmViewSet3 = _viewSettings as IVisualManagerViewSettings3;
                    if (vmViewSet3 != null)
                        bVariableActivated = vmViewSet3.UseCurrentVisuGlobally;
                }
                return bVariableActivated;
            }
        }
        #endregion
	} //class
} //namespace
