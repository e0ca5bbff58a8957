/*
 * A city map whose collectibles, zoom limits, scroll mode, arrival spline, replay rules and
 * completion reward all come from a per-city ReskinnableCityConfig. CreateCollectibles turns the
 * first config entry into an introductory collectible and each later entry into one that appears
 * after a building. Setup passes the config to the bullets controller before the base setup runs,
 * then places the camera and starts the "Pic" animations. Completion reaches FinishTask from
 * either TryCompleteCity or OnLevelCompleted. FinishTask waits until the map is free, saves, locks
 * dragging and runs CityCompletionTask. Arrival holds a LockingFrame from PrepareForArrival until
 * ArrivalAnimationFinished disposes it.
 */
using System.Collections.Generic;
using Match.Bullets;
using Match.RewardDialogs.New;
using Match.ReskinnableCity;
using Lime;
using System;
using TravelMatch;
using TravelMatch.Types.Configs;
using TravelMatch.Types;


namespace Match.ScreensAndDialogs.Map
{
    using ReskinnableCityConfig = global::Match.ReskinnableCity.ReskinnableCityConfig;


    public class ReskinnableCity : EventCityMap
	{
		/// <summary>
		/// The base flag is true once the city has any recorded levels or any instance has already
		/// introduced its character. That flag is static, so it is shared by every map for the
		/// process lifetime.
		/// </summary>
		class InitCollectible : ExtendedCollectible
		{
			static bool characterIntroduced;

			public InitCollectible(Map owner, string charRootName, string goalString, string initialString, string iconTexturePath)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0,
					charRootName, iconTexturePath,
					new CollectibleMetadata
					{
						CharRootName = charRootName,
						GoalString = goalString,
						InitialString = initialString,
						IconTexturePath = iconTexturePath,
					}, 10,
					false, null)
			{
				// The introduction is scheduled only when the base has set this collectible's
				// status to Current.
				if (status == Status.Current)
				{
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// Checks once per second until the map is the top dialog and the camera has no target
			/// widget. If the map started closing in the meantime, the introduction is skipped and
			/// the static flag stays unset.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do
				{
					yield return 1.0f;

                } while (!(m.IsTopDialog() && m.Camera.CameraTargetWidget == null));

                if (!m.closing)
				{
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		class FurtherCollectible : AfterBuildingCollectible
		{
			public FurtherCollectible(Map owner, string charRootName, string goalString, string initialString, int appearsAfter, string iconTexturePath)
				: base(owner, appearsAfter, charRootName, iconTexturePath,
					new CollectibleMetadata
					{
						CharRootName = charRootName,
						GoalString = goalString,
						InitialString = initialString,
						IconTexturePath = iconTexturePath,
					}, 10, false, null)
			{
			}
		}

		/// <summary>
		/// Static, so it affects every instance. It lets completed levels be replayed, and after
		/// completion it keeps the player on the map instead of moving to the next town.
		/// </summary>
		public static bool EnableLevelReplay;

		private protected LockingFrame arrivalLocker = null;
		protected bool arrival;

		#region Inherited properties
		protected override Camera.ScrollMode DefaultScrollingMode => Config.ScrollMode;

        public override float MaxScrollOffset => GetOptionalConfigValue(Config.MaxScrollOffset, base.MaxScrollOffset);

        /// <summary>
        /// Map extent plus the scroll offset on both sides, divided by the root size along the axis
        /// of the current orientation. Example: portrait, height 2000, offset 100, root Y 1100
        /// gives (2000 + 200) / 1100 = 2.0.
        /// </summary>
        protected virtual float GetAutoMapScaleMax() => The.Application.IsPortraitOrientation
            ? (map.Height + MaxScrollOffset * 2f) / RealRootSize().Y
            : (map.Width + MaxScrollOffset * 2f) / RealRootSize().X;

        /// <summary>
        /// In keyboard scroll mode the automatic value is always used and any configured MaxScale
        /// is ignored.
        /// </summary>
        public override float MapScaleMax => Camera.ScrollingMode == Camera.ScrollMode.Keyboard ?
            GetAutoMapScaleMax() :
            Config.AutoMaxZoom ? GetAutoMapScaleMax() : GetOptionalConfigValue(Config.MaxScale, base.MapScaleMax);

        protected override void ReorientView()
		{
			Camera.ViewScale = Mathf.Clamp(Camera.ViewScale, MapScaleMin, MapScaleMax);
			// Both values are clamped from the current ViewScale, so the target scale equals the
			// view scale and no zoom animation follows.
			Camera.TargetViewScale = Mathf.Clamp(Camera.ViewScale, MapScaleMin, MapScaleMax);
        }

        public override float MapScaleMin => GetOptionalConfigValue(Config.MinScale, base.MapScaleMin);
        #endregion Inherited properties


        protected ReskinnableCityConfig Config => ReskinnableCityConfig.GetConfig(city);
		public override BulletsController BulletsController { get; } = new ReskinnableCityBulletsController();


		#region Overrides

		public override bool CanShowRewardCalendar(bool won, int loseCount)
		{
			return !Config.IsCompleted() && base.CanShowRewardCalendar(won, loseCount);
		}


		protected override void CreateCollectibles()
		{
			// With no entries it returns before base.CreateCollectibles, so the base step is
			// skipped too.
			if (Config.Collectibles.Count == 0)
			{
				Logger.Warn("Collectibles not set for reskinnable city");
				return;
			}

			var config = Config;

			var c0 = config.Collectibles[0];
			new InitCollectible(this, c0.CharWidgetName, c0.GoalString, c0.InitString, c0.StoryIcon);

			for (var i = 1; i < config.Collectibles.Count; ++i)
			{
				var cn = config.Collectibles[i];
				new FurtherCollectible(this, cn.CharWidgetName, cn.GoalString, cn.InitString, cn.AppearsAfter, cn.StoryIcon);
			}

			base.CreateCollectibles();
		}


		void SetupControlsCommon()
		{
			// The camera is centred on the current bullet only outside WeekendGetawayCity, when
			// nothing is being tracked and progressAdvancedBranch is -1.
			if ((city != City.WeekendGetawayCity)
					&& (Camera.CameraTargetWidget == null)
					&& (progressAdvancedBranch != -2)
					&& (progressAdvancedBranch == -1))
			{
				Camera.ViewPos = GetViewPosForPosition(CurrentBulletButton.Position);
			}

			var pic = Root.TryFind<Widget>("Pic");

			if (pic != null)
			{
				// Idle runs during arrival, or when "Loop" cannot run. During arrival the picture
				// is also made fully transparent.
				if (arrival || !pic.TryRunAnimation("Loop"))
				{
					pic.TryRunAnimation("Idle");
				}

				if (arrival)
				{
					pic.Color = new Color4(255, 255, 255, 0);
				}
			}

			var rewardButton = Root.TryFind<Button>("Reward");
			if (rewardButton != null)
			{
				rewardButton.AsWidget.DraggableClicked(() => ShowRewardInfo());
			}
		}


		protected override IEnumerator<object> SetupControlsAsync()
		{
			(BulletsController as ReskinnableCityBulletsController).Config = Config;
			yield return base.SetupControlsAsync();
			SetupControlsCommon();
		}
		

		/// <summary>
		/// Grows the widget from scale zero to its original scale and fades alpha linearly over the
		/// given seconds. Example: with 0.5 s, at 0.25 s alpha is 127 and scale is half. The last
		/// pass clamps alpha to 1, so the widget ends opaque at full size.
		/// </summary>
		protected IEnumerator<object> UnhideWidget(Widget widget, float seconds)
		{
			widget.Visible = true;
			var timer = 0.0f;
			var targetScale = widget.Scale;
			widget.Scale = new Vector2(0f, 0f);

			while (timer < seconds)
			{
				timer += Task.Current.Delta;
				var alpha = timer / seconds;
				alpha = Mathf.Clamp(alpha, 0f, 1f);
				widget.Color = new Color4(255, 255, 255, (byte)(255.0f * alpha));
				widget.Scale = targetScale * alpha;
				yield return null;
			}
		}


		/// <summary>
		/// Returns the configured value when present, otherwise the base default.
		/// </summary>
		protected T GetOptionalConfigValue<T>(T? value, T defaultValue) where T : struct
		{
			if (value != null)
			{
				return (T)value;
			}

			return defaultValue;
		}


		/// <summary>
		/// Only the start position comes from config. The end point keeps its position, and both
		/// tangents are flattened.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{	
			startPoint.Position = Config.ArrivalStartingSplinePointPosistion;
			startPoint.TangentAngle = 0.0f;
			startPoint.TangentWeight = 0.0f;
			endPoint.TangentAngle = 0.0f;
		}


		public override void OnLevelCompleted(LevelTrackerPayload payload)
		{
			// Only the final completion level starts the finish here. Advance(0f) runs the task's
			// first step at once.
			if (Config.IsCompleted() && payload.Level == Config.CompletionLevelsCount - 1)
			{
				Root.Tasks.Add(FinishTask()).Advance(0f);
			}
			LevelCompleted?.Invoke(payload);
		}


		/// <summary>
		/// False when the config is unknown or CompletionLevelsCount is -1. Otherwise, for example
		/// with a target of 15, it is true once 15 or more levels are recorded and the reward is
		/// still unclaimed.
		/// </summary>
		protected override bool HasNotClaimedRewards
		{
			get
			{
                if (Config.IsUnknown)
                {
                    return false;
                }

				if (Config.CompletionLevelsCount == -1)
				{
					return false;
				}

				return cityData.Levels.Count >= Config.CompletionLevelsCount && !cityData.ClaimedReward;
			}
		}


		protected override IEnumerator<object> TryCompleteCity()
		{
			if (!HasNotClaimedRewards)
			{
				yield break;
			}
			yield return WaitForMapActivitiesTask();
			Root.Tasks.Add(FinishTask()).Advance(0f);
		}


		/// <summary>
		/// Polls every frame until CanShowCityCompletion allows it.
		/// </summary>
		protected IEnumerator<object> FinishTask()
		{
			TryPreloadGlobalMap();

			while (!CanShowCityCompletion())
			{
				yield return null;
			}

			// Challenge cities record the finish time and a win before the data is saved.
			if (Config.ChallengeCity)
			{
				cityData.ChallengeFinishDate = TimeServer.GetTime();
				cityData.ChallengeWinCount += 1;
			}

			The.ApplicationData.Save();
			// Dragging stays locked until CityCompletionTask resets or unlocks it. This lock comes
			// after the wait loop, so it cannot block that loop's own check.
			Camera.LockDragging();
			yield return CityCompletionTask();
		}


		protected virtual bool CanShowCityCompletion()
		{
			return IsTopDialog() && !Camera.IsDraggingLocked && Camera.CameraTargetWidget == null;
		}

		protected override IEnumerator<object> CityCompletionTask()
		{
			cityCompletionActive = true;
			yield return 1.0f;

			// Closes the reward info dialog opened from the Reward button, once it has loaded.
			if (rewardInfo != null)
			{
				yield return rewardInfo.WaitTillLoaded();
				rewardInfo.Close();
			}

			yield return RewardCompletionTask(Config.RewardMessage, GiftBoxType.Tier0);

			// Without replay the map moves on to the next town. Otherwise dragging is unlocked and
			// the player stays.
			if (!EnableLevelReplay && !Config.AllowReplayLevels)
			{
				Camera.ResetDragging();
				yield return StartNextTownTransition();
			}
			else
			{
				Camera.UnlockDragging();
			}
			FireEventCityEnd();
			cityCompletionActive = false;
		}


		CityRewardInfo rewardInfo;

		/// <summary>
		/// Kept in rewardInfo so CityCompletionTask can close it.
		/// </summary>
		void ShowRewardInfo()
		{
			rewardInfo = new CityRewardInfo(city)
			{
				Title = "[15024]Birthday4 Reward info"
			};
		}
		
		protected override void BulletClicked(int level, int subLevel)
		{
			// Taps on already completed levels are ignored unless replay is enabled globally or by
			// config.
			if (level >= cityData.Levels.Count
				|| EnableLevelReplay
				|| Config.AllowReplayLevels)
			{
				base.BulletClicked(level, subLevel);
			}
		}

		protected void PrepareForArrival()
		{
			// Held until ArrivalAnimationFinished disposes it.
			arrivalLocker = new LockingFrame(Root, RootLayer, "PrepareForArrival");
			// Clears the JumpAvatarHere marker action, so reaching that marker runs nothing. The
			// "JumpFromPlane" animation is started by ShowAvatarJumpTask.
			map[ArrivalAnimationName].DefaultAnimation.Markers["JumpAvatarHere"].CustomAction = null;
			FirstBulletButton["FbAvatar"].RunAnimation("StayFar");
			(BulletsController as ReskinnableCityBulletsController)?.HideBullets();
		}

		protected override bool SetupArrival()
		{
			// Stored for SetupControlsCommon, which changes the Pic animation and alpha during
			// arrival.
			arrival = base.SetupArrival();

			if (arrival)
			{
				PrepareForArrival();
			}
			return arrival;
		}


		protected override void ArrivalAnimationFinished()
		{
			arrivalLocker.Dispose();
			if (Config.ArrivalTutorialMessage != null)
			{
				Root.Tasks.Add(StartTutorialTask());
			}
		}


		/// <summary>
		/// Blocks input for half a second, saves, then opens the arrival tutorial message.
		/// </summary>
		protected IEnumerator<object> StartTutorialTask()
		{
			using (new LockingFrame(Root))
			{
				yield return 1.0f / 2f;

				The.ApplicationData.Save();

				ChildDialog = new SpecialCityMessage(city, Config.ArrivalTutorialMessage);
				ArrivalAnimationsAreRunning = false;
			}
		}
		
		/// <summary>
		/// Reveals bullets two at a time. The camera follows a quadratic Bezier from a bullet
		/// through the next one to the one after. Example with five bullets: the pairs are (0,1)
		/// with p2 at bullet 2, then (2,3) with p2 at bullet 4, then 4 alone, where every point is
		/// bullet 4 and the fly time is a single unhide.
		/// </summary>
		protected IEnumerator<object> UnhideBulletsAndReward(List<Bullet> bulletsToShow, string rewardWidgetName, float flySpeed, float flyScale, float widgetUnhideTime, bool clampViewTarget = true, Action bulletShowing = null)
		{
			for (var i = 0; i < bulletsToShow.Count; i += 2)
			{
				var button = bulletsToShow[i].Button;

				Widget nextButton = null;
				if (i < bulletsToShow.Count - 1)
				{
					nextButton = bulletsToShow[i + 1].Button;
				}

				Widget nextNextButton = null;
				if (i < bulletsToShow.Count - 2)
				{
					nextNextButton = bulletsToShow[i + 2].Button;
				}

				var p0 = button.CalcCenterInSpaceOf(map["Map"]);
				var p1 = nextButton is null ? p0 : nextButton.CalcCenterInSpaceOf(map["Map"]);
				var p2 = nextNextButton is not null ? nextNextButton.CalcCenterInSpaceOf(map["Map"]) : p1;
				var elapsed = 0f;
				// elapsed is shared by both reveals of a pair, so t runs from 0 to about 1 across
				// the doubled time.
				var totalFlyTime = nextButton is not null ? widgetUnhideTime * 2f : widgetUnhideTime;
				bulletShowing?.Invoke();

				yield return MakeCurvedFlyOver(UnhideWidget(button, widgetUnhideTime), totalFlyTime);

				if (nextButton is not null)
				{
					bulletShowing?.Invoke();
					yield return MakeCurvedFlyOver(UnhideWidget(nextButton, widgetUnhideTime), totalFlyTime);
				}
				continue;
				// Steps the wrapped reveal task and moves the camera to the curve point on each
				// step. It captures this pass's points and elapsed.
				IEnumerator<object> MakeCurvedFlyOver(IEnumerator<object> task, float totalTime)
				{
					while (task.MoveNext())
					{
						var t = elapsed / totalTime;
						var bezierPoint = (1 - t) * (1 - t) * p0 + 2 * t * (1 - t) * p1 + t * t * p2;
						ZoomAndFlyTo(bezierPoint, flyScale, false, false, clampViewTarget, false, true, flySpeed);
						elapsed += Task.Current.Delta;
						yield return task.Current;
					}
				}
			}

			Widget rewardVisual = null;

			// Flies to the reward and waits half a second. If a "Show" animation runs, "JumpLoop"
			// is chained after it; otherwise the reward is revealed manually.
			if (rewardWidgetName is not null)
			{
				if (map.TryFind<Widget>(rewardWidgetName, out rewardVisual))
				{
					ZoomAndFlyTo(rewardVisual.CalcCenterInSpaceOf(map["Map"]), flyScale, false, false, clampViewTarget, false, true, flySpeed);
					yield return 0.5f;

					if (rewardVisual.TryRunAnimation("Show"))
					{
						rewardVisual.Visible = true;
						rewardVisual.AnimationStopped += () => rewardVisual.TryRunAnimation("JumpLoop");
					}
					else
					{
						yield return ShowGiftManuallyTask(rewardVisual, widgetUnhideTime);
					}
				}
			}
			

			yield return 1.0f;

			// Finally returns the camera to the first bullet at maximum scale and waits until the
			// flight ends.
			var newCameraPos = Camera.ClampViewTarget(bulletsToShow[0].Button.CalcCenterInSpaceOf(map["Map"]), true);
            ZoomAndFlyTo(newCameraPos, MapScaleMax, false, false, clampViewTarget, false, true, 60f);

            yield return Task.WaitWhile(() => IsCameraFlyingToViewTarget);
		}


		protected IEnumerator<object> ShowAvatarJumpTask()
		{
			// Spline points are set up only when the avatar widget is not substituted.
			if (!TrySubstituteFbAvatarWidget())
			{
				var splinePointStart = FirstBulletButton.Find<SplinePoint>("SplinePointJumpStart");
				var splinePointEnd = FirstBulletButton.Find<SplinePoint>("SplinePointBulletTop");
				SetupArrivalSplinePoints(splinePointStart, splinePointEnd);
			}
			FirstBulletButton["FbAvatar"].RunAnimation("JumpFromPlane");

			yield return 1.0f;
			Camera.UnlockDragging();
		}


		/// <summary>
		/// Virtual hook. The default reveal uses UnhideWidget.
		/// </summary>
		protected virtual IEnumerator<object> ShowGiftManuallyTask(Widget rewardVisual, float rewardUnhideTime)
		{
			yield return UnhideWidget(rewardVisual, rewardUnhideTime);
        }
        #endregion Overrides
    }
}
