/*
 * Defines the Havana map: its arrival spline, ten collectible quests and its offers and spots.
 * CreateCollectibles builds each nested collectible once with the map as owner. The mouthguards
 * quest is an ExtendedCollectible, which queues an introduction task when the base constructor
 * leaves it awaiting introduction and records the result in a static flag. The other nine are
 * AfterBuildingCollectible types keyed by building id constants. Rewards and event amounts are
 * string literals, many with space-grouped digits; Resources.Parse converts the rewards, and the
 * event strings go straight to AddOffer and AddSpot.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class Havana : Map
	{
		public Havana()
		{
		}

		/// <summary>
		/// Uses Berlin's tangent angle and weight with the start position (5, 0.5), and leaves
		/// endPoint untouched.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(5f, 0.5f);
			startPoint.TangentAngle = 85.10675f;
			startPoint.TangentWeight = 0.726415f;
		}

		/// <summary>
		/// Each instance is discarded after construction, and the mouthguards collectible is built
		/// first.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new HavanaMouthguards(this);
			new HavanaBaseballHats(this);
			new HavanaCups(this);
			new HavanaBoxerGloves(this);
			new HavanaKeys(this);
			new HavanaChampionBelts(this);
			new HavanaBaseballs(this);
			new HavanaIcePieces(this);
			new HavanaNewspapers(this);
			new HavanaPaperSheets(this);
		}

		private class HavanaMouthguards : ExtendedCollectible
		{
			/// <summary>
			/// Static, so one flag covers every HavanaMouthguards instance for the whole process
			/// rather than one Havana map.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level01-Boxer";
			}

			protected override string GetInitialString()
			{
				return "[2839]Havana collectible at level 1 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[2820]Havana: collect all mouthguards";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("50GG");
			}

			/// <summary>
			/// Passes true when cityData.Levels has any entry or the character was introduced
			/// earlier in this process. Otherwise it passes false, and the status check below
			/// decides whether to queue the task.
			/// </summary>
			public HavanaMouthguards(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status == PlacementStatus.AwaitingIntroduction) {
					m.tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// The loop yields 1.0f before every check and ends only when m.IsTopDialog() is true
			/// and m.camera is null in the same pass.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1.0f;
				} while (!m.IsTopDialog() || m.camera != null);
				// A closing m skips the introduction without setting the flag, so a later
				// construction retries it.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		private class HavanaBaseballHats : AfterBuildingCollectible
		{
			/// <summary>
			/// The key building ids here are 0, 1, 2, 4, 5, 6, 8, 9 and 10, all distinct; 3 and 7
			/// are not used.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-YoungGirl";
			}

			protected override string GetInitialString()
			{
				return "[2838]Havana collectible at level 11 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[2821]Havana: collect all baseball hats";
			}

			protected override Resources GetRewardResources()
			{
				// The literal contains space-grouped digits and is passed to Resources.Parse
				// exactly as written.
				return Resources.Parse("2 000 000H");
			}

			public HavanaBaseballHats(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		private class HavanaCups : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-OlderGentleman";
			}

			protected override string GetInitialString()
			{
				return "[2837]Havana collectible at level 21 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[2822]Havana: collect all cups of strong coffee";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("600C");
			}

			public HavanaCups(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		private class HavanaBoxerGloves : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Boxer";
			}

			protected override string GetInitialString()
			{
				return "[2836]Havana collectible at level 31 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[2823]Havana: collect all boxer gloves";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("2 000 000D");
			}

			public HavanaBoxerGloves(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		private class HavanaKeys : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Writer";
			}

			protected override string GetInitialString()
			{
				return "[2835]Havana collectible at level 51 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[2824]Havana: collect all keys";
			}

			protected override Resources GetRewardResources()
			{
				// "1 000C" groups a four-digit amount with a space, in the same style as the
				// larger amounts.
				return Resources.Parse("1 000C");
			}

			public HavanaKeys(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		private class HavanaChampionBelts : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Boxer";
			}

			protected override string GetInitialString()
			{
				return "[2834]Havana collectible at level 61 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[2825]Havana: collect all champion belts";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("45GG");
			}

			public HavanaChampionBelts(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		private class HavanaBaseballs : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-YoungGirl";
			}

			protected override string GetInitialString()
			{
				return "[2833]Havana collectible at level 71 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[2826]Havana: collect all baseballs";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3 000 000B");
			}

			public HavanaBaseballs(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		private class HavanaIcePieces : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Writer";
			}

			/// <summary>
			/// This is the only Havana collectible that overrides the flying widget name; the other
			/// eight AfterBuildingCollectible types here use the base version.
			/// </summary>
			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level91-WriterFlying";
			}

			protected override string GetInitialString()
			{
				return "[2832]Havana collectible at level 91 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[2827]Havana: collect all ice pieces";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("45GG");
			}

			public HavanaIcePieces(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		private class HavanaNewspapers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-OlderGentleman";
			}

			protected override string GetInitialString()
			{
				return "[2831]Havana collectible at level 101 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[2828]Havana: collect all newspapers";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("600C");
			}

			public HavanaNewspapers(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		private class HavanaPaperSheets : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Writer";
			}

			protected override string GetInitialString()
			{
				return "[2830]Havana collectible at level 111 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[2829]Havana: collect all paper sheets";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("50GG");
			}

			public HavanaPaperSheets(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		/// <summary>
		/// The calls are not in level order (13, 112, 42, 82), and nothing in this method sorts
		/// them.
		/// </summary>
		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				AddOffer(13, "Level13-5Offer", "2 000 000B", "10GG");
				// A single string carries two comma-separated amounts.
				AddOffer(112, "Level112-5Offer", "3 000 000H, 3 000 000D", "35GG");
				// The animation widget name is a separate argument and does not have to share the
				// spot's level number, as with 42 and "Level_14_PlaneAni".
				AddSpot(42, "Level42-4Spot", "Level_14_PlaneAni", "45GG, 1 500 000H");
				AddSpot(82, "Level82-4Spot", "Level_8_ChopperAni", "25GG, 2 000 000B");
			}
		}
	}
}
