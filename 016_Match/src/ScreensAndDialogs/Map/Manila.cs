/*
 * Sets up the Manila city map: where the arrival spline starts, which ten collectible characters
 * the city has, and its special offers and bonus spots. The level-1 character is an
 * ExtendedCollectible that introduces itself through a coroutine on the map's task list. The
 * coroutine waits until the map is the top dialog and has no camera, then introduces the character
 * unless the map is closing. A static flag records that the introduction happened, and later
 * instances read it. The other nine characters derive from AfterBuildingCollectible and differ
 * only in widget name, text strings and the key building id they follow.
 */
using Lime;
using System.Collections.Generic;

namespace Match.ScreensAndDialogs.Map
{
	public class Manila : Match.ScreensAndDialogs.Map.Map
	{
		protected override void SetupArrivalSplinePoints (SplinePoint startPoint, SplinePoint endPoint)
		{
			// Only the start point is moved, to (3.5, 4.5), with zero tangent angle and weight;
			// the end point keeps the position the caller gave it, and only its tangent angle is
			// reset.
			startPoint.Position = new Vector2 (3.5f, 4.5f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// Each collectible is built only for what its constructor does; no reference is kept here,
		/// so the map holds nothing that this method stores.
		/// </summary>
		protected override void CreateCollectibles ()
		{
			new ManilaBabakan (this);
			new ManilaPairs (this);
			new ManilaVinyl (this);
			new ManilaBaseballCaps (this);
			new ManilaBeads (this);
			new ManilaChampionBelts (this);
			new ManilaHeadphones (this);
			new ManilaFlowers (this);
			new ManilaBracelets (this);
			new ManilaShades (this);
		}

		/// <summary>
		/// The first character, unlike the rest, is not tied to a key building and manages its own
		/// introduction.
		/// </summary>
		private class ManilaBabakan : ExtendedCollectible
		{
			protected override string GetCharacterRootWidgetName ()
			{
				return "Level01-FemaleDabakan";
			}

			protected override string GetInitialString ()
			{
				return "[7263]Manila: Female asks for Dabakans at level 1";
			}

			protected override string GetGoalString ()
			{
				return "[7264]Manila: collect all Dabakans";
			}

			/// <summary>
			/// The second base argument is true once the city has any level entries or the
			/// character was introduced earlier in this run. For example, zero levels and a false
			/// flag give false.
			/// </summary>
			public ManilaBabakan (Map owner)
				: base (owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0)
			{
				// Only a Nonintroduced status queues the introduction coroutine, so an already
				// introduced character never schedules it again.
				if (status == Status.Nonintroduced) {
					m.tasks.Add (IntroduceTask ());
				}
			}

			/// <summary>
			/// Static, so it is shared by every instance and outlives this map. After one
			/// introduction, rebuilding the map passes true even when Levels is still empty.
			/// </summary>
			static bool characterIntroduced = false;

			/// <summary>
			/// The do-while yields 1.0f before its first check, so the introduction waits at least
			/// one step even when the map is already ready. It keeps waiting while another dialog
			/// is on top or a camera object exists.
			/// </summary>
			IEnumerator<object> IntroduceTask ()
			{
				do {
					yield return 1.0f;
				} while (!m.IsTopDialog () || m.camera != null);
				// If the map began closing during the wait, the flag stays false and nothing is
				// shown. Otherwise the flag is set before IntroduceCharacter runs.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter ();
				}
			}
		}

		/// <summary>
		/// Appears after key building 0. The key building ids used in this file run 0, 1, 2, 4, 5,
		/// 6, 8, 9 and 10, and the level numbers in the strings rise in the same order.
		/// </summary>
		private class ManilaPairs : AfterBuildingCollectible
		{
			/// <summary>
			/// Passed to the base constructor as the key building this character waits for.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level11-BoxerPairs";
			}

			protected override string GetInitialString ()
			{
				return "[7265]Manila: Boxer asks for Pairs at level 11";
			}

			protected override string GetGoalString ()
			{
				return "[7266]Manila: collect all Pairs";
			}

			public ManilaPairs (Map owner)
				: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class ManilaVinyl : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level21-DJgirlVinyl";
			}

			protected override string GetInitialString ()
			{
				return "[7267]Manila: DJ girl asks for Vinyl at level 21";
			}

			protected override string GetGoalString ()
			{
				return "[7268]Manila: collect all Vinyl";
			}

			public ManilaVinyl (Map owner)
				: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class ManilaBaseballCaps : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level31-DancerBaseballCaps";
			}

			protected override string GetInitialString ()
			{
				return "[7269]Manila: Dancer asks for Baseball caps at level 31";
			}

			protected override string GetGoalString ()
			{
				return "[7270]Manila: collect all Baseball caps";
			}

			public ManilaBaseballCaps (Map owner)
				: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class ManilaBeads : AfterBuildingCollectible
		{
			/// <summary>
			/// The id jumps from 2 to 4 here, so no character in this city uses building 3.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level51-FemaleBeads";
			}

			protected override string GetInitialString ()
			{
				return "[7271]Manila: Female asks for Beads at level 51";
			}

			protected override string GetGoalString ()
			{
				return "[7272]Manila: collect all Beads";
			}

			public ManilaBeads (Map owner)
				: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class ManilaChampionBelts : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level61-BoxerChampionBelts";
			}

			protected override string GetInitialString ()
			{
				return "[7273]Manila: Boxer Champion asks for Belts at level 61";
			}

			protected override string GetGoalString ()
			{
				return "[7274]Manila: collect all Belts";
			}

			public ManilaChampionBelts (Map owner)
				: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class ManilaHeadphones : AfterBuildingCollectible
		{
			/// <summary>
			/// After 6 the next id used is 8; no character here uses building 7.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level71-DJgirlHeadphones";
			}

			protected override string GetInitialString ()
			{
				return "[7275]Manila: DJ girl asks for Headphones at level 71";
			}

			protected override string GetGoalString ()
			{
				return "[7276]Manila: collect all Headphones";
			}

			public ManilaHeadphones (Map owner)
				: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class ManilaFlowers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level91-FemaleFlowers";
			}

			protected override string GetInitialString ()
			{
				return "[7277]Manila: Female asks for Flowers at level 91";
			}

			protected override string GetGoalString ()
			{
				return "[7278]Manila: collect all Flowers";
			}

			public ManilaFlowers (Map owner)
				: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class ManilaBracelets : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level101-DancerBracelets";
			}

			protected override string GetInitialString ()
			{
				return "[7279]Manila: Dancer asks for Bracelets at level 101";
			}

			protected override string GetGoalString ()
			{
				return "[7280]Manila: collect all Bracelets";
			}

			public ManilaBracelets (Map owner)
				: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class ManilaShades : AfterBuildingCollectible
		{
			/// <summary>
			/// Highest key building id used by a Manila character.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level111-DJgirlShades";
			}

			protected override string GetInitialString ()
			{
				return "[7281]Manila: DJ girl asks for Shades at level 111";
			}

			protected override string GetGoalString ()
			{
				return "[7282]Manila: collect all Shades";
			}

			public ManilaShades (Map owner)
				: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// City events for Manila: two offers and two bonus spots, each placed at a level and a
		/// named spot widget. Reward, booster and bonus values are passed as literal strings.
		/// </summary>
		public class Events : CityEvents
		{
			protected override void CreateGenericEvents ()
			{
				// The offers at levels 14 and 105 each name a spot widget, a reward text and
				// booster info.
				AddOffer (level: 14,
					spot: "Level14-Offer",
					rewardText: "120000B",
					boostersInfo: "130C");

				AddOffer (level: 105,
					spot: "Level105-Offer",
					rewardText: "190000B,3GG",
					boostersInfo: "380C");

				// Each spot names an animation that matches its level number, along with its bonus
				// string.
				AddSpot (level: 46, spot: "Level46-Spot", spotAnimation: "Level46_PlaneAni", bonus: "160000B,3GG");
				AddSpot (level: 84, spot: "Level84-Spot", spotAnimation: "Level84_ChopperAni", bonus: "200000B,3GG");
			}
		}
	}
}
