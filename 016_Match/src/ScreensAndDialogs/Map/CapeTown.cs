/*
 * Defines the Cape Town map: its greeting sound, its arrival spline, ten collectible quests and
 * its offers and spots. CreateCollectibles builds one of each nested collectible with the map as
 * owner. The rare beetles quest is the ExtendedCollectible, which queues an introduction task when
 * the base constructor leaves it awaiting introduction and records the result in a static flag.
 * The other nine are AfterBuildingCollectible types tied to key building id constants. Rewards and
 * event amounts are given as strings; Resources.Parse converts the rewards, and the event strings
 * go straight to AddOffer and AddSpot.
 */
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class CapeTown : Map
	{
		public CapeTown()
		{
		}

		/// <summary>
		/// Returns the Sound from Toolbox.PlayRandomVOFromFolder for the "Capetown/Welcome" folder.
		/// Berlin and Havana in this document do not override this method.
		/// </summary>
		protected override Sound PlayGreetings()
		{
			return Toolbox.PlayRandomVOFromFolder("Capetown/Welcome");
		}

		/// <summary>
		/// Unlike Berlin and Havana, this override sets both ends. The start gets position (-1, 8)
		/// with zero angle and zero weight, and endPoint gets angle 165 while its position and
		/// weight stay as passed in.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-1, 8);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = 165;
		}

		/// <summary>
		/// Instances are discarded after construction, so the constructor chain does all the work.
		/// The beetles collectible comes first and is the only ExtendedCollectible.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new CapeTownRareBeetles(this);
			new CapeTownBooks(this);
			new CapeTownCrayons(this);
			new CapeTownMagnifyingGlasses(this);
			new CapeTownRollsOfFilm(this);
			new CapeTownMelodies(this);
			new CapeTownNotebooks(this);
			new CapeTownBoats(this);
			new CapeTownBubbleGums(this);
			new CapeTownShells(this);
		}

		/// <summary>
		/// No Cape Town collectible overrides GetFlyingItemRootWidgetName or GetDialogMarkerName,
		/// so the base class versions apply to all ten.
		/// </summary>
		private class CapeTownRareBeetles : ExtendedCollectible
		{
			/// <summary>
			/// Static, so the flag is shared by every CapeTownRareBeetles instance and survives
			/// rebuilding the map within the same process.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level01-GuideBeetles";
			}

			protected override string GetInitialString()
			{
				return "[3560]Cape Town: help me find all rare beetles";
			}

			protected override string GetGoalString()
			{
				return "[3541]Cape Town: collect all rare beetles";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("50GG");
			}

			/// <summary>
			/// Passes true when cityData.Levels is non-empty or the introduction already ran. With
			/// zero levels and the flag unset it passes false, and the AwaitingIntroduction check
			/// below then decides whether the task is queued.
			/// </summary>
			public CapeTownRareBeetles(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status == PlacementStatus.AwaitingIntroduction) {
					m.tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// The fully qualified IEnumerator is needed because this file imports only Lime. The
			/// loop yields 1.0f at least once, then waits until m.IsTopDialog() is true and
			/// m.camera is null.
			/// </summary>
			System.Collections.Generic.IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1.0f;
				} while (!m.IsTopDialog() || m.camera != null);
				// If m.closing is set, the flag is not set and the task is queued again on the
				// next construction.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		private class CapeTownBooks : AfterBuildingCollectible
		{
			/// <summary>
			/// The key building ids here are 0, 1, 2, 4, 5, 6, 8, 9 and 10, all distinct; 3 and 7
			/// are not used.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-StudentBooks";
			}

			protected override string GetInitialString()
			{
				return "[3559]Cape Town: help me find all books";
			}

			protected override string GetGoalString()
			{
				return "[3542]Cape Town: collect all books";
			}

			protected override Resources GetRewardResources()
			{
				// Each reward is parsed from a literal on every call, and several collectibles
				// share one string, such as "45GG" for crayons, notebooks and shells.
				return Resources.Parse("3000000D");
			}

			public CapeTownBooks(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		private class CapeTownCrayons : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				// The '&' is part of the widget name and is passed as written.
				return "Level21-Sean&WendyCrayons";
			}

			protected override string GetInitialString()
			{
				return "[3558]Cape Town: help us find all crayons";
			}

			protected override string GetGoalString()
			{
				return "[3543]Cape Town: collect all crayons";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("45GG");
			}

			public CapeTownCrayons(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		private class CapeTownMagnifyingGlasses : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-GuideMagnifyingGlass";
			}

			protected override string GetInitialString()
			{
				return "[3557]Cape Town: help me find all magnifying glasses";
			}

			protected override string GetGoalString()
			{
				return "[3544]Cape Town: collect all magnifying glasses";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("2500000D");
			}

			public CapeTownMagnifyingGlasses(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		private class CapeTownRollsOfFilm : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Sean&WendyFilm";
			}

			protected override string GetInitialString()
			{
				return "[3556]Cape Town: help us find all rolls of film";
			}

			protected override string GetGoalString()
			{
				return "[3545]Cape Town: collect all rolls of film";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3000000D");
			}

			public CapeTownRollsOfFilm(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		private class CapeTownMelodies : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-TeenAgeGirlMelodies";
			}

			protected override string GetInitialString()
			{
				return "[3555]Cape Town: help me find all melodies";
			}

			protected override string GetGoalString()
			{
				return "[3546]Cape Town: collect all melodies";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("600C");
			}

			public CapeTownMelodies(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		private class CapeTownNotebooks : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-GuideNotebooks";
			}

			protected override string GetInitialString()
			{
				return "[3554]Cape Town: help me find all notebooks";
			}

			protected override string GetGoalString()
			{
				return "[3547]Cape Town: collect all notebooks";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("45GG");
			}

			public CapeTownNotebooks(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		private class CapeTownBoats : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-StudentBoats";
			}

			protected override string GetInitialString()
			{
				return "[3553]Cape Town: help me find all boats";
			}

			protected override string GetGoalString()
			{
				return "[3548]Cape Town: collect all boats";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("47GG");
			}

			public CapeTownBoats(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		private class CapeTownBubbleGums : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-TeenAgeGirlGums";
			}

			protected override string GetInitialString()
			{
				return "[3552]Cape Town: help me find all bubble gums";
			}

			protected override string GetGoalString()
			{
				return "[3549]Cape Town: collect all bubble gums";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("2500000B");
			}

			public CapeTownBubbleGums(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		private class CapeTownShells : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Sean&WendyBracelet";
			}

			protected override string GetInitialString()
			{
				return "[3551]Cape Town: help us find all shells";
			}

			protected override string GetGoalString()
			{
				return "[3550]Cape Town: collect all shells";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("45GG");
			}

			public CapeTownShells(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		/// <summary>
		/// These calls use the string-based overloads, so the amounts are given as text rather than
		/// as Resources values.
		/// </summary>
		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				// The level argument 26 matches the number in "Level26Offer", and the two
				// following strings are the offer's two amounts.
				AddOffer(26, "Level26Offer", "1800000B", "300C");
				// AddSpot takes an extra animation widget name before one resource string, which
				// may hold several comma-separated amounts.
				AddSpot(43, "Level43Spot", "Level43_ChopperAni", "1600000B, 30GG");
				AddSpot(89, "Level89-Spot", "Level89_PlaneAni", "1500000B, 55GG");
				// The first string joins two amounts with a comma, while the second holds one.
				AddOffer(92, "Level92Offer", "1500000B, 1750000D", "350C");
			}
		}
	}
}
