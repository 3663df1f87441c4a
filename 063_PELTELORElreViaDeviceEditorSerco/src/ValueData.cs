/*
 * Abstract base for cell values: a raw Value, display Text (also returned by ToString) and three
 * state flags.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	internal abstract class ValueData
	{
		public override string ToString()
		{
			return Text;
		}

		public abstract object Value { get; }
		public abstract string Text { get; }
		public abstract bool Toggleable { get; }
		public abstract bool Constant { get; }
		public abstract bool Forced { get; }
	}
}
