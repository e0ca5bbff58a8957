/*
 * Runs the Moscow map. A brick wall keeps a fresh player's incomplete level bullets hidden until a
 * gold reward breaks it. A map book, tapped to toggle a tip, collects ten helper collectibles.
 * When a collectible is done, a coroutine flies the camera to the book, turns a page, drops the
 * configured reward, and closes the book once all are completed. bookVisible is set in
 * SetupArrival and read by CreateCollectibles and the MoscowNeeds constructor, so their result
 * depends on SetupArrival having run before them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using TravelMatch;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
	public class Moscow : Map
	{
		public override Match.Bullets.BulletsController BulletsController { get; } = new Match.Bullets.MoscowMapBulletsController();
		
		/// <summary>
		/// True only while a fresh player's wall is intact; AreUncompletedBulletsShouldBeHidden ORs
		/// it in, so clearing it alone does not reveal bullets without a new display call.
		/// </summary>
		bool bulletsLockedByMoscowWall;
		
		/// <summary>
		/// Set when base.SetupArrival returns false and the book loop starts; it also lets
		/// MoscowNeeds appear with zero levels.
		/// </summary>
		bool bookVisible;

		bool tipShown;
		/// <summary>
		/// Set once by Update after every collectible is completed; no shown code resets it, so the
		/// tip stays off for the rest of this map instance.
		/// </summary>
		bool tipDisabled;

		public class Events : CityEvents
		{
			/// <summary>
			/// Base events come first; the cast assumes the events object belongs to a Moscow map.
			/// </summary>
			public override void CreateEvents()
			{
				base.CreateEvents();
				((Moscow)m).CreateMoscowEvents();
			}

			protected override void CreateGenericEvents()
			{
				AddOffer(12, "Level12-Offer", "100000D", "100C");
				AddOffer(107, "Level107-Offer", "175000H,2GG", "300C");
				AddSpot(48, "Level48-Spot", "Level48-Spot/CutScene", "150000B");
				AddSpot(89, "Level89-Spot", "Level89-Spot/CutScene", "140000B,3GG");
			}
		}


		void CreateMoscowEvents()
		{
			CreateBreakableWallAfterLevel14();
		}

		/// <summary>
		/// creates breakbale wall that unlocks level 15 opforttunity, shows map load instead of bullets before that
		/// </summary>
		void CreateBreakableWallAfterLevel14()
		{
			var bricks = Root["BricksAni"];
			var levels = cityData.Levels.Count;
			// Example: with no advanced branch and exactly 3 levels, the wall idles and locks
			// bullets until the gold reward. With 2 levels it only idles, and bullets stay
			// unlocked. With 4 levels, or 3 levels on an advanced branch, it falls through and is
			// unlinked.
			if (progressAdvancedBranch == -1 && levels == 3)
			{
				// fresh player, wall should be intact
				bulletsLockedByMoscowWall = true;
				bricks.RunAnimation("Idle");
				// The break animation is chained to the gold reward, and the bullets are unlocked
				// only after that animation stops, so they stay hidden while bricks fall.
				OnAfterGoldReward += () =>
				{
					bricks.RunAnimation("Break");
					bricks.AnimationStopped += () =>
					{
						bulletsLockedByMoscowWall = false;
						// Passing false re-runs the bullet display now that the lock flag is
						// cleared.
						ShowUncompleteBulletsIfNecessary(false); // only for case first status retreive failed, then we element animation coulkd failed on initial call by timeout condition
						BulletUnhidden(null);
					};
				};
				return;
			}
			if (levels < 3)
			{
				// player not broked it yet, shown it
				bricks.RunAnimation("Idle");
				// A culler with a 200 margin is attached only in this branch; the fresh-player
				// branch leaves the bricks without one.
				MapViewCullerHelper.AttachViewCuller(bricks, 200f);
				return;
			}

			// already broken, remove
			bricks.Unlink();
		}


		public override bool AreUncompletedBulletsShouldBeHidden() => base.AreUncompletedBulletsShouldBeHidden() || bulletsLockedByMoscowWall;

		protected override void BulletUnhidden(Widget w)
		{
			// Only when the current bullet's level index is 3 does the avatar decoration jump; any
			// other bullet does nothing here.
			if (BulletsController.CurrentBullet.LevelIdentity.Index == 3)
			{
				var avatarDecoration = BulletsController.GetDecorationOfType<Match.Bullets.FBAvatarBulletsDecoration>();
				avatarDecoration.RunJumpAnimation();
			}
		}

		protected override void ArrivalAnimationBegun()
		{
			map["Tanker"].Visible = false;
		}

		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// The arrival spline starts at a fixed map position with zero tangent weight; the end
			// point keeps its position and only its angle is reset.
			startPoint.Position = new Vector2(5.4f, 5);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		protected override void CreateCollectibles()
		{
			new MoscowNeeds(this);
			new MoscowMoons(this);
			new MoscowDresses(this);
			new MoscowEggs(this);
			new MoscowShawls(this);
			new MoscowSpools(this);
			new MoscowDucks(this);
			new MoscowMortarPestles(this);
			new MoscowFeathers(this);
			new MoscowIronChests(this);
			// Closes the book at once when it is already visible and everything was completed
			// before the map opened, so no page-turn sequence plays.
			if (bookVisible
				&& AreAllCollectiblesCompleted() // collectibles completed right after status retreieved
			)
			{
				map["MapBookAni"].RunAnimation("Closed");
			}
		}

		protected override bool SetupArrival()
		{
			// A false result from the base means the book loop must be shown now and marked
			// visible for later checks.
			var res = base.SetupArrival();

			if (!res)
			{
				map["MapBookAni"].RunAnimation("StartLoop");
				bookVisible = true;
			}

			// The tip handler is attached whatever the base returned, so the book button works in
			// both cases.
			map["BtnMapBook"].DraggableClicked(ShowTip);

			return res;
		}

		void ShowTip()
		{
			if (tipDisabled)
			{
				return;
			}
			Widget tipWidget = map["MapBookAni/Tip"];
			// Each click flips the tip between shown and hidden; the text is refreshed only when
			// showing.
			tipShown = !tipShown;
			tipWidget.RunAnimation(tipShown ? "Show" : "Hide");

			if (tipShown)
			{
				// Example: with 4 completed entries in basicCollectibles the text reads "4 of 10
				// fairy heroes has been helped."
				tipWidget["Description"].Text = "[6870]{0} of 10 fairy heroes has been helped.".Localize(basicCollectibles.Count(c => c.Completed));
			}
		}

		void HideTip()
		{
			if (tipShown)
			{
				Widget tipWidget = map["MapBookAni/Tip"];
				tipWidget.RunAnimation("Hide");
				tipShown = false;
			}
		}
	
		protected override void Update(float dt)
		{
			base.Update(dt);
			// Checked every frame until all collectibles are completed; then the tip is hidden
			// once and the check stops because tipDisabled is set.
			if (!tipDisabled && AreAllCollectiblesCompleted())
			{
				HideTip();
				tipDisabled = true;
			}
		}

		class MoscowNeeds : ExtendedCollectible
		{
			Moscow moscow;

			protected override string GetCharacterRootWidgetName() => "Level01-KoscheiNeedles";

			protected override string GetInitialString() => "[6717]Moscow: Koschei asks for Needles at level 1";

			protected override string GetGoalString() => "[6718]Moscow: collect all needs";

			/// <summary>
			/// Appears once any level exists, or with no levels when the book was shown during
			/// arrival.
			/// </summary>
			public MoscowNeeds(Moscow owner)
				: base(
					owner: owner,
					owner.cityData.Levels.Count > 0 || owner.bookVisible,
					0,
					null,
					null,
					metadata: null,
					10,
					false,
					null
				)
			{
				this.moscow = owner;
				// When freshly appeared, the port button and bullets stay locked until
				// ShowIntroductionBubble releases them, so the intro cannot be skipped by playing
				// a level.
				if (status == CollectibleStatus.Appeared)
				{
					map.SafeEnabled("ResourcesPortButton", false);
					moscow.LockBullets(BulletLockKey.MoscowBookPresentation);
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			IEnumerator<object> IntroduceTask()
			{
				// Polls once per second until this map is the top dialog and the camera has no fly
				// target, so the intro never fights another camera move.
				do
				{
					yield return 1.0f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				if (m.closing)
				{
					yield break;
				}

				// The book sequence plays only if arrival did not already show it and the map has
				// an ArrivalAni node to fade out.
				if (!moscow.bookVisible && map.TryFindNode("ArrivalAni") != null)
				{
					// show book if not shown during map arrival

					moscow.Camera.ResetDragging();
					moscow.Camera.ViewSpeed = Vector2.Zero;
					
					// Dragging is locked through both camera flights and unlocked only after the
					// SpawnKoschei marker.
					m.Camera.LockDragging();
					m.ZoomAndFlyTo(map["MapBookAni"]["CameraTarget"], -1f);
					m.Camera.FlyingToViewTargetSpeed = 30f;
					yield return Toolbox.FadeOut(map["ArrivalAni"], duration: 0.5f);
					map["MapBookAni"].RunAnimation("Show");
					yield return WaitForMarker(map["MapBookAni"], "StartLoop");

					m.ZoomAndFlyTo(characterRoot["BubbleCameraTarget"], m.MapScaleBubble);
					moscow.Camera.IsScalingSlow = true;
					m.Camera.FlyingToViewTargetSpeed = 30f;
					yield return WaitForMarker(map["MapBookAni"], "SpawnKoschei");

					m.Camera.UnlockDragging();
				}

				(characterRoot["CharacterBtn"] as Button).Enabled = false;
				IntroduceCharacter();
			}

			IEnumerator<object> WaitForMarker(Node ani, string marker)
			{
				while (!ani.HasAnimationPassedMarkerOrStopped(marker))
				{
					// Speed 0 freezes the animation while another dialog is on top; it resumes
					// when this map is top again and is forced back to 1 on exit.
					ani.AnimationSpeed = m.IsTopDialog() ? 1 : 0;
					yield return 0;
				}
				ani.AnimationSpeed = 1;
			}

			protected override void ShowIntroductionBubble()
			{
				base.ShowIntroductionBubble();
				moscow.UnlockBullets(BulletLockKey.MoscowBookPresentation);
				map.SafeEnabled("ResourcesPortButton", true);
				(characterRoot["CharacterBtn"] as Button).Enabled = true;
			}

			/// <summary>
			/// The reward is given by a coroutine rather than at once, so the camera and book
			/// animations can run first.
			/// </summary>
			protected override void HideCharacterAndGiveReward()
			{
				m.Root.Tasks.Add(DoneTask);
			}

			IEnumerator<object> DoneTask()
			{
				// The Done animation is optional; it is waited on only when the character has one.
				if (characterRoot.TryRunAnimation("Done"))
				{
					yield return characterRoot;
				}
				characterRoot.RunAnimation("Hide");
				yield return 0.2f;
				(m as Moscow).HideTip();
				m.ZoomAndFlyTo(map["MapBookAni"]["CameraTarget"], -1f);
				m.Camera.FlyingToViewTargetSpeed = 50f;
				characterRoot.MoveToForeground();
				yield return characterRoot["BookSpline"];
				map["MapBookAni"]["Pics"].RunAnimation("KoscheiNeedles");
				map["MapBookAni"]["MapBook02Group"].RunAnimation("Page");
				yield return 1.0f;
				// The marker is recorded as rewarded before resources drop, so the reward is tied
				// to this record.
				cityData.RewardedCollectibles.Add(GetDialogMarkerName());
				Resources reward = GetCfgRewardResources();
				(m as Moscow).DropResources(map["MapBookAni"]["DropResourcesHere"], reward, true);
				FireRewardCollectedEvent(reward);
				RewardDropped = true;

				// After a 2 second pause the book closes once this was the last collectible.
				if (((Moscow)m).AreAllCollectiblesCompleted())
				{
					yield return 2.0f;
					map["MapBookAni"].RunAnimation("Close");
				}

				// The camera jumps to a pending reward bullet 3 seconds later; the after-building
				// collectibles wait 4.
				if (((Moscow)m).rewardBullet != null)
				{
					yield return 3.0f;
					m.ZoomAndFlyTo(((Moscow)m).rewardBullet, immediately: true);
				}
			}
		}

		/// <summary>
		/// Shared base for the nine key-building collectibles; each subclass supplies only its
		/// texts, widget name and building id.
		/// </summary>
		abstract class AfterBuildingCollectible : Map.AfterBuildingCollectible
		{
			/// <summary>
			/// Seconds waited after the Hide animation before the camera flies to the book;
			/// subclasses may change it in their constructor.
			/// </summary>
			protected float DelayBeforeFlyingToBook = 0.2f;
			
			public AfterBuildingCollectible(Map owner, int kbId)
				: base(owner: owner, kbId: kbId, null, null, metadata: null, 10, false, null)
			{
			}
			protected override void HideCharacterAndGiveReward()
			{
				m.Root.Tasks.Add(DoneTask);
			}

			IEnumerator<object> DoneTask()
			{
				if (characterRoot.TryRunAnimation("Done"))
				{
					yield return characterRoot;
				}
				characterRoot.RunAnimation("Hide");
				// Unlike MoscowNeeds, this waits for the Hide animation to finish before the
				// delay.
				yield return characterRoot;
				yield return DelayBeforeFlyingToBook;
				(m as Moscow).HideTip();
				m.ZoomAndFlyTo(map["MapBookAni"]["CameraTarget"], -1f);
				m.Camera.FlyingToViewTargetSpeed = 50f;
				m.Camera.FlyingSpeedDampTime = 0.3f;
				characterRoot.MoveToForeground();
				yield return characterRoot["BookSpline"];

				// Example: "Level11-TheFrogMoons" becomes "TheFrogMoons", the Pics animation
				// played for that page; a name with no '-' is used whole.
				var aniMarkerName = GetCharacterRootWidgetName();
				var i = aniMarkerName.IndexOf('-');
				if (i >= 0)
				{
					aniMarkerName = aniMarkerName.Substring(i + 1);
				}
				map["MapBookAni"]["Pics"].RunAnimation(aniMarkerName);
				map["MapBookAni"]["MapBook02Group"].RunAnimation("Page");

				// A shorter pause here than the 1 second in MoscowNeeds before the reward is
				// recorded and dropped.
				yield return 0.5f;
				cityData.RewardedCollectibles.Add(GetDialogMarkerName());
				Resources reward = GetCfgRewardResources();
				(m as Moscow).DropResources(map["MapBookAni"]["DropResourcesHere"], reward, true);

				FireRewardCollectedEvent(reward);

				RewardDropped = true;

				if (((Moscow)m).AreAllCollectiblesCompleted())
				{
					yield return 2.0f;
					map["MapBookAni"].RunAnimation("Close");
				}

				if (((Moscow)m).rewardBullet != null)
				{
					yield return 4.0f;
					m.ZoomAndFlyTo(((Moscow)m).rewardBullet, immediately: true);
				}

			}
		}
		
		class MoscowMoons : AfterBuildingCollectible
		{
			/// <summary>
			/// Passed to the base as kbId, the key building after which this collectible appears.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;
			
			protected override string GetCharacterRootWidgetName() => "Level11-TheFrogMoons";

			protected override string GetInitialString() => "[6719]Moscow: The Frog asks for Moons at level 11";

			protected override string GetGoalString() => "[6720]Moscow: collect all Moons";

			public MoscowMoons(Map owner)
				: base(owner, kbId: AppearsAfterKeyBuildingId)
			{
			}
		}
		
		class MoscowDresses : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;
			
			protected override string GetCharacterRootWidgetName() => "Level21-MerchantDresses";

			protected override string GetInitialString() => "[6721]Moscow: Merchant asks for Dresses at level 21";

			protected override string GetGoalString() => "[6722]Moscow: collect all Dresses";

			public MoscowDresses(Map owner)
				: base(owner, kbId: AppearsAfterKeyBuildingId)
			{
			}
		}
		
		class MoscowEggs : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;
			
			protected override string GetCharacterRootWidgetName() => "Level31-KoscheiEggs";

			protected override string GetInitialString() => "[6723]Moscow: Koschei asks for Eggs at level 31";

			protected override string GetGoalString() => "[6724]Moscow: collect all Eggs";

			public MoscowEggs(Map owner)
				: base(owner, kbId: AppearsAfterKeyBuildingId)
			{
			}
		}
		
		class MoscowShawls : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;
			
			protected override string GetCharacterRootWidgetName() => "Level51-MerchantShawls";

			protected override string GetInitialString() => "[6725]Moscow: Merchant asks for Shawls at level 51";

			protected override string GetGoalString() => "[6726]Moscow: collect all Shawls";

			public MoscowShawls(Map owner)
				: base(owner, kbId: AppearsAfterKeyBuildingId)
			{
			}
		}
		
		class MoscowSpools : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;
			
			protected override string GetCharacterRootWidgetName() => "Level61-TheFrogSpools";

			protected override string GetInitialString() => "[6727]Moscow: The Frog asks for Spools at level 61";

			protected override string GetGoalString() => "[6728]Moscow: collect all Spools";

			public MoscowSpools(Map owner)
				: base(owner, kbId: AppearsAfterKeyBuildingId)
			{
			}
		}
		
		class MoscowDucks : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;
			
			protected override string GetCharacterRootWidgetName() => "Level71-KoscheiDucks";

			protected override string GetInitialString() => "[6729]Moscow: Koschei asks for Ducks at level 71";

			protected override string GetGoalString() => "[6730]Moscow: collect all Ducks";

			public MoscowDucks(Map owner)
				: base(owner, kbId: AppearsAfterKeyBuildingId)
			{
			}
		}
		
		class MoscowMortarPestles : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;
			
			protected override string GetCharacterRootWidgetName() => "Level91-BabaYagaMortarPestles";

			protected override string GetInitialString() => "[6731]Moscow: Baba Yaga asks for Mortar Pestles at level 91";

			protected override string GetGoalString() => "[6732]Moscow: collect all Mortar And Pestles";

			public MoscowMortarPestles(Map owner)
				: base(owner, kbId: AppearsAfterKeyBuildingId)
			{
			}
		}
		
		class MoscowFeathers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;
			
			protected override string GetCharacterRootWidgetName() => "Level101-MerchantFeathers";

			protected override string GetInitialString() => "[6733]Moscow: Merchant asks for Feathers at level 101";

			protected override string GetGoalString() => "[6734]Moscow: collect all feathers";

			public MoscowFeathers(Map owner)
				: base(owner, kbId: AppearsAfterKeyBuildingId)
			{
			}
		}
		
		class MoscowIronChests : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;
			
			protected override string GetCharacterRootWidgetName() => "Level111-KoscheiIronChests";

			protected override string GetInitialString() => "[6735]Moscow: Koschei asks for Iron Chests at level 111";

			protected override string GetGoalString() => "[6736]Moscow: collect all Iron Chests";

			public MoscowIronChests(Map owner)
				: base(owner, kbId: AppearsAfterKeyBuildingId)
			{
				// Set after the base constructor runs, so this collectible waits 0.7 seconds
				// instead of 0.2 before flying to the book.
				DelayBeforeFlyingToBook = 0.7f;
			}
		}
	}
}
