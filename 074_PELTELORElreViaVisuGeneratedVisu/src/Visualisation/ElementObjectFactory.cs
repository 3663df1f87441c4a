using System;
using System.Linq;
using _3S.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.VisuGenerated.Visualisation
{
	/// <summary>Makes an element's object of converted code: the loaded class of the element type's name.</summary>
	internal class ElementObjectFactory
	{
		/// <summary>Null where no loaded class of that name is an element of converted code.</summary>
		internal IVisualElementIEC CreateElement(string stTypeName, IGlobalContext globalContext)
		{
			Type type = AppDomain.CurrentDomain.GetAssemblies()
				.SelectMany(a => { try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
				.FirstOrDefault(t => string.Equals(t.Name, stTypeName, StringComparison.OrdinalIgnoreCase) && typeof(IVisualElementIEC).IsAssignableFrom(t)
					&& !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null);
			return type == null ? null : (IVisualElementIEC)Activator.CreateInstance(type);
		}
	}
}
