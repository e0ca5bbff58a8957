/*
 * Keeps unlock ranges for event skins, their particle variants and Sam skins. A skin counts as
 * enabled at a given time when its range is effective then. The toggles switch skins and particles
 * against the current server time, and the Add methods overwrite ranges directly.
 */
using System;
using System.Collections.Generic;
using TravelMatch.Types;
using TravelMatch.Types.Sam;

namespace Match
{
	public class SkinsConfig
	{
		public Dictionary<Skins, UnlockRange> eventSkins = new Dictionary<Skins, UnlockRange>();
		public Dictionary<Skins, UnlockRange> eventSkinsParticles = new Dictionary<Skins, UnlockRange>();
		public Dictionary<SamSkin, UnlockRange> samSkins = new Dictionary<SamSkin, UnlockRange>();

		public void ToggleSkin(Skins skin)
		{
			this.ToggleSkinInternal(skin, eventSkins);
		}

		public void ToggleSkinParticles(Skins skin)
		{
			this.ToggleSkinInternal(skin, eventSkinsParticles);
		}

		private void ToggleSkinInternal<T>(T skin, Dictionary<T, UnlockRange> dictionary)
		{
			var current = TimeServer.GetTime(false);
			// If the skin has no entry, or its range is not effective now, it gets an unbounded
			// MinValue to MaxValue range. Otherwise it is replaced with a default-constructed
			// UnlockRange.
			if (!dictionary.TryGetValue(skin, out var unlockRange) 
				|| !unlockRange.IsEffective(current))
			{
				dictionary[skin] = new UnlockRange() { Begin = DateTime.MinValue, End = DateTime.MaxValue };
				return;
			}
			dictionary[skin] = new UnlockRange();
		}

		public bool IsSkinEnabled(Skins skin, DateTime time)
		{
			return IsSkinEnabledInternal(skin, time, eventSkins);
		}

		public bool IsSkinParticlesEnabled(Skins skin, DateTime time)
		{
			return IsSkinEnabledInternal(skin, time, eventSkinsParticles);
		}

		public bool IsSamSkinEnabled(SamSkin skin, DateTime time)
		{
			return IsSkinEnabledInternal(skin, time, samSkins);
		}

		private bool IsSkinEnabledInternal<T>(T skin, DateTime time, Dictionary<T, UnlockRange> dictionary)
		{
			// A skin with no entry is always reported as disabled.
			if (dictionary.ContainsKey(skin))
			{
				return dictionary[skin].IsEffective(time);
			}
			return false;
		}
		
		/// <summary>
		/// The isParticle flag selects the dictionary. An existing range for the skin is replaced.
		/// </summary>
		public void AddEventSkinUnlockRange(Skins skin, bool isParticle, UnlockRange unlockRange)
		{
			if (isParticle)
			{
				eventSkinsParticles[skin] = unlockRange;
			}
			else
			{
				eventSkins[skin] = unlockRange;
			}
		}

		public void AddSamSkinUnlockRange(SamSkin skin, UnlockRange unlockRange)
		{
			samSkins[skin] = unlockRange;
		}
	}
}
