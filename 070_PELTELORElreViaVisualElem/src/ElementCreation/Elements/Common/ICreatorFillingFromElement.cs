using System.Windows.Forms;

using _3S.ElreVia.Compiler;
using _3S.ElreVia.Controls;
using _3S.ElreVia.Core.Engine;
using _3S.ElreVia.Core.SymFile;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Operations;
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
