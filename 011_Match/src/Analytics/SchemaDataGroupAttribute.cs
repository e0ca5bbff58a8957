/*
 * Class attribute that links the class it marks to a schema type, held in SchemaType.
 */
using System;

namespace Match.Analytics
{
	[AttributeUsage(AttributeTargets.Class)]
	public class SchemaDataGroupAttribute : Attribute
	{
		public readonly Type SchemaType;

		public SchemaDataGroupAttribute(Type schemaType)
		{
			SchemaType = schemaType;
		}
	}
}
