/*
 * Sends a "meta" event labelled "vip_account" with action "show", empty name, value 0 and five
 * general stat groups.
 */
namespace Match;

public static class VIPAccountDataTracking
{
	public static void FireDataTrackingEventAboutFirstShow() => 
		DataTracking.FireEvent(
			"meta",
			"vip_account", 
			"", 
			"show", 
			0, 
			new DataTracking.StandardStats(), 
			new DataTracking.UserStats(), 
			new DataTracking.BalanceStats(), 
			new DataTracking.ABTestStats(),
			new DataTracking.FlagStats());
}
