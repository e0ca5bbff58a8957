/*
 * Defines the Sydney map, which builds its six collectibles, plays a first-visit arrival cutscene
 * and changes what happens after key-building construction and after each level. On first entry
 * SetupArrival grants 500 tech resources and starts SydneyArrivalTask. That task waits for the
 * arrival animation, marks key building 0 as built, shows FtueSam (and the avatar picker when new
 * avatars are enabled), then runs the base after-building task and lands the avatar on the first
 * bullet. The public CollectibleIsBeingAnimated flag is set while some collectible intros run and
 * is read by CanPlayLevel, so no level starts during an intro.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Avatars;
using Match.Bullets;
using TravelMatch.Types.CustomWidgets;

namespace Match.ScreensAndDialogs.Map
{
	public class SydneyNew : Map
	{
		/// <summary>
		/// Dialog that runs the FTUEType animation chosen by ftueType. For Def it closes on the
		/// first click anywhere through MainTask; for the other types only the FrameGroup button
		/// closes it.
		/// </summary>
		public class FtueSam : Dialog
		{
			public enum FtueType
			{
				Def,
				Avatars,
				AvatarsFTUE
			}

			public FtueSam(FtueType ftueType) : base("Shell/UiScenes/FTUESam", "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None)
			{
				Root.RunAnimation(ftueType, "FTUEType");
				if (ftueType == FtueType.Def)
				{
					Root.Tasks.Add(MainTask);
					return;
				}
				Widget widget = Root.Find<Button>("FrameGroup");
				widget.Clicked += Close;
			}

			/// <summary>
			/// Yields Root before waiting for a click, so the click wait starts only after the task
			/// system has finished waiting on the dialog root.
			/// </summary>
			private IEnumerator<object> MainTask()
			{
				yield return Root;
				yield return Dialog.WaitClickTask(Root, default(float?));
				Close();
			}
		}

		/// <summary>
		/// Collectible whose first-time intro is queued from the owner's LevelCompleted event
		/// rather than by a key building.
		/// </summary>
		private class SydneyNewLenses : Map.ExtendedCollectible
		{
			#region Properties

			protected override string GetInitialString()
				=> "[18748]SydneyNew:FTUE_12_2019 Lou asks for lenses at level 1";

			#endregion

			/// <summary>
			/// The second base argument is true once the city has at least three level records.
			/// SydneyNew raises LevelCompleted only for won levels, so the intro is queued when
			/// level index 2 is won as a top level.
			/// </summary>
			public SydneyNewLenses(Map owner)
				: base(owner, owner.cityData.Levels.Count >= 3, 0, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["SydneyNewLenses"], 3, true, null)
			{
				m.LevelCompleted += payload =>
				{
					if (payload.Level == 2 && payload.IsTopLevel)
					{
						owner.Root.Tasks.Add(ShowCharacterFirstTimeTask);
					}
				};
			}

			#region Methods

			/// <summary>
			/// Hides the character until the map is the top dialog with no child dialog, then flies
			/// to it, shows it and its bubble, waits for a click, closes the bubble and flies to
			/// bullet 3. CollectibleIsBeingAnimated and the disabled CharacterBtn block play and
			/// re-entry until the very end.
			/// </summary>
			protected override IEnumerator<object> ShowCharacterFirstTimeTask()
			{
				var sydney = (SydneyNew)m;
				sydney.CollectibleIsBeingAnimated = true;

				characterRoot.DefaultAnimation.IsRunning = false;
				characterRoot.Visible = false;

				// Polls every frame so the intro never plays underneath another dialog.
				while (!m.IsTopDialog() || (m.ChildDialog != null))
				{
					yield return null;
				}

				characterRoot.Visible = true;

				m.ZoomAndFlyTo(characterRoot, -1, false, false, true);
				characterRoot.RunAnimation("Show", null);
				Root["CharacterBtn"].Enabled = false;
				yield return 1.5f;

				var xbutton = characterRoot.TryFind<Button>("BubbleXRed");
				xbutton.EnableMask = BitSet32.Full;
				ReintroduceCharacter();
				yield return 0.5f;

				yield return Dialog.WaitClickTask(m.Root, default(float?));

				characterRoot.Tasks.Add(CloseCharacterButtonTask(characterRoot));

				if (bubbleVisible)
				{
					ToggleBubble();
				}

				// Dragging is locked so the user cannot pull the camera away mid-flight; it is
				// unlocked only once IsCameraFlyingToViewTarget turns false.
				m.Camera.LockDragging();
				m.ZoomAndFlyTo(m.BulletsController[3].Button, -1, false, false, true);

				yield return Lime.Task.WaitWhile(() => m.IsCameraFlyingToViewTarget);

				m.Camera.UnlockDragging();

				sydney.CollectibleIsBeingAnimated = false;
				Root["CharacterBtn"].Enabled = true;
			}

			/// <summary>
			/// Plays Press on BubbleXRed, waits on the button, then plays Release. Callers add it
			/// as a separate task on characterRoot so their own sequence continues without waiting.
			/// </summary>
			internal static IEnumerator<object> CloseCharacterButtonTask(Widget characterRoot)
			{
				var xbutton = characterRoot["BubbleXRed"];
				xbutton.RunAnimation("Press", null);
				yield return xbutton;
				xbutton.RunAnimation("Release", null);
			}

			#endregion

		}

		/// <summary>
		/// Appears after key building 1; the third base argument here and in the other Sydney
		/// collectibles is ten times the building id (1 gives 10, 11 gives 110).
		/// </summary>
		private class SydneyNewCrocodileEggs : Map.AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			public SydneyNewCrocodileEggs(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, 10, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["SydneyNewCrocodileEggs"], 5, true, null)
			{
			}

			#region Methods

			protected override IEnumerator<object> ShowCharacterFirstTimeTask()
			{
				var sydney = (SydneyNew)m;
				sydney.CollectibleIsBeingAnimated = true;

				Root["CharacterBtn"].Enabled = false;

				// Runs the base intro to completion before the extra click, bubble and camera
				// steps that follow.
				yield return base.ShowCharacterFirstTimeTask();

				yield return 0.5f;

				yield return Dialog.WaitClickTask(m.Root, default(float?));

				characterRoot.Tasks.Add(CloseCharacterButtonTask(characterRoot));

				if (bubbleVisible)
				{
					ToggleBubble();
				}

				m.Camera.LockDragging();
				// Unlike the lenses, the camera targets the bullet at baseLevel rather than a
				// fixed index.
				m.ZoomAndFlyTo(m.BulletsController[baseLevel].Button, -1, false, false, true);

				while (m.IsCameraFlyingToViewTarget)
				{
					yield return null;
				}

				m.Camera.UnlockDragging();

				// Recorded on the map so other code can tell the eggs intro has finished.
				sydney.CrocodileEggsShown = true;
				sydney.CollectibleIsBeingAnimated = false;
				Root["CharacterBtn"].Enabled = true;
			}

			internal static IEnumerator<object> CloseCharacterButtonTask(Widget characterRoot)
			{
				var xbutton = characterRoot["BubbleXRed"];
				xbutton.RunAnimation("Press", null);
				yield return xbutton;
				xbutton.RunAnimation("Release", null);
			}

			#endregion

		}

		/// <summary>
		/// Appears after key building 2; its intro wraps the base intro, adds one second, then sets
		/// LittleWombatsShown and clears the animation flag.
		/// </summary>
		private class SydneyNewLittleWombats : Map.AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			public SydneyNewLittleWombats(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, 20, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["SydneyNewLittleWombats"], 6, true, null)
			{
			}

			#region Methods

			protected override IEnumerator<object> ShowCharacterFirstTimeTask()
			{
				var sydney = (SydneyNew)m;
				sydney.CollectibleIsBeingAnimated = true;

				var __1 = base.ShowCharacterFirstTimeTask();

				while (__1.MoveNext())
				{
					yield return __1;
				}

				yield return 1.0f;

				sydney.LittleWombatsShown = true;
				sydney.CollectibleIsBeingAnimated = false;
			}

			#endregion

		}

		/// <summary>
		/// This and the next two collectibles use the base intro unchanged and differ only in
		/// building id, offset and config key.
		/// </summary>
		private class SydneyNewSausages : Map.AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;

			public SydneyNewSausages(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, 50, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["SydneyNewSausages"], 10, true, null)
			{
			}
		}

		private class SydneyNewSurfboards : Map.AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			public SydneyNewSurfboards(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, 90, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["SydneyNewSurfboards"], 10, true, null)
			{
			}
		}

		private class SydneyNewRareButterflies : Map.AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 11;

			public SydneyNewRareButterflies(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, 110, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["SydneyNewRareButterflies"], 10, true, null)
			{
			}
		}

		public enum SydneyArrivalType
		{
			Current,
			ImprovedKB0,
			WithoutKB0
		}

		public enum SydneyHHBehavior
		{
			Default,
			FreeHH1,
			FreeHH2,
		}

		/// <summary>
		/// Set to true by the lenses, crocodile eggs and wombats intros while they run;
		/// CanPlayLevel refuses levels while it is set.
		/// </summary>
		public bool CollectibleIsBeingAnimated;
		public bool LittleWombatsShown;
		public bool CrocodileEggsShown;

		/// <summary>
		/// Returns early if the base setup left the map invalid. It then starts the sea animation,
		/// moves the sign texts to layer 3 and the gull group to layer 5, and shows or hides the
		/// global goals group according to ShouldSuppressPassports.
		/// </summary>
		protected override IEnumerator<object> SetupControlsAsync()
		{
			yield return base.SetupControlsAsync();

			if (IsInvalid) { yield break; }

			map["Sea"].RunAnimation("Start", null);

			foreach (var h in map["SignText"].Nodes.OfType<RichText>())
			{
				h.Layer = 3;
			}

			Root["Gull05GroupGroup"].Layer = 5;

			Root["GlobalGoalsGroup"].RunAnimation(
				The.Progress.ShouldSuppressPassports() ? "Hidden" : "Shown",
				null);
		}

		/// <summary>
		/// The instances are not kept here; the lenses constructor attaches itself to this map's
		/// LevelCompleted event.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new SydneyNewLenses(this);
			new SydneyNewCrocodileEggs(this);
			new SydneyNewLittleWombats(this);
			new SydneyNewSausages(this);
			new SydneyNewSurfboards(this);
			new SydneyNewRareButterflies(this);
		}

		#region Methods

		/// <summary>
		/// For building 0 this first plays PirsOn and parks the avatar far away. For every building
		/// it then runs the base task, waits a second and plays the jump. While the city has fewer
		/// levels than NewSydneyAutoPlayNumLevels it also opens the prelevel for level
		/// buildingId*10, so building 3 opens level 30.
		/// </summary>
		protected override IEnumerator<object> AfterKeyBuildingConstructedTask(int buildingId, bool allKeyBuildingsBuilt)
		{
			doNotLockBulletsOnDragWorkaroundForSydneyArrival = true;

			if (buildingId == 0)
			{
				var arrivalAni = map["ArrivalAni"];
				bool busy = true;
				// The Loop marker's action clears busy, so the loop below waits exactly until
				// PirsOn reaches Loop.
				arrivalAni.DefaultAnimation.Markers["Loop"].CustomAction = () =>
				{
					busy = false;
				};
				arrivalAni.RunAnimation("PirsOn", null);
				while (busy)
				{
					yield return 0;
				}
				// Removes the action so later passes over the Loop marker no longer touch this
				// closure.
				arrivalAni.DefaultAnimation.Markers["Loop"].CustomAction = null;
				// The lazy avatar frame is loaded before animating it, since its content may not
				// exist yet.
				FirstBulletButton.Find<LazyFrame>("FbAvatar").EnsureLoaded();
				FirstBulletButton["FbAvatar"].RunAnimation("StayFar");
			}

			yield return base.AfterKeyBuildingConstructedTask(buildingId, allKeyBuildingsBuilt);

			yield return 1f;
			FirstBulletButton.Find<LazyFrame>("FbAvatar").EnsureLoaded();
			FirstBulletButton["FbAvatar"].RunAnimation("JumpFromBoatSydney");
			doNotLockBulletsOnDragWorkaroundForSydneyArrival = false;

			if (cityData.Levels.Count < The.Config.NewSydneyAutoPlayNumLevels)
			{
				Root.Tasks.Add(AutoOpenPrelevelTask(buildingId * 10));
			}
		}

		/// <summary>
		/// Returns true only when the arrival cutscene starts now. Advance(0f) runs
		/// SydneyArrivalTask up to its first yield immediately. On later visits it just loops
		/// ArrivalAni and returns false.
		/// </summary>
		protected override bool SetupArrival()
		{
			if (!cityData.ArrivalShown)
			{
				cityData.TechResources += 500;
				RefreshMoneyAndResources(true);
				Root.Tasks.Add(SydneyArrivalTask()).Advance(0f);

				return true;
			}
			map["ArrivalAni"].RunAnimation("Loop", null);

			return false;
		}

		private IEnumerator<object> SydneyArrivalTask()
		{
			bool busy = true;
			var arrivalAni = map["ArrivalAni"];

			FirstBulletButton["FbAvatar"].RunAnimation("StayFar");

			StartAnimatedSequence(arrivalAni, () =>
			{
				busy = false;
			}, "PirsOfFfully");

			// Yields one frame before polling busy.
			yield return null;
			while (busy)
			{
				yield return null;
			}

			// KeyBuildings may still be empty on a first visit, so entry 0 is either overwritten
			// or appended.
			if (cityData.KeyBuildings.Count > 0)
			{
				cityData.KeyBuildings[0] = true;
			}
			else
			{
				cityData.KeyBuildings.Add(true);
			}

			cityData.ArrivalShown = true;
			cityData.ArrivalShownTime = TimeServer.GetTime();

			doNotLockBulletsOnDragWorkaroundForSydneyArrival = true;

			if (The.Config.NewAvatarsEnabled)
			{
				AvatarLibraryHelper.MarkTutorialsAsShown();
			}

			var ftueDialog = new FtueSam(The.Config.NewAvatarsEnabled
				? FtueSam.FtueType.AvatarsFTUE
				: FtueSam.FtueType.Def);
			yield return ftueDialog.WaitForDisappear();

			if (The.Config.NewAvatarsEnabled)
			{
				var selectAvatarDialog = new Avatars.SelectAvatarDialog.SelectAvatarFTUEDialog();
				yield return selectAvatarDialog.WaitTillClosed();

				var decoration = BulletsController.Decorations.GetDecorationOfType<FBAvatarBulletsDecoration>();
				decoration?.Update();

				yield return selectAvatarDialog.WaitForDisappear();
			}

			// Calls the base implementation directly, so the PirsOn branch and the auto-open
			// prelevel step of this class's override are skipped during arrival.
			yield return base.AfterKeyBuildingConstructedTask(0, false);

			yield return 2f;
			var bulletAdd = FirstBulletButton.TryFind<Widget>("BulletAdd");
			if (bulletAdd != null)
			{
				bulletAdd.Visible = true;
			}
			FirstBulletButton["BulletGroup"].RunAnimation("Current");
			var avatar = FirstBulletButton["FbAvatar"];
			var marker = avatar.DefaultAnimation.Markers["JumpFromBoatSydney"];
			// Needs a Stop marker at or after the jump marker; otherwise First throws
			// InvalidOperationException.
			var targetFrameMarker = avatar.DefaultAnimation.Markers.First(m => m.Action == MarkerAction.Stop && marker.Frame <= m.Frame);
			FirstBulletButton["FbAvatar"].RunAnimation("JumpFromBoatSydney");
			// Speed is the marker gap divided by 2, so the jump always lasts 2 time units; a gap
			// of 1 gives speed 0.5.
			FirstBulletButton["FbAvatar"].AnimationSpeed = (float)(targetFrameMarker.Time - marker.Time) / 2;
			yield return 1.5f;
			doNotLockBulletsOnDragWorkaroundForSydneyArrival = false;
			arrivalAni.RunAnimation("Loop");
			StopAnimatedSequence("CutsceneEndArrival");
			yield return 0.5f;
			// Calls BulletClicked for bullet 0, then reveals the map UI.
			BulletClicked(0);

			Root.RunAnimation("CutsceneShowUI");
		}

		/// <summary>
		/// Shows the rewards with a one-shot RewardsShown handler. The handler is declared first so
		/// it can unsubscribe itself, and it is attached before ShowRewards so it is in place even
		/// if the event fires during that call. A won tier-1 level logs its one-based number, so
		/// level 4 logs sydney_level5_won.
		/// </summary>
		public override void OnLevelCompleted(LevelTrackerPayload payload)
		{
			Action onRewardsShown = null;
			onRewardsShown = () =>
			{
				if (payload.Won && cityData.GetTier(payload.Level, payload.SubLevel) == 1)
				{
					Toolbox.LogCustomPlacement($"sydney_level{payload.Level + 1}_won");
				}

				RewardsShown -= onRewardsShown;
			};
			RewardsShown += onRewardsShown;
			ShowRewards(payload.Rewards);
			if (!payload.Won)
			{
				Toolbox.LogCustomPlacement("map_after_level_failed");
				The.LeanplumManager.PostTrackingEvent("navigateFailLevel");
				placementForNextGlobeEnter = GlobalMap.PlacementAfterEnter.Failed;
			}
			else
			{
				placementForNextGlobeEnter = GlobalMap.PlacementAfterEnter.Won;
				// LevelCompleted is raised only for wins, which is what the lenses collectible
				// relies on.
				LevelCompleted?.Invoke(payload);
			}
		}

		protected override bool CanPlayLevel(int level)
			=> base.CanPlayLevel(level) && !CollectibleIsBeingAnimated;

		#endregion


		#region Properties

		/// <summary>
		/// Each map instance gets its own Sydney-specific bullets controller.
		/// </summary>
		public override BulletsController BulletsController { get; } = new SydneyMapBulletsController();

		#endregion

	}
}
