/*
 * Seven skin identifiers with implicit values 0 through 6.
 */
using Match;
using Yuzu;

namespace TravelMatch.Types
{
	public enum Skins
	{
		Carnival,
		Christmas,
		Halloween,
		HalloweenMuertos,
		StPatrick,
		Easter,
		Birthday
	}
}
