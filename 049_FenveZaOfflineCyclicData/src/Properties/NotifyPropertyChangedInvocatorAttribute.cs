using System;

namespace FenveZa.OfflineCyclicData.Properties
{
	/// <summary>
	/// Indicates that the method raises PropertyChanged for the property named by its argument (the
	/// code annotations this namespace carries).
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
	{
		public NotifyPropertyChangedInvocatorAttribute() { }

		public NotifyPropertyChangedInvocatorAttribute(string parameterName)
		{
			ParameterName = parameterName;
		}

		public string ParameterName { get; private set; }
	}
}
