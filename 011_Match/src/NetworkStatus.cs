/// <summary>
/// Network reachability: none, via carrier data, or via Wi-Fi.
/// </summary>
public enum NetworkStatus
{
	NotReachable = 0,
	ReachableViaCarrierDataNetwork = 1,
	ReachableViaWiFiNetwork = 2,
}
