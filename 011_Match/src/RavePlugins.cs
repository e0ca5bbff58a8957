/*
 * Reports which RaveSocial connect plugins have a non-blank current token, by lowercased key name,
 * either as a list or as a sorted comma-joined string. Both are empty when RaveSocial is not
 * initialized.
 */
using System.Collections.Generic;
using System.Linq;
using CyvaRio;
using Lime;

namespace Match
{
	public static class RavePlugins
	{
		public static List<string> GetUsedPlugins()
		{
			var initialized = RaveSocial.IsInitialized;
			if (initialized)
			{
				var plugins = RaveSocial.AuthenticationManager.ConnectPlugins;
				List<string> result = new List<string>();
				foreach (var plugin in plugins)
				{
					// Wraps each plugin's native handle as IRaveConnectPlugin so its token and key
					// name can be read.
					var raveConnectPlugin = ObjCRuntime.Runtime.GetINativeObject<IRaveConnectPlugin>(plugin.Handle, false);
					if (!raveConnectPlugin.CurrentToken.IsNullOrWhiteSpace())
					{
						result.Add(raveConnectPlugin.KeyName.ToLower());
					}
				}
				return result;
			}

			return new List<string>();
		}

		public static string GetNamesOfUsedPlugins()
		{
			var delimiter = ",";
			// Sorted so the joined string does not depend on plugin order: "b" and "a" join as
			// "a,b".
			IEnumerable<string> plugins = GetUsedPlugins()?.OrderBy(s => s);
			return string.Join(delimiter, plugins ?? System.Array.Empty<string>());
		}
	}
}
