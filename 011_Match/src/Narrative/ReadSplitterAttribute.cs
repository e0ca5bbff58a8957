/*
 * A marker attribute for classes that carries no data and is not inherited by subclasses.
 */
using System;

namespace Match.Narrative
{
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class ReadSplitterAttribute : Attribute
	{ }
}
