/*
 * Marks a field or property as a collection with a fixed element count; a size of zero is rejected
 * at construction.
 */
using System;

namespace Match.ConfigParser
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class FixedSizeCollectionAttribute : Attribute
    {
		public readonly uint MaxSize;

		public FixedSizeCollectionAttribute(uint maxSize)
		{
			this.MaxSize = maxSize;

			if (maxSize == 0)
				throw new ArgumentException($"Can't limit size to zero");
		}
    }
}
