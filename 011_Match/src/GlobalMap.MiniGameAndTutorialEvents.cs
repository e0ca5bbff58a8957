/*
 * Nested map-flow steps for the global map, plus the island-finding mini game. Each step is a
 * MapFlowEvent whose ShouldShow gates it and whose PlayEventTask coroutine does the work:
 * tutorials, event-end refreshes, unlock-timeout messages, gifts and a passport transition.
 * OnBeforeTutorials creates a locking frame that OnAfterTutorials disposes, so the second assumes
 * the first has run. MiniGame has the player turn the globe toward the island pin. It turns the
 * camera angles into a closeness fraction that drives the percentage text, the configured
 * thresholds and the final camera flight, using coroutines added to the globe root's task list.
 */
#region Using Directives

using System;
using System.Linq;
using System.Collections.Generic;
using Match.Analytics;
using Lime;
using Match.BuildYourIsland;
using Match.ScreensAndDialogs.Map;
using Match.PuzzleEvent;
using static Match.BuildYourIsland.EconomyManager;
using Match.BuildYourIsland.TicketMania;
using Match.Passport;
using TravelMatch.Types.Sam;
using Yuzu;
using Yuzu.Json;
using Match.BuildYourIsland.Animations;
using Match.ScreensAndDialogs;
using Match.Tutorial;
using Match.ReskinnableCity;

#endregion

namespace Match
{
	public partial class GlobalMap : AsyncDialog, IMapInternals, IIslandBadgeHandler
	{
		private partial class IslandNewMonumentStatueTutorial : MapFlowEvent<GlobalMap>
		{
			/// <summary>
			/// Picks the first unlocked monument statue whose UniqueId is not yet in
			/// IntroducedNewMonuments, or null when every unlocked statue has been introduced.
			/// </summary>
			private MonumentStatueModel GetSuitableMonumentStatue()
			{
				return @event.Model.MonumentStatues.Where(s => s.IsUnlocked).FirstOrDefault(s => !@event.Progress.IntroducedNewMonuments.Contains(s.UniqueId));
			}
		}

		/// <summary>
		/// Runs once, when an event that was active at construction has since become inactive, and
		/// refreshes the current city slot's event display.
		/// </summary>
		private class EventEnded<T> : MapFlowEvent<GlobalMap> where T : Event
		{
			private T @event;

			private bool wasEventActive;

			/// <summary>
			/// The flow may check this step again and again; the wasEventActive flag, cleared after
			/// playing, is what stops it from repeating.
			/// </summary>
			public override bool ShowOnce => false;

			public EventEnded(T @event)
			{
				this.@event = @event;
				// If the event is already inactive at construction, the flag stays false and
				// ShouldShow can never return true.
				wasEventActive = this.@event.IsActive();
			}

			public override IEnumerator<object> PlayEventTask(GlobalMap map)
			{
				CityInfo currentCityInfo = map.GetCurrentCityInfo();
				// The popup is refreshed only while it exists; the city slot itself is always
				// refreshed.
				if (map.cityInfoPopup != null)
				{
					map.SetupCitySlotEventsWithoutImages(currentCityInfo, map.cityInfoPopup);
				}
				map.SetupCitySlotEvents(currentCityInfo);
				wasEventActive = false;
				yield break;
			}

			public override bool ShouldShow(GlobalMap map)
			{
				// Also holds back while the map is reinitializing, so the refresh happens on a map
				// that is fully set up.
				return wasEventActive && !@event.IsActive() && !map.IsReinitializationInProgress();
			}
		}

		private class IslandNewAreaAvailiableTutorial : MapFlowEvent<GlobalMap>
		{
			private static Match.BuildYourIsland.BuildYourIsland @event => The.EventManager.BuildYourIsland;

			public override IEnumerator<object> PlayEventTask(GlobalMap map)
			{
				// Areas are read only after the model storage finishes building, so
				// GetSuitableArea sees a complete model.
				yield return @event.ModelStorage.WaitBuildingTask();
				AreaModel area = GetSuitableArea();
				if (area == null)
				{
					yield break;
				}
				// The island city is selected and the selection task is awaited first, so the
				// tutorial scene opens on the island.
				map.SelectCity(map.buildYourIslandCityInfo, false);
				yield return Task.WaitWhile(() => map.IsSelectCityTaskRunning);
				TutorialScene tutor = map.ShowTutorialScene(new TutorialInfo
				{
					Text = "[27347]{0} is here! Check out the new content on your Private Island!".Localize(area.Name.Localize()),
					Accent = TutorialAccent.None,
					SamAnimation = SamAnimation.Happy,
					CloseMode = TutorialCloseMode.ClickThrough,
					UpdateHighlightEveryFrame = true
				}, City.BuildYourIsland);
				yield return tutor.WaitClickThrough();
				yield return tutor.WaitForDisappear();
				// The area is recorded only after the tutorial has disappeared, so GetSuitableArea
				// no longer returns it.
				@event.Progress.IntroducedNewAreas.Add(area.Id);
			}

			public override bool ShouldShow(GlobalMap map)
			{
				return @event.IsActive();
			}

			/// <summary>
			/// Returns the current area only if it is still locked, is not the first area
			/// (PreviousArea set) and has not been introduced yet; otherwise it returns null and
			/// the tutorial does nothing.
			/// </summary>
			private AreaModel GetSuitableArea()
			{
				// Offline time is excluded, so the area is chosen from server time alone.
				AreaModel currentArea = @event.Model.GetCurrentArea(TimeServer.GetTime(considerOfflineTime: false));
				if (currentArea.IsUnlocked)
				{
					return null;
				}
				if (currentArea.PreviousArea == null)
				{
					return null;
				}
				if (@event.Progress.IntroducedNewAreas.Contains(currentArea.Id))
				{
					return null;
				}
				return currentArea;
			}
		}

		public class MiniGame
		{
			/// <summary>
			/// Tracks how long the fraction stays above Threshold: the timer grows while fraction
			/// &gt; Threshold and resets to 0 otherwise, so a value exactly equal counts as below.
			/// With Threshold 0.9 and Timeout 1, one second of frames above 0.9 makes IsPassed
			/// true, and any dip restarts the count. The serialized fields come from the island
			/// config.
			/// </summary>
			public class ThresholdHelper
			{
				[YuzuMember]
				public float Timeout;

				[YuzuMember]
				public float Speed;

				[YuzuMember]
				public float Threshold;

				private float timer;

				public bool IsPassed => timer >= Timeout;

				public void Update(float deltaTime, float fraction)
				{
					if (fraction > Threshold)
					{
						timer += deltaTime;
					}
					else if (timer != 0f)
					{
						timer = 0f;
					}
				}
			}

			public static float MinigameSpentSeconds;

			/// <summary>
			/// Idle seconds after which the camera helper starts nudging the view toward the
			/// target.
			/// </summary>
			private const float cameraHelperTime = 5f;

			/// <summary>
			/// Idle seconds after which the track button appears while the camera is still short of
			/// the processing threshold.
			/// </summary>
			private const float trackButtonTime = 12f;

			/// <summary>
			/// Fraction above which completion can start; Run also waits for it after the final
			/// camera flight.
			/// </summary>
			private float nearestThreshold = 0.95f;

			private Widget miniGameRoot;

			private IText foundPercentText;

			private GlobalMap globe;

			private ShowHide trackBtnAni;

			private ShowHide completionShowHideAni;

			private Task cameraIdleTask;

			private Task adjustViewTask;

			private Audio zoomer;

			/// <summary>
			/// Target angles of the island pin; pitch is kept in [0, 2π) so it compares the same
			/// way as in GetFraction.
			/// </summary>
			private float targetYaw;

			private float targetPitch;

			/// <summary>
			/// Smoothed closeness fraction, written each frame by UpdateCameraClosenessProgressTask
			/// and read by Run.
			/// </summary>
			private float fraction;

			/// <summary>
			/// Last seen camera angles and how many seconds they have stayed unchanged;
			/// AdvanceCameraHelper writes these too, so its own movement does not reset the idle
			/// time.
			/// </summary>
			private float unmovedCameraPitch;

			private float unmovedCameraYaw;

			private float unmovedCameraTime;

			/// <summary>
			/// Last threshold in list order whose timer has passed; Run uses its Threshold and
			/// Speed.
			/// </summary>
			private ThresholdHelper processingThreshold;

			private List<ThresholdHelper> thresholds;

			/// <summary>
			/// Ends Run's main loop; set by the track button, by the idle task once the threshold
			/// holds, or when the completion animation finishes on its own.
			/// </summary>
			private bool finalTrackRequested;

			private GlobeCamera camera => globe.camera;

			public ShowHide ShowHideAni { get; }

			public ShowHide CinematicShowHideAni { get; }

			public ShowHide PinHighlightShowHideAni { get; }

			public MiniGame(GlobalMap globe)
			{
				this.globe = globe;
				miniGameRoot = globe.Root["IslandMiniGameGroup"];
				foundPercentText = (IText)miniGameRoot["FoundPercent"];
				var (yaw, pitch) = globe.GetCameraRotationToPin(globe.buildYourIslandCityInfo);
				targetYaw = yaw;
				targetPitch = pitch;
				// A negative pitch is moved into [0, 2π); for example -0.5 becomes about 5.783.
				if (targetPitch < 0f)
				{
					targetPitch = (float)Math.PI * 2f + targetPitch;
				}
				Frame highlightFrame = (Frame)miniGameRoot["GlobePinHighlight"];
				Mesh3D highlightMesh = globe.FindPin("IslandMiniGame").Find<Mesh3D>("IslandHighlightAnimation");
				SerializableTexture texture = new SerializableTexture("#c");
				// The highlight frame renders into RenderTarget.C, and each submesh of the pin's
				// highlight mesh gets the serializable texture with alpha blending, visible and
				// non-opaque.
				highlightFrame.RenderTarget = RenderTarget.C;
				highlightMesh.Visible = true;
				highlightMesh.Opaque = false;
				foreach (Submesh3D submesh in highlightMesh.Submeshes)
				{
					((CommonMaterial)submesh.Material).DiffuseTexture = texture;
					((CommonMaterial)submesh.Material).Blending = Blending.Alpha;
				}
				ShowHideAni = new ShowHide(miniGameRoot);
				CinematicShowHideAni = new ShowHide(miniGameRoot.Animations.Find("ShowHideCinematic"));
				PinHighlightShowHideAni = new ShowHide(highlightFrame);
				Widget trackButton = miniGameRoot["TrackBtn"];
				// Pressing track skips the remaining search and moves Run on to the automatic
				// camera flight.
				trackButton.Clicked += () =>
				{
					finalTrackRequested = true;
					trackBtnAni.Hide(instant: false);
				};
				zoomer = miniGameRoot.Find<Audio>("RightBarSignalsMix");
				trackBtnAni = new ShowHide(miniGameRoot["TrackGroup"]);
				completionShowHideAni = new ShowHide(miniGameRoot.Animations.Find("ShowHideCompletion"));
				// Track, completion and cinematic overlays start hidden and are shown only by the
				// game logic.
				trackBtnAni.Hide(instant: true);
				completionShowHideAni.Hide(instant: true);
				CinematicShowHideAni.Hide(instant: true);
				thresholds = The.Config.BuildYourIslandConfig.MiniGameThresholds;
				// The configured list must hold at least one threshold; the first one is the
				// starting processing threshold.
				processingThreshold = thresholds[0];
			}

			/// <summary>
			/// Must be called before Run, which waits on adjustViewTask. With instant set, the
			/// coroutine is stepped 0.01 s at a time inside this call until it completes.
			/// </summary>
			public void MoveCameraAwayFromTarget(bool instant)
			{
				adjustViewTask = ((Node)globe.Root).Tasks.Add(ZoomAwayFromTargetTask);
				if (instant)
				{
					while (!adjustViewTask.Completed)
					{
						adjustViewTask.Advance(0.01f);
					}
				}
			}

			/// <summary>
			/// Turns the yaw at 0.3·π/2 ≈ 0.471 rad/s, locking manual rotation, until the fraction
			/// drops to 0.26 or below. It then eases the same spin out through SinMotion, so the
			/// player starts the search well away from the island.
			/// </summary>
			private IEnumerator<object> ZoomAwayFromTargetTask()
			{
				float fractionThreshold = 0.26f;
				while (GetFraction() > fractionThreshold)
				{
					globe.manualRotationLocked = true;
					camera.Yaw += Task.Current.Delta * ((float)Math.PI / 2f) * 0.3f;
					yield return null;
				}
				foreach (float item in Task.SinMotion(0.5f, 1f, 0f))
				{
					camera.Yaw += Task.Current.Delta * ((float)Math.PI / 2f) * 0.3f * item;
					yield return null;
				}
			}

			public IEnumerator<object> Run()
			{
				yield return adjustViewTask.WaitTask();
				((Node)globe.Root).Tasks.Remove(adjustViewTask);
				// The idle task is kept so it can be removed later. The closeness task is advanced
				// once so fraction is valid before the loop below first reads it.
				cameraIdleTask = ((Node)globe.Root).Tasks.Add(UpdateCameraIdleTask);
				((Node)globe.Root).Tasks.Add(UpdateCameraClosenessProgressTask).Advance(0f);
				((Node)miniGameRoot["TargetGroup"]).RunAnimation("Idle");
				Animation completionAni = miniGameRoot.Animations.Find("Completion");
				PinHighlightShowHideAni.Show(instant: false);
				while (true)
				{
					// Completion starts only when the camera is close and the processing threshold
					// has held for its full timeout.
					if (fraction > nearestThreshold && processingThreshold.IsPassed)
					{
						trackBtnAni.Hide(instant: false);
						zoomer.Stop();
						WaitPredicate showPredicate = completionShowHideAni.Show(instant: false);
						completionAni.Run("Run");
						// Waits while the camera stays above the threshold. It leaves early on a
						// track request, or sets that request itself once the show animation and
						// the completion animation have both finished. If the player drifts away,
						// the zoomer plays again and the overlay hides.
						while (fraction > processingThreshold.Threshold)
						{
							if (finalTrackRequested)
							{
								break;
							}
							if (!showPredicate.Evaluate() && !completionAni.IsRunning)
							{
								finalTrackRequested = true;
								break;
							}
							yield return null;
						}
						if (!finalTrackRequested)
						{
							zoomer.Play();
							yield return completionShowHideAni.Hide(instant: false);
						}
					}
					if (finalTrackRequested)
					{
						break;
					}
					yield return null;
				}
				((Node)globe.Root).Tasks.Add((IEnumerator<object>)Task.Repeat(delegate
				{
					globe.manualRotationLocked = true;
					return true;
				})).Advance(0f);
				WaitPredicate trackHidePredicate = trackBtnAni.Hide(instant: false);
				((Node)globe.Root).Tasks.Remove(cameraIdleTask);
				// Flies the camera to the island at the processing threshold's Speed, using the
				// custom easing curve.
				globe.LookAtCity(globe.buildYourIslandCityInfo, false, processingThreshold.Speed, false, false, EaseInAndOutExtrapolation);
				yield return Task.WaitWhile(() => fraction < nearestThreshold);
				// When track was pressed before completion showed, the track button finishes
				// hiding and then the completion animation starts.
				if (!completionShowHideAni.IsShown)
				{
					yield return trackHidePredicate;
					completionAni.Run("Run");
					zoomer.Stop();
				}
				yield return TaskExtensions.WaitAll(new WaitPredicate[2]
				{
					completionShowHideAni.Show(instant: false),
					Task.WaitForAnimation(completionAni)
				});
				miniGameRoot.Find<Audio>("CameraZoomOut").Play();
				// The mini game ends after both the look-at flight has cleared currentLookTask and
				// the zoom out to MaxScale is done.
				Task zoomTask = ((Node)globe.Root).Tasks.Add(globe.ZoomTask(globe.scale, GlobalMap.MaxScale, 1f));
				yield return TaskExtensions.WaitAll(new WaitPredicate[2]
				{
					Task.WaitWhile(() => globe.currentLookTask != null),
					zoomTask.WaitTask()
				});
			}

			/// <summary>
			/// Symmetric ease t²/(2(t²−t)+1) on t clamped to [0,1]: 0.25 gives 0.1, 0.5 gives 0.5,
			/// 0.75 gives 0.9. The denominator is at least 0.5, at t = 0.5, so it never divides by
			/// zero.
			/// </summary>
			private float EaseInAndOutExtrapolation(float time)
			{
				time = time.Clamp(0f, 1f);
				float squared = time * time;
				return squared / (2f * (squared - time) + 1f);
			}

			/// <summary>
			/// Moves pitch and yaw toward the target along the normalized direction at 0.1 rad/s.
			/// Each axis is clamped between its current and target value so it cannot overshoot.
			/// The result is also stored as the unmoved angles, so the helper's motion still counts
			/// as idle.
			/// </summary>
			private void AdvanceCameraHelper()
			{
				Vector2 direction = new Vector2(targetPitch - camera.Pitch, targetYaw - camera.Yaw).Normalized;
				float step = 0.1f * Task.Current.Delta;
				unmovedCameraPitch = (camera.Pitch = Mathf.Clamp(camera.Pitch + direction.X * step, Mathf.Min(camera.Pitch, targetPitch), Mathf.Max(camera.Pitch, targetPitch)));
				unmovedCameraYaw = (camera.Yaw = Mathf.Clamp(camera.Yaw + direction.Y * step, Mathf.Min(camera.Yaw, targetYaw), Mathf.Max(camera.Yaw, targetYaw)));
			}

			private IEnumerator<object> UpdateCameraIdleTask()
			{
				while (true)
				{
					if (unmovedCameraPitch != camera.Pitch || unmovedCameraYaw != camera.Yaw)
					{
						unmovedCameraPitch = camera.Pitch;
						unmovedCameraYaw = camera.Yaw;
						unmovedCameraTime = 0f;
					}
					else
					{
						unmovedCameraTime += Task.Current.Delta;
					}
					float fraction = GetFraction();
					// Every threshold is updated each frame; the last passed one in list order
					// becomes the processing threshold.
					foreach (ThresholdHelper threshold in thresholds)
					{
						threshold.Update(Task.Current.Delta, fraction);
						if (threshold.IsPassed)
						{
							processingThreshold = threshold;
						}
					}
					if (unmovedCameraTime > 5f)
					{
						AdvanceCameraHelper();
					}
					// Below the threshold, 12 idle seconds bring up the track button. Once the
					// threshold is reached and held, the final flight is requested automatically.
					if (fraction < processingThreshold.Threshold)
					{
						if (unmovedCameraTime > 12f)
						{
							trackBtnAni.Show(instant: false);
						}
					}
					else if (!finalTrackRequested && processingThreshold.IsPassed)
					{
						finalTrackRequested = true;
						trackBtnAni.Hide(instant: false);
					}
					yield return null;
				}
			}

			/// <summary>
			/// From 0, the displayed fraction ramps toward the real one by at most 0.01 per frame;
			/// reaching 0.3 takes about 30 frames. Once it is within 0.01, it unlocks manual
			/// rotation, starts the zoomer and follows the real value directly.
			/// </summary>
			private IEnumerator<object> UpdateCameraClosenessProgressTask()
			{
				float previousFraction = 0f;
				bool progressToCurrentFraction = true;
				float maximumFractionDelta = 0.01f;
				while (true)
				{
					fraction = GetFraction();
					if (progressToCurrentFraction)
					{
						if (Mathf.Abs(fraction - previousFraction) <= maximumFractionDelta)
						{
							progressToCurrentFraction = false;
							globe.manualRotationLocked = false;
							zoomer.Play();
						}
						fraction = Math.Clamp(fraction, previousFraction - maximumFractionDelta, previousFraction + maximumFractionDelta);
						previousFraction = fraction;
					}
					// Shows ceiling(fraction·100 + 4) clamped to 0–100, so 0.5 reads 54% and 0.96
					// already reads 100%.
					foundPercentText.Text = $"{Math.Clamp(Math.Ceiling(fraction * 100f + 4f), 0.0, 100.0)}%";
					Toolbox.SetProgressBar(miniGameRoot.Animations.Find("Progress"), "Min", "Max", fraction);
					yield return null;
				}
			}

			/// <summary>
			/// Returns (3.64 − |angle difference|)/3.64: 1 at the target, 0 at distance 3.64,
			/// negative beyond. Differences of 0.5 on both axes give a length of about 0.707 and a
			/// fraction of about 0.806.
			/// </summary>
			private float GetFraction(float? yaw = null, float? pitch = null)
			{
				float? currentPitch = pitch ?? camera.Pitch;
				if (currentPitch < 0f)
				{
					currentPitch = (float)Math.PI * 2f + currentPitch;
				}
				Vector2 difference = new Vector2(globe.AngleDifference(targetPitch, currentPitch.Value), globe.AngleDifference(targetYaw, yaw ?? camera.Yaw));
				float maxDistance = 3.64f;
				return (maxDistance - difference.Length) / maxDistance;
			}
		}

		private class OnBeforeTutorials : MapFlowEvent<GlobalMap>
		{
			public override IEnumerator<object> PlayEventTask(GlobalMap map)
			{
				// Back-button handling stays off until OnAfterTutorials; the locking frame is
				// created only after the map stops animating and is the top dialog.
				map.DisableBackButtonHandling = true;
				yield return Task.WaitWhile(() => map.Animating || !map.IsTopDialog());
				map.tutorialsLockingFrame = new LockingFrame(map.Root, map.RootLayer, "PlayEventTask");
			}

			public override bool ShouldShow(GlobalMap map)
			{
				return true;
			}
		}

		private class OnAfterTutorials : MapFlowEvent<GlobalMap>
		{
			public override IEnumerator<object> PlayEventTask(GlobalMap map)
			{
				// Disposes the frame made by OnBeforeTutorials, then saves before syncing so the
				// sync sees the tutorial progress.
				map.tutorialsLockingFrame.Dispose();
				The.ApplicationData.Save();
				The.SocialManager.TrySync();
				map.DisableBackButtonHandling = false;
				yield break;
			}

			public override bool ShouldShow(GlobalMap map)
			{
				return true;
			}
		}

		private class PrepareMapForPlayButtonTutorial : MapFlowEvent<GlobalMap>
		{
			public override IEnumerator<object> PlayEventTask(GlobalMap map)
			{
				yield return map.SelectCityForTutorial(false);
			}

			public override bool ShouldShow(GlobalMap map)
			{
				// Uses the same flag as PlayButtonTutorial, so the city is prepared only while
				// that tutorial is still pending.
				return !TutorialTypeExtensions.IsShown(TutorialType.GlobalMapPlayButton);
			}
		}

		private class PinPickTutorial : MapFlowEvent<GlobalMap>
		{
			public override IEnumerator<object> PlayEventTask(GlobalMap map)
			{
				yield return map.ShowPinPickTutorial();
			}

			public override bool ShouldShow(GlobalMap map)
			{
				return !TutorialTypeExtensions.IsShown(TutorialType.GlobalMapPinPick);
			}
		}

		private class GlobalMapSidePanelTutorial : MapFlowEvent<GlobalMap>
		{
			public override IEnumerator<object> PlayEventTask(GlobalMap map)
			{
				yield return map.ShowSidePanelTutorial();
			}

			public override bool ShouldShow(GlobalMap map)
			{
				return !TutorialTypeExtensions.IsShown(TutorialType.GlobalMapSidePanel);
			}
		}

		private class PlayButtonTutorial : MapFlowEvent<GlobalMap>
		{
			public override IEnumerator<object> PlayEventTask(GlobalMap map)
			{
				yield return map.ShowPlayButtonTutorial();
			}

			public override bool ShouldShow(GlobalMap map)
			{
				return !TutorialTypeExtensions.IsShown(TutorialType.GlobalMapPlayButton);
			}
		}

		private class ShowDownloadError : MapFlowEvent<GlobalMap>
		{
			public override IEnumerator<object> PlayEventTask(GlobalMap map)
			{
				// The flag is cleared before the alert shows, so the error appears once per
				// request.
				map.showDownloadError = false;
				yield return AlertDialog.ShowDownloadError(null).WaitForDisappear();
			}

			public override bool ShouldShow(GlobalMap map)
			{
				return map.showDownloadError;
			}
		}

		private class PuzzleEventOnCompletedOpenPassport : MapFlowEvent<GlobalMap>
		{
			public override IEnumerator<object> PlayEventTask(GlobalMap map)
			{
				// The map is closed and the cascade scores applied silently before the transition
				// opens the passport on the last completed puzzle event.
				map.BeforeClose();
				The.EventManager.ActualCascadeEvent.ApplyScoresSilently(map);
				OpenPuzzleStrategy strategy = new OpenPuzzleStrategy(PuzzleEventCity.LastCompletedPuzzleEvent);
				TransitionScreen.Transit(map.PassportTransitTask(strategy));
				yield break;
			}

			public override bool ShouldShow(GlobalMap map)
			{
				// Needs the completed-puzzle globe tutorial to have been shown, a recorded last
				// completed puzzle event and an available passport.
				if (TutorialTypeExtensions.IsShown(TutorialType.PuzzleEventCompletedGlobeTutorial) && PuzzleEventCity.LastCompletedPuzzleEvent != null)
				{
					return Toolbox.IsPassportAvailable();
				}
				return false;
			}
		}

		/// <summary>
		/// Sorts each available city into shareable completed cities, event or puzzle cities whose
		/// access ran out, and timed-access cities. It then shows one timed-access message, a
		/// dialog per event city and the share messages, in that order.
		/// </summary>
		private class CheckUnlockTimeouts : MapFlowEvent<GlobalMap>
		{
			public override IEnumerator<object> PlayEventTask(GlobalMap map)
			{
				TimeServer.GetTime(considerOfflineTime: false);
				List<City> availableCitiesWithTimedAccess = new List<City>();
				List<City> eventCities = new List<City>();
				List<City> facebookShareMessages = new List<City>();
				foreach (City city in Toolbox.EnumerateAvailableCities())
				{
					CityData uwData = city.Data(The.Progress);
					bool permanentlyUnlocked = Toolbox.Permanently(uwData.UnlockedUntil);
					bool cityCanBeShared = CanCityBeShared(city);
					// Outside the marathon means: not unlocked in the flow, not permanently
					// unlocked and no unlock time left.
					bool isOutsideMarathon = !city.IsUnlockedInFlow(The.Progress) && !permanentlyUnlocked && city.GetUnlockRemainingTime().TotalSeconds <= 0.0;
					// Shareable cities take precedence and skip timeout handling entirely.
					if (cityCanBeShared)
					{
						facebookShareMessages.Add(city);
					}
					else if (isOutsideMarathon && !uwData.UnlockTimeoutHandled)
					{
						// Puzzle cities with purchase enabled are marked handled only when their
						// offer dialog closes; every other city is marked now.
						if (!city.IsPuzzleEventCity() || !The.Config.IsPuzzlePurchaseEnabled(city))
						{
							uwData.UnlockTimeoutHandled = true;
							The.ApplicationData.SaveOnNextFrame();
						}
						// Completed reef challenges, event cities and reskinnable puzzle cities
						// get no timeout message.
						if (!city.IsReef() || !ReefCityMap.IsChallengeCompleted(city))
						{
							if (!city.IsEventCity() || !city.IsCompleted())
							{
								if (!city.IsPuzzleEventCity() || !ReskinnableCityConfig.GetConfig(city).IsCompleted())
								{
									if (city.IsPuzzleEventCity() && The.Config.IsPuzzlePurchaseEnabled(city))
									{
										eventCities.Add(city);
									}
									else if (city.IsEventCity() && city.PromoUnlock().End >= TimeServer.GetSessionStartTime())
									{
										eventCities.Add(city);
									}
									else if (city.Data(The.Progress).UnlockedUntil >= TimeServer.GetSessionStartTime())
									{
										availableCitiesWithTimedAccess.Add(city);
									}
								}
							}
						}
					}
				}
				if (availableCitiesWithTimedAccess.Any())
				{
					// Two or more cities get one combined message naming the current city; a
					// single city gets its own message.
					string message = ((availableCitiesWithTimedAccess.Count > 1) ? "[4474]Your vacation to some cities is over! Do you want to fly back to {0} or extend your vacation? Your resources and city progress will be saved if you want to come back another time!".Localize(The.Progress.GetCurrentCity().GetLocalizationName()) : availableCitiesWithTimedAccess[0].UnlockTimeoutMessage(The.Progress.GetCurrentCity()));
					yield return new MapHelperMessage(message).WaitForDisappear();
				}
				foreach (City city in eventCities)
				{
					CityData uwData = city.Data(The.Progress);
					// Cities without resources, or whose end message was already shown, are
					// skipped.
					if (!city.IsResourcesAvailable() || uwData.EndMessageShown)
					{
						continue;
					}
					Dialog messageDialog = null;
					if (city.IsPuzzleEventCity() && The.Config.IsPuzzlePurchaseEnabled(city))
					{
						// The badge may be missing, so both dialog handlers check it for null.
						PuzzleCityBadge badge = map.BadgeManager.Badges.OfType<PuzzleCityBadge>().FirstOrDefault((PuzzleCityBadge b) => b.City == city);
						PuzzleOfferDialog buyDialog = new PuzzleOfferDialog(city, PuzzleOfferDialog.Type.Prolongation);
						buyDialog.OnPurchase += delegate(TimeSpan duration)
						{
							if (badge != null)
							{
								badge.ProlongationTime = duration;
							}
						};
						// On close, the city is marked handled, saved and its slot refreshed.
						// After a purchase, the badge list scrolls to the badge and then increases
						// its time.
						buyDialog.Closed += delegate
						{
							uwData.UnlockTimeoutHandled = true;
							The.ApplicationData.SaveOnNextFrame();
							map.SetupCitySlot(map.GetCityInfo(city));
							if (buyDialog.IsPurchased && badge != null)
							{
								map.badgeManager.TryShowBadges();
								((Node)map.Root).Tasks.Add(Toolbox.ContinueWith(map.badgeManager.ScrollToTask(badge), delegate
								{
									badge.IncreaseTime();
								}));
							}
						};
						messageDialog = buyDialog;
					}
					else
					{
						messageDialog = new MapHelperMessage(city.UnlockTimeoutMessageForEventCity(), null, null, null, city);
						// Only this plain message path sets EndMessageShown; the purchase path
						// relies on UnlockTimeoutHandled.
						uwData.EndMessageShown = true;
					}
					yield return messageDialog.WaitForDisappear();
				}
				foreach (City city in facebookShareMessages)
				{
					CityExtensions.FacebookShareAsset asset = city.GetEventCityFacebookShareAssets();
					yield return new MapHelperMessage(asset.Text, asset.Message, asset.Icon, asset.Title, city, SamSkin.Business, SamAnimation.Speak05, SocialManager.LoginPlacement.EventCityEnded, city.ToString()).WaitForDisappear();
					// Marked as shared only after the message disappears.
					city.Data(The.Progress).FacebookEventCityCompletedShared = true;
				}
				The.ApplicationData.SaveOnNextFrame();
			}

			public override bool ShouldShow(GlobalMap map)
			{
				return true;
			}

			/// <summary>
			/// Challenge cities qualify when their challenge is finished and not yet shared. Other
			/// cities need no prior share, share assets, event status and not being a puzzle event
			/// city; completion is then read from the reskin config or the city data.
			/// </summary>
			private bool CanCityBeShared(City city)
			{
				CityData data = city.Data(The.Progress);
				if (city.IsChallengeCity())
				{
					if (!data.FacebookEventCityCompletedShared)
					{
						return city.IsChallengeFinished();
					}
					return false;
				}
				if (data.FacebookEventCityCompletedShared || city.GetEventCityFacebookShareAssets() == null || !city.IsEventCity() || city.IsPuzzleEventCity())
				{
					return false;
				}
				if (city.IsReskinnableCity())
				{
					return ReskinnableCityConfig.GetConfig(city).IsCompleted();
				}
				return data.IsCityCompleted();
			}
		}

		private class ShowInfiniteLivesGift : MapFlowEvent<GlobalMap>
		{
			public override IEnumerator<object> PlayEventTask(GlobalMap map)
			{
				PromoInfLives gift = PromoInfLives.ShowIfNeedded();
				if (gift != null)
				{
					yield return gift.WaitForDisappear();
				}
			}

			public override bool ShouldShow(GlobalMap map)
			{
				return PromoInfLives.ShouldShow();
			}
		}

		private class ShowMarathonEndMessage : MapFlowEvent<GlobalMap>
		{
			private readonly City city;

			public ShowMarathonEndMessage()
			{
				// The city is fixed at construction, so the message concerns the city that was
				// current then.
				city = The.Progress.GetCurrentCity();
			}

			public override IEnumerator<object> PlayEventTask(GlobalMap map)
			{
				yield return map.ShowMarathonEndMsgIfNeddedTask(city);
			}

			public override bool ShouldShow(GlobalMap map)
			{
				return map.ShouldShowMarathonEndMessageTask(city);
			}
		}

		private class Show400VoucherTutorial : MapFlowEvent<GlobalMap>
		{
			public override IEnumerator<object> PlayEventTask(GlobalMap map)
			{
				// Marked as shown before the scene opens, so it is not offered again even if the
				// scene is interrupted.
				TutorialType.Vouchers400.SetAsShown();
				TutorialScene tutor = map.ShowTutorialScene(new TutorialInfo
				{
					Text = "[4484]Hey-ho, you are great saver! You can spend your vouchers to unlock any city for 24 hours!",
					CloseMode = TutorialCloseMode.TapAnywhere,
					SamAnimation = SamAnimation.Happy
				});
				yield return tutor.Dialog.WaitForDisappear();
			}

			public override bool ShouldShow(GlobalMap map)
			{
				// Needs the passport reward tutorial done, this tutorial not yet shown, at least
				// 400 vouchers and a locked city in the chain.
				if (TutorialTypeExtensions.IsShown(TutorialType.PassportRewardClaiming) && !TutorialTypeExtensions.IsShown(TutorialType.Vouchers400) && The.Progress.Vouchers >= 400)
				{
					return map.EnumerateAvailableCitiesFromChain().Any((City city) => !city.IsUnlocked());
				}
				return false;
			}
		}

		private partial class Check50thCelebrationGift : MapFlowEvent<GlobalMap>
		{
			public override IEnumerator<object> PlayEventTask(GlobalMap map)
			{
				EventGift gift = new EventGift();
				// The voucher counter is refreshed when the gift closes, since the gift may change
				// the voucher count.
				gift.Closed += delegate
				{
					map.voucherCounter.Set(The.Progress.Vouchers);
				};
				yield return gift.WaitForDisappear();
			}
		}
	}
}
