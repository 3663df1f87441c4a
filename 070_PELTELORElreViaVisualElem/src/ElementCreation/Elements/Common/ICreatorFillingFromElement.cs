using System.Windows.Forms;

// using _3S.ElreVia.Compiler; (host namespace that nothing here uses; the stand-in has no type in it)
using _3S.ElreVia.Controls;
using _3S.ElreVia.Core.Engine;
// using _3S.ElreVia.Core.SymFile; (host namespace that nothing here uses; the stand-in has no type in it)
using _3S.ElreVia.Core.Objects;
// using _3S.ElreVia.Core.Operations; (host namespace that nothing here uses; the stand-in has no type in it)
using _3S.ElreVia.Utilities;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common
{
	/// <summary>
	/// (Re-)Initializes a creator/updater by the values of an existing element. 
	/// </summary>
	internal interface ICreatorFillingFromElement
	{
		/// <summary>
		/// (Re-)Initialize the creator/updater.
		/// </summary>
		/// <param name="elem">Element to use for (re-)initialization</param>
		void Fill(GenericVisualElem elem);
	}
}
