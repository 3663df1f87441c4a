using System;

namespace FenveZa.OfflineCyclicData.Properties
{
	/// <summary>
	/// Indicates that the value of the marked element can never be null.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Delegate | AttributeTargets.Field)]
	public sealed class NotNullAttribute : Attribute
	{
	}

	/// <summary>
	/// Indicates that the marked parameter or method holds a path (the base of the ASP.NET MVC path attributes).
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Method)]
	public class PathReferenceAttribute : Attribute
	{
	}
}
