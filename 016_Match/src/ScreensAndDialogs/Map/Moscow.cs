/*
 * Sets up the Moscow city map: its offers and spots, a breakable wall that holds back uncompleted
 * bullets while exactly three levels are recorded, and ten collectible characters whose rewards
 * are shown in an animated map book. While bullets are initialized on the wall path, the previous
 * and current bullets are saved; when the next one is unhidden, BulletUnhidden moves the avatar's
 * jump start and later shows a helper message. SetupArrival decides whether the book is visible,
 * and the first collectible and CreateCollectibles both read that flag. Finishing a collectible
 * queues a coroutine that flies the camera to the book, turns to the character's page and drops
 * the reward resources, while Update retires the book tip once every collectible is done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.ScreensAndDialogs.DailyRewards;
using Match.ScreensAndDialogs.MapBookTimedOffers;
using Match.ScreensAndDialogs.MapHelperMessages;
using Sam;

namespace Match.ScreensAndDialogs.Map
{
	public class Moscow : Map
	{
		/// <summary>
		/// True while the wall is intact on the three-level path; it is ORed into
		/// AreUncompletedBulletsShouldBeHidden and cleared only when the Break animation stops.
		/// </summary>
		bool bulletsLockedByMoscowWall;
		/// <summary>
		/// Saved at index 2 and index 3 on the wall path; BulletUnhidden acts only when the
		/// unhidden widget is the saved next bullet and a previous bullet was saved.
		/// </summary>
		Widget savedPrevBullet;
		Widget savedNextBullet;
		/// <summary>
		/// Set by SetupArrival when the base arrival returns false; the MoscowNeeds constructor and
		/// CreateCollectibles read it, so it counts only if SetupArrival has already run.
		/// </summary>
		bool bookVisible;
		bool tipShown;
		/// <summary>
		/// Latches once all collectibles are complete, after which ShowTip does nothing and Update
		/// stops checking completion.
		/// </summary>
		bool tipDisabled;

		public class Events : CityEvents
		{
			/// <summary>
			/// Runs the base events first, then casts to Moscow to reach its private wall setup.
			/// </summary>
			public override void CreateEvents()
			{
				base.CreateEvents();
				((Moscow)m).CreateMoscowEvents();
			}

			protected override void CreateGenericEvents()
			{
				this.AddOffer(12, "Level12Offer", "100000D", "100C");
				this.AddOffer(107, "Level107Offer", "175000H,2GG", "300C");
				this.AddSpot(48, "Level48-Spot", "Level46_PlaneAni", "150000B");
				this.AddSpot(89, "Level89Spot", "Level84_ChopperAni", "140000B,3GG");
			}
		}

		void CreateMoscowEvents()
		{
			CreateBreakableWallAfterLevel14();
		}

		void CreateBreakableWallAfterLevel14()
		{
			var bricks = Root["BricksAni"];
			// Number of level entries recorded for this city, which selects the wall state below.
			var info = (cityData.Levels.Count);
			// Wall path: no advanced branch and exactly three levels, so the wall stands until the
			// gold reward. With Count 2 the wall idles and is culled; with Count 4 the bricks are
			// removed.
			if (progressAdvancedBranch == -1 && info == 3) {
				bulletsLockedByMoscowWall = true;
				bricks.RunAnimation("Idle");
				// The stop handler is attached only after Break starts, so bullets are unlocked
				// when the break animation finishes, not when the reward arrives.
				OnAfterGoldReward += () =>
				{
					bricks.RunAnimation("Break");
					bricks.AnimationStopped += () =>
					{
						bulletsLockedByMoscowWall = false;
						// Reveals the bullets that the wall was holding back now that the lock is
						// gone.
						ShowUncompleteBulletsIfNecessary(false);
					};
				};
			} else {
				if (info < 3) {
					bricks.RunAnimation("Idle");
					AttachViewCuller(bricks, 200);
				} else {
					// More than three levels: the wall is already broken, so its node is unlinked
					// from the scene.
					bricks.Unlink();
				}
			}
		}

		protected override bool AreUncompletedBulletsShouldBeHidden()
		{
			return base.AreUncompletedBulletsShouldBeHidden() || bulletsLockedByMoscowWall;
		}

		protected override void InitPreviousBullet(Widget button, int index)
		{
			base.InitPreviousBullet(button, index);
			// On the wall path the bullet at index 2 plays Current and is kept so its avatar can
			// be handed over in BulletUnhidden.
			if (index == 2) {
				var info = (cityData.Levels.Count);
				if (progressAdvancedBranch == -1 && info == 3) {
					button["BulletGroup"].RunAnimation("Current");
					savedPrevBullet = button;
				}
			}
		}

		protected override void InitCurrentBullet(Widget button, int index, bool isNewLevelUnlocked)
		{
			base.InitCurrentBullet(button, index, isNewLevelUnlocked);
			if (index == 3) {
				var info = (cityData.Levels.Count);
				if (progressAdvancedBranch == -1 && info == 3) {
					// The avatar on the index 3 bullet stays hidden until BulletUnhidden moves it
					// over from the previous bullet.
					button["FbAvatar"].Visible = false;
					savedNextBullet = button;
				}
			}
		}

		protected override void BulletUnhidden(Widget w)
		{
			if (w == savedNextBullet && savedPrevBullet != null) {
				savedNextBullet["FbAvatar"].Visible = true;
				savedPrevBullet["FbAvatar"].Visible = false;
				var nextBulletSpline = savedNextBullet.Find<SplinePoint>("SplinePointJumpStart");
				var curBulletAvatar = savedPrevBullet["AvatarContainer"];
				// Converts the previous avatar's position into the spline parent's space and
				// divides it by that parent's size, giving a position relative to the parent: a
				// transformed (100, 50) in a 200 by 100 parent becomes (0.5, 0.5).
				nextBulletSpline.Position = curBulletAvatar.Parent.AsWidget.CalcTransitionToSpaceOf(nextBulletSpline.Parent.AsWidget).TransformVector(curBulletAvatar.Position) / nextBulletSpline.Parent.AsWidget.Size;
				// The two bullet containers are reordered among their siblings only when they
				// share a grandparent.
				if (savedPrevBullet.Parent.Parent == savedNextBullet.Parent.Parent)
					savedNextBullet.Parent.InsertBefore(savedPrevBullet.Parent);
				// After 2.5 seconds the message appears only if popups can show at that moment;
				// otherwise it is skipped.
				tasks.Add(Toolbox.Timer(2.5f, () =>
				{
					if (CanShowPopups())
						childDialog = new MapHelperMessage("[6863]You've found the new game element - Breakable Walls! Play next level to see it!".Localize(), Sam.Animation.IdleSmiling,
							SuppressCarnival, city == City.LasVegas);
				}));
			}
		}

		protected override void ArrivalAnimationBegun()
		{
			map["Tanker"].Visible = false;
		}

		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// The arrival starts from a fixed point with zero tangent angle and weight; the end
			// point keeps its position and only its tangent angle is zeroed.
			startPoint.Position = new Vector2(5.4f, 5);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		protected override void CreateCollectibles()
		{
			// The instances are not stored here. The book is set to Closed afterwards only when it
			// was made visible and every collectible is already complete.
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
			if (bookVisible && AreAllCollectiblesCompleted())
				map["MapBookAni"].RunAnimation("Closed");
		}

		protected override bool SetupArrival()
		{
			// A false base result starts the book in its loop and marks it visible; the BtnMapBook
			// click handler is attached in both cases.
			bool passed = base.SetupArrival();
			if (!passed) {
				map["MapBookAni"].RunAnimation("StartLoop");
				bookVisible = true;
			}
			map["BtnMapBook"].DraggableClicked(ShowTip);
			return passed;
		}

		void ShowTip()
		{
			if (!tipDisabled) {
				Widget tip = map["MapBookAni/Tip"];
				// Each click toggles the tip. The text is refreshed only when the tip is shown,
				// for example "3 of 10" when three basic collectibles are completed.
				tipShown = !tipShown;
				tip.RunAnimation(tipShown ? "Show" : "Hide");
				if (tipShown) tip["Description"].Text = "[6870]{0} of 10 fairy heroes has been helped.".Localize(basicCollectibles.Count(c => c.Completed));
			}
		}

		void HideTip()
		{
			// Guards against playing Hide on a tip that is already hidden.
			if (tipShown) {
				map["MapBookAni/Tip"].RunAnimation("Hide");
				tipShown = false;
			}
		}

		protected override void Update(float dt)
		{
			base.Update(dt);
			// Once every collectible is complete, the tip is closed and disabled for the rest of
			// this map's life, and the short-circuit skips the completion check on later frames.
			if (!tipDisabled && AreAllCollectiblesCompleted()) {
				HideTip();
				tipDisabled = true;
			}
		}

		/// <summary>
		/// The first Moscow character. It derives from ExtendedCollectible rather than the
		/// key-building base and can open with a fly-through of the map book.
		/// </summary>
		class MoscowNeeds : ExtendedCollectible
		{
			Moscow moscow;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level01-KoscheiNeedles";
			}

			protected override string GetInitialString()
			{
				return "[6717]Moscow: Koschei asks for Needles at level 1";
			}

			protected override string GetGoalString()
			{
				return "[6718]Moscow: collect all needs";
			}

			public MoscowNeeds(Moscow owner)
				: base(owner, owner.cityData.Levels.Count > 0 || owner.bookVisible)
			{
				moscow = owner;
				// For an unread status, the resources port is disabled and bullets are locked
				// under MoscowBookPresentation; ShowIntroductionBubble undoes both, so they stay
				// locked until the introduction reaches the bubble.
				if (status == Status.Unread) {
					map.SafeEnabled("ResourcesPortButton", false);
					moscow.LockBullets(BulletLockKey.MoscowBookPresentation);
					m.tasks.Add(IntroduceTask());
				}
			}

			IEnumerator<object> IntroduceTask()
			{
				// Polls once a second until this is the top dialog and no camera move is running.
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.camera != null);
				if (!m.closing) {
					// The fly-through runs only when the book is not visible yet and ArrivalAni
					// exists; otherwise the character is introduced directly.
					if (!moscow.bookVisible && map.TryFindNode("ArrivalAni") != null) {
						// take the camera from the player
						moscow.dragging = false;
						moscow.viewSpeed = Vector2.Zero;
						m.lockDragging = true;

						// fly through the book, showing the animation and then close it again
						m.ZoomAndFlyTo(map["MapBookAni"]["CameraTarget"], -1f, false);
						m.flyingToViewTargetSpeed = 30;
						// The arrival animation fades over 0.5 seconds before the book's Show
						// animation plays, then the task waits for the StartLoop marker.
						yield return Toolbox.FadeOut(map["ArrivalAni"], 0.5f);
						map["MapBookAni"].RunAnimation("Show");
						yield return WaitForMarker(map["MapBookAni"], "StartLoop");

						m.ZoomAndFlyTo(characterRoot["BubbleCameraTarget"], m.MapScaleBubble, false);
						moscow.isScalingSlow = true;
						m.flyingToViewTargetSpeed = 30;
						yield return WaitForMarker(map["MapBookAni"], "SpawnKoschei");

						m.lockDragging = false;
					}
					(characterRoot["CharacterBtn"] as Button).Enabled = false;
					IntroduceCharacter();
				}
			}

			IEnumerator<object> WaitForMarker(Node ani, string marker)
			{
				// Each frame, holds the animation at speed 0 while another dialog is on top, and
				// restores speed 1 once the marker is passed or the animation stops.
				while (!Toolbox.HasAnimationPassedMarkerOrStopped(ani, marker)) {
					ani.AnimationSpeed = m.IsTopDialog() ? 1 : 0;
					yield return 0;
				}
				ani.AnimationSpeed = 1;
			}

			protected override void ShowIntroductionBubble()
			{
				base.ShowIntroductionBubble();
				// Releases the lock taken in the constructor under the same key.
				moscow.UnlockBullets(BulletLockKey.MoscowBookPresentation);
				map.SafeEnabled("ResourcesPortButton", true);
				(characterRoot["CharacterBtn"] as Button).Enabled = true;
			}

			protected override void HideCharacterAndGiveReward()
			{
				m.tasks.Add(DoneTask());
			}

			IEnumerator<object> DoneTask()
			{
				// Plays Done if the character has it and waits for it to end, then hides the
				// character and waits 0.2 seconds before flying to the book.
				if (characterRoot.TryRunAnimation("Done")) {
					yield return characterRoot;
				}
				characterRoot.RunAnimation("Hide");
				yield return 0.2f;
				(m as Moscow).HideTip();
				m.ZoomAndFlyTo(map["MapBookAni"]["CameraTarget"], -1f, false);
				m.flyingToViewTargetSpeed = 50;
				characterRoot.MoveToForeground();
				// Waits while the character follows its BookSpline, then turns to the
				// KoscheiNeedles page.
				yield return characterRoot["BookSpline"];
				map["MapBookAni"]["Pics"].RunAnimation("KoscheiNeedles");
				map["MapBookAni"]["MapBook02Group"].RunAnimation("Page");
				yield return 1f;
				// The collectible is recorded as rewarded before its resources are dropped at the
				// book.
				cityData.RewardedCollectibles.Add(GetDialogMarkerName());
				var reward = GetCfgRewardResources();
				(m as Moscow).DropResources(map["MapBookAni"]["DropResourcesHere"], reward, true);
				// After the last collectible the book closes 2 seconds later, and when a reward
				// bullet is set the camera flies to it 3 seconds later.
				if (((Moscow)m).AreAllCollectiblesCompleted()) {
					yield return 2.0f;
					map["MapBookAni"].RunAnimation("Close");
				}
				if (((Moscow)m).rewardBullet != null) {
					yield return 3.0f;
					m.ZoomAndFlyTo(((Moscow)m).rewardBullet, -1f, false);
				}
			}
		}

		/// <summary>
		/// Shares the base class's name, so the Moscow collectibles below resolve to this version
		/// and get the book reward sequence.
		/// </summary>
		abstract class AfterBuildingCollectible : Map.AfterBuildingCollectible
		{
			/// <summary>
			/// Pause between the character hiding and the camera flying to the book;
			/// MoscowIronChests raises it to 0.7.
			/// </summary>
			protected float DelayBeforeFlyingToBook = 0.2f;

			public AfterBuildingCollectible(Map owner, int kbId)
				: base(owner, kbId)
			{ }

			protected override void HideCharacterAndGiveReward()
			{
				m.tasks.Add(DoneTask());
			}

			IEnumerator<object> DoneTask()
			{
				if (characterRoot.TryRunAnimation("Done")) {
					yield return characterRoot;
				}
				characterRoot.RunAnimation("Hide");
				// Unlike MoscowNeeds, this sequence waits for the Hide animation before the delay.
				yield return characterRoot;
				yield return DelayBeforeFlyingToBook;
				(m as Moscow).HideTip();
				m.ZoomAndFlyTo(map["MapBookAni"]["CameraTarget"], -1f, false);
				m.flyingToViewTargetSpeed = 50;
				m.flyingSpeedDampTime = 0.3f;
				characterRoot.MoveToForeground();
				yield return characterRoot["BookSpline"];
				// The page name is the widget name after its first dash: "Level11-TheFrogMoons"
				// gives "TheFrogMoons", and a name without a dash is used whole.
				var charPageName = GetCharacterRootWidgetName();
				var pos = charPageName.IndexOf('-');
				if (pos >= 0)
					charPageName = charPageName.Substring(pos + 1);
				map["MapBookAni"]["Pics"].RunAnimation(charPageName);
				map["MapBookAni"]["MapBook02Group"].RunAnimation("Page");
				yield return 0.5f;
				cityData.RewardedCollectibles.Add(GetDialogMarkerName());
				var reward = GetCfgRewardResources();
				(m as Moscow).DropResources(map["MapBookAni"]["DropResourcesHere"], reward, true);

				if (((Moscow)m).AreAllCollectiblesCompleted()) {
					yield return 2.0f;
					map["MapBookAni"].RunAnimation("Close");
				}
				if (((Moscow)m).rewardBullet != null) {
					// Waits 4 seconds here, against 3 in MoscowNeeds, before flying to the reward
					// bullet.
					yield return 4.0f;
					m.ZoomAndFlyTo(((Moscow)m).rewardBullet, -1f, false);
				}
			}
		}

		class MoscowMoons : AfterBuildingCollectible
		{
			/// <summary>
			/// Key building ids passed to the base across the nine classes here are 0, 1, 2, 4, 5,
			/// 6, 8, 9 and 10.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-TheFrogMoons";
			}

			protected override string GetInitialString()
			{
				return "[6719]Moscow: The Frog asks for Moons at level 11";
			}

			protected override string GetGoalString()
			{
				return "[6720]Moscow: collect all Moons";
			}

			public MoscowMoons(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{ }
		}

		class MoscowDresses : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-MerchantDresses";
			}

			protected override string GetInitialString()
			{
				return "[6721]Moscow: Merchant asks for Dresses at level 21";
			}

			protected override string GetGoalString()
			{
				return "[6722]Moscow: collect all Dresses";
			}

			public MoscowDresses(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{ }
		}

		class MoscowEggs : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-KoscheiEggs";
			}

			protected override string GetInitialString()
			{
				return "[6723]Moscow: Koschei asks for Eggs at level 31";
			}

			protected override string GetGoalString()
			{
				return "[6724]Moscow: collect all Eggs";
			}

			public MoscowEggs(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{ }
		}

		class MoscowShawls : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-MerchantShawls";
			}

			protected override string GetInitialString()
			{
				return "[6725]Moscow: Merchant asks for Shawls at level 51";
			}

			protected override string GetGoalString()
			{
				return "[6726]Moscow: collect all Shawls";
			}

			public MoscowShawls(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{ }
		}

		class MoscowSpools : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-TheFrogSpools";
			}

			protected override string GetInitialString()
			{
				return "[6727]Moscow: The Frog asks for Spools at level 61";
			}

			protected override string GetGoalString()
			{
				return "[6728]Moscow: collect all Spools";
			}

			public MoscowSpools(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{ }
		}

		class MoscowDucks : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-KoscheiDucks";
			}

			protected override string GetInitialString()
			{
				return "[6729]Moscow: Koschei asks for Ducks at level 71";
			}

			protected override string GetGoalString()
			{
				return "[6730]Moscow: collect all Ducks";
			}

			public MoscowDucks(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{ }
		}

		class MoscowMortarPestles : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-BabaYagaMortarPestles";
			}

			protected override string GetInitialString()
			{
				return "[6731]Moscow: Baba Yaga asks for Mortar Pestles at level 91";
			}

			protected override string GetGoalString()
			{
				return "[6732]Moscow: collect all Mortar And Pestles";
			}

			public MoscowMortarPestles(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{ }
		}

		class MoscowFeathers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-MerchantFeathers";
			}

			protected override string GetInitialString()
			{
				return "[6733]Moscow: Merchant asks for Feathers at level 101";
			}

			protected override string GetGoalString()
			{
				return "[6734]Moscow: collect all feathers";
			}

			public MoscowFeathers(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{ }
		}

		class MoscowIronChests : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-KoscheiIronChests";
			}

			protected override string GetInitialString()
			{
				return "[6735]Moscow: Koschei asks for Iron Chests at level 111";
			}

			protected override string GetGoalString()
			{
				return "[6736]Moscow: collect all Iron Chests";
			}

			public MoscowIronChests(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
				// A longer pause than the 0.2 default before the flight to the book.
				DelayBeforeFlyingToBook = 0.7f;
			}
		}
	}
}
