/*
 * Two plain enums of error codes: one gives reasons a load can fail, the other gives reasons a
 * click can fail.
 */
namespace RenratecMockup
{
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
		PrefetchingIncomplete
	}

	public enum CBClickError
	{
		ErrorUriInvalid,
	    ErrorUriUnrecognized,
	    ErrorAgeGateFailure,
	    ErrorInternal
	}
}
