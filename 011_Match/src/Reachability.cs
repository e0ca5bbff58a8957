using System.Net.NetworkInformation;
using SystemConfiguration;

namespace Match
{
	/// <summary>
	/// Network reachability: no reachability service answers here, so the route flags stay empty and availability
	/// comes from the network interfaces (an available network counts as WiFi).
	/// </summary>
	public static class Reachability
	{
		public static bool IsNetworkAvailable(out NetworkReachabilityFlags flags)
		{
			flags = 0;
			return NetworkInterface.GetIsNetworkAvailable();
		}

		public static NetworkStatus InternetConnectionStatus() =>
			NetworkInterface.GetIsNetworkAvailable() ? NetworkStatus.ReachableViaWiFiNetwork : NetworkStatus.NotReachable;
	}
}
