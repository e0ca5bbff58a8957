/*
 * Part of the map dialog: it turns a won level's gold reward into a coin fly-out and, on key
 * tiers, a building reveal, and its per-frame Update drives zoom input, the coin flight, a
 * one-at-a-time task queue and popup gating. Zoom limits come from MapScaleMin and MapScaleMax,
 * and AdjustViewScale stretches values beyond them along a logarithmic curve. CalcScrollMinMax
 * turns a view size into the range the camera center may occupy, and DrawBorder uses that range to
 * decide where to tile the border sprite. HandleGoldReward sets coinFlyEffect, coinFlyEffectSource
 * and playedCoinCollectedAnim, which Update then reads every frame. Button locking hands out
 * integer keys from a queue, and UnlockButtons must give each key back.
 */
using System;
using System.Collections.Generic;
using Lime;
using Yuzu;
using System.Linq;
using NumericExtensions = Lime.NumericExtensions;
using Mathd = System.Math;
using ScrollMode = Match.Camera.ScrollMode;
using Match.Components;
using Match.Bullets;
using Match.RewardDialogs;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map : AsyncDialog, IMapInternals, ICameraSettings, BuildYourIsland.TicketMania.IIslandBadgeHandler
	{
		/// <summary>
		/// Prepares the coin fly-out and an optional building reveal for a won level, then passes
		/// the bullet to the marathon event. goldBunch is 1-based: it indexes the city's coin
		/// config at goldBunch - 1 and names the "Gold{goldBunch}Group" source node.
		/// </summary>
		protected void HandleGoldReward(ClaimRewards dialog, int level, int subLevel, int goldBunch, int extraCoins, int rewardedVideoPercentage, int rewardedVideoFixedGoldBonus)
		{
			var goldValue = The.Config.CityCoinsConfig.GetCoinsConfig(city)[goldBunch - 1] ;
			
			// The percentage bonus takes precedence, and the fixed bonus applies only when no
			// percentage is given. For example, 50 coins with 20 percent become 50 + (int)(50 *
			// 0.2) = 60.
			if (rewardedVideoPercentage > 0) {
				goldValue += (int)(goldValue * (rewardedVideoPercentage / 100f));
			} else if (rewardedVideoFixedGoldBonus > 0) {
				goldValue += rewardedVideoFixedGoldBonus;
			}
			
			// In case of scoring by level, rewards are claimed after this function is called. `The.Progress.Gold` will be updated
			// at that moment, so the score updater is started from the current player's gold amount - goldValue.
			scoreGold.Reset(The.Progress.Gold - goldValue - extraCoins);
			// Update raises the "Collected" animation and refreshes gold only once per reward, and
			// this reset allows that to happen again for the new reward.
			playedCoinCollectedAnim = false;
			coinFlyEffect = Root["CoinFlyEffect"];
			var bullet = BulletsController[level, subLevel];
			var bg = BulletsController.GetDecorationOfType<GoldBulletDecoration>();
			bg.EnsureAssetLoaded(level, subLevel);
			bg.InitBullet(bullet);
			coinFlyEffectSource = bullet.Button["Gold"][$"Gold{goldBunch}Group"];
			// The count is based on the configured coins without the video bonus. For example, 45
			// coins give 45 / 10 = 4 coins, 5 coins clamp up to 1, and 100 coins clamp down to 6.
			int count = Mathf.Clamp(The.Config.CityCoinsConfig.GetCoinsConfig(city)[goldBunch - 1] / 10, 1, 6);

			int i = 0;
			// Visibility is assigned counting down from Gold7, so the first count nodes in that
			// order are shown. A count of 3 shows Gold7, Gold6 and Gold5, and at most six of the
			// seven can be visible.
			for (int j = 7; j > 0; j--) {
				coinFlyEffect["Gold" + j].Visible = i < count;
				i++;
			}

			// Building
			bool hasBuilding = subLevel < 0 && goldBunch == levels.GetKeyTier(level) + 1;
			
			bool isPossibleThrottlingTier = goldBunch == 3;
			
			Widget containerToExplode = null;
			Widget containerToExplodeRoad = null;

			var resourceCity = GetResourceBuildingTypeForLevel(level);
			var resourceCityId = GetResourceBuildingIdForLevel(level);
			ResourceBuilding resourceCitizen = resourceCityId >= 0 ? cityData.ResourceBuildings[resourceCityId] : null;

			// Building is already purchased, treat rewards as usual
			if (hasBuilding && resourceCitizen is { AlreadyBuilt: true }) {
				hasBuilding = false;
			}

			if (hasBuilding && IsResourceExchangeLevel(level)) {
				if (The.Progress.IsResourceExchangeBuildingConstructed() || The.Progress.IsPurchased("AbilityResourceExchange"))
				{
					hasBuilding = false;
				}
			}
			if (hasBuilding && resourceCity == ResourceBuildingType.GreenGemFactory && The.Progress.IsGreenGemFactoryConstructed()) {
				hasBuilding = false;
			}
			
			// This Tokyo case is checked after the clearing rules, so it forces the reveal no
			// matter what they decided.
			if (city == City.Tokyo && level == CasinoUnlockLevel && subLevel == 2 && goldBunch == 1) {
				hasBuilding = true;
			}

			// Listeners receive the final building decision before the dialog's tier reward and
			// the plate animations are set.
			OnBeforeGoldReward?.Invoke(level, subLevel, goldBunch, hasBuilding, dialog);

			if (hasBuilding) {
				// Find the building container
				int fragment = level / 10;
				var container = map.TryFindNode("ExtendedBuildPlate" + fragment);
				if (container != null) {
					if (IsResourceExchangeLevel(level) || resourceCity == ResourceBuildingType.ResourceExchange) {
						dialog.SetTierReward("ExchangeMarket");
					} else if (resourceCity == ResourceBuildingType.Casino) {
						dialog.SetTierReward("SlotMachine");
					} else if (resourceCity == ResourceBuildingType.GreenGemFactory) {
						dialog.SetTierReward("GreenGem");
					} else if (resourceCity == ResourceBuildingType.MemoryGame) {
						dialog.SetTierReward("SlotMachine");
					} else  {
						dialog.SetTierReward("ResourceBuilding");
					}

					// This call runs after the chain above, so for a Tokyo level under maintenance
					// "SlotMachine" is passed a second time, after the chain's choice.
					if (city == City.Tokyo && resourceCity == ResourceBuildingType.UnderMaintenance) {
						dialog.SetTierReward("SlotMachine");
					}
					
					if (container is Widget widget) {
						containerToExplode = widget;
						// Swaps the texts of Counter and CounterNew through a temporary.
						string v = containerToExplode["Counter"].Text;
						containerToExplode["Counter"].Text = containerToExplode["CounterNew"].Text;
						containerToExplode["CounterNew"].Text = v;
						var roads = map.TryFindNode("Roads");
						if (roads != null) {
							containerToExplodeRoad = roads.Find<Widget>((fragment * 10 + 5).ToString());
						}
						// Plate and road animations start only when the plate is still in its
						// "Unlocked" state.
						if (containerToExplode.CurrentAnimation == "Unlocked") {
							containerToExplode.RunAnimation("Enabled");
							if (containerToExplodeRoad != null) {
								containerToExplodeRoad.RunAnimation("Unwatched");
							}
						}
					}
				}
			}

			var b = GetBullet(level, subLevel);
			var g = b["BulletGroup"];

			// Only tier 3 resets the bullet group to its "Normal" animation.
			if (isPossibleThrottlingTier)
			{
				g.RunAnimation("Normal");
			}

			The.EventManager.Marathon.HandleLevelWon(b, city, level, subLevel, goldBunch);
		}

		/// <summary>
		/// Determines if there are enough resources to build the key building with the given index
		/// </summary>
		private bool? IsEnoughResourcesToBuildKb(int kbIndex)
		{
			// Returns a three-state answer. It is null when the index is outside either key
			// building list or the building already exists, false when CalcLack reports any
			// missing resource, and true otherwise.
			if (kbIndex >= 0 &&
			    kbIndex < cityData.KeyBuildings.Count &&
			    kbIndex < cityConfig.KeyBuildings.Count &&
			    !cityData.KeyBuildings[kbIndex])
			{
				var keyBuildingDesc = cityConfig.KeyBuildings[kbIndex];
				if (Resources.CalcLack(cityData.Resources, keyBuildingDesc.Cost).Any())
				{
					return false; 
				}
				
				return true;
			}

			return null;
		}

		/// <summary>
		/// Determines and updates if it is required to show request for resources that allows constructing
		/// the next key building 
		/// </summary>
		private bool UpdateKeyBuildingHintState()
		{
			// Key building hints are checked only when the level count is a multiple of ten: 30
			// levels give index 2. For new Sydney the count is raised by 10 first, so the same 30
			// levels give index 3.
			var levelCount = cityData.Levels.Count;
			if (city.IsSydneyNew())
			{
				levelCount += 10;
			}
			int kbIndex = -1;
			if (levelCount % 10 == 0) {
				kbIndex = levelCount / 10 - 1;
				if (TryEnableKeyBuildingHighlight(kbIndex)) {
					return true;
				}
			}
			
			// This point is reached when no highlight was enabled, including when the count is not
			// a multiple of ten, so the goals flag is cleared in both cases.
			if (goals != null)
				goals.EnoughResourcesToBuildKb = false;
			
			// The highlight is stopped only when an index was computed. Otherwise no button is
			// touched.
			if (kbIndex != -1)
			{
				var button = Root.TryFind<Widget>("BtnResourse_{0}", kbIndex);
				if (button != null && button.Parent != null) {
					Widget h = button.Parent.TryFind<Widget>("BuildReadyHighlight");
					if (h != null) {
						h.RunAnimation("Stop");
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Uses the same guards as IsEnoughResourcesToBuildKb. When the key building is affordable,
		/// it sets the goals flag and starts the button's "BuildReadyHighlight". It returns false
		/// when the index is out of range, the building already exists or resources are short.
		/// </summary>
		private bool TryEnableKeyBuildingHighlight(int kbIndex)
		{
			if (kbIndex >= 0 &&
			    kbIndex < cityData.KeyBuildings.Count &&
			    kbIndex < cityConfig.KeyBuildings.Count &&
			    !cityData.KeyBuildings[kbIndex])
			{
				var keyBuildingDesc = cityConfig.KeyBuildings[kbIndex];
				var constructionCost = keyBuildingDesc.Cost;
				if (Resources.CalcLack(cityData.Resources, constructionCost).Any())
				{
					return false;
				}
				if (goals != null)
					goals.EnoughResourcesToBuildKb = true;
				
				var button = Root.TryFind<Widget>("BtnResourse_{0}", kbIndex);
				if (button != null && button.Parent != null) {
					Widget h = button.Parent.TryFind<Widget>("BuildReadyHighlight");
					// Skips a highlight that is already on "Start", so repeated calls do not
					// restart it.
					if (h != null && h.CurrentAnimation != "Start") {
						h.RunAnimation("Start");
					}
				}
				
				return true;
			}

			return false;
		}

		/// <summary>
		/// Moves the spline ends of animGroup to from and to, each defaulting to the current point,
		/// and returns the displacement from start to end. The animation is stretched in proportion
		/// to the new distance but is never shortened.
		/// </summary>
		protected Vector2 SetupSplinyThing(Widget animGroup, Vector2? from, Vector2? to)
		{
			Widget spline = animGroup["Spline"];
			var p1 = spline.Find<SplinePoint>("Start");
			var p2 = spline.Find<SplinePoint>("End");
			int frame1 = animGroup.DefaultAnimation.Markers.Find("Begin").Frame;
			int frame2 = animGroup.DefaultAnimation.Markers.Find("End").Frame;
			int frames = frame2 - frame1;
			var curDistance = (p1.Position * spline.Size - p2.Position * spline.Size).Length;
			var greatP1 = from ?? p1.Position * spline.Size;
			var greatP2 = to ?? p2.Position * spline.Size;
			var targetDist = greatP2 - greatP1;
			// For example, markers Begin at 10 and End at 40 give 30 frames. Doubling the distance
			// from 100 to 200 gives 60 frames, so dx is 30.
			int newFrames = (int)(frames / curDistance * targetDist.Length);
			if (newFrames > frames) {
				int dx = newFrames - frames;
				foreach (var node in animGroup.Nodes) {
					foreach (var anim in node.Animators) {
						foreach (var key in anim.Keys) {
							// Every key and marker at or after the End frame moves later by dx, so
							// the motion between Begin and End lasts longer and later events keep
							// their spacing.
							if (key.Frame >= frame2) {
								key.Frame += dx;
							}
						}
					}
				}
				foreach (var m in animGroup.DefaultAnimation.Markers) {
					if (m.Frame >= frame2) {
						m.Frame += dx;
					}
				}
			}
			// Spline points are stored relative to the spline size, so the pixel positions are
			// divided back.
			p1.Position = greatP1 / spline.Size;
			p2.Position = greatP2 / spline.Size;
			return targetDist;
		}

		/// <summary>
		/// True while any task in Root.Tasks carries SignificantActivityTaskTag.
		/// </summary>
		public bool ExistAnySignificantActivity => Root.Tasks.AnyTagged(SignificantActivityTaskTag);

		void MapCharacterClicked(int id)
		{
			// Does nothing while the map is closing or when CheckVacationIsOver returns true.
			if (closing || CheckVacationIsOver()) {
				return;
			}
			
			if (The.Progress.Lives == 0 && !The.Progress.InfiniteLives()) {
				// With no lives, NeedLives is shown instead. Its callback calls this method again
				// only if lives were restored, so the click resumes.
				ChildDialog = NeedLives.Show(city, () => {
					if (The.Progress.Lives > 0) {
						livesComponent.LivesChanged();
						RefreshMoneyAndResources(false, RefreshFlags.Gold);
						MapCharacterClicked(id);
					}
				});
				return;
			}
			The.EventManager.ActualCascadeEvent.ApplyScoresSilently(this);
			var tracker = new SecondaryLevelTracker(city, levels, id);
			// Declared before assignment so the callbacks below can capture the dialog they belong
			// to.
			Dialog startLevelDialog = null;
			startLevelDialog = ChildDialog = tracker.ShowStartLevelDialog(() => {
				Root["UI"].Visible = false;
				Root["ControlPanelGroup"].Visible = false;
				OnClosing();
				// When play is chosen, the map UI is hidden and the level task is added to
				// The.World.Tasks, not to Root.Tasks.
				The.World.Tasks.Add(PlaySOLevelTask(startLevelDialog, tracker));
			}, () => {
				RefreshMoneyAndResources(false, RefreshFlags.Gold);
			}, null);
			// The map root stays hidden while the start dialog is on screen and is shown again
			// when the dialog closes.
			startLevelDialog.OnAfterShow += () => Root.Visible = false;
			startLevelDialog.Closed += () => Root.Visible = true;
		}

		/// <summary>
		/// Plays the level and then closes the map. leaveMusicOnClose is set first so that Close
		/// sees it.
		/// </summary>
		private IEnumerator<object> PlaySOLevelTask(Dialog startLevelDialog, SecondaryLevelTracker tracker)
		{
			leaveMusicOnClose = true;
			// With a transition, the start dialog closes after the fade-in. Otherwise it closes
			// only after play has finished.
			if (TransitionScreen.IsGameScreenTransitionEnabledForCity(city)) {
				yield return TransitionScreen.Transit(city.CrossfadeToGameScenePath(), tracker.PlayAsync(),
					afterFadeIn: () => { startLevelDialog?.Close(); }
				);
			} else {
				yield return tracker.PlayAsync();
				startLevelDialog?.Close();
			}
			Close();
		}

		/// <summary>
		/// Applies a rubber band beyond the zoom limits. Slow(0) is about zero and Slow(1) is about
		/// 0.32, so a value 1 above MapScaleMax becomes roughly MapScaleMax + 0.32. Values inside
		/// the limits are returned unchanged.
		/// </summary>
		float AdjustViewScale(float viewScale)
		{
			Func<double, float> Slow = x => (float) (Mathd.Log10(x * 3d + 0.3d) / Mathd.Log10(20) + 0.4d) * 0.4f;
			float result = viewScale;
			if (result < MapScaleMin)
				result = MapScaleMin - Slow(MapScaleMin - result);
			else if (result > MapScaleMax) {
				// The && binds tighter than ||, so this is (BigBarrierReef or Yucatan in
				// landscape) or any Everest city. For those cities the overshoot is divided by 30
				// first, which damps it much harder.
				if (((city == City.BigBarrierReef) || (city == City.Yucatan)) &&
				    !The.Application.IsPortraitOrientation || city.IsEverest())
				{
					result = MapScaleMax + Slow((result - MapScaleMax) / 30.0f);
				}
				else {
					result = MapScaleMax + Slow(result - MapScaleMax);
				}
			}
			return result;
		}

		void CheatShowCutscene(int level)
		{
			Close();
			// Closes this map and constructs a MapLoader for the same city with level - 1.
			new MapLoader(city, null, null, -2, -1, level - 1, false);
		}

		/// <summary>
		/// A forced camera minimum overrides the config. The result is never below 0.001.
		/// </summary>
		public virtual float MapScaleMin => NumericExtensions.Max(Camera.ForcedMinScale ?? The.Config.MapScaleMin, 0.001f);

		public virtual float MapScaleMax {
			get {
				// In horizontal modes the limit is the smaller ratio of the scroll frame (or map)
				// size to the root size. For example, 4000/1000 = 4 and 1500/750 = 2 give 2.
				if (Camera.ScrollingMode == ScrollMode.Horizontal || Camera.ScrollingMode == ScrollMode.HorizontalMixed) {
					return Math.Min((scrollBoundFrame?.Width ?? map.Width) / RealRootSize().X,
						(scrollBoundFrame?.Height ?? map.Height) / RealRootSize().Y);
				}
				return Camera.ForcedMaxScale ?? The.Config.MapScaleMax;
			}
		}

		public float MapScaleMiddle => (MapScaleMin + MapScaleMax) * 0.5f;

		/// <summary>
		/// A point a quarter of the way from min to max: min 1 and max 3 give 1.5.
		/// </summary>
		public float MapScaleBubble => MapScaleMin + (MapScaleMax - MapScaleMin) / 4;

		public virtual float HighlightKBTutorialZoom => MapScaleMax;

		protected Vector2 AddScrollArea()
		{
			return new Vector2(The.Config.MapAddScrollArea, The.Config.MapAddScrollArea);
		}

		protected void AddToQueue(IEnumerator<object> task)
		{
			// Queued tasks run one at a time through UpdateTasksQueue instead of all at once.
			TasksQueue.Enqueue(new Task(task));
		}

		private void AddToQueue(Task task)
		{
			TasksQueue.Enqueue(task);
		}

		private void UpdateTasksQueue()
		{
			// Disposes the finished task before starting the next. At most one queued task is in
			// Root.Tasks at any time.
			if (CurrentTask != null && CurrentTask.Completed) {
				CurrentTask.Dispose();
				CurrentTask = null;
			}
			if (CurrentTask == null && TasksQueue.Count > 0) {
				CurrentTask = TasksQueue.Dequeue();
				Root.Tasks.Add(CurrentTask);
			}
		}

		/// <summary>
		/// Runs once per frame. It advances the task queue first, then handles input, the coin
		/// flight, timers and popup gating.
		/// </summary>
		protected virtual void Update(float delta)
		{
			UpdateTasksQueue();
			Vector2 mousePosition = Root.Input.MousePosition;
			// Ctrl+J reloads the config asynchronously for the current progress.
			if (Input.IsKeyPressed(Key.Control) && Input.WasKeyPressed(Key.J)) {
				CfgManager.LoadConfigAsync(Toolbox.GetRaveID(), The.Progress);
			}

			// Handle brag plane
			if (plane != null) {
				var viewScale = Camera.AdjustViewScale(Camera.ViewScale);

				// The plane keeps scale 1 up to view scale 1 and then grows at 0.55 per unit: a
				// view scale of 3 gives 2.1.
				float planeScale = viewScale < 1f ? 1f : (viewScale - 1f) * 0.55f + 1f;
				plane.Scale = new Vector2(planeScale, planeScale);
				plane.Visible = The.ApplicationData.ShowBragPlane;
			}

			// Once HandleGoldReward has set coinFlyEffect, the spline is retargeted every frame,
			// from the source bullet's group to the gold collect group, so the flight follows
			// camera movement.
			if (coinFlyEffect != null) {
				var coinFlyEffectSourceParent = coinFlyEffectSource.Parent as Widget;

				var group = GetCollectFXGroup(ResBuildingTypeToFlyResType(ResourceBuildingType.None));
				var transitionMatrix = coinFlyEffectSourceParent.CalcTransitionToSpaceOf(coinFlyEffect);
				var sourcePosition = transitionMatrix * coinFlyEffectSource.Position;

				var spline = coinFlyEffect["Spline"];
				spline.Find<SplinePoint>("Start").Position = sourcePosition / spline.Size;
				spline.Find<SplinePoint>("End").Position = group.CalcCenterInSpaceOf(coinFlyEffect) / spline.Size;
				coinFlyEffect.Visible = true;

				// Clearing the translation leaves only the rotation and scale part, which is then
				// applied to the source scale.
				transitionMatrix.T = Vector2.Zero;
				var transitionScale = transitionMatrix * coinFlyEffectSource.Scale;

				for (int i = 1; i < 8; i++) {
					var f = coinFlyEffect["Gold" + i];
					f.Scale = transitionScale;

					// The first visible coin whose alpha reaches 0 is treated as arrived. It plays
					// "Collected" and refreshes gold once per reward.
					if (!playedCoinCollectedAnim && f.Visible && f.Color.A == 0) {
						playedCoinCollectedAnim = true;

						group.RunAnimation("Collected");
						RefreshMoneyAndResources(false, RefreshFlags.Gold);
					}
				}
			}


			// Zoom input is ignored while the camera is flying to a target, while the pointer is
			// over the control panel, or when CanStartZooming is false.
			if (!IsCameraFlyingToViewTarget 
			    && !Root["ControlPanelWrapper"].LocalHitTest(mousePosition) && CanStartZooming) {
				// A smaller view scale shows less of the map. The wheel jumps straight to the
				// limits, while the keys step by 0.05 clamped to [MapScaleMin, MapScaleMax].
				if (Root.Input.WasKeyPressed(Key.MouseWheelUp) ||
				    Root.Input.WasKeyPressed(Key.EqualsSign) ||
				    Root.Input.WasKeyPressed(Key.KeypadPlus)) {
					Camera.IsScalingSlow = false;
					if (Root.Input.WasKeyPressed(Key.EqualsSign)) {
						Camera.TargetViewScale = Mathf.Clamp(Camera.TargetViewScale - 0.05f, MapScaleMin, MapScaleMax);
					} else {
						Camera.TargetViewScale = MapScaleMin;
					}
				}
				if (Root.Input.WasKeyPressed(Key.MouseWheelDown) ||
				    Root.Input.WasKeyPressed(Key.Minus) ||
				    Root.Input.WasKeyPressed(Key.KeypadMinus)) {
					Camera.IsScalingSlow = false;
					if (Root.Input.WasKeyPressed(Key.Minus)) {
						Camera.TargetViewScale = Mathf.Clamp(Camera.TargetViewScale + 0.05f, MapScaleMin, MapScaleMax);
					} else {
						Camera.TargetViewScale = MapScaleMax;
					}
				}
			}

			if (Root.Input.WasKeyPressed(Key.G) && city.IsShowingGoalsList() && !The.Progress.ShouldSuppressPassports()) {
				goals.Opened = !goals.Opened;
			}

			livesComponent.Update();
			shopComponent.Update();

			if (positionalSounds != null) {
				foreach (var sound in positionalSounds) {
					sound.UpdatePosition(Camera.ViewPos);
				}
			}
			UpdateDailyEvent();
			// A closed child dialog is dropped here so that CanShowPopups can become true again.
			if (ChildDialog != null && ChildDialog.IsClosed) {
				ChildDialog = null;
			}
			// Both timers count down by delta and stop at zero.
			highlightTimer = NumericExtensions.Max(highlightTimer - delta, 0);
			gridTransitionFraction = NumericExtensions.Max(gridTransitionFraction - delta, 0);

			// Some remote procedures can require intensive UI or gamestate changes, so it's safer to postpone them
			if (RemoteStorage.CanShowPopups && !CanShowPopups()) {
				RemoteStorage.CanShowPopups = false;
			} else if (!RemoteStorage.CanShowPopups && CanShowPopups()) {
				RemoteStorage.CanShowPopups = true;
			}


			// DateTime.MaxValue marks an unset offer end, which is set once to the server time
			// plus StarterPackTimeSpan seconds.
			if (The.Progress.StarterPackOfferEndTime == DateTime.MaxValue) {
				The.Progress.StarterPackOfferEndTime = TimeServer.GetTime().AddSeconds(The.Config.StarterPackTimeSpan);
			}

			UpdateUnlockCountdown();
			badgeManager.Update(delta);
		}

		public bool IsCameraMoving()
		{
			return Camera.IsMoving;
		}

		/// <summary>
		/// Disables interaction with buttons
		/// Calling this function takes an int "lock key" for the current call from a queue
		/// This int must be later used to unlock buttons using UnlockButtons
		/// </summary>
		/// <param name="exceptContainers">Containers for which to exempt children</param>
		protected int LockButtons(params Node[] exceptContainers)
		{
			// Locks every button under Root except the given containers and their subtrees, and
			// returns the key that UnlockButtons needs.
			return LockButtons(Root, exceptContainers.AsEnumerable());
		}

		protected int LockButtons(Node root, IEnumerable<Node> exceptContainers)
		{
			// Each lock takes a fresh key from the queue. UnlockButtons must return it, or the key
			// is not handed out again.
			var key = buttonsLockKeyQueue.Dequeue();
			LockButtons(key, root, exceptContainers);
			return key;
		}
		
		protected void LockButtons(int key, Node root, IEnumerable<Node> exceptContainers)
		{
			// Excepted containers are skipped together with everything beneath them, because the
			// recursion never enters them.
			foreach (var n in root.Nodes.Except(exceptContainers)) {
				if (n is Button b) {
					// Key 0 toggles Enabled directly. Any other key clears only its own EnableMask
					// slot, so several locks can overlap.
					if (key == 0)
						b.Enabled = false;
					else
						b.EnableMask[key] = false;
				}
				LockButtons(key, n, exceptContainers);
			}
		}

		/// <summary>
		/// Enables interaction with buttons again
		/// Calling this function returns the int "lock key" of the current call to the queue
		/// This int must match the key previously used to lock buttons using LockButtons
		/// </summary>
		protected void UnlockButtons(int key)
		{
			// Unlocks every button under Root, whichever root was locked, and then returns the key
			// to the queue.
			foreach (var b in Root.DescendantsOf<Button>()) {
				if (key == 0)
					b.Enabled = true;
				else
					b.EnableMask[key] = true;
			}
			buttonsLockKeyQueue.Enqueue(key);
		}

		public virtual bool CanShowPopups()
		{
			// Popups are allowed only when the map is loaded, on top, free of tutorials, child
			// dialogs, camera targets and drag locks, and no transition is running. Arrival
			// animations block them except in time-gate and streak-event cities.
			return IsLoaded && !closing && IsTopDialog() && TutorialScene.Instance == null && ChildDialog == null
				&& Camera.CameraTargetWidget == null && !Camera.IsDraggingLocked && !IsAnimationSequencePlaying()
				&& (!ArrivalAnimationsAreRunning || city.IsTimeGateCity() || city.IsStreakEventCity()) && !nextTownTransitionInProgress;
		}

		protected virtual IEnumerator<object> StartNextTownTransition()
		{
			// The locking frame is released only in the transition's Finished callback, just
			// before the map closes.
			var locker = new LockingFrame(Root, RootLayer, nameof(StartNextTownTransition));
			leaveMusicOnClose = true;
			OnClosing();
			OnUiHide();
			yield return Root["UI"].RunAnimation("Hide");

			var globalMap = preloadedGlobalMap ?? GlobalMap.Create(showManually: true);
			globalMap.Animating = true;
			// A preloaded globe is used once and the reference is cleared, so it is never reused.
			preloadedGlobalMap = null;

			yield return globalMap.ShadeAndWaitTillLoaded();
			var transition = city.CreateTransition(Root, globalMap.WaitTillLoaded());
			yield return transition.WaitInitializationTask();

			City rotateGlobeFromThatCity = city;
			bool showWarning = false;
			globalMap.Show();

			The.EventManager.ActualCascadeEvent.ApplyScoresSilently(globalMap);
			yield return null;
			// In a QA environment, when this city is missing from the globe, rotation starts from
			// the globe's last city and a warning follows the transition.
			if (Toolbox.QAEnvironment() && !globalMap.IsCityExist(city)) {
				rotateGlobeFromThatCity = globalMap.GetLastCityInfo().City;
				showWarning = true;
			}
			globalMap.PreTransit(rotateGlobeFromThatCity);
			// Waits one frame after PreTransit before starting the transition.
			yield return null;
			transition.Start();
			transition.Finished =
				() => {
					locker.Dispose();
					Close();
					globalMap.Transit(rotateGlobeFromThatCity);
					if (showWarning) {
						new AlertDialog($"Can't transit to the next city. {city.Id()} was last.", Layer.Alert);
					}
				};
		}

		private void ToggleShowKeyBuildingTutorials()
		{
			dontShowKeyBuildingTutorials = !dontShowKeyBuildingTutorials;
		}

		/// <summary>
		/// Computes the allowed range for the camera center. Horizontal mode fixes Y at half the
		/// view height, so the map scrolls only sideways.
		/// </summary>
		public virtual void CalcScrollMinMax(
			Vector2 viewSize,
			out Vector2 min,
			out Vector2 max,
			float viewScale,
			bool  addScrollArea = true
		)
		{
			if (Camera.ScrollingMode == ScrollMode.Horizontal) {
				var halfViewWidth = viewSize.X / 2;
				var maxX = map.Width - halfViewWidth;
				// A map narrower than the view pins X to the center of the view. For example,
				// width 800 and a view of 1000 give maxX 300, which is raised to 500.
				if (maxX < halfViewWidth) {
					maxX = halfViewWidth;
				}
			
				var halfViewHeight = viewSize.Y / 2;
				var maxY = halfViewHeight;
			
				// On notched devices the offset scales with the raw viewScale and shifts both
				// bounds on the axis across the notch.
				if (Toolbox.IsIPhoneX() || Toolbox.IsIPhone14()) {
					float offset = Toolbox.NotchOffset * viewScale;
					if (!The.Application.IsPortraitOrientation) {
						halfViewWidth += offset;
						maxX += offset;
					} else {
						halfViewHeight += offset;
						maxY += offset;
					}
				}

				min = new Vector2(halfViewWidth, halfViewHeight);
				max = new Vector2(maxX, maxY);
				return;
			}

			if (Camera.ScrollingMode == ScrollMode.HorizontalMixed) {
				var halfViewWidth = viewSize.X / 2;
				var maxX = map.Width - halfViewWidth;
				
				var halfViewHeight = viewSize.Y / 2;
				var maxY = map.Height - halfViewHeight;

				// The scroll frame's box, measured in map space, shrinks by half a view on each
				// side, so the view edges never leave it.
				if (scrollBoundFrame != null) {
					var bounds = scrollBoundFrame.CalcAABBInSpaceOf(map);
					bounds.A += viewSize / 2;
					bounds.B -= viewSize / 2;
					
					halfViewWidth = bounds.AX;
					maxX = bounds.BX;

					halfViewHeight = bounds.AY;
					maxY = bounds.BY;
				}
			
				if (Toolbox.IsIPhoneX() || Toolbox.IsIPhone14()) {
					// This mode scales the notch offset by the rubber-banded scale, and the bottom
					// bound also loses 40 units per scale.
					var zoomedViewScale = AdjustViewScale(viewScale);
					var offset = Toolbox.NotchOffset * zoomedViewScale;
					var verticalOffset = 40 * zoomedViewScale;
					if (!The.Application.IsPortraitOrientation) {
						halfViewWidth += offset;
					} else {
						halfViewHeight += offset;
					}

					maxY -= verticalOffset;
				}
				// The clamps run after the notch adjustments, so a range that has inverted
				// collapses to its minimum.
				if (maxX < halfViewWidth) {
					maxX = halfViewWidth;
				}
				if (maxY < halfViewHeight) {
					maxY = halfViewHeight;
				}
				
				min = new Vector2(halfViewWidth, halfViewHeight);
				max = new Vector2(maxX, maxY);

				return;
			}

			if (Camera.ScrollingMode == ScrollMode.Captured) {
				min = viewSize / 2;
				max = map.Size - viewSize / 2;

				// Captured mode insets every side by MaxScrollOffset and, unlike the horizontal
				// modes, does not clamp an inverted range.
				min.Y = 0.0f + viewSize.Y / 2 + MaxScrollOffset;
				min.X = 0.0f + viewSize.X / 2 + MaxScrollOffset;
				max.Y = map.Height - viewSize.Y / 2 - MaxScrollOffset;
				max.X = map.Width - viewSize.X / 2 - MaxScrollOffset;
			
				if (Toolbox.IsIPhoneX() || Toolbox.IsIPhone14())
				{
					if (Application.Instance.IsPortraitOrientation) {
						min.Y += Toolbox.NotchOffset * viewScale;
					} else {
						min.X += Toolbox.NotchOffset * viewScale;
					}
                    max.Y -= 40 * viewScale;
                }
			} else {
				min = viewSize / 2;
				max = map.Size - viewSize / 2;
				// The default mode lets the edges go MapAddScrollArea past the map on each side
				// unless addScrollArea is false.
				if (addScrollArea) {
					min = min - AddScrollArea();
					max = max + AddScrollArea();
				}
			}
		}

		public virtual void CalcScrollMinMax(
			Vector2 viewSize,
			out Vector2 min,
			out Vector2 max,
			bool addScrollArea = true
			)
		{
			// Uses the camera's current view scale.
			CalcScrollMinMax(viewSize, out min, out max, Camera.ViewScale, addScrollArea);
		}

		private void DrawBorder()
		{
			// Some cities never draw the border: reskinnable cities with DrawTiles off,
			// BigBarrierReef, Yucatan and the BBQ party cities.
			if (city.IsReskinnableCity() && !Match.ReskinnableCity.ReskinnableCityConfig.GetConfig(city).DrawTiles) {
				return;
			}

			if (city == City.BigBarrierReef || city == City.Yucatan)
				return;

			if (city is City.BBQParty or
				    City.BBQParty2_ or
			        City.BBQParty3_ or
			        City.BBQParty2023 or
			        City.BBQParty2024)
				return;
				
			// The scale is raised to MapScaleMin but not capped above, and the rubber band is
			// applied before sizing the view.
			var viewScale = Camera.ViewScale;
			if (viewScale < MapScaleMin)
				viewScale = MapScaleMin;
			
			var viewSize = RealRootSize() * AdjustViewScale(viewScale);
			if (Toolbox.IsIPhoneX() || Toolbox.IsIPhone14()) {
				viewSize += new Vector2(NotchOffset * 2, NotchOffset * 2) * viewScale;
				}
			var area = borderSprite.Size;
			// Bounds are computed without the extra scroll area, so the border appears as soon as
			// the view passes the map's plain limits.
			CalcScrollMinMax(viewSize, out var min, out var max, viewScale, false);
			var viewPos = Camera.ViewPos;
			var insideViewBounds = viewPos.X >= min.X && viewPos.Y >= min.Y && viewPos.X <= max.X && viewPos.Y <= max.Y;
			// Cities with ShouldDisableBorderRenderInsideViewBounds draw the border only while the
			// camera center is outside those bounds.
			if (!city.ShouldDisableBorderRenderInsideViewBounds() || !insideViewBounds){
				var begin = viewPos - viewSize / 2;
				var end = viewPos + viewSize / 2;
				var areaS = area;
				// Tile indices are floored so that negative coordinates round down. With 256-unit
				// tiles, a view from -300 to 700 covers tiles -2 through 2.
				var areaSX = (int)Mathd.Floor(begin.X / areaS.X);
				var areaSY = (int)Mathd.Floor(begin.Y / areaS.Y);
				var areaEX = (int)Mathd.Floor(end.X / areaS.X);
				var areaEY = (int)Mathd.Floor(end.Y / areaS.Y);

				// Tiles are drawn with additive blending and the diffuse shader, over the whole
				// visible rectangle.
				RendererWrapper.Current.Blending = Blending.Add;
				RendererWrapper.Current.Shader = ShaderId.Diffuse;

				for (int x = areaSX; x <= areaEX; x++) {
					for (int y = areaSY; y <= areaEY; y++) {
						var pos = new Vector2(area.X * x, area.Y * y);
							RendererWrapper.Current.DrawSprite(borderSprite, Color4.White, pos, area);
					}
				}
			}
		}

		/// <summary>
		/// Empty here. Overriding classes can react to clicks on locked bullets.
		/// </summary>
		protected virtual void ClickedOnLockedBullet(int level)
		{
		}
		protected virtual void BulletClicked(int level, int subLevel = -1)
		{
			// Clicks without a branch go to the three-argument overload with ReefBranch.None.
			BulletClicked(level, subLevel, ReefCityMap.ReefBranch.None);
		}
	}
}
