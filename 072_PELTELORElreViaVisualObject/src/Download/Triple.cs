/*
 * Keeps three values in writable assembly-internal fields, and equality is by reference since
 * Equals is not overridden.
 */
namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>Three values kept together.</summary>
	internal class Triple<T1, T2, T3>
	{
		internal T1 first;
		internal T2 second;
		internal T3 third;

		internal Triple(T1 first, T2 second, T3 third)
		{
			this.first = first;
			this.second = second;
			this.third = third;
		}
	}
}
