// Stand-in for Xamarin.iOS's SystemConfiguration: the reachability flags that callers test (values as the platform's).
using System;

namespace SystemConfiguration
{
	[Flags]
	public enum NetworkReachabilityFlags
	{
		IsDirect = 1 << 17,
		IsWWAN = 1 << 18
	}
}
