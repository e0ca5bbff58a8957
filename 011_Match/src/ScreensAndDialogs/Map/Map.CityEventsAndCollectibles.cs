/*
 * Registers a city's map offers and spots, and runs the collectible-character flow on the city
 * map. CityEvents sends its Add* calls through delegates that CreateEvents or PrepareEvents bind
 * to Map methods before calling the CreateGenericEvents hook, so one set of spot definitions can
 * either build spots or only prepare their cut-scene animations. GenericCityEvents derives widget
 * ids from the city config's spots. BasicCollectible keeps a goal and a speech bubble in step with
 * a status field; when a key tier completes it queues a flying-item task on the map root that ends
 * in reward delivery. Small types carry resource locations, hint sources and resource button
 * bindings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Lime;
using Match.BuildYourIsland.TicketMania;
using Match.Bullets;
using Match.RewardDialogs;
using Match.ScreensAndDialogs.Map.Offers;
using TravelMatch.Types;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map : AsyncDialog, IMapInternals, ICameraSettings, IIslandBadgeHandler
	{
		/// <summary>
		/// Base for per-city spot registration; m must be assigned before CreateEvents or
		/// PrepareEvents, because cityData dereferences it without a null check.
		/// </summary>
		public class CityEvents
		{
			public struct Info
			{
				public int LevelIndex;
				public bool Completed;
				public Widget HintArea;
			}
			/// <summary>
			/// Each Add* helper calls one of these delegates, so subclasses describe spots once and
			/// the entry point decides what happens to them.
			/// </summary>
			private delegate void AddOfferHandler(OfferConfig config, string widgetId);
			private delegate void AddSpotHandler(int level, string root, Resources gives);
			private delegate void AddCutSceneSpotHandler(int level, string spotRoot, string aniRoot, Resources gives);
			private delegate void PrepareCutSceneAnimationsHandler(int level, string spotRoot, string aniRoot, Resources gives);
			
			public Map m;
			public City City;
			protected CityData cityData => m.cityData;
			protected Widget map => m?.map;
			
			/// <summary>
			/// Null until CreateEvents or PrepareEvents binds them, so any Add* call made before
			/// that throws a NullReferenceException.
			/// </summary>
			AddOfferHandler AddingOffer;
			AddSpotHandler AddingSpot;
			AddCutSceneSpotHandler AddingCutSceneSpot;
			PrepareCutSceneAnimationsHandler PrepareCutSceneAnimations;
			
			protected void AddOffer(int level, string rootId, Resources gives, Resources needs)
			{
				AddingOffer(new OfferConfig(level, gives, needs), rootId);
			}
			
			/// <summary>
			/// Same as the Resources overload, but both amounts are parsed from strings with
			/// Resources.Parse first.
			/// </summary>
			protected void AddOffer(int level, string rootId, string gives, string needs)
			{
				AddingOffer(new OfferConfig(level, Resources.Parse(gives), Resources.Parse(needs)), rootId);
			}
			
			protected void AddSpot(int level, string root, Resources gives)
			{
				AddingSpot(level, root, gives);
			}
			
			protected void AddSpot(int level, string root, string gives)
            {
                AddingSpot(level, root, Resources.Parse(gives));
            }
			
			/// <summary>
			/// Adds the cut-scene spot when AddingCutSceneSpot is bound (CreateEvents); otherwise
			/// only prepares its animations (PrepareEvents). If neither delegate is bound the call
			/// does nothing. The delegates are never cleared, so once CreateEvents has run, a later
			/// PrepareEvents also adds spots.
			/// </summary>
			protected void AddSpot(int level, string spotRoot, string aniRoot, Resources gives)
			{
				if (AddingCutSceneSpot == null)
				{
					PrepareCutSceneAnimations?.Invoke(level, spotRoot, aniRoot, gives);
				}
				else
				{
					AddingCutSceneSpot(level, spotRoot, aniRoot, gives);
				}
			}
			
			protected void AddSpot(int level, string spotRoot, string aniRoot, string gives)
			{
				if (AddingCutSceneSpot == null)
				{
					PrepareCutSceneAnimations?.Invoke(level, spotRoot, aniRoot, Resources.Parse(gives));
				}
				else
				{
					AddingCutSceneSpot(level, spotRoot, aniRoot, Resources.Parse(gives));
				}
			}
			
			/// <summary>
			/// Uses the configured required resources only when the level's spot is an OfferConfig
			/// with a positive total; a plain spot, or an offer whose total is 0, yields
			/// defResources.
			/// </summary>
			protected Resources GetRequiredResources(CityConfig cityConfig, int level, Resources defResources)
			{
				return cityConfig.SpotByLevel(level) is OfferConfig config && config.RequiredResources.Total > 0
					? config.RequiredResources
					: defResources;
			}

			/// <summary>
			/// Same fallback rule as GetRequiredResources, applied to the offered (prize)
			/// resources.
			/// </summary>
			protected Resources GetPrizeResources(CityConfig cityConfig, int level, Resources defResources)
			{
				return cityConfig.SpotByLevel(level) is OfferConfig config && config.OfferedResources.Total > 0
					? config.OfferedResources
					: defResources;
			}
			
			/// <summary>
			/// Binds the delegates to the Map methods that create spots, then runs the subclass
			/// hook.
			/// </summary>
			public virtual void CreateEvents()
			{
				AddingOffer = m.AddOffer;
				AddingSpot = m.AddSpot;
				AddingCutSceneSpot = m.AddCutSceneSpot;
				CreateGenericEvents();
			}
			
			/// <summary>
			/// Binds the preparing variant; AddingCutSceneSpot is left as it was, so cut-scene
			/// spots are only prepared unless CreateEvents ran earlier.
			/// </summary>
			public virtual void PrepareEvents()
			{
				AddingOffer = m.AddOffer;
				AddingSpot = m.AddSpot;
				PrepareCutSceneAnimations = m.PrepareCutSceneAnimations;
				CreateGenericEvents();
			}
			
			/// <summary>
			/// Overridden by subclasses to make their AddOffer and AddSpot calls.
			/// </summary>
			protected virtual void CreateGenericEvents()
			{
			}
		}
		
		/// <summary>
		/// Derives every offer and spot straight from m.cityConfig.Spots, with no per-city code.
		/// </summary>
		public class GenericCityEvents : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				foreach (var offer in m.cityConfig.Spots)
				{
					// Ids are zero-padded to two digits: level 7 gives "Level07-" and level 12
					// gives "Level12-"; levels of 100 or more get three digits.
					var rootId = offer.Level.ToString() + "-";
					if (offer.Level < 10)
					{
						rootId = "0" + rootId;
					}
					rootId = "Level" + rootId;
					// A spot that requires resources becomes an offer under "<id>Offer"; any other
					// spot goes under "<id>Spot".
					if (offer.RequiredResources.Total > 0)
					{
						AddOffer(offer.Level, rootId + "Offer", offer.OfferedResources, offer.RequiredResources);
					}
					else
					{
						var id = rootId + "Spot";
						var cutSceneNodePath = id + "/CutScene";
						// A spot becomes a cut-scene spot only when the map has a child node, such
						// as "Level07-Spot/CutScene".
						if (map.TryFindNode(cutSceneNodePath) != null)
						{
							AddSpot(offer.Level, id, cutSceneNodePath, offer.OfferedResources);
						}
						else
						{
							AddSpot(offer.Level, id, offer.OfferedResources);
						}
					}
				}
			}
		}

		public abstract partial class BasicCollectible
		{
			/// <summary>
			/// Creates a goal only while items remain; the float cast stops integer division, so 3
			/// of 5 collected gives progress 0.6. A non-null iconTexturePath overrides the default
			/// icon.
			/// </summary>
			private void CreateGoal(string iconTexturePath = null)
			{
				var collectedItems = CalcCollectedItems();
				if (collectedItems < TotalLevelsAmount)
				{
					goal = m.goals.CreateGoalCollectible(GetDialogMarkerName(), GetCfgRewardResources(),
						iconTexturePath == null ? GetIconTexturePath() : iconTexturePath);
					goal.Text = GetGoalString();
					goal.Progress = (float)collectedItems / TotalLevelsAmount;
					goal.Clicked = () => GoalClicked(goal);
				}
			}

			/// <summary>
			/// Ignored while camera dragging is locked. With no uncollected levels it flies to the
			/// character button; otherwise it cycles through those levels in turn, so levels [4, 9]
			/// give 4, 9, 4 on successive clicks. The modulo on read keeps the index valid if the
			/// list has shrunk since the last click.
			/// </summary>
			private void GoalClicked(Goal goal)
			{
				if (!m.Camera.IsDraggingLocked)
				{
					var levelsWithUncollectedItems = GetLevelsWithUncollectedItems(false);
					if (levelsWithUncollectedItems.Length == 0)
					{
						m.ZoomAndFlyToFromGoal(characterRoot["CharacterBtn"], false, false, false, false);
					}
					else
					{
						var bulletId = levelsWithUncollectedItems[currentGoalBullet % levelsWithUncollectedItems.Length];
						currentGoalBullet = (currentGoalBullet + 1) % levelsWithUncollectedItems.Length;
						m.ZoomAndFlyToFromGoal(m.BulletsController[bulletId].Button, false, false, false, false);
						var anims = GetRotationController();
						anims?.RunBulletAnimation(bulletId, true);
					}
				}
			}

			/// <summary>
			/// A pending reward takes precedence and is consumed once. Otherwise the bubble toggles
			/// unless the collectible is Done or the bubble is locked; opening it also plays the
			/// Progress animation while collecting and highlights the bullets of uncollected
			/// levels.
			/// </summary>
			private void CharacterClick()
			{
				if (characterClickGivesReward)
				{
					characterClickGivesReward = false;
					GiveRewardHelper();
				}
				else if (status != Status.Done && !bubbleLocked)
				{
					if (status == Status.Collecting && !bubbleVisible)
					{
						bubbleGroup.RunAnimation("Progress");
					}

					var anims = GetRotationController();
					anims?.StopRepetitions();
					if (!bubbleVisible)
					{
						anims?.RunMultipleBulletsAnimation(GetLevelsWithUncollectedItems(true));
					}

					ToggleBubble();
				}
			}

			/// <summary>
			/// bubbleVisible is what the other methods check, so the flag and the Show/Hide
			/// animation must always change together.
			/// </summary>
			public void ToggleBubble()
			{
				bubbleVisible = !bubbleVisible;
				characterRoot["Bubble"].RunAnimation(bubbleVisible ? "Show" : "Hide");
			}

			/// <summary>
			/// Closing the bubble right after an item has flown moves the camera to the player's
			/// current level, but only inside this collectible's range. Example: baseLevel 10,
			/// TotalLevelsAmount 5 and 30 bullets give maxLevel 15; with 12 completed levels the
			/// camera flies to bullet 12.
			/// </summary>
			private void BubbleXRedClick()
			{
				if (bubbleVisible)
				{
					ToggleBubble();
					if (itemJustFlown)
					{
						var maxLevel = Math.Min(baseLevel + TotalLevelsAmount, m.BulletsController.Bullets.Count);
						if (cityData.Levels.Count >= baseLevel && cityData.Levels.Count < maxLevel)
						{
							var level = Math.Max(baseLevel, cityData.Levels.Count);
							m.ZoomAndFlyTo(m.BulletsController[level].Button, -1);
						}
						itemJustFlown = false;
					}
				}
				
				// Runs whether the bubble was just closed or already hidden.
				if (!bubbleVisible)
				{
					TryZoomOnFirstBulletAfterIntroduction();
				}

				GetRotationController()?.StopRepetitions();
			}
			
			/// <summary>
			/// Zooms only when the tier check passes, the index is within the bullet list and the
			/// button is globally visible. The flag is cleared either way, so this runs at most
			/// once per introduction.
			/// </summary>
			protected void TryZoomOnFirstBulletAfterIntroduction()
			{
				if (characterJustIntroduced && status == Status.Collecting)
				{
					var l = baseLevel;
					var bullets = m.BulletsController.Bullets;
					if (m.GetTier(l) <= m.levels.GetKeyTier(l) && l < bullets.Count && bullets[l].Button.GloballyVisible)
					{
						m.ZoomAndFlyTo(bullets[l].Button, -1);
					}
					characterJustIntroduced = false;
				}
			}

			/// <summary>
			/// Removes the goal and marks the collectible Done before hiding. With
			/// hideAfterBubbleClosed the hiding, reward and pack offer wait for the bubble's
			/// animation in a task; otherwise they happen at once.
			/// </summary>
			private void GiveRewardHelper(bool hideAfterBubbleClosed = false)
			{
				if (goal != null)
				{
					m.goals.RemoveGoal(goal);
					goal = null;
				}
				status = Status.Done;
				if (bubbleVisible)
				{
					ToggleBubble();
				}
				if (hideAfterBubbleClosed)
				{
					Root.Tasks.Add(HideCharacterAndGiveRewardTask);
				}
				else
				{
					HideCharacterAndGiveReward();
					The.EventManager.CityResourceOfferPack.TryMakeOfferForCurrentKB(m);
				}
			}
			
			/// <summary>
			/// Yielding the bubble widget makes the task wait until that widget's running animation
			/// ends.
			/// </summary>
			System.Collections.Generic.IEnumerator<object> HideCharacterAndGiveRewardTask()
			{
				yield return characterRoot["Bubble"];
				HideCharacterAndGiveReward();
				The.EventManager.CityResourceOfferPack.TryMakeOfferForCurrentKB(m);
			}
			
			/// <summary>
			/// The Hide animation plays only when
			/// CityExtensions.UseAnimationForCompletedCollectibles is false for the city; the
			/// reward is given either way.
			/// </summary>
			protected virtual void HideCharacterAndGiveReward()
			{
				if (!CityExtensions.UseAnimationForCompletedCollectibles(m.City))
				{
					characterRoot.RunAnimation("Hide");
				}
				GiveReward();
			}
						
			/// <summary>
			/// Reacts only to a completed key tier that relates to this collectible while it is
			/// Collecting or Reward. The reward-by-click is withdrawn, and when at least one item
			/// is collected the character is shown and the bubble locked. The flight starts later,
			/// from the map's OnAfterGoldReward event.
			/// </summary>
			protected virtual void OnTierCompleted(int level, int subLevel, int goldBunch, bool completedKeyTier, ClaimRewards dialog)
			{
				if (completedKeyTier)
				{
					if (status == Status.Collecting || status == Status.Reward)
					{
						if (RelatedToLevel(level))
						{
							characterClickGivesReward = false;
							if (!String.IsNullOrEmpty(GetDialogMarkerName()))
							{
								dialog.SetTierReward(GetDialogMarkerName(), GetIconTexturePath());
							}
							else
							{
								Logger.Write(LogLevel.Info, "Icon is not specified for collectible {0}",
									GetCharacterRootWidgetName());
							}
							if (CalcCollectedItems() > 0)
							{
								IsCollectibleFlying = true;
								characterRoot.Visible = true;
								characterRoot.RunAnimation("Shown");
								bubbleGroup.RunAnimation(status == Status.Reward ? "Progress" : "BeforeGet");
								bubbleLocked = true;
								m.OnAfterGoldReward += () => OnAfterGoldReward(level);
							}
						}
					}
				}
			}

			/// <summary>
			/// Both flows share FlyingItemTaskTag, so they can be found or stopped as one group of
			/// tasks.
			/// </summary>
			private void OnAfterGoldReward(int level)
			{
				if (ShouldShowFullFlow())
				{
					m.Root.Tasks.Add(FlyingItemTask(level), FlyingItemTaskTag);
				}
				else
				{
					m.Root.Tasks.Add(ShortFlowTask(level), FlyingItemTaskTag);
				}
			}
			
			/// <summary>
			/// Climbs from the widget to its first invisible ancestor, or to the root. It turns off
			/// culling or freeze-when-invisible there so the animation can advance while hidden,
			/// then restores the saved settings once the widget's animation has ended.
			/// </summary>
			protected IEnumerator<object> WaitForInvisibleWidgetAniTask(Widget widget)
			{
				var widgetLink = widget;
				while (widgetLink.ParentWidget != null && widgetLink.Visible)
				{
					widgetLink = widgetLink.ParentWidget;
				}
				var component = widgetLink.Components.Get<ViewCullerComponent>();
				var wasFreezeCulled = false;
				var wasHideCulled = false;
				
				var freezeInvisibleBerfore = widgetLink.Frozen;
				if (component != null)
				{
					wasFreezeCulled = component.FreezeCulled;
					wasHideCulled = component.HideCulled;
					component.FreezeCulled = false;
					component.HideCulled = false;
				}
				else
				{
					widgetLink.FreezeInvisible = false;
				}
				
				yield return widget;

				
				if (component != null)
				{
					component.FreezeCulled = wasFreezeCulled;
					component.HideCulled = wasHideCulled;
				}
				else
				{
					widgetLink.FreezeInvisible = freezeInvisibleBerfore;
				}
			}
            
            /// <summary>
            /// The full camera-following flow is used when the new flow is off, for a Sydney
            /// collectible at list index 2 or lower (IndexOf returns -1 for one not in the list,
            /// which also qualifies), when the goal is complete, or when a time-trial activation
            /// event should be shown.
            /// </summary>
            private bool ShouldShowFullFlow()
            {
                if (!The.Config.IsNewHTLFlowEnabled)
                {
                    return true;
                }
                if (m.City == City.Sydney && m.BasicCollectibles.IndexOf(this) <= 2)
                {
                    return true;
                }
                if (status == Status.Reward)
                {
                    return true;
                }
                var teEventFlowEvent = m.cityFlowManager.GetFirstMapFlowEvent<TimeTrialEventActivationFlowEvent>();
                if (teEventFlowEvent != null && teEventFlowEvent.ShouldShow(m))
                {
                    return true;
                }
                return false;
            }
            
            protected bool IsKeyBuildingConstructed(int id) => cityData.IsKeyBuildingConstructed(id);
            
            public virtual void OnMapLoaded()
            {
            }


            /// <summary>
            /// Only four distinct values exist; each alias equals NotShownYet, so any of them
            /// compares equal to it.
            /// </summary>
            protected enum Status
			{
				NotShownYet,
				Collecting,
				Reward,
				Done,
				// Names callers give to the state before the character is introduced.
				FirstTime = NotShownYet, Locked = NotShownYet, Hidden = NotShownYet, NotIntroduced = NotShownYet, LockedHidden = NotShownYet, Introduce = NotShownYet, Future = NotShownYet, Pending = NotShownYet, NotStarted = NotShownYet, NotCollected = NotShownYet,
				None = NotShownYet, Inactive = NotShownYet, Desired = NotShownYet, ReadyForIntroduction = NotShownYet, NotVisibleNow = NotShownYet, InProgress = NotShownYet, Closed = NotShownYet, CanIntroduce = NotShownYet, IntroducingCharacter = NotShownYet, Initial = NotShownYet,
				DelayedActivate = NotShownYet, Missed = NotShownYet, Invisible = NotShownYet, Intro = NotShownYet, Idle = NotShownYet, Dormant = NotShownYet, Disabled = NotShownYet, Current = NotShownYet, Appearing = NotShownYet, Waiting = NotShownYet, HiddenCharacter = NotShownYet, NotAppeared = NotShownYet, AtLevelOpenDialog = NotShownYet
			}

			/// <summary>
			/// Full flow: the camera follows the flying item, then settles on the bubble target or
			/// item, or on the bubble's close button when the goal is complete. It reveals the
			/// bubble and, for a completed goal, gives the reward and zooms back out.
			/// </summary>
			System.Collections.Generic.IEnumerator<object> FlyingItemTask(int level)
			{
				var startScale = m.Camera.ViewScale;
				var isGoalCompleted = status == Status.Reward;
				IsShowingRewardAnimation = isGoalCompleted;
				var flyItemRoot = map[GetFlyingItemRootWidgetName()];
				m.SetupSplinyThing(flyItemRoot, m.BulletsController[level].Button.CalcPositionInSpaceOf(flyItemRoot), GetFlyTargetPosition(flyItemRoot));
				flyItemRoot.RunAnimation("Start");
				// Camera speed starts at 15 and grows by Delta times cameraAcceleration each
				// followed frame. The clamp's lower bound is the current speed, so it never falls
				// and stops at maxCameraSpeed.
				float currentSpeed = 15;

				while (flyItemRoot.DefaultAnimation.IsRunning)
				{
					// The camera follows only while the map is idle, open and on top; on other
					// frames the item keeps flying without the camera.
					if (!m.IsBuildingInProgress && 
					    !m.Camera.IsViewTargetLocked &&
					    !m.closing && !m.IsClosed &&
					    m.IsTopDialog() == true)
					{
						m.ZoomAndFlyTo(flyItemRoot["Item"].CalcPositionInSpaceOf(map),
							isGoalCompleted
								? collectibleFlyingMapScale
								: m.MapScaleMin, flySpeed: currentSpeed);
					    
						currentSpeed = Mathf.Clamp(currentSpeed + Task.Current.Delta * cameraAcceleration, currentSpeed, maxCameraSpeed);
					}

					yield return null;
				}
				IsCollectibleFlying = false;
				var bubbleCameraTarget = Root["BubbleCameraTarget"];
				if (!isGoalCompleted)
				{
					var cameraTarget = CityExtensions.ShouldZoomToBubbleCameraTarget(m.City)
					                   	? bubbleCameraTarget.CalcPositionInSpaceOf(map)
					                   	: flyItemRoot["Item"].Position;
					                   	
					m.ZoomAndFlyTo(cameraTarget, m.MapScaleMax);
				}
				else
				{
					m.ZoomAndFlyTo(characterRoot["Bubble/BubbleXRedGroup"].CalcPositionInSpaceOf(map),
						collectibleFlyingMapScale);
					
					var bubbleGroup = characterRoot["Bubble/BubbleGroup"];
					if (m.HTLSmallBubble)
					{
						bubbleGroup.RunAnimation("Small", "Size");
					}
					bubbleGroup["Bubble/Bubble"].RunAnimation("NoTail");
				}
				// The bubble is not opened until popups are allowed and the camera has reached its
				// target.
				yield return Task.WaitWhile(() =>
					!m.CanShowPopups() || m.IsCameraFlyingToViewTarget
				);
				// Dragging stays locked while the bubble opens and until the end of the task.
				m.Camera.LockDragging();
				if (!bubbleVisible)
				{
					ToggleBubble();
					yield return WaitForInvisibleWidgetAniTask(characterRoot["Bubble"]);
					// Checked again because the bubble may have been toggled during the wait.
					if (bubbleVisible)
					{
						IsCollectibleBubbleAnimating = true;
						bubbleGroup.RunAnimation(isGoalCompleted ? "Done" : "Get");
						bubbleGroup.DefaultAnimation.AssuredStopped += () =>
						{
							IsCollectibleBubbleAnimating = false;
						};
					}
				}


				bubbleLocked = false;
				if (isGoalCompleted)
				{
					yield return WaitForInvisibleWidgetAniTask(bubbleGroup);
					// Yielding a float waits that many seconds before the reward is given.
					yield return 0.6f;
					// If the map started closing during the waits, no reward is given here.
					if (!m.closing)
					{
						GiveRewardHelper(isGoalCompleted);
						// The new flow returns the camera to the scale it had before the flight;
						// the old one zooms out to the maximum map scale.
						var targetScale = The.Config.IsNewHTLFlowEnabled ? startScale : m.MapScaleMax;
						Root.Tasks.Add(ZoomOutOnRewardDroppedTask(targetScale));
					}
				}
				else
				{
					// Lets BubbleXRedClick fly to the player's current level when this bubble is
					// closed.
					itemJustFlown = true;
				}
				m.Camera.UnlockDragging();
			}
			
			/// <summary>
			/// Waits for RewardDropped and for any running character animation, then zooms at the
			/// current view target and puts the bubble back to its "Def" size.
			/// </summary>
			private IEnumerator<object> ZoomOutOnRewardDroppedTask(float targetScale)
			{
				yield return Task.WaitWhile(()=> !RewardDropped);

				if (characterRoot.DefaultAnimation.IsRunning)
				{
					yield return characterRoot;
				}
				m.ZoomAndFlyTo(m.Camera.ViewTarget,
				targetScale);
				
				characterRoot["Bubble/BubbleGroup"].RunAnimation("Def", "Size");
			}

			/// <summary>
			/// Short flow: same flight setup without any camera following; it waits for the Start
			/// animation, then opens the bubble.
			/// </summary>
			private IEnumerator<object> ShortFlowTask(int level)
			{
				IsCollectibleFlying = false;
				var flyItemRoot = map[GetFlyingItemRootWidgetName()];
				m.SetupSplinyThing(flyItemRoot, m.BulletsController[level].Button.CalcPositionInSpaceOf(flyItemRoot), GetFlyTargetPosition(flyItemRoot));
				yield return flyItemRoot.RunAnimation("Start");
				var bubbleCameraTarget = Root["BubbleCameraTarget"];
				if (!bubbleVisible)
				{
					ToggleBubble();
					yield return WaitForInvisibleWidgetAniTask(characterRoot["Bubble"]);
					if (bubbleVisible)
					{
						IsCollectibleBubbleAnimating = true;
						bubbleGroup.RunAnimation("Get");
						bubbleGroup.DefaultAnimation.AssuredStopped += () =>
						{
							IsCollectibleBubbleAnimating = false;
						};
					}
				}

				bubbleLocked = false;
				itemJustFlown = true;
			}

			/// <summary>
			/// Returns a target only for cities using the new animation that have a
			/// "GemShardsCharacter/Character" widget; otherwise null is passed to SetupSplinyThing.
			/// </summary>
			private Vector2? GetFlyTargetPosition(Widget flyItemRoot)
			{
				if (CityExtensions.UsingNewFlyingCollectibleAnimation(m.City) &&
				    characterRoot.TryFind<Widget>("GemShardsCharacter/Character", out var target))
				{
					return target.CalcPositionInSpaceOf(flyItemRoot);
				}

				return null;
			}
		}
		
		/// <summary>
		/// IsSO is true exactly when SoIndex has a value.
		/// </summary>
		public struct ResourceLocation
		{
			public string UniqueLocationMessage;
			public ResourceLocationTag Tag;
			public ResourceLocationTag FinalTag;
			public Resources Resources;
			public Widget CameraTarget;
			public Widget LocationRoot;
			public string Id;
			public DataTracking.ResourceLocationInfo DataForStatistics;
			public int? SoIndex;

			public bool IsSO()
			{
				return SoIndex != null;
			}
		}
		
		public class ResourcesHintSource
		{
		    public readonly string Id;

            public readonly int Level;

            public readonly ResourcesHintSourceType Type;

            public ResourcesHintSource(string id, int level, ResourcesHintSourceType type)
            {
                Id = id;
                Level = level;
                Type = type;
            }

            /// <summary>
            /// Maps the type to its data-tracking code; any type not listed throws
            /// NotImplementedException.
            /// </summary>
            public string FormatTypeForDataTracking()
            {
                switch (Type)
                {
                    case ResourcesHintSourceType.KeyBuilding:
                        return "kb";
                    case ResourcesHintSourceType.Offer:
                        return "htl";
                    case ResourcesHintSourceType.Card:
                        return "hh";
                    default:
                        throw new NotImplementedException();
                }
            }
		}

    	/// <summary>
    	/// GetCount defaults to null when no count source is given.
    	/// </summary>
    	private class ResourceBinding
		{
			public Action ButtonClick;
			public Func<int> GetCount;

			public ResourceBinding(Action buttonClick, Func<int> getCount = null)
			{
				ButtonClick = buttonClick;
				GetCount = getCount;
			}
		}
	}
}
