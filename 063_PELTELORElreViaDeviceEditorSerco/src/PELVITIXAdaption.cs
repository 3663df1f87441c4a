/*
 * Answers the host's OEM customization queries for the Sercos III section with a fixed set of
 * settings. The application check behind these answers is evaluated once and cached in two static
 * fields shared by every instance. HasValue reports a key as present only when that cached check
 * is true. GetValue returns a fixed value per key, and one of those values is a delegate to
 * SercosAddressCallback for address range queries.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.Objects;
using System.Collections.Generic;
using _3S.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	[TypeGuid("{B8D8B68A-5B96-40e9-9D6E-488E05EC89D7}")]
	public class PELVITIXAdaption : SercosIIIAdaption, IOEMCustomizationProvider
	{
		/// <summary>
		/// Lazily computed: the flag stays false if a BRCEXTERNAL value exists in the Sercos III
		/// section, otherwise it is true only when the application's company name equals
		/// BOSCHAPPLICATIONTAG.
		/// </summary>
		internal static bool IsPELVITIX
		{
			get
			{
				if (_bIsPELVITIXChecked == false)
				{
					// Marked as checked before the lookup, so a re-entrant read during the
					// HasValue call returns the current false value instead of recursing.
					_bIsPELVITIXChecked = true;
					if (APEnvironment.Engine.OEMCustomization.HasValue(SERCOSIIISECTION, BRCEXTERNAL) == false)
						_bIsPELVITIX = System.Windows.Forms.Application.CompanyName == BOSCHAPPLICATIONTAG;
				}
				return _bIsPELVITIX;
			}
		}

		/// <summary>
		/// Company tag of the application
		/// </summary>
		public static readonly string BOSCHAPPLICATIONTAG ="Contoso Drive Systems";
		/// <summary>
		/// Static, so the result is shared across instances and computed at most once per process.
		/// </summary>
		private static bool _bIsPELVITIX = false;
		private static bool _bIsPELVITIXChecked = false;

		#region IOEMCustomizationProvider Members

		bool IOEMCustomizationProvider.HasValue(string stSection, string stKey)
		{
			// BRCEXTERNAL is always answered false here, so IsPELVITIX reading that key never
			// depends on this provider's own answer.
			return stSection == SERCOSIIISECTION && stKey != BRCEXTERNAL && IsPELVITIX;
		}

		/// <summary>
		/// Callback for calculating the overall MIN and MAX addresses for 
		/// the logical address and the Sercos addresses
		/// </summary>
		public void SercosAddressCallback(int nProjectHandle, System.Guid objectGuid,
            out decimal SercosAddressMinimum, out decimal SercosAddressMaximum, 
            out decimal LogicalAddressMinumum, out decimal LogicalAddressMaximum)
		{
			// The same 1 to 253 range is returned for both address kinds, whatever project handle
			// or object guid is passed.
			SercosAddressMinimum = 1;
			SercosAddressMaximum = 253;
			LogicalAddressMinumum = 1;
			LogicalAddressMaximum = 253;
		}

		/// <summary>
		/// Does not consult IsPELVITIX itself; it returns a value for a known key in any case.
		/// </summary>
		object IOEMCustomizationProvider.GetValue(string stSection, string stKey)
		{
			if (stSection == SERCOSIIISECTION)
			{
				switch (stKey)
				{
					case SUPPRESSAUTOMATICADDRESS:
						return true;
					case ISCCSUPPORTED:
						return false;
					case HIDESLAVEPARAMPAGE:
						return true;
					case HIDEMODULEPARAMPAGE:
						return true;
					case HIDEDRIVEOPMODE:
						return true;
					case HIDECHECKLABELS:
						return true;
					case SUPPORTOPTIONALSLAVES:
						return false;
					case SUPPORTCYCLETIMEFACTOR:
						return false;
					case SUPPORTCONFIGURATIONPARAMETER:
						return true;
					case SHOWLOGICALADDRESS:
						return true;
					case HIDEERRORCOLUMNS:
						return true;
					case SELECTONLYIDNFROMDIRECTORY:
						return true;
					case SUPPORTDISABLINGFG:
						return false;
					case REDUCEDPARAMSFORDRIVE:
						return true;
					case SKIPSERCOS3LIBRARY:
						return true;
					case PARAMDIALOGSWITCH:
						// Returns an int rather than a bool, so a reader of this key must unbox it
						// as int.
						return 1;
					case DOWNLOADEXTENDEDFUNCTIONSGROUP:
						return false;
					case USENEWMODULETYPE:
						return false;
					case SKIPINSERTAUTOINDEX:
						return true;
					case GETEDITORPAGES:
						// Returns a new list on each call, mixing Sercos3Constants page
						// identifiers with literal editor names.
						return new List<string>(){Sercos3Constants.SERCOSIIIMODULEPAGE, Sercos3Constants.SERCOSIIIMODULEREALTIMEDATAPAGE, Sercos3Constants.SERCOSIIIMODULEINITPAGE, Sercos3Constants.SERCOSIIIMODULEREALTIMEDRIVEPAGE, Sercos3Constants.SERCOSIIIOVERSAMPLINGPAGE, "ParameterEditor", "IoMappingEditor", "DeviceInformation"};
					case HIDETOPOLGYADDRESS:
						return true;
					case HIDE_S_0_0390_STATUSCONTROL:
						return true;
					case SERCOSADDRESSCALLBACK:
						// The delegate is bound to this instance's SercosAddressCallback.
						return new DeviceEditorSercos3Callback(SercosAddressCallback);
					case MASTERHASNOCYCLETIME:
						return true;
					case SUPPRESSBUSCYLCEWARNING:
						return true;
				}
			}
			// Reached for other sections and for any key not listed above.
			return null;
		}
		#endregion
	}
}
