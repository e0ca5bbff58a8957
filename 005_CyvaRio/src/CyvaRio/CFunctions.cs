/*
 * Declares one native function, bound through "__Internal" to symbols linked into the app's own
 * executable.
 */
using System.Runtime.InteropServices;
using Foundation;

namespace CyvaRio
{
	static class CFunctions
	{
		[DllImport ("__Internal")]
		unsafe extern static void logCallbackException (NSException exception, sbyte *funcName);
	}
}
