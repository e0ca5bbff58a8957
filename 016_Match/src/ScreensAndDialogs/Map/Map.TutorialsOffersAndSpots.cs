/*
 * Runs the map's event tutorials, the travel jar coin animation, view culling, map offers and
 * presents, purchase refreshes and Passport navigation, mostly as coroutines queued on Root.Tasks.
 * In these coroutines, yielding null waits one frame and numeric yields pause the task. Most
 * popups first wait until CanShowPopups() is true and no camera flight is running. Offers and
 * presents share one persisted set, The.Progress.AcceptedMapOffers, keyed by ids built from the
 * city id and level, so a collected item keeps its "Done" state on later loads. View cullers hide
 * widgets whose box falls outside the current view, using IsBoxInView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Purchases;
using Match.RewardDialogs;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.Map;
using Match.Tournament;
using Match.ViewCullers;
using Match;
using Match.BeingHappy;
using Match.Purchases.BuingHappyPacks;
using Match.StoreDialogs;
using Match.Tutorial;
using Match.Store;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map : Dialog, IMapInternalsForTournament
	{
		/// <summary>
		/// Shows each marathon target in turn, then the marathon message with its icon highlighted.
		/// Each target is an offset from MarathonStartLevel, and the medal name comes from the
		/// target's index.
		/// </summary>
		IEnumerator<object> HandleMarathonBeginningTask()
		{
			while (!CanShowPopups() || flyingToViewTarget) {
				yield return null;
			}
			
			var targets = The.Config.GetMarathonTargets();
			for (int i = 0; i < targets.Length; i++) {
				// Targets are 1-based offsets into a 0-based bullet list: with MarathonStartLevel
				// 21 and target 5, the bullet is allBullets[25].
				int levelNum = The.Progress.MarathonStartLevel - 1 + targets[i];
				string medal = GetMarathonMedalName(i);
				Lime.Button bullet = allBullets[levelNum];
				ZoomAndFlyTo(bullet, -1, highlight: false, showMarathonMessage: false);
				// The medal animation starts only after the camera arrives, so each medal is
				// played while its bullet is on screen.
				while (flyingToViewTarget) {
					yield return null;
				}
				bullet["Marathon"]["MedalGroup"]["Medal"].RunAnimation(medal);
				bullet["Marathon"]["MedalGroup"].RunAnimation("Show");
				yield return 0.7f;
			}
			RefreshMarathonIco();
			ShowMarathonMsg(true);
		}

		/// <summary>
		/// Rolls the jar display back to its balance before the reward, so the later animation can
		/// count up to the real balance. With a balance of 150 and a reward of 30, both the badge
		/// state and the counter show 120. Badge balance updates stay off until
		/// UpdateTravelJarCoins turns them back on.
		/// </summary>
		public ScoreUpdater PrepareTravelJarAnimation(int reward)
		{
			// Returns null when there is no reward or no badge. UpdateTravelJarCoins stops early
			// when it gets null.
			if (reward == 0 || travelJarBadge == null) {
				return null;
			}

			travelJarBadge.UpdateBalance = false;
			string newState = travelJarBadge.GetRelevantState(The.Progress.PiggyBankBalance - reward);
			travelJarBadge.SetState(newState);

			// The updater starts at 0 and is snapped at once to the old balance, so no count-up
			// plays yet.
			var su = new ScoreUpdater(Root["TravelJar/Value"].AsWidget, 0);
			su.Set(The.Progress.PiggyBankBalance - reward, instant:true);
			return su;
		}

		public void RunTravelJarAnimation(int reward)
		{
			// A zero reward returns before a task is queued, as well as inside
			// PrepareTravelJarAnimation.
			if (reward == 0) {
				return;
			}
			Root.Tasks.Add(UpdateTravelJarCoins(reward));
		}

		IEnumerator<object> UpdateTravelJarCoins(int reward)
		{
			// create score updater
			ScoreUpdater su = PrepareTravelJarAnimation(reward);
			if (su == null) {
				yield break;
			}

			// Read before the waits below. If the tutorial time is not inside the current unlock
			// range, a second half-second delay and a second top-dialog wait are added before the
			// coins animate.
			var tutorialShown = The.Progress.GetTravelJarCurrentUnlockRange().IsEffective(The.Progress.PiggyBankTutorialShownTime);

			yield return 0.5f; // delay tutorial until gold updated
			while (!IsTopDialog()) {
				yield return null;
			}
			if (!tutorialShown) {
				yield return 0.5f;
				while (!IsTopDialog()) {
					yield return null;
				}
			}
			yield return 1.5f;

			Widget add = Root["TravelJar/AddCoinsAni"].AsWidget;
			add["Value"].Text = "+" + reward;
			// Duration in seconds runs from the "Add" marker to the first Stop marker after it.
			// For example, Add at 1000 ms and Stop at 3000 ms gives 2 s. The animation needs such
			// a Stop marker, since First throws when nothing matches.
			float duration = (add.Markers.First(m => m.Frame > add.Markers["Add"].Frame && m.Action == MarkerAction.Stop).Time - add.Markers["Add"].Time) / 1000f;
			add.RunAnimation("Add");
			travelJarBadge.RunSizeAnimation();

			// With a 2 s duration, the counter starts after 0.75 s, counts for 0.8 s, and balance
			// updates resume 1 s after that.
			yield return duration * 0.375f;

			su.Set(The.Progress.PiggyBankBalance, duration: duration * 0.4f);

			// The state now follows the full balance, matching the counter's end value.
			travelJarBadge.SetState(travelJarBadge.GetRelevantState(The.Progress.PiggyBankBalance));

			yield return duration * 0.5f;
			// Undoes the UpdateBalance = false set in PrepareTravelJarAnimation, once the counter
			// has finished.
			travelJarBadge.UpdateBalance = true;
		}

		/// <summary>
		/// Flies to the target at maximum zoom and shows a tap-anywhere tutorial on it. The target
		/// point is computed from the widget's center every frame, so the circle follows the widget
		/// while the camera moves.
		/// </summary>
		IEnumerator<object> ShowEnoughResourcesForKbMessage(Widget targetWidget)
		{
			yield return 1;
			while (!CanShowPopups() || flyingToViewTarget) {
				yield return null;
			}

			var tutorialInfo = new TutorialInfo {
				Text = "[15248]You can build KB now tutorial message",
				CloseMode = TutorialCloseMode.TapAnywhere,
				ForcePlacement = TutorialPlacement.Bottom,
				Accent = TutorialAccent.Circle,
				CalcTargetPoint = () => targetWidget.CalcCenterInSpaceOf(The.World),
				UpdateHighlightEveryFrame = true
			};

			ZoomAndFlyTo(targetWidget, MapScaleMax, false, false);
			yield return ShowTutorialScene(tutorialInfo, city).Dialog.WaitForDisappear();
		}

		/// <summary>
		/// The shown time and level are saved before the scene opens, so the tutorial counts as
		/// shown as soon as it starts.
		/// </summary>
		IEnumerator<object> ShowTravelJarTutorial()
		{
			while (!CanShowPopups() || flyingToViewTarget) {
				yield return null;
			}
			The.Progress.PiggyBankTutorialShownTime = TimeServer.GetTime();
			The.Progress.PiggyBankTutorialShownLevel = The.Progress.CalcTotalLevelsCompleted();
			The.ApplicationData.Save();
			TravelJar.StatEvent("shown", "tutorial", city: city);

			var tutorialInfo = new TutorialInfo {
				Text = "[14582]Piggy bank tutorial",
				CloseMode = TutorialCloseMode.TapAnywhere,
				ForcePlacement = TutorialPlacement.Bottom,
				Highlight = TutorialHighlight.Arrow,
				Accent = TutorialAccent.Circle,
				CalcTargetPoint = () => Root["TravelJarGroup"].CalcCenterInSpaceOf(The.World),
				CalcHighlightOffset = () => new Vector2(100, 0),
				CalcHighlightRotationAngle = () => 90f,
				UpdateHighlightEveryFrame = true,
				AccentAreaHitCallback = scene => {
					// Building the screen is the whole action; the instance is not kept.
					var _ = new TravelJar.TravelJarScreen(TravelJar.TravelJarScreen.Reason.Tutorial);
				}
			};
			yield return ShowTutorialScene(tutorialInfo, city).Dialog.WaitForDisappear();
		}

		/// <summary>
		/// Two chained scenes: the first points at the building rush bullet and the second at the
		/// BuildingRushGroup icon. The shown date is saved before the bullet lookup, so a missing
		/// bullet still marks the tutorial as shown.
		/// </summary>
		IEnumerator<object> ShowBuildingRushTutorial()
		{
			while (!CanShowPopups() || flyingToViewTarget) {
				yield return null;
			}
			The.Progress.BuildingRushTutorialShownDate = TimeServer.GetTime();
			The.ApplicationData.Save();
			BuildingRush.StatEvent("shown", "tutorial", city: city);

			// Captured before the scenes, so the state dialog opened from part 2 uses the level
			// current when the tutorial began.
			int level = The.Progress.BuildingRushState.LastLevel;
			var bullet = GetBuildingRushBullet();
			if (bullet == null) {
				Lime.Logger.Warn("Failed to find building rush bullet and cancel showing tutorial.");
				yield break;
			}

			ZoomAndFlyTo(bullet, MapScaleMax, highlight: false, showMarathonMessage: false);

			// part 1
			var tutorialInfo1 = new TutorialInfo {
				Text = "[15389]Building rush tutorial part 1",
				CloseMode = TutorialCloseMode.TapAnywhere,
				ForcePlacement = TutorialPlacement.Bottom,
				Highlight = TutorialHighlight.Arrow,
				Accent = TutorialAccent.Circle,
				CalcTargetPoint = () => bullet.CalcCenterInSpaceOf(The.World),
				CalcHighlightRotationAngle = () => 0,
				CalcHighlightOffset = () => new Vector2(0, -50),
				CircleAccentRadius = 100,
				UpdateHighlightEveryFrame = true,
			};
			TutorialSceneDialog d1 = ShowTutorialScene(tutorialInfo1, city).Dialog;
			// Part 2 is built only after part 1 reports IsClosed, so the two scenes never overlap.
			while (!d1.IsClosed) {
				yield return null;
			}

			// part 2
			var tutorialInfo2 = new TutorialInfo {
				Text = "[15390]Building rush tutorial part 2",
				CloseMode = TutorialCloseMode.TapAnywhere,
				ForcePlacement = TutorialPlacement.Bottom,
				Highlight = TutorialHighlight.Arrow,
				Accent = TutorialAccent.Circle,
				CalcTargetPoint = () => Root["BuildingRushGroup"].CalcCenterInSpaceOf(The.World),
				CalcHighlightOffset = () => new Vector2(100, 0),
				CalcHighlightRotationAngle = () => 90f,
				UpdateHighlightEveryFrame = true,
				AccentAreaHitCallback = scene => {
					// After the state dialog's callback, the camera flies back to the bullet at
					// minimum zoom.
					BuildingRush.ShowStateDialog(The.Progress, level, () => {
						ZoomAndFlyTo(bullet, MapScaleMin, highlight: false, showMarathonMessage: false);
					});
				}
			};
			yield return ShowTutorialScene(tutorialInfo2, city).Dialog.WaitForDisappear();
		}

		IEnumerator<object> WatchMarathonEndTask()
		{
			// Waits out both the live marathon and any reward claim still in progress before
			// deciding whether to thank the player.
			while (IsMarathonActive() || marathonRewardClaiming) {
				yield return null;
			}

			if (!The.Progress.MarathonCompleted && !The.Progress.MarathonEndMsgShown) {
				yield return 1;
				while (!CanShowPopups()) {
					yield return null;
				}
				// The flag is saved before the message is shown, so it appears at most once even
				// if the map closes while it is open.
				The.Progress.MarathonEndMsgShown = true;
				The.ApplicationData.Save();
				yield return new MapHelperMessage(
					"[12375]Thanks for taking part in Marathon. We hope you will be able to win next time",
					Sam.Animation.IdleSmiling, true, false,
					character: Sam.Skin.Marathon
				).WaitForDisappear();
			}
		}

		/// <summary>
		/// With highlightIco, an arrow is added that points at the marathon button's position,
		/// offset 100 units and rotated 90 degrees. Without it, the text is shown alone.
		/// </summary>
		void ShowMarathonMsg(bool highlightIco)
		{
			var tutorialInfo = new TutorialInfo {
				Text = "[11653]Test yourself on the distance! Complete all marathon stages while the challenge is live and receive great rewards!",
				CloseMode = TutorialCloseMode.TapAnywhere,
				ForcePlacement = TutorialPlacement.Bottom,
			};
			if (highlightIco) {
				tutorialInfo.Highlight = TutorialHighlight.Arrow;
				tutorialInfo.Accent = TutorialAccent.Circle;
				tutorialInfo.CalcTargetPoint = () => Root["MarathonBtn"].CalcPositionInSpaceOf(The.World);
				tutorialInfo.CalcHighlightOffset = () => new Vector2(100, 0);
				tutorialInfo.CalcHighlightRotationAngle = () => 90f;
				tutorialInfo.UpdateHighlightEveryFrame = true;
			}
			ShowTutorialScene(tutorialInfo, city, Sam.Skin.Marathon);
		}

		/// <summary>
		/// The default has no tutorials; subclasses override it to supply their own sequence.
		/// </summary>
		protected virtual IEnumerator<object> ShowOnEnterMapLVTutorials()
		{
			yield break;
		}

		/// <summary>
		/// Shows an arrow tutorial aimed at the center of highlight, read through a function so the
		/// dialog gets the current position. The task ends when the dialog closes.
		/// </summary>
		protected IEnumerator<object> ShowMapTutorialTask(string text, Widget highlight, bool isCentered = true, bool forceLeftHighTarget = true)
		{
			var data = new Match.Tutorial.TutorialData {
				IsCentered = isCentered,
				ForceLeftHighTarget = forceLeftHighTarget,
				Highlight = Match.Tutorial.Highlight.Arrow,
				Text = text,
				HighlightPositionFunc = () => highlight.CalcCenterInSpaceOf(The.World)
			};

			var d = NewTutorialDialog(data, city);
			while (!d.IsClosed) {
				yield return 0;
			}
		}

		/// <summary>
		/// Same polling pattern as ShowMapTutorialTask, but with a gentle fade and no target
		/// widget.
		/// </summary>
		IEnumerator<object> ShowSeparateResourceBanksTutorialTask()
		{
			var data = new Match.Tutorial.TutorialData {
				Text = "[893]Separate resource banks",
				Highlight = Match.Tutorial.Highlight.GentleFade
			};

			var d = NewTutorialDialog(data, city);
			while (!d.IsClosed) {
				yield return 0;
			}
		}

		/// <summary>
		/// The world-space corners come from transforming the frame's local origin and its Size
		/// corner.
		/// </summary>
		void CalcSeparateResourceBanksTutorialHighlightArea(out Vector2 mins, out Vector2 maxs)
		{
			Lime.Frame frame = Root["SeparateBanksTutorialHighlightArea"] as Lime.Frame;
			Matrix32 mtx = frame.LocalToWorldTransform;
			mins = mtx * Vector2.Zero;
			maxs = mtx * frame.Size;
		}

		/// <summary>
		/// Axis-aligned overlap test between the box and the current view. The comparisons are
		/// strict, so a box that only touches the view edge counts as out of view.
		/// </summary>
		public bool IsBoxInView(Vector2 mins, Vector2 maxs)
		{
			var vMax = viewMaxs;
			var vMin = viewMins;
			// The scale is clamped to the map's zoom range first. On iPhone X at scale 1.5, the
			// view's top-left corner is pushed out by 90 units.
			float viewScale = Mathf.Clamp(this.viewScale, MapScaleMin, MapScaleMax);
			// add extra padding to the upper left corner on iPhone X
			if (Toolbox.IsIPhoneX()) {
				vMin -= new Vector2(60, 60) * viewScale;
			}
			return mins.X < vMax.X && maxs.X > vMin.X && mins.Y < vMax.Y && maxs.Y > vMin.Y;
		}

		/// <summary>
		/// Swaps node for a ViewCuller at the same index in the same parent, then moves node inside
		/// it. Keeping the index keeps sibling order. Node must have a parent.
		/// </summary>
		ViewCuller WrapInViewCuller(Node node, Vector2 mins, Vector2 maxs)
		{
			var communalParent = node.Parent;
			int index = communalParent.Nodes.IndexOf(node);
			node.Unlink();

			var wrapper = new ViewCuller(this, mins, maxs);
			communalParent.Nodes.Insert(index, wrapper);
			wrapper.AddNode(node);

			return wrapper;
		}

		/// <summary>
		/// Reverses WrapInViewCuller: the culler is removed and the widget takes its index. A
		/// widget whose parent is not a ViewCuller is left as it is.
		/// </summary>
		protected void UnwrapFromViewCuller(Widget widget)
		{
			var node = widget.Parent;
			if (node != null && (node is ViewCuller)) {
				var communalParent = node.Parent;
				int index = communalParent.Nodes.IndexOf(node);
				node.Unlink();
				widget.Unlink();
				communalParent.Nodes.Insert(index, widget);
			}
		}

		/// <summary>
		/// A square box of side 2 × radius around the widget's Position.
		/// </summary>
		protected ViewCuller WrapInViewCuller(Widget widget, float radius)
		{
			return WrapInViewCuller(widget,
				widget.Position - new Vector2(radius, radius),
				widget.Position + new Vector2(radius, radius));
		}

		protected ViewCuller WrapInViewCuller(Widget widget)
		{
			// Normalized makes A the minimum corner and B the maximum, the order the box test
			// expects.
			var aabb = widget.CalcAABBInSpaceOf(map["Map"]).Normalized;
			return WrapInViewCuller(widget, aabb.A, aabb.B);
		}

		/// <summary>
		/// Culls in place instead of reparenting. Each frame, visibility is recomputed from the
		/// fixed box. Particles are deleted only on a visible-to-hidden change. wasVisible starts
		/// true, so a widget that is out of view on its first update also loses its particles.
		/// </summary>
		protected void AttachViewCuller(Widget node, Vector2 mins, Vector2 maxs)
		{
			bool wasVisible = true;
			node.Updating += delta => {
				bool visible = IsBoxInView(mins, maxs);
				node.Visible = visible;
				if (wasVisible && !visible) {
					Toolbox.DeleteAllParticles(node);
				}
				wasVisible = visible;
			};
		}

		protected internal void AttachViewCuller(Widget widget, float radius)
		{
			// Centered on widget.Center; a radius of 800 gives a 1600-unit square.
			AttachViewCuller(widget,
				widget.Center - new Vector2(radius, radius),
				widget.Center + new Vector2(radius, radius));
		}

		public void AttachCustomViewCuller(Widget widget, Vector2 boxScale, Vector2 boxTranslate, Vector2? pos = null)
		{
			// Box is Size × boxScale, placed around pos by the pivot and then shifted by
			// boxTranslate. For example, with Size (200,100), scale (2,2), pivot (0.5,0.5) and pos
			// (0,0), the box runs from (-200,-100) to (200,100).
			pos = pos == null ? widget.Position : pos;

			var radius = widget.Size * boxScale;
			Vector2 mins = pos.Value - radius * widget.Pivot;
			Vector2 maxs = pos.Value + radius * (Vector2.One - widget.Pivot);
			AttachViewCuller(widget, boxTranslate + mins, boxTranslate + maxs);
		}

		protected void AttachViewCuller(Widget widget)
		{
			// The widget's own rectangle, taken from its Position and Pivot.
			AttachViewCuller(widget,
				widget.Position - widget.Size * widget.Pivot,
				widget.Position + widget.Size * (Vector2.One - widget.Pivot));
		}

		/// <summary>
		/// Failed purchases change nothing. Coin packs refresh gold only, and the starter pack
		/// refreshes everything. Play Heaven coin packs refresh inside a task from
		/// Toolbox.RunOnWheelOfFortuneHiddenTask, passing false instead of true as the first
		/// argument.
		/// </summary>
		private void PurchaseHandler(bool success, string id, string transactionId, bool restoring)
		{
			if (success) {
				if (Purchases.GetCoinPack(id) >= 0) {
					if (Purchases.IsPlayHeavenPack(id)) {
						Root.Tasks.Add(Toolbox.RunOnWheelOfFortuneHiddenTask(
							() => RefreshMoneyAndResources(false, RefreshFlags.Gold)));
					} else {
						RefreshMoneyAndResources(true, RefreshFlags.Gold);
					}
				} else if (id == Purchases.StarterPackProductId) {
					RefreshMoneyAndResources(true, RefreshFlags.All);
				}
			}
		}

		IEnumerable<NameValuePair<int>> GetNameValuePairs(Resources resources)
		{
			// This order sets the slot order in SetupDealBubbleResources.
			return new List<NameValuePair<int>> {
				Toolbox.MakeNameValuePair("ResIndustrial", resources.Tech),
				Toolbox.MakeNameValuePair("ResKnowledge", resources.Science),
				Toolbox.MakeNameValuePair("ResBeauty", resources.Art),
				Toolbox.MakeNameValuePair("ResGem", resources.GreenGem),
				Toolbox.MakeNameValuePair("Coins", resources.Gold)
			};
		}

		/// <summary>
		/// Zero amounts are dropped, and the rest fill Resource1..N in order. With Tech 5 and Gold
		/// 100, Resource1 gets ResIndustrial, Resource2 gets Coins, and the root plays animation
		/// "2". The returned map is keyed by resource name.
		/// </summary>
		Dictionary<string, Widget> SetupDealBubbleResources(Widget resourcesRoot, Resources resources)
		{
			var pairs = GetNameValuePairs(resources).Where(pair => pair.Value != 0).ToList();
			var namedWidgets = new Dictionary<string, Widget>();
			for (int i = 0; i < pairs.Count; i++) {
				var pair = pairs[i];
				var ctl = resourcesRoot[string.Format("Resource{0}", i + 1)];
				ctl["Price"].Text = pair.Value.Localize();
				ctl["ResourceIco"].Parent.RunAnimation(pair.Name);

				namedWidgets.Add(pair.Name, ctl);
			}

			resourcesRoot.RunAnimation(pairs.Count.ToString());
			return namedWidgets;
		}

		void AddOffer(int level, string rootId, Resources gives, Resources needs)
		{
			// DealBubble provides offer to players 
			// GiveResources = Resources player gives
			// NeedResources = Resources player needs

			SpotDesc spot = cityConfig.SpotByLevel(level);
			// A spot in the city config overrides the passed gives and needs only when its totals
			// are positive.
			if (spot != null && spot.Gives.Total > 0) {
				gives = spot.Gives;
			}
			if (spot != null && spot.Requires.Total > 0) {
				needs = spot.Requires;
			}

			int spotCount = cityData.Levels.Count();
			string offerId = city.Id() + "Offer" + level;

			Widget offerRoot = map[rootId];

			int branchLevel;
			// With no branch recorded for the previous level, branchLevel is -1, and -2 is passed
			// to IsLevelCompleted below.
			if (!branches.TryGetValue(level - 1, out branchLevel)) {
				branchLevel = -1;
			}

			var parentNode = offerRoot.Parent;
			var dealBubble = offerRoot["DealBubble"];

			// display resource ResourceIcos for offers in DealBubble
			var neededResources = SetupDealBubbleResources(dealBubble["GiveResources"], gives);
			var offeredResources = SetupDealBubbleResources(dealBubble["NeedResources"], needs);
			if (UseLayersForCharacterBubbles()) {
				// Layer 9 is set only when UseLayersForCharacterBubbles() is true.
				dealBubble.Layer = 9;
			}

			// enable or disable visibility of a green gem indication on an offer bubble
			var greenGemIndication = offerRoot.TryFind<Widget>("GreenGemIndication");
			if (greenGemIndication != null) {
				// Icons fill Ico/1, Ico/2, … until a slot is missing, and Ico then plays "Res"
				// plus the number filled.
				var offeredResources2 = Toolbox.MakeResourcePair(gives, true);
				greenGemIndication.Visible = offeredResources2.Count > 0;
				if (greenGemIndication.Visible) {
					greenGemIndication["ResGemBig2"].Visible = gives.GreenGem != 0;
					int resNum = 0;
					for (var i = 0; i < offeredResources2.Count; i++) {
						var node = greenGemIndication.TryFind<Widget>("Ico/" + (i + 1));
						if (node == null) {
							break;
						}
						node.RunAnimation(offeredResources2[i].Name);
						++resNum;
					}
					if (resNum > 0) {
						greenGemIndication["Ico"].RunAnimation("Res" + resNum);
					}
				}
			}

			// create offer, unless it has been accepted
			AttachViewCuller(offerRoot, 800);
			if (The.Progress.AcceptedMapOffers.Contains(offerId)) {
				offerRoot.RunAnimation("Done");
				// Accepted offers return here, so only non-accepted offers reach
				// AddOfferResourceLocation.
				return;
			} else if (spotCount < level / 10 * 10) {
				offerRoot.RunAnimation("Hidden");
			} else {
				((SimpleText) dealBubble["DealText"]).FontHeight = 60f;
				offerRoot.RunAnimation("Shown");

				// initial visibility of deal bubble
				bool bubbleVisible = false;

				// The bubble is shown by reparenting it under the offer's parent and hidden by
				// detaching it. All three buttons share the captured bubbleVisible flag, so
				// closing keeps the next toggle correct.
				offerRoot["Btn"].DraggableClicked(() => {
					bubbleVisible = !bubbleVisible;
					dealBubble.Parent = bubbleVisible ? parentNode : null;
				});
				offerRoot["BtnClose"].DraggableClicked(() => {
					dealBubble.Parent = null;
					bubbleVisible = false;
				});
				(offerRoot["BtnDummy"] as Lime.Button).Draggable = true;

				offerRoot["BtnOk"].Clicked += () => {
					dealBubble.Parent = null;
					bubbleVisible = false;
				};

				// disable offer until the branch is completed
				if (!cityData.IsLevelCompleted(level - 1, branchLevel - 1)) {
					// Clicked is assigned the handler for the unreached level level - 1.
					offerRoot["Btn"].Clicked = CreateUnreachedThingClickHandler(level - 1, offerRoot["Btn"]);

					// Level 25 depends on key building 2, or 3 in the new Sydney. The offer is
					// hidden until key building index 1 (or 2) is built. A result of 0 never hides
					// the offer.
					int depKeyBuildingId = level / 10;
					if (city.IsSydneyNew()) {
						++depKeyBuildingId;
					}
					bool hideOffer = depKeyBuildingId != 0 && !cityData.IsKeyBuildingConstructed(depKeyBuildingId - 1);
					if (hideOffer) {
						offerRoot.RunAnimation("Hidden");
						// The handler returns true only for the matching building id, and then
						// reassigns the unreached-level handler.
						OnAfterKeyBuildingContructed += buildingId => {
							if (buildingId == depKeyBuildingId) {
								offerRoot["Btn"].Clicked = CreateUnreachedThingClickHandler(level - 1, offerRoot["Btn"]);
								return true;
							}
							return false;
						};
					}
				}
			}

			AddOfferResourceLocation(level, offerId, offerRoot, gives);
		}

		protected void HandleLackOfResources(Resources lack, string shopSource = null)
		{
			// After a 0.8 s delay, the check runs only if the map is still the top dialog and is
			// neither closed nor closing. A gold-only lack opens the compact shop for that amount;
			// for example, Gold 50 with Total 50 qualifies. Any other lack opens store tab 2.
			Root.Tasks.Add(Toolbox.RunWithDelayTask(0.8f, () => {
				if (IsTopDialog() && !IsClosed && !closing) {
					if (lack.Total - lack.Gold == 0) {
						ShopCompact.ShowOrDefault(city, lack.Gold);
					} else {
						OpenStore(2, shopSource: shopSource);
					}
				}
			}));
		}

		void AnimateBulletsForResourceBuildings()
		{
			foreach (var res in cityConfig.ResourceBuildings) {
				// Completed levels are not skipped here, because false is passed.
				AnimateBullets(res.Levels * 10, false);
			}
		}

		/// <summary>
		/// Covers the ten levels from baseLevel, capped by bullets.Count; baseLevel 20 covers 20 to
		/// 29. "Show" plays where the tier is at or below the key tier.
		/// </summary>
		public void AnimateBullets(int baseLevel, bool checkForAlreadyCompleted = true)
		{
			for (int i = baseLevel; i < baseLevel + 10 && bullets.Count > i; ++i) {
				if (checkForAlreadyCompleted && i < cityData.Levels.Count && cityData.Levels[i].KeyTierAlreadyCompleted) {
					continue;
				}
				if (GetTier(i) <= levels.GetKeyTier(i)) {
					bullets[i]["StoryItemInside"].RunAnimation("Show");
				}
			}
		}

		/// <summary>
		/// Returns false only when no branch bullets exist for baseLevel. Otherwise it returns
		/// true, even if no animation plays. The tier must be strictly below keyTier.
		/// </summary>
		public bool AnimateBranchBullet(int baseLevel, int subLevel, int keyTier)
		{
			List<Lime.Button> branchSubLevels;
			if (!branchBullets.TryGetValue(baseLevel, out branchSubLevels)) {
				return false;
			}
			var branch = cityData.Levels[baseLevel].BranchLevels;
			int tier = cityData.GetTier(baseLevel, subLevel);
			if (branch != null && subLevel <= branch.Count && tier < keyTier) {
				branchSubLevels[subLevel]["StoryItemInside"].RunAnimation("Show");
			}
			return true;
		}

		void AddCutSceneSpot(int level, string spotRoot, string aniRoot, Resources gives)
		{
			// here "Spot" is a present on the map left from a cutscene
			SpotDesc spot = cityConfig.SpotByLevel(level);
			if (spot != null && spot.Gives.Total > 0) {
				gives = spot.Gives;
			}

			// Uses the same id format as AddSpot, so both kinds of present share one accepted
			// entry per level.
			string offerId = city.Id() + "Level" + level + "Present";
			Widget root = map[spotRoot];
			Widget ani = map[aniRoot];

			AddBoxResourceLocation(level, offerId, root, gives);

			if (The.Progress.AcceptedMapOffers.Contains(offerId)) {
				root.RunAnimation("Done");
				AttachViewCuller(root, 150);
				ani.Unlink();
			} else { 
				int branchLevel;
				if (!branches.TryGetValue(level - 1, out branchLevel)) {
					branchLevel = -1;
				}
				bool open = cityData.IsLevelCompleted(level - 1, branchLevel - 1);
				if (open) {
					ani["BtnOpenBox"].Clicked = () => {
						root["BtnOpenBox"].Unlink();
						ani.RunAnimation("TakeBonus");

						// The Contains check means a second stop event or click cannot grant the
						// present twice. The culler is attached only 3 s later, after the "Check"
						// animation starts.
						ani.AnimationStopped += () => {
							if (!The.Progress.AcceptedMapOffers.Contains(offerId)) {
								The.Progress.AcceptedMapOffers.Add(offerId);
								DropResources(ani["DropContainer"], gives, true);
								RefreshPassportGoals();
								tasks.Add(Toolbox.Timer(3, () => {
									root.RunAnimation("Check");
									AttachViewCuller(root, 150);
								}));

								DataTracking.FireEventCollectSoft(
									gives.Art, gives.Tech, gives.Science, gives.GreenGem, "spot", city);
							}
						};
					};

					// When the branch has just advanced to this level, the opening sequence plays
					// first. Otherwise the present waits with its animation stopped.
					if (progressAdvancedBranch == level - 1) {
						root.RunAnimation("Unwatched");
						StartAnimatedSequence(ani, () => {
							StopAnimatedSequence();
							root.RunAnimation("Watch");
						}, "Start");
					} else {
						root.RunAnimation("Waiting");
						ani.RunAnimation("Stopped");
					}
				} else {
					// Locked presents keep no cut-scene animation node, because ani is unlinked.
					root.RunAnimation("Unwatched");
					AttachViewCuller(root, 150);
					ani.Unlink();
				}
			}
		}

		void AddSpot(int level, string root, Resources gives)
		{
			//Here "spot" is a present from a citizen,
			//this present will be available until user collects it
			SpotDesc spot = cityConfig.SpotByLevel(level);
			if (spot != null && spot.Gives.Total > 0) {
				gives = spot.Gives;
			}

			string offerId = city.Id() + "Level" + level + "Present";

			Widget offerRoot = map[root];
			// Culled in every state, with a 300-unit radius.
			AttachViewCuller(offerRoot, 300);
			AddOfferOrBoxResourceLocation(level, offerId, offerRoot, gives, ResourceLocationTag.CitizenGift);

			//here subLevel is the number of branch with concrete citizen
			int subLevel;
			if (!branches.TryGetValue(level - 1, out subLevel)) {
				subLevel = -1;
			}

			if (The.Progress.AcceptedMapOffers.Contains(offerId)) {
				offerRoot.RunAnimation("Done");
			} else if (!cityData.IsLevelCompleted(level - 1, subLevel - 1)) {
				offerRoot.RunAnimation("Unwatched");
			} else {
				offerRoot.RunAnimation("Waiting");
				// Collection is guarded by Contains, so repeated taps grant the gifts once.
				offerRoot["Btn"].DraggableClicked(() => {
					if (!The.Progress.AcceptedMapOffers.Contains(offerId)) {
						The.Progress.AcceptedMapOffers.Add(offerId);
						DropResources(offerRoot["DropContainer"], gives, true);
						RefreshPassportGoals();
						offerRoot.RunAnimation("Check");
						DataTracking.FireEventCollectSoft(gives.Art, gives.Tech, gives.Science, gives.GreenGem, "spot", city);
					}
				});

				// Only the first gold bunch for this exact level and branch sets the present back
				// to "Unwatched". "Watch" plays after that reward ends.
				OnBeforeGoldReward += (lvl, subLvl, goldBunch, gotKeyTier, dialog) => {
					if (lvl == level - 1 && subLvl == subLevel - 1 && goldBunch == 1) {
						offerRoot.RunAnimation("Unwatched");
						OnAfterGoldReward += () => {
							offerRoot.RunAnimation("Watch");
						};
					}
				};
			}
		}

		public City GetCityForPassport()
		{
			var cityWithUnclaimedRewards = CityTools.GetFirstCityWithUnclaimedRewards();
			// Falls back to the current city when no city has unclaimed rewards.
			return cityWithUnclaimedRewards ?? city;
		}

		/// <summary>
		/// While the map is closing, nothing happens. Without Passport access, an alert is shown
		/// only when popups are allowed. Otherwise the map closes behind a crossfade and Passport
		/// opens at startCity. Leaving Passport reloads this map's city, not startCity.
		/// </summary>
		void OpenPassport(City startCity)
		{
			if (closing) {
				return;
			}
			if (!Toolbox.IsPassportAvailable()) {
				if (CanShowPopups()) {
					new AlertDialog(
						"[6491]An Internet connection is required to use Passport. Please try again later.",
						city == City.LasVegas
					);
				}
				return;
			}
			OnClosing();

			leaveMusicOnClose = true;
			new ScreenCrossfade(() => {
				Close();
				PassportDialog.Open(startCity, () => {
					new ScreenCrossfade(() => {
						new MapLoader(city, null, null);
					}, true, true);
				}, city);
			}, true, true);
		}

		void OpenPassportAtThisCity()
		{
			OpenPassport(city);
		}

		void RefreshPassportRewardsCount()
		{
			int unclaimedRewards = GetPassportUnclaimedRewardCount();

			bool active = unclaimedRewards > 0;
			passportRewardGroup.Visible = active;
			if (active) {
				string counter = unclaimedRewards.Localize();
				passportRewardGroup["Counter"].Text = counter;
				Toolbox.AdjustForLength(passportRewardGroup, counter);
			}
			passportRewardGroup.Visible = active;

			// The highlight animation runs only when the active state changes, so repeated
			// refreshes do not restart "Start" or "Stop".
			if (passportIcoHighlighted != active) {
				passportIcoHighlighted = active;
				passportHighlightGroup.RunAnimation(passportIcoHighlighted ? "Start" : "Stop");
			}
		}
	}
}
