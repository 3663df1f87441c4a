using System.Collections;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// What the open-dialog control keeps of a dialog while another one is chosen: the values given to its parameters and
	/// the results on which its outputs are written back.
	/// </summary>
	internal class DialogConfiguration
	{
		internal Hashtable Parameters { get; set; }

		internal Hashtable ResultValues { get; set; }
	}
}
