/*
 * Defines the Hawaii map as a Map subclass with ten nested collectibles, each giving a character
 * widget name, two tagged strings and a reward parsed by Resources.Parse. CreateCollectibles
 * constructs all ten with this map as owner and also hooks CustomBuiltKeyBuildingSetup, so that
 * two building ids play a "Built" animation. SetupArrivalSplinePoints sets the arrival spline's
 * start, and Events adds two offers and two spots. The first collectible extends
 * ExtendedCollectible and may defer its character introduction through a coroutine on the map's
 * task list. The remaining nine hand an integer constant to AfterBuildingCollectible.
 */
using System;
using System.Collections.Generic;
using GameProgression;
using GameServices;
using Lime;
using LightObject = Lime.Object;

namespace Match.ScreensAndDialogs.Map
{
	public class Hawaii : Map
	{
		/// <summary>
		/// The first collectible, and the only one here that computes its own unlock condition and
		/// can introduce its character.
		/// </summary>
		private class HawaiiLeis : ExtendedCollectible
		{
			/// <summary>
			/// A static field kept for the whole process and shared by all HawaiiLeis objects; it
			/// stays false until an introduction actually runs.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level01-HawaiianWomanLais";
			}

			protected override string GetInitialString()
			{
				return "[5631]Hawaii: Woman asks for Leis at level 1";
			}

			protected override string GetGoalString()
			{
				return "[5612]Hawaii: collect all leis";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("50000D");
			}

			/// <summary>
			/// Passes true as the second base argument once cityData holds at least one level, or
			/// once the static flag is set. With Levels.Count 0 and no earlier introduction the
			/// value is false; both conditions false is the only case that gives false.
			/// </summary>
			public HawaiiLeis(Map owner)
				: base(owner,
					   owner.cityData.Levels.Count > 0 || characterIntroduced,
					   0)
			{
				// The status is read after the base constructor has run; the task is queued only
				// if that status is Locked.
				if (status == Status.Locked) {
					m.tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// Runs through m.tasks, yielding 1.0f per step; the introduction happens only after
			/// the wait loop below ends and the map is not closing.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				// The body runs before the condition, so at least one yield always precedes the
				// introduction. Waiting continues while another dialog is on top or camera is
				// non-null; both must clear at the same check.
				do {
					yield return 1.0f;
				} while (!m.IsTopDialog() || m.camera != null);
				// A map that starts closing during the wait skips both steps, leaving the flag
				// false so a later construction can queue the task again.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Like the other eight AfterBuildingCollectible classes here, it only overrides strings
		/// and a reward and forwards one constant.
		/// </summary>
		private class HawaiiTubs : AfterBuildingCollectible
		{
			/// <summary>
			/// Sent to the base constructor as the only extra argument; the set used in this file
			/// is 0–2, 4–6 and 8–10.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-SurferGuyTubs";
			}

			protected override string GetInitialString()
			{
				return "[5630]Hawaii: Surfer guy asks for tubs at level 11";
			}

			protected override string GetGoalString()
			{
				return "[5613]Hawaii: collect all tubs";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("5GG");
			}

			public HawaiiTubs(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class HawaiiGuitarPicks : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-YoungBoyGuitarPicks";
			}

			protected override string GetInitialString()
			{
				return "[5629]Hawaii: Young boy asks for guitar picks at level 21";
			}

			protected override string GetGoalString()
			{
				return "[5614]Hawaii: collect all guitar picks";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("150C");
			}

			public HawaiiGuitarPicks(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class HawaiiCrayons : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-YoungGirlCrayons";
			}

			protected override string GetInitialString()
			{
				return "[5628]Hawaii: Young girl asks for Crayons at level ";
			}

			protected override string GetGoalString()
			{
				return "[5615]Hawaii: collect all crayons";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("150C");
			}

			public HawaiiCrayons(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class HawaiiShellBracelets : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-HawaiianWomanShellBracelets";
			}

			protected override string GetInitialString()
			{
				return "[5627]Hawaii: Woman asks for shell Bracelets at level 51";
			}

			protected override string GetGoalString()
			{
				return "[5616]Hawaii: collect all shell bracelets";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("180C");
			}

			public HawaiiShellBracelets(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class HawaiiSurfboards : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-SurferGuySurfboards";
			}

			protected override string GetInitialString()
			{
				return "[5626]Hawaii: Surfer guy asks for surfboards at level 61";
			}

			protected override string GetGoalString()
			{
				return "[5617]Hawaii: collect all surf boards";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("100000D");
			}

			public HawaiiSurfboards(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class HawaiiMusicSheets : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-YoungBoyMusicSheets";
			}

			protected override string GetInitialString()
			{
				return "[5625]Hawaii: Young boy asks for Music Sheets at level 71";
			}

			protected override string GetGoalString()
			{
				return "[5618]Hawaii: collect all music sheets";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("2GG");
			}

			public HawaiiMusicSheets(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class HawaiiGrassSkirts : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-HawaiianWomanGrassSkirts";
			}

			protected override string GetInitialString()
			{
				return "[5624]Hawaii: Woman asks for Grass Skirts at level 91";
			}

			protected override string GetGoalString()
			{
				return "[5619]Hawaii: collect all grass skirts";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("2GG");
			}

			public HawaiiGrassSkirts(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class HawaiiFlowers : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-YoungGirlFlowers";
			}

			protected override string GetInitialString()
			{
				return "[5623]Hawaii: Young girl asks for Flowers at level 101";
			}

			protected override string GetGoalString()
			{
				return "[5620]Hawaii: collect all flowers";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("4GG");
			}

			public HawaiiFlowers(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class HawaiiSwimTrunks : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-SurferGuySwimTrunks";
			}

			protected override string GetInitialString()
			{
				return "[5622]Hawaii: Surfer guy asks for Swim Trunks at level 111";
			}

			protected override string GetGoalString()
			{
				return "[5621]Hawaii: collect all swim trunks";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3GG");
			}

			public HawaiiSwimTrunks(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{ }
		}

		/// <summary>
		/// Puts the spline start at (0.5, 3) and zeroes its tangent angle and weight; the end point
		/// keeps its incoming position and only its tangent angle changes, to zero.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(0.5f, 3);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// The collectibles are created and not kept in a variable; each gets this map as owner.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new HawaiiLeis(this);
			new HawaiiTubs(this);
			new HawaiiGuitarPicks(this);
			new HawaiiCrayons(this);
			new HawaiiShellBracelets(this);
			new HawaiiSurfboards(this);
			new HawaiiMusicSheets(this);
			new HawaiiGrassSkirts(this);
			new HawaiiFlowers(this);
			new HawaiiSwimTrunks(this);
			// The handler is added with +=, so it joins any handlers already on the event. It
			// receives a building id and an animation object and returns a bool.
			CustomBuiltKeyBuildingSetup += (buildingId, anim) => {
				// Only ids 9 and 11 run the "Built" animation and return true; any other id
				// returns false and leaves anim untouched. Example: id 10 returns false.
				if (buildingId == 9 || buildingId == 11) {
					anim.RunAnimation("Built");
					return true;
				}
				return false;
			};
		}

		/// <summary>
		/// Sets up two AddOffer entries and two AddSpot entries; each begins with an integer and a
		/// name, and its remaining strings are amount lists in the same style as the rewards above.
		/// </summary>
		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				AddOffer(9, "Level08Offer", "4GG", "50C");
				AddOffer(118, "Level118Offer", "250000H,4GG", "110C");
				AddSpot(44, "Level44-Spot", "Level46_PlaneAni", "120000B,3GG");
				AddSpot(82, "Level82Spot", "Level84_ChopperAni", "160000H,4GG");
			}
		}
	}
}
