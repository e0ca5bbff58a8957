using System;

namespace Match
{
	/// <summary>
	/// Marks a saved-progress class whose DeepClone copies every list and nested progress.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class DeepCloneGeneratorAttribute : Attribute
	{
	}
}
