/*
 * Holds the Map dialog's startup coroutine and its handlers for citizens, the scientist and play
 * cards. Run sets up text, signs and positional sounds, subscribes event handlers and queues tasks
 * on Root. It yields between stages so the setup spans several frames, then shows the dialog
 * unless the caller asked to do that. OpenCardDialog opens a CardDialog as the child dialog; its
 * callbacks mark a secondary level activated, remove its goal and drop collected resources onto
 * the map. The TryGet…ResourceLocation methods fill a ResourceLocation and report whether it can
 * be used, and BuildingAnimationCallbacks routes building-animation events back to the owning Map.
 */
#region Using Statements

using System;
using System.Linq;
using System.Collections.Generic;
using Yuzu;
using Lime;
using TravelMatch.Types;
using Match.Tutorial;
using System.Collections;
using Match.Social;
using Map = Match.ScreensAndDialogs.Map.Map;
using Yuzu.Json;
using Match.BuildYourIsland.TicketMania;

#endregion

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map : AsyncDialog, IMapInternals, ICameraSettings, IIslandBadgeHandler
	{
		#region Private Methods


		/// <summary>
		/// When showManually is true, the caller must call Show and start the city music itself.
		/// Each bare yield return null splits the setup across frames.
		/// </summary>
		protected virtual IEnumerator<object> Run(bool showManually)
		{
			if (The.Application.ChinaBuildType == ChinaBuildTypeEnum.GOVTCHEAT)
			{
				MEGACHEAT();
			}

			// An invalid map removes its ProgressLoaded and OnConfigReload handlers and stops
			// before any later subscription or task is added.
			if (invalid)
			{
				The.SocialManager.ProgressLoaded -= ProgressUpdated;
				CfgManager.OnConfigReload -= ConfigUpdated;
				yield break;
			}

			// HACK!!! I don't know better solutuin for cut text.
			if(map.TryFindNode("LikeeGroup") != null)
			{
				map.TryFindNode("LikeeGroup").Find<SimpleText>("Text").OverflowMode = TextOverflowMode.Minify;
			}

			// Every SimpleText named "DealText" anywhere under Root shrinks to fit its box.
			foreach (var item in Root.DescendantsOf<SimpleText>("DealText"))
			{
				item.OverflowMode = TextOverflowMode.Minify;
			}

			SetupSigns();
			yield return null;

			RefreshAvatar();
			UpdateResourceExchangeState();

			// Bind sound markers to dyframe objects

			var soundMarkers = map.TryFindNode("SoundMarkers");

			if (soundMarkers != null)
			{
				// A node without a SoundMarkersComponent gets a fresh component reset to defaults,
				// so the marker list is never taken from a missing component.
				if (!soundMarkers.Components.TryGet(out TravelMatch.Types.Components.Sound.SoundMarkersComponent component))
				{
					component = new TravelMatch.Types.Components.Sound.SoundMarkersComponent();
					component.ResetToDefault();
				}

				// The list is replaced, not appended to, each time Run reaches here. Every marker
				// becomes a PositionalSound tied to the soundMarkers node.
				positionalSounds = new List<PositionalSound>();

				foreach (var marker in component.SoundMarkers)
				{
					positionalSounds.Add(new PositionalSound(soundMarkers, marker.Id, marker.AmbientPath, marker.Volume));
				}

				// The marker node is removed from the map tree only after the PositionalSound
				// objects have been built from it.
				soundMarkers.Unlink();
			}

			The.Application.OrientationChanged += OrientationChanged;
			BFGPurchaseManager.ProductPurchased += PurchaseHandler;
			Inbox.OnLifeAdded += livesComponent.LivesChanged;

			ShowResourcesHintEvent += ShowGetAdditionalResourcesHint;

			// With either flag set, the last lottery timestamp moves a full day into the past on
			// every run.
			isLotteryCheatOn = The.Application.InfiniteLotteryTicketsCheat || The.Application.CommandLineFlags[CommandLineFlag.ShowLotteryEachRun];
			if (isLotteryCheatOn)
			{
				The.Progress.LatestLotteryTimeStamp = TimeServer.GetTime() - TimeSpan.FromHours(24);
			}
			else if (The.Application.ChinaGameMode && !The.Progress.LatestLotteryTimeStamp.HasValue)
			{
				// In China game mode with no stored timestamp, the current server time is recorded
				// once and saved right away so it persists.
				The.Progress.LatestLotteryTimeStamp = TimeServer.GetTime();
				The.ApplicationData.Save();
			}

			The.SocialManager.Synced += FacebookSynced;
			The.SocialManager.TrySync();
			SocialActionsManager.PauseUpdate = false;

			// ShouldOpenWithCutsceneAnimation picks which of the two root animations plays.
			Root.RunAnimation(ShouldOpenWithCutsceneAnimation ? "Cutscene" : "Normal");

			Root.Tasks.Add(ProcessAfterLevelTutorials);
			Root.Tasks.Add(UpdateHighlightTask);

			if (fromMapOrMainMenu)
			{
				// PlayGreetings runs after a 0.7 second delay, and its result is kept in
				// playingVO.
				Root.Tasks.Add(Task.Delay(0.7f, () => playingVO = PlayGreetings()));
			}

			// The flag is only set here, so ShowConnectCTATask is queued at most once per Map
			// instance. It is queued when progressAdvancedBranch differs from -2 or a card index
			// of zero or more was unlocked.
			if (!connectCTATaskCreated)
			{
				if (progressAdvancedBranch != -2 || unlockedNewCard >= 0)
				{
					connectCTATaskCreated = true;
					Root.Tasks.Add(ShowConnectCTATask);
				}
			}

			Root.Updating += Update;
			UpdateLogInGoal();

			if (forceRefresh)
			{
				// The flag is cleared before Reopen, so one request triggers exactly one reopen.
				forceRefresh = false;
				Reopen();
			}

			if (enableShopButtonHighlightNextTime)
			{
				// A pending request carries over into an active shop button highlight once and is
				// then consumed.
				enableShopButtonHighlightNextTime = false;
				shopButtonHighlight = true;
			}

			AddCcsButton();
			yield return null;

			InitBadges();
			InitOnMapEnteredCityEvents();

			cityFlowManager.ShowMapEvents();

			scrollBoundFrame = map.TryFind<Widget>("ScrollBounds");

			The.LevelLeaderboardSynchronizer.Start();

			// Events are prepared only when a level tracker payload is present.
			if(levelTrackerPayload != null)
			{
				// Prepare events after load progress if to open city after lvl
				cityEvents.PrepareEvents();
			}
			yield return null;

			if (!showManually)
			{
				Show();
				PlayCityMusic();
			}
		}

		/// <summary>
		/// In Sydney the resource hint applies in two cases. With SydneyHHBehavior 1, it applies to
		/// citizen 0 once level 29 is completed and key building 3 is unaffordable. With
		/// SydneyHHBehavior 2, it applies to citizen 1 once level 59 is completed and key building
		/// 6 is unaffordable. If resources cover the building cost, CalcLack yields nothing and no
		/// hint is forced.
		/// </summary>
		void ShowCitizenTutorial(Widget widget, int id)
		{
			bool needResourcesHint = false;
			if (city == City.Sydney)
			{
				CityConfig config = CityTools.GetConfig(city);
				CityData data = CityExtensions.Data(city, The.Progress);
				if (id == 0 && The.Config.SydneyHHBehavior == 1 && data.IsLevelCompleted(29))
				{
					KeyBuildingDesc building = config.KeyBuildings[3];
					if (Resources.CalcLack(data.Resources, building.Cost).Any())
					{
						needResourcesHint = true;
					}
				}
				else if (id == 1 && The.Config.SydneyHHBehavior == 2 && data.IsLevelCompleted(59))
				{
					KeyBuildingDesc building = config.KeyBuildings[6];
					if (Resources.CalcLack(data.Resources, building.Cost).Any())
					{
						needResourcesHint = true;
					}
				}
			}

			// The tutorial shows when it was never shown or when the resource hint is needed, and
			// either path marks it as shown.
			if (!TutorialType.SecondaryLevelComplete.IsShown() || needResourcesHint)
			{
				TutorialType.SecondaryLevelComplete.SetAsShown(null, true);

				if (needResourcesHint)
				{
					var hintInfo = new TutorialInfo
					{
						Text = "[69]For your help you get a play card from citizen. Activate it when you need more resources.",
						Highlight = TutorialHighlight.Arrow,
						CalcTargetPoint = () => widget["CitizenTutorialArrowTarget"].CalcPositionInSpaceOf(The.World),
						CloseMode = TutorialCloseMode.ClickThrough,
						Accent = TutorialAccent.Circle,
						DimMode = TutorialBackgroundDim.Medium,
						ReleaseCallback = scene => widget.Input.DerestrictScope(),
						UpdateHighlightEveryFrame = true
					};
					// Input is limited to the citizen widget while the click-through hint is open;
					// the ReleaseCallback lifts that limit when the scene is released.
					widget.Input.RestrictScope();
					ShowTutorialScene(hintInfo, city);
					return;
				}

				var tutorialInfo = new TutorialInfo
				{
					Text = "[69]For your help you get a play card from citizen. Activate it when you need more resources.",
					Highlight = TutorialHighlight.Arrow,
					CalcTargetPoint = () => widget["CitizenTutorialArrowTarget"].CalcPositionInSpaceOf(The.World),
					Accent = TutorialAccent.Circle,
					SamAnimation = TravelMatch.Types.Sam.SamAnimation.Idle,
					UpdateHighlightEveryFrame = true,
					CloseMode = TutorialCloseMode.TapAnywhere
				};

				if (CityExtensions.IsEventCity(city))
				{
					// For event cities the circle radius is the larger side of the target's bounds
					// plus 50, so a 120×80 target gives 170.
					tutorialInfo.CalcCircleAccentRadius = () =>
					{
						var aabb = widget["CitizenTutorialArrowTarget"].CalcAABBInSpaceOf(The.World);
						if(aabb.Width > aabb.Height)
						{
							return aabb.Width + 50;
						}
						else
						{
							return aabb.Height + 50;
						}
					};
				}

				ShowTutorialScene(tutorialInfo, city);
			}
		}

		/// <summary>
		/// Waits first until waitWhile returns false, then until no globally visible
		/// "TransitionScreen" node remains in the world. Only then does it play the hide animation,
		/// with onHidden attached to its end.
		/// </summary>
		IEnumerator<object> HideScientistTask(Widget widget, Func<bool> waitWhile, Action onHidden)
		{
			widget.RunAnimation("ScientistNormal");
			yield return Task.WaitWhile(waitWhile);
			yield return Task.WaitWhile(() => The.World.Nodes.Any(n => n.AsWidget.GloballyVisible && n.Id == "TransitionScreen"));
			widget.RunAnimation("ScientistHide");
			widget.AnimationStopped += onHidden;
		}

		Func<int, bool> CreateBuildingBuiltHandler(Widget widget, int level, int kb)
		{
			// The handler reacts only when buildingId equals kb minus one, so kb 4 matches
			// building 3. It returns false in every case.
			return buildingId =>
			{
				if (buildingId == kb - 1)
				{
					widget.RunAnimation("Show");
					widget.AnimationStopped += () => widget.RunAnimation("ScientistNormal");

					widget["ScientistBtn"].DraggableClicked(CreateUnreachedThingClickHandler(level, widget["ScientistBtn"]));
				}
				return false;
			};
		}

		IEnumerator<object> GoToPassportCityStage(Match.Passport.IPageSelectionStrategy strategy)
		{
			// The city is copied into a local before Close, so the passport callback opens the
			// city that was shown. That is the city map if it is unlocked, or the global map
			// otherwise.
			City city = this.city;
			Close();

			yield return PassportDialog.Open(strategy, () =>
			{
				if (CityTools.IsUnlocked(city))
				{
					new MapLoader(city);
				}
				else
				{
					GlobalMap.Create();
				}
			}, city);
		}

		void ScientistClicked(Widget widget)
		{
			ZoomAndFlyToFromGoal(widget["Cardbtn"]);

			Toolbox.DeleteAllParticles(widget);
		}

		void OpenCardDialog(int id, int level, Widget widget, Goal goal)
		{
			// Nothing opens while the map is closing, when CheckVacationIsOver reports true, or
			// when the card is already activated.
			if (closing || CheckVacationIsOver(false))
			{
				return;
			}

			if (cityData.SecondaryLevels[id].Status == SecondaryLevelStatus.Activated)
			{
				return;
			}

			if (TutorialScene.Instance != null && !TutorialScene.Instance.Closed)
			{
				TutorialScene.Instance.Close();
			}

			// Particles on the card are deleted only after the hide animation stops.
			widget["CardHolder"].RunAnimation("CardHide");
			widget["CardHolder"].AnimationStopped += () =>
			{
				Toolbox.DeleteAllParticles(widget);
			};

			Widget hud = Root[CityExtensions.UsingSmallResourceBar(city) ? "ResBarSmall" : "ResBar"];
			// The resource add buttons hidden below are shown again on both the activated and the
			// cancelled path.
			Action<bool, bool> cardCloseCallback = (activated, isFree) =>
			{
				if (activated)
				{
					// The status is saved before the IsClosed check, so activation persists even
					// if the map closed while the dialog was open.
					cityData.SecondaryLevels[id].Status = SecondaryLevelStatus.Activated;
					SaveViewPosAndApplicationData();

					if (IsClosed || closing)
					{
						return;
					}

					goals.RemoveGoal(goal);

					The.SoundManager.PlaySound("CardActivate");

					widget.RunAnimation("ComplitCard");
					widget["Cardbtn"].Clicked = null;

					RefreshPassportGoals();

					OnCardActivated(id, level, isFree);
				}
				else
				{
					widget.RunAnimation("CardShow");

					var needResources = cityConfig.ExtraLevels[id].NeedResources;
					// When the card is cancelled and resources fall short of the level's needs, a
					// hint labelled with the one-based card number opens, for example "Card 3" for
					// level 2.
					var lack = Resources.CalcLack(cityData.Resources, needResources).Total;
					if (lack > 0)
					{
						ShowGetAdditionalResourcesHint(needResources, new ResourcesHintSource($"Card {level + 1}", level + 1, ResourcesHintSourceType.Card));
					}
				}

				HUD.ShowResAddButtons(hud);
			};

			HUD.HideResAddButtons(hud);

			CardDialog dialog = new CardDialog(city, id, cityConfig.ExtraLevels[id], cityData.SecondaryLevels[id], cardCloseCallback, hud);
			dialog.GoldBarProvider = GetGoldBar;

			Widget dropContainer = widget["DropContainer"];

			dialog.ResourcesCollected = (gold, science, tech, art, gems) =>
			{
				if (gold > 0)
				{
					// Gold goes straight into progress; the other resources are only shown as
					// flying drops here.
					The.Progress.Gold += gold;
				}

				var resourceContainer = new Widget { Size = dropContainer.Size };

				// The drop container is placed at the centre of DropContainer only while the map
				// is still open; otherwise it stays unattached.
				if (!closing && !IsClosed)
				{
					resourceContainer.Position = dropContainer.CalcCenterInSpaceOf(dropContainer.ParentWidget);
					resourceContainer.Pivot = Vector2.Half;
					resourceContainer.InsertBefore(dropContainer);
				}

				RefreshMoneyAndResources();

				if (science > 0)
				{
					// The number of flying particles is the amount divided by ten, clamped to
					// 1..20: 5 gives 1, 35 gives 3 and 250 gives 20. Gems use their own count,
					// clamped the same way.
					DropResources(resourceContainer, science, (science / 10).Clamp(1, 20), FlyResourceType.Science);
				}
				if (tech > 0)
				{
					DropResources(resourceContainer, tech, (tech / 10).Clamp(1, 20), FlyResourceType.Tech);
				}
				if (art > 0)
				{
					DropResources(resourceContainer, art, (art / 10).Clamp(1, 20), FlyResourceType.Art);
				}
				if (gems > 0)
				{
					DropResources(resourceContainer, gems, gems.Clamp(1, 20), FlyResourceType.GreenGem);
				}
				if (CityExtensions.IsContainsSecretBranch(city))
				{
					// One secret area item drops while fewer cards are activated than the city
					// needs to unlock its secret branch.
					if (cityData.SecondaryLevels.Count(l => l.Status == SecondaryLevelStatus.Activated) < CityExtensions.ItemsCountToUnlockSecretBranch(city))
					{
						DropResourcesHelper(resourceContainer, 1, FlyResourceType.SecretAreaItem);
					}
				}

				Root.Tasks.Add(DeleteConfiguredDropContainerTask(resourceContainer), null);
				The.EventManager.CityResourceOfferPack.TryMakeOfferForCurrentKB(this);
			};

			// Assigning ChildDialog is what presents the card dialog.
			ChildDialog = dialog;
		}

		static bool IsKeyframeAtFrame(IKeyframe keyframe, int frame)
		{
			return keyframe.Frame == frame;
		}

		IEnumerator<object> CloseTutorialAfterMarathonTask(TutorialScene tutorial)
		{
			// Polls once per frame until the marathon ends, then closes the tutorial if one was
			// given.
			while (IsMarathonActive())
			{
				yield return null;
			}

			tutorial?.Close(false);
		}

		bool TryGetCitizenResourceLocation(int level, string id, int levelId, ResourceLocationTag tag, string uniqueMessage, Resources gives, Widget scene, out ResourceLocation location)
		{
			// Id is set to the level before any check, so even a failed result carries it.
			location = default(ResourceLocation);
			location.Id = level.ToString();

			if (The.Progress.AcceptedMapOffers.Contains(id))
			{
				return false;
			}

			if (levelId >= cityData.Levels.Count)
			{
				return false;
			}

			// A level missing from branches counts as branch 0, which makes the completion check
			// below use branch -1.
			if (!branches.TryGetValue(levelId, out int branch))
			{
				branch = 0;
			}

			location.Tag = tag;
			location.FinalTag = tag;
			location.UniqueLocationMessage = uniqueMessage;
			location.Resources = gives;

			// An uncompleted level turns Tag into LockedCitizen, while FinalTag keeps the tag that
			// was passed in.
			if (!cityData.IsLevelCompleted(levelId, branch - 1))
			{
				location.Tag = ResourceLocationTag.LockedCitizen;
			}

			location.CameraTarget = TryFindCameraTarget(scene);
			location.LocationRoot = scene;

			// Without a camera target the location is rejected, even though its other fields are
			// already filled.
			if (location.CameraTarget == null)
			{
				return false;
			}

			location.DataForStatistics.Level = level;
			location.DataForStatistics.Type = ConvertResourceLocationTagToType(tag);
			return true;
		}

		bool TryGetHtlResourceLocation(int baseLevel, Func<bool> available, ResourceLocationTag tag, Resources gives, Widget scene, out ResourceLocation location)
		{
			location = default(ResourceLocation);
			// Id and the statistics level are one-based: baseLevel 4 gives "5".
			location.Id = (baseLevel + 1).ToString();

			if (!available())
			{
				return false;
			}

			location.Tag = tag;
			location.Resources = gives;
			location.CameraTarget = TryFindCameraTarget(scene);
			location.LocationRoot = scene;

			if (location.CameraTarget == null)
			{
				return false;
			}

			location.DataForStatistics.Type = DataTracking.ResourceLocationType.HTL;
			location.DataForStatistics.Level = baseLevel + 1;
			return true;
		}

		/// <summary>
		/// Carries the state of one building animation and forwards its callbacks to the owning
		/// Map, touching the Map's private fields directly.
		/// </summary>
		private sealed class BuildingAnimationCallbacks
		{
			public Map owner;
			public Widget hud;
			public Widget resBar;
			public int buildingId;
			public Widget buildAnimation;
			public (Node, IRenderChainBuilder)[] elementsToHide;
			public bool skipButtonShown;

			public void RefreshResources(bool immediate)
			{
				owner.RefreshMoneyAndResources(immediate, RefreshFlags.All);
			}

			public void OnDialogClosed()
			{
				owner.isBuildingDialogClosed = true;
				HUD.DisableClicksFromOtherDialogs(hud);
				owner.EnableResAddButtons(resBar, false);
			}

			public void OnDialogOpened()
			{
				owner.DisableResAddButtons(resBar);
				owner.goals.Opened = false;
			}

			public void Accelerate()
			{
				owner.animationAccelerator.Accelerate();
			}

			public void OnAnimationCompleted()
			{
				owner.UniversalBuildingAnimationCompleted(buildingId);
			}

			public void OnAnimationCenterScreen(Widget pic, float scale)
			{
				owner.UniversalBuildingAnimationCenterScreenCallback(buildingId, pic, buildAnimation, scale);
			}

			public void RefreshResourcesAfterAnimation(bool immediate)
			{
				owner.RefreshMoneyAndResources(immediate, RefreshFlags.All);
			}

			/// <summary>
			/// Same as OnDialogClosed, except that the resource add buttons stay as they are.
			/// </summary>
			public void OnDialogClosedKeepingButtons()
			{
				owner.isBuildingDialogClosed = true;
				HUD.DisableClicksFromOtherDialogs(hud);
			}

			public bool IsNotHud(Node node)
			{
				return node != hud;
			}

			/// <summary>
			/// HideElements clears each stored node's render chain builder, and RestoreElements
			/// puts the saved builders back. RestoreElements then drops the array, so it must
			/// follow HideElements once.
			/// </summary>
			public void HideElements()
			{
				foreach (var element in elementsToHide)
				{
					element.Item1.RenderChainBuilder = null;
				}
			}

			public void RestoreElements()
			{
				foreach (var element in elementsToHide)
				{
					element.Item1.RenderChainBuilder = element.Item2;
				}
				elementsToHide = null;
			}

			public void ShowSkipButton()
			{
				// skipButtonShown tracks whether the skip button is visible; SkipAnimation clears
				// it while speeding the animation up and hiding the button.
				skipButtonShown = true;
				owner.skipAnimationGroup.RunAnimation("Show");
			}

			public void SkipAnimation()
			{
				skipButtonShown = false;
				owner.animationAccelerator.Accelerate();
				owner.skipAnimationGroup.RunAnimation("Hide");
			}
		}

		#endregion
	}
}
