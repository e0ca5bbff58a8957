/*
 * Test input action kinds: leave unaltered, press, or release.
 */
using Lime;

namespace Match.Testing
{
	public enum InputActionType
	{
		Unaltered, 
		Press, 
		Release	
	}
}
