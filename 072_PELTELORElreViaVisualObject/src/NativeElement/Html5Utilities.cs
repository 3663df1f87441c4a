/*
 * Looks up an installed visual element by type name. Only when the repository entry also carries
 * HTML5 identification are both views of it wrapped together, with a display name of the form
 * "Name (Company)".
 */
using System;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualObject.NativeElement
{
	class Html5InstalledElem
	{
		private readonly IVisualElementIdentification _elemIdent;
		private readonly IHtml5VisualElementIdentification _html5Ident;

		internal Html5InstalledElem(IVisualElementIdentification elemIdent, IHtml5VisualElementIdentification html5Ident)
		{
			System.Diagnostics.Debug.Assert(null != elemIdent, "elemIdent != null");
			System.Diagnostics.Debug.Assert(null != html5Ident, "html5Ident != null");

			_elemIdent = elemIdent;
			_html5Ident = html5Ident;
		}

		internal IVisualElementIdentification ElementIdentification
		{
			get { return _elemIdent; }
		}

		internal IHtml5VisualElementIdentification Html5VisualElementIdentification
		{
			get { return _html5Ident; }
		}

		internal String DisplayName
		{
			get { return string.Format("{0} ({1})", _elemIdent.Name, _html5Ident.Company); }
		}
	}

	static class Html5Utilities
	{
		/// <summary>
		/// Returns null when the repository finds nothing and also when the found element is not an
		/// HTML5 element.
		/// </summary>
		internal static Html5InstalledElem GetInstalledElement(int projectHandle, String typeName)
		{
			var result = APEnvironment.VisualElementRepository.FindInstalledElement(typeName);

			var html5Ident = result as IHtml5VisualElementIdentification;
			if (null != html5Ident)
			{
				return new Html5InstalledElem(result, html5Ident);
			}

			return null;
		}
	}
}
