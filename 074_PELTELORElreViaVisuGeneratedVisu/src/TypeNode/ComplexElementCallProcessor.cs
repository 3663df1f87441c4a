/*
 * Provides one shared delegate object that accepts an object as a valid instance only when it
 * implements IComplexElementCall. GetInstance creates the object on its first call and returns
 * that same object afterwards, and the private constructor keeps other code from creating more
 * instances.
 */
using _3S.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualPaintCommands;
using _3S.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.VisuGenerated.VisualElement.TypeNode
{
	sealed class ComplexElementCallProcessor : IComplexElementCallProcessorDelegate
	{
		internal static ComplexElementCallProcessor GetInstance()
		{
			if (s_instance == null)
			{
				s_instance = new ComplexElementCallProcessor();
			}
			return s_instance;
		}

		private ComplexElementCallProcessor()
		{
		}

		#region IComplexElementCallProcessorDelegate Member

		public bool IsValidInstance(ref object obj)
		{
			// The ref parameter is only tested and never reassigned, so the caller's reference
			// stays unchanged.
			if (obj is IComplexElementCall)
				return true;

			return false;
		}
		#endregion

		static ComplexElementCallProcessor s_instance;
	}
}
