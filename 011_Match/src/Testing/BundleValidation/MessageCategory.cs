/*
 * The categories are powers of two, so Error|Warning is 3 and all three together make 7.
 */
using System;

namespace Match.Testing.BundleValidation
{
	[Flags]
	public enum MessageCategory
	{
		Error = 1,
		Warning = 2,
		Info = 4
	}
}
