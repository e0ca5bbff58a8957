/*
 * Internal passport stamp kind for a transition: arrival or departure.
 */
namespace Match.Passport
{
	internal enum TransitionStampType
	{
		Arrival,
		Departure,
	}
}
