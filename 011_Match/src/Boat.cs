/*
 * Plain data holder pairing two cities with a widget slot and two status flags.
 */
using Lime;

namespace Match
{
	class Boat
	{
		public City cityFrom;
		public City cityTo;
		public Widget slot;
		public bool Arrived;
		public bool IsAdvertisementShown;
	}
}
