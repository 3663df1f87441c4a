using System;
using _3S.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>The input assistant's categories for an expression of an element's property.</summary>
	internal sealed class CommonInputAssistantCategories
	{
		internal static readonly CommonInputAssistantCategories Singleton = new CommonInputAssistantCategories();

		private CommonInputAssistantCategories()
		{
		}

		/// <summary>
		/// The categories of an expression in the object's context: none of the part's own (the
		/// host's input assistant lets the user type the expression; its variables are the host's).
		/// </summary>
		internal IInputAssistantCategory[] GetExpressionCategoriesWithContext(int nProjectHandle, Guid guidOwningObject)
		{
			return new IInputAssistantCategory[0];
		}
	}
}
