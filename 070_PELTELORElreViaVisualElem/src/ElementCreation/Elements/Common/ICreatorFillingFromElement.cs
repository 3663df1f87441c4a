using System.Windows.Forms;

using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.SymFile;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Operations;
using PELTELOR.ElreVia.Utilities;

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
