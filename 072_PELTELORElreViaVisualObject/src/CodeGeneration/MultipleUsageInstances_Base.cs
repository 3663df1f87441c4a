using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	/// <summary>
	/// The structure instances that several elements of the visualization use at once, named through the
	/// dynamic instances of the visu FB; the variants generate their member assignments.
	/// </summary>
	internal abstract class MultipleUsageInstances_Base
	{
		protected readonly IUniqueNameProvider _namesProv;
		protected readonly CodeGenContext _context;

		protected MultipleUsageInstances_Base(IUniqueNameProvider namesProv, CodeGenContext context)
		{
			Debug.Assert(namesProv != null, "namesProv != null");
			Debug.Assert(context != null, "context != null");
			_namesProv = namesProv;
			_context = context;
		}
	}
}
