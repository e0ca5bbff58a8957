/*
 * Error codes for ad click and ad load failures, declared in their own namespace outside Match.
 */
namespace RenratecMockup
{
	public enum CBClickError
	{
		ErrorUriInvalid,
		ErrorUriUnrecognized,
		ErrorAgeGateFailure,
		ErrorInternal,
	}

	public enum CBLoadError
	{
		Internal,
		InternetUnavailable,
		TooManyConnections,
		WrongOrientation,
		FirstSessionInterstitialsDisabled,
		NetworkFailure,
		NoAdFound,
		SessionNotStarted,
		UserCancellation,
		NoLocationFound,
		PrefetchingIncomplete,
	}
}
