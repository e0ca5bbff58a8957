/*
 * Configures the Manila map: the arrival path's start point, ten collectible quests and a fixed
 * set of level events. One ExtendedCollectible opens the quest chain and introduces its character
 * once the map is idle. Nine AfterBuildingCollectible quests each name the key building id after
 * which they appear, along with a widget name and two text strings. The nested Events class
 * registers two offers and two spots by level number through CityEvents helpers.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class Manila : Map
	{
		/// <summary>
		/// The start point sits at (3.5, 4.5) with zero tangent angle and weight. Only the end
		/// point's tangent angle is touched, so its position stays as Map supplied it.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(3.5f, 4.5f);
			startPoint.TangentAngle = 0.0f;
			startPoint.TangentWeight = 0.0f;
			endPoint.TangentAngle = 0.0f;
		}

		/// <summary>
		/// Builds the quests in a fixed order. The first one, ManilaBabakan, is the only one with
		/// its own intro logic.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new ManilaBabakan(this);
			new ManilaPairs(this);
			new ManilaVinyl(this);
			new ManilaBaseballCaps(this);
			new ManilaBeads(this);
			new ManilaChampionBelts(this);
			new ManilaHeadphones(this);
			new ManilaFlowers(this);
			new ManilaBracelets(this);
			new ManilaShades(this);
		}

		private class ManilaBabakan : ExtendedCollectible
		{
			/// <summary>
			/// All ManilaBabakan instances share this through static storage. It is separate from
			/// the same-named flags in other city maps because each is a static of a different
			/// nested class.
			/// </summary>
			private static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName() => "Level01-FemaleDabakan";
			protected override string GetInitialString() => "[7263]Manila: Female asks for Dabakans at level 1";
			protected override string GetGoalString() => "[7264]Manila: collect all Dabakans";

			/// <summary>
			/// This is true when the city already has level data, or when this class finished its
			/// intro earlier in the process. Both are false only on a fresh city before the intro
			/// has run.
			/// </summary>
			public ManilaBabakan(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status == CollectibleContentManager.Status.Introduce) {
					// The intro is queued rather than run inline so that it waits until the map is
					// ready for it.
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// Polls in 1.0f steps and exits only when this map is the top dialog and the camera
			/// has no target widget. For example, if a popup stays open for three checks, the intro
			/// starts on the fourth.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1.0f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// The flag is set before IntroduceCharacter, and only when the map is not closing.
				// A close during the wait leaves the flag false, so the intro is retried on the
				// next open.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		private class ManilaPairs : AfterBuildingCollectible
		{
			/// <summary>
			/// The ids here are 0, 1, 2, 4, 5, 6, 8, 9 and 10, with 3 and 7 unused.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() => "Level11-BoxerPairs";
			protected override string GetInitialString() => "[7265]Manila: Boxer asks for Pairs at level 11";
			protected override string GetGoalString() => "[7266]Manila: collect all Pairs";

			public ManilaPairs(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class ManilaVinyl : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() => "Level21-DJgirlVinyl";
			protected override string GetInitialString() => "[7267]Manila: DJ girl asks for Vinyl at level 21";
			protected override string GetGoalString() => "[7268]Manila: collect all Vinyl";

			public ManilaVinyl(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class ManilaBaseballCaps : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() => "Level31-DancerBaseballCaps";
			protected override string GetInitialString() => "[7269]Manila: Dancer asks for Baseball caps at level 31";
			protected override string GetGoalString() => "[7270]Manila: collect all Baseball caps";

			public ManilaBaseballCaps(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class ManilaBeads : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName() => "Level51-FemaleBeads";
			protected override string GetInitialString() => "[7271]Manila: Female asks for Beads at level 51";
			protected override string GetGoalString() => "[7272]Manila: collect all Beads";

			public ManilaBeads(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class ManilaChampionBelts : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName() => "Level61-BoxerChampionBelts";
			protected override string GetInitialString() => "[7273]Manila: Boxer Champion asks for Belts at level 61";
			protected override string GetGoalString() => "[7274]Manila: collect all Belts";

			public ManilaChampionBelts(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class ManilaHeadphones : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName() => "Level71-DJgirlHeadphones";
			protected override string GetInitialString() => "[7275]Manila: DJ girl asks for Headphones at level 71";
			protected override string GetGoalString() => "[7276]Manila: collect all Headphones";

			public ManilaHeadphones(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class ManilaFlowers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName() => "Level91-FemaleFlowers";
			protected override string GetInitialString() => "[7277]Manila: Female asks for Flowers at level 91";
			protected override string GetGoalString() => "[7278]Manila: collect all Flowers";

			public ManilaFlowers(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class ManilaBracelets : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName() => "Level101-DancerBracelets";
			protected override string GetInitialString() => "[7279]Manila: Dancer asks for Bracelets at level 101";
			protected override string GetGoalString() => "[7280]Manila: collect all Bracelets";

			public ManilaBracelets(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class ManilaShades : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName() => "Level111-DJgirlShades";
			protected override string GetInitialString() => "[7281]Manila: DJ girl asks for Shades at level 111";
			protected override string GetGoalString() => "[7282]Manila: collect all Shades";

			public ManilaShades(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Each event is tied to a level number and a widget name. Its amounts are given as
		/// resource strings such as "190000B,3GG", where several amounts are joined by commas.
		/// </summary>
		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				// The offers at levels 14 and 105 each pass a widget name and two resource
				// strings. The spots at levels 46 and 84 each pass a widget, a cut-scene path
				// under that widget, and one resource string.
				AddOffer(14, "Level14-Offer", "120000B", "130C");
				AddOffer(105, "Level105-Offer", "190000B,3GG", "380C");
				AddSpot(46, "Level46-Spot", "Level46-Spot/CutScene", "160000B,3GG");
				AddSpot(84, "Level84-Spot", "Level84-Spot/CutScene", "200000B,3GG");
			}
		}
	}
}
