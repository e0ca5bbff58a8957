/*
 * Builds a fixed catalogue of avatars once, in the static constructor, and resolves the player's
 * saved avatar path against it. The lookup searches four sources in a fixed order. CurrentAvatar
 * repeats that lookup on every read and falls back to one default picked at random.
 */
namespace Match
{
	using System.Collections.Generic;
	using System.Linq;
	using Lime;

	static class AvatarLibrary
	{
		const string DefaultAvatarFolder = "Shell/Avatars/Default/";
		const int GirlAvatarCount = 4;
		const int ManAvatarCount = 11;
		static readonly Match.Avatars.Avatar defaultAvatar;

		static AvatarLibrary()
		{
			RaveAvatar = new Match.Avatars.Types.DamAvatar();
			// Yields Girl01 to Girl04, then Man01 to Man11, because {0:00} pads to two digits; for
			// example Shell/Avatars/Default/Man07. Union would drop duplicate names, but these
			// names are distinct.
			DefaultAvatars = Enumerable.Range(1, GirlAvatarCount).Select(index => string.Format("Girl{0:00}", index)).Union(Enumerable.Range(1, ManAvatarCount).Select(index => string.Format("Man{0:00}", index)))
				.Select(image => DefaultAvatarFolder + image)
				.Select(path => new Match.Avatars.Types.AuthorizedAvatar(path))
				.ToList<Match.Avatars.Avatar>();
			AuthorizedAvatars = new List<Match.Avatars.Avatar>();
			CityAvatars = City.CitiesWithKnownType.Select(city => new Match.Avatars.Types.CityAvatar(city)).ToList<Match.Avatars.Avatar>();
			// Runs after DefaultAvatars is filled, since it picks from that list; the fallback
			// avatar does not change afterwards.
			defaultAvatar = DefaultAvatars.PickRandom(placingRandomness: Random.GeneralRandom);
		}

		public static Match.Avatars.Avatar RaveAvatar { get; private set; }
		public static List<Match.Avatars.Avatar> DefaultAvatars { get; private set; }
		public static List<Match.Avatars.Avatar> AuthorizedAvatars { get; private set; }
		public static List<Match.Avatars.Avatar> CityAvatars { get; private set; }

		public static IEnumerable<Match.Avatars.Avatar> AllAvatars {
			get {
				return EnumerateAvatars();
			}
		}

		/// <summary>
		/// Lazy, so each enumeration sees the lists as they are at that moment, including later
		/// additions to AuthorizedAvatars.
		/// </summary>
		private static IEnumerable<Match.Avatars.Avatar> EnumerateAvatars()
		{
			yield return RaveAvatar;
			foreach (var avatar in DefaultAvatars)
				yield return avatar;
			foreach (var avatar in AuthorizedAvatars)
				yield return avatar;
			foreach (var avatar in CityAvatars)
				yield return avatar;
		}

		public static Match.Avatars.Avatar GetAvatar(string path)
		{
			// Linear search in EnumerateAvatars order, so with duplicate paths the earliest source
			// wins; returns null when nothing matches.
			return AllAvatars.FirstOrDefault(avatar => avatar.Path == path);
		}

		public static Match.Avatars.Avatar CurrentAvatar {
			get {
				var avatar = GetAvatar(The.ApplicationData.AvatarPath);
				// A saved avatar that is missing, unavailable or not displayable yields the
				// fallback instead.
				return avatar != null && avatar.IsAvailable && avatar.CanBeDisplayed ? avatar : defaultAvatar;
			}
		}
	}
}
