/*
 * Drives the Transilvania event map. After each key building is constructed, it queues a cutscene
 * that flies the camera to "DraculaBlocksAni" and plays the segment from that building's marker to
 * the next. The final move to the global map reuses the same cutscene for the last building.
 * SetupArrival hooks a tutorial message into the arrival animation and pauses the sequence until
 * that dialog disappears; otherwise it shows the blocks state for the next unbuilt building. Six
 * collectibles are created: the first is available from the start and the rest follow key
 * buildings 0 to 4.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Yuzu;
using TravelMatch.Types.Configs;
using Widget = Lime.Widget;

namespace Match.ScreensAndDialogs.Map
{
	public class Transilvania : EventCityMap
	{
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(0.5f, 3f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;

			endPoint.TangentAngle = 0f;
		}
		
		protected override IEnumerator<object> SetupControlsAsync()
		{
			// Attached before the base setup runs. The handler only queues the cutscene task and
			// returns true.
			OnAfterKeyBuildingContructed += kbId =>
			{
				Root.Tasks.Add(AfterKbConstructionTask(kbId));
				return true;
			};

			yield return base.SetupControlsAsync();

			// Sign texts are children named "1" up to the key building count, and each one is
			// switched to Minify overflow mode.
			var signText = map["SignText"];
			for (int i = 1; i <= cityConfig.KeyBuildings.Count; i++)
				((IText) signText[i.ToString()]).OverflowMode = TextOverflowMode.Minify;
		}

		protected override bool SetupArrival()
		{
			map["ArrivalAni"].DefaultAnimation.Markers["ShowMessageHere"].CustomAction = () =>
			{
				// The animation sequence stays suspended while the tutorial shows.
				// WaitForArrivalMessageAndResumeAnimation resumes it once the dialog disappears.
				SuspendAnimationSequence();
				TutorialInfo info = new TutorialInfo()
				{
					Text = "[7688]Transilvania: Arrival message placeholder",
					Highlight = TutorialHighlight.None,
					SamAnimation = TravelMatch.Types.Sam.SamAnimation.Dances,
					CloseMode = TutorialCloseMode.TapAnywhere,
				};
				Root.Tasks.Add(WaitForArrivalMessageAndResumeAnimation(ShowTutorialScene(info, city).Dialog));
			};
			var kbAni = map["DraculaBlocksAni"];
			// When the base setup returns true, the blocks animation is hidden and true is passed
			// on.
			if (base.SetupArrival())
			{
				kbAni.Visible = false;
				return true;
			}
			// Counts the built key buildings and runs the animation named after the next one; for
			// example, 2 built out of 5 runs "3". When all are built, the widget is hidden.
			int numberOfKBs = cityData.KeyBuildings.Where(built => built).Count();
			if (numberOfKBs < cityConfig.KeyBuildings.Count)
				kbAni.RunAnimation((numberOfKBs + 1).ToString());
			else
				kbAni.Visible = false;
			return false;
		}

		IEnumerator<object> WaitForArrivalMessageAndResumeAnimation(Dialog msgDialog)
		{
			yield return msgDialog.WaitForDisappear();
			ResumeAnimationSequence();
		}

		protected override void CreateCollectibles()
		{
			new TransilvaniaBones(this);
			new TransilvaniaToiletPaperRolls(this);
			new TransilvaniaBlackPaperPieces(this);
			new TransilvaniaCandies(this);
			new TransilvaniaChocolates(this);
			new TransilvaniaTeaBags(this);
		}
		
		/// <summary>
		/// Waits until popups may show and no flight is running, then locks dragging and, when
		/// needLock is true, input through a LockingFrame. The finally block releases both,
		/// including when an exception is thrown or the enumerator is disposed early.
		/// </summary>
		IEnumerator<object> AfterKbConstructionTask(int kbId, bool needLock = true)
		{
			while(!CanShowPopups() || IsCameraFlyingToViewTarget)
				yield return 0;
			var locker = needLock ? new LockingFrame(Root, RootLayer, "AfterKbConstructionTask", 80) : null;
			Camera.LockDragging();
			try 
			{
				bool draculaBlocksAniFinished = false;
				var draculaBlocksAni = this.map["DraculaBlocksAni"];
				// Marker names join one-based building numbers: kbId 0 selects "1to2" and kbId 2
				// selects "3to4". The frame jumps to that marker before the camera moves.
				Marker marker = draculaBlocksAni.DefaultAnimation.Markers[(kbId + 1) + "to" + (kbId + 2)];
				draculaBlocksAni.DefaultAnimation.Frame = marker.Frame;
				// Flies to the centre of the animation's "Camera" child, in "Map" space, at
				// MapScaleMax.
				ZoomAndFlyTo(draculaBlocksAni["Camera"].CalcCenterInSpaceOf(map["Map"]), 
					MapScaleMax, false, false, true, false, true);
				
				while (IsCameraFlyingToViewTarget)
					yield return 0;
				Root.RunAnimation("FadeInCutscene");
				// The completion callback stops the sequence and sets the flag polled below, so
				// the locks are held until the segment ends.
				StartAnimatedSequence(
					draculaBlocksAni,
					() =>
						{
							StopAnimatedSequence();
							draculaBlocksAniFinished = true;
						},
					marker.Id
				);
				
				while (!draculaBlocksAniFinished)
					yield return 0;
			}
			finally 
			{
				Camera.UnlockDragging();
				if (locker != null)
					locker.Dispose();
			}
		}
		
		protected override IEnumerator<object> StartNextTownTransition()
		{
			// This lock covers the whole transition and is disposed only through TransitionTask's
			// onFinish, which runs when the transition finishes.
			var locker = new LockingFrame(Root, RootLayer, "StartNextTownTransition", 109);
			yield return TransitionTask(() => locker.Dispose());
		}	
		
		IEnumerator<object> TransitionTask(Action onFinish)
		{
			// Plays the last building's cutscene without its own lock, because the caller already
			// holds one.
			yield return AfterKbConstructionTask(cityConfig.KeyBuildings.Count - 1, false);
			yield return 0.5f;
			
			// Music is kept playing through closing, and the UI is hidden before the global map
			// takes over.
			leaveMusicOnClose = true;
			OnClosing();
			
			((Lime.Widget) Root["UI"]).RunAnimation("Hide");
			yield return Root["UI"];
			
			// A preloaded global map is used if one exists; the field is then cleared so that map
			// is not reused.
			var gm = preloadedGlobalMap ?? GlobalMap.Create();
			gm.Animating = true;
			preloadedGlobalMap = null;
			// The transition waits for the global map to load. Its Finished callback restores
			// back-button handling, releases the caller's lock and closes this map.
			var transition = city.CreateTransition(Root, gm.WaitTillLoaded());
			transition.Finished = () =>
			{
				gm.Animating = false;
				gm.DisableBackButtonHandling = false;
				onFinish();
				Close();
			};

			yield return transition.WaitInitializationTask();

			// Once initialization is done, the global map is shown and the transition starts.
			// Back-button handling stays disabled until Finished turns it on again, and the
			// current city is selected.
			gm.Show(null);
			transition.Start();
			gm.Animating = true;
			gm.DisableBackButtonHandling = true;
			gm.SelectCity(gm.GetCurrentCityInfo(), true, false, true, true);
		}
		
		/// <summary>
		/// Available from the start, with the same introduction rules as the other first
		/// collectibles.
		/// </summary>
		class TransilvaniaBones : ExtendedCollectible
		{
			protected override string GetCharacterRootWidgetName()
			{
				return "Level01-BoyBones";
			}
			protected override string GetInitialString()
			{
				return "[7610]Transilvania: Collectible at level 1 initial text";
			}
			protected override string GetGoalString()
			{
				return "[7611]Transilvania: Collectible at level 1 goal";
			}
			
			/// <summary>
			/// Shared by all instances, so the introduction runs at most once while the flag stays
			/// set.
			/// </summary>
			static bool characterIntroduced;
			
			public TransilvaniaBones(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status == CollectibleStatus.Unavailable)
					m.Root.Tasks.Add(IntroduceTask);
			}
			/// <summary>
			/// Polls once per second until the map is the top dialog and no camera target is set.
			/// It stops without marking the character introduced if the map is closing.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do
					yield return 1f;
				while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				if (m.closing) yield break;
				characterIntroduced = true;
				IntroduceCharacter();
			}
		}
		/// <summary>
		/// Appears after key building 0; the classes below follow buildings 1 to 4 in order.
		/// </summary>
		class TransilvaniaToiletPaperRolls : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-MummyRolls";
			}
			protected override string GetInitialString()
			{
				return "[7612]Transilvania: Collectible at level 11 initial text";
			}
			protected override string GetGoalString()
			{
				return "[7613]Transilvania: Collectible at level 11 goal";
			}
			public TransilvaniaToiletPaperRolls(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		class TransilvaniaBlackPaperPieces : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-GirlPieces";
			}
			protected override string GetInitialString()
			{
				return "[7614]Transilvania: Collectible at level 21 initial text";
			}
			protected override string GetGoalString()
			{
				return "[7615]Transilvania: Collectible at level 21 goal";
			}
			public TransilvaniaBlackPaperPieces(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		class TransilvaniaCandies : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-BoyCandies";
			}
			protected override string GetInitialString()
			{
				return "[7616]Transilvania: Collectible at level 31 initial text";
			}
			protected override string GetGoalString()
			{
				return "[7617]Transilvania: Collectible at level 31 goal";
			}
			public TransilvaniaCandies(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		class TransilvaniaChocolates : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 3;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level41-GirlChocolates";
			}
			protected override string GetInitialString()
			{
				return "[7618]Transilvania: Collectible at level 41 initial text";
			}
			protected override string GetGoalString()
			{
				return "[7619]Transilvania: Collectible at level 41 goal";
			}
			public TransilvaniaChocolates(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		class TransilvaniaTeaBags : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-MummyTeabags";
			}
			protected override string GetInitialString()
			{
				return "[7620]Transilvania: Collectible at level 51 initial text";
			}
			protected override string GetGoalString()
			{
				return "[7621]Transilvania: Collectible at level 51 goal";
			}
			public TransilvaniaTeaBags(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
	}
}
