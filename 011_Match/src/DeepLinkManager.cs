using System;
using System.Collections.Generic;
using System.Linq;

namespace Match
{
	/// <summary>
	/// Every deep link ends here. A link names what it opens by its first path part (the host, for an app scheme)
	/// and the target by the second: store/&lt;tab&gt;, city/&lt;city&gt;, event/&lt;id&gt;. The target waits until a screen
	/// that can show it asks for its kind; a newer link of a kind replaces an older one.
	/// </summary>
	public class DeepLinkManager
	{
		public enum DeepLinkEvents { Store, City, Event }

		public static readonly DeepLinkManager Instance = new DeepLinkManager();

		readonly Dictionary<DeepLinkEvents, string> pending = new Dictionary<DeepLinkEvents, string>();
		string lastLink;

		public bool HandleDeepLink(string link)
		{
			Logger.Write("Deeplink - received {0}", link);
			lastLink = link;
			if (!Uri.TryCreate(link, UriKind.Absolute, out var uri)) {
				return false;
			}
			var parts = (uri.Scheme.StartsWith("http") ? "" : uri.Host + "/") + uri.AbsolutePath;
			var path = parts.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
			if (path.Length < 2 || !Enum.TryParse(path[0], true, out DeepLinkEvents kind)) {
				return false;
			}
			lock (pending) {
				pending[kind] = path[1];
			}
			return true;
		}

		/// <summary>Hands the waiting target of the kind, if any, to the handler, once.</summary>
		public void ProcessDeeplinks(DeepLinkEvents kind, Action<string> handler)
		{
			string target;
			lock (pending) {
				if (!pending.Remove(kind, out target)) {
					return;
				}
			}
			handler(target);
		}

		/// <summary>Promo rewards of a link are granted by the game server, which isn't reached here: none is ever pending.</summary>
		public IEnumerator<object> ProcessPendingDeeplinkPromoRewardsTask(City city, Action onRewarded)
		{
			yield break;
		}

		public string DeeplinkDebugInfo()
		{
			lock (pending) {
				return $"Last: {lastLink ?? "-"}; pending: " + string.Join(", ", pending.Select(p => $"{p.Key}={p.Value}"));
			}
		}
	}
}
