/*
 * Defines the Rio de Janeiro city map: the arrival spline start, ten collectible quests, a
 * carnival skin choice and level events. After the base load, a task waits until the map is idle
 * and may open a carnival-support dialog as a child dialog. The plastic-bottle collectible is
 * introduced by its own polling task. The other nine hand their key building id to
 * AfterBuildingCollectible. All rewards and event prices are parsed from text with
 * Resources.Parse.
 */
using Lime;
using System.Collections.Generic;
using Match;

namespace Match.ScreensAndDialogs.Map
{
	public class RioDeJaneiro : Map
	{
		public RioDeJaneiro() : base()
		{
		}

		/// <summary>
		/// Uses the same tangent values as Paris but a different start position; the end point is
		/// not changed.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(3.3f, -0.4f);
			startPoint.TangentAngle = 85.10675f;
			startPoint.TangentWeight = 0.726415f;
		}

		/// <summary>
		/// Only RioPlasticBottles schedules its own introduction here. The rest pass a key building
		/// id to AfterBuildingCollectible and subscribe to no event in this file.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new RioPlasticBottles(this);
			new RioCooperCoins(this);
			new RioFeathers(this);
			new RioSmallDrums(this);
			new RioGuitars(this);
			new RioDrumSticks(this);
			new RioDivingItems(this);
			new RioSoccerBoots(this);
			new RioFlippers(this);
			new RioSoccerBalls(this);
		}

		/// <summary>
		/// Uses the same idle test as the collectibles' IntroduceTask: it loops with 1.0f yields
		/// until the map is the top dialog and has no camera, so the dialog never opens over
		/// another dialog or during camera movement.
		/// </summary>
		IEnumerator<object> CheckCarnivalSupportTask()
		{
			do {
				yield return 1.0f;
			} while (!IsTopDialog() || camera != null);

			var dlg = CarnivalNotSupportedDialog.ShowIfNeeded();
			if (dlg != null) {
				// Set only when ShowIfNeeded returned a dialog; when it returns null, childDialog
				// is left as it was.
				childDialog = dlg;
			}
		}

		/// <summary>
		/// Calls base.Loaded before queuing the check, so the task starts after the base load work;
		/// it goes on Root.Tasks rather than m.tasks.
		/// </summary>
		protected override void Loaded(bool suppressCarnival)
		{
			base.Loaded(suppressCarnival);
			Root.Tasks.Add(CheckCarnivalSupportTask());
		}

		/// <summary>
		/// When Toolbox.CarnivalSkin() is true, the carnival skin replaces the base skin; otherwise
		/// the base behaviour runs unchanged.
		/// </summary>
		protected override void ApplyMapSkin()
		{
			if (Toolbox.CarnivalSkin()) {
				SetupMapSkin("Shell/CarnivalSkin");
			} else {
				base.ApplyMapSkin();
			}
		}

		/// <summary>
		/// The only Rio collectible that is introduced without a key building.
		/// </summary>
		class RioPlasticBottles : ExtendedCollectible
		{
			/// <summary>
			/// Static and separate from the Paris flag; it stops a repeat introduction on later Rio
			/// map instances in the same process.
			/// </summary>
			static bool characterIntroduced = false;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level01-Beach-Goer";
			}

			protected override string GetInitialString()
			{
				return "[3018]Placeholder! Beach-goer sculpture";
			}

			protected override string GetGoalString()
			{
				return "[3164]Rio: collect all plastic bottles";
			}

			protected override Resources GetRewardResources()
			{
				// Built from text by Resources.Parse, not from unit multiplication.
				return Resources.Parse("40GG");
			}

			/// <summary>
			/// The base receives true when the city has levels or the flag is set. Otherwise,
			/// status stays NotIntroduced and IntroduceTask is queued.
			/// </summary>
			public RioPlasticBottles(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, null)
			{
				if (status == Status.NotIntroduced) {
					m.tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// If the map is closing when the wait ends, the flag is not set and the next
			/// construction tries again.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1.0f;
				} while (!m.IsTopDialog() || m.camera != null);
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Tied to key building 0. The id goes straight to AfterBuildingCollectible, which handles
		/// the appearance rule itself.
		/// </summary>
		class RioCooperCoins : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Woman";
			}

			protected override string GetInitialString()
			{
				return "[3017]Placeholder! Brazilian woman coins";
			}

			protected override string GetGoalString()
			{
				return "[3000]Rio: collect all cooper coins";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("2 000 000D");
			}

			public RioCooperCoins(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{ }
		}

		class RioFeathers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-CarnivalParticipant";
			}

			protected override string GetInitialString()
			{
				return "[3016]Placeholder! Carnival Queen Feathers!";
			}

			protected override string GetGoalString()
			{
				return "[3001]Rio: collect all feathers";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3 000 000H");
			}

			public RioFeathers(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{ }
		}

		class RioSmallDrums : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-CarnivalParticipant";
			}

			protected override string GetInitialString()
			{
				return "[3015]Placeholder! Carnival Queen Drums!";
			}

			protected override string GetGoalString()
			{
				return "[3002]Rio: collect all small drums";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("50GG");
			}

			public RioSmallDrums(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{ }
		}

		/// <summary>
		/// Tied to key building 4; no Rio collectible uses id 3.
		/// </summary>
		class RioGuitars : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Woman";
			}

			protected override string GetInitialString()
			{
				return "[3014]Placeholder! Brazilian woman Guitar";
			}

			protected override string GetGoalString()
			{
				return "[3003]Rio: collect all guitars";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("1 000C");
			}

			public RioGuitars(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{ }
		}

		class RioDrumSticks : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-CarnivalParticipant";
			}

			protected override string GetInitialString()
			{
				return "[3013]Placeholder! Carnival Queen DrumSticks";
			}

			protected override string GetGoalString()
			{
				return "[3004]Rio: collect all drum sticks";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("45GG");
			}

			public RioDrumSticks(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{ }
		}

		class RioDivingItems : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Beach-Goer";
			}

			protected override string GetInitialString()
			{
				return "[3012]Placeholder! Beach-goer googles";
			}

			protected override string GetGoalString()
			{
				return "[3005]Rio: collect all items for diving";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("1 000 000D");
			}

			public RioDivingItems(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{ }
		}

		/// <summary>
		/// Tied to key building 8; no Rio collectible uses id 7.
		/// </summary>
		class RioSoccerBoots : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-SoccerPlayer";
			}

			protected override string GetInitialString()
			{
				return "[3011]Placeholder! SoccerPlayer Boots";
			}

			protected override string GetGoalString()
			{
				return "[3006]Rio: collect all pairs of soccer boots";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("50GG");
			}

			public RioSoccerBoots(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{ }
		}

		class RioFlippers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Beach-Goer";
			}

			protected override string GetInitialString()
			{
				return "[3010]Placeholder! Beach-goer Flippers";
			}

			protected override string GetGoalString()
			{
				return "[3007]Rio: collect all pairs of flippers";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3 000 000D");
			}

			public RioFlippers(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{ }
		}

		class RioSoccerBalls : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-SoccerPlayer";
			}

			protected override string GetInitialString()
			{
				return "[3009]Placeholder! SoccerPlayer Ball";
			}

			protected override string GetGoalString()
			{
				return "[3008]Rio: collect all soccer balls";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("40GG");
			}

			public RioSoccerBalls(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{ }
		}

		/// <summary>
		/// Rio events use the overloads that take prices and rewards as text.
		/// </summary>
		public new class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				// Both the reward and the price are strings, and one string can combine several
				// parts separated by a comma, as at level 51.
				AddOffer(2, "Level2-4Offer", "1 500 000H", "300C");
				AddOffer(51, "Level51-4Offer", "2 000 000D, 25GG", "400C");
				AddOffer(112, "Level112-5Offer", "3 000 000B, 15GG", "400C");
				AddSpot(34, "Level34-5Spot", "Level_56_ChopperAni", "3 000 000H");
			}
		}
	}
}
