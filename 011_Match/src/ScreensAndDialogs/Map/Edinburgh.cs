/*
 * Edinburgh's map screen keeps only the newest key-building model visible, pauses the arrival
 * animation at a marker to show a city message, sets the arrival spline start and creates ten
 * collectibles. SetupKbs runs once after the base control setup and again after each key building
 * is constructed, so older models are removed as progress grows. Nine collectibles are tied to
 * key-building indexes, and five of them run an upgrade animation when their reward is given or
 * when the map opens with it already collected. The nested Events class registers this city's
 * level offers and spots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class Edinburgh : global::Match.ScreensAndDialogs.Map.Map
	{
		/// <summary>
		/// The base setup finishes before SetupKbs first runs. The handler reruns it after every
		/// key-building construction so the newly built model replaces the one kept before.
		/// </summary>
		protected override IEnumerator<object> SetupControlsAsync()
		{
			yield return base.SetupControlsAsync();
			SetupKbs();
			OnAfterKeyBuildingContructed += kb =>
			{
				SetupKbs();
				return false;
			};
		}

		/// <summary>
		/// Keeps at most one BuildN node under KeyBuildingGroup. N counts down from the number of
		/// true flags in cityData.KeyBuildings; the first node found stays, and every
		/// lower-numbered node found after it is unlinked and disposed. Example: with flags true,
		/// true, true, false the total is 3, so Build3 stays and Build2 and Build1 go; if Build3 is
		/// absent, Build2 stays instead. A total of 0 leaves the group untouched, and nodes
		/// numbered above the total are never touched.
		/// </summary>
		private void SetupKbs()
		{
			var keyBuildings = map["KeyBuildingGroup"]!;
			var keyBuildingsTotal = cityData.KeyBuildings.Count(b => b);
			var showLast = true;
			for (var i = keyBuildingsTotal; i >= 1; i--)
			{
				// Nodes disposed on an earlier call are no longer found, so a rerun removes only
				// the model kept last time.
				var keyBuilding = keyBuildings.TryFindNode("Build" + i);
				if (keyBuilding != null)
				{
					if (!showLast)
					{
						// Unlink KBs which are not supposed to be visible.
						keyBuilding.UnlinkAndDispose();
					}

					// Cleared only when a node is found, so a missing BuildN does not use up the
					// one kept slot.
					showLast = false;
				}
			}
		}

		/// <summary>
		/// The ShowMessageHere marker is hooked before delegating to the base. When playback
		/// reaches it, the sequence is suspended and the SpecialCityMessage becomes ChildDialog. A
		/// root task resumes the sequence once that dialog disappears.
		/// </summary>
		protected override bool SetupArrival()
		{
			map["ArrivalAni"]!.DefaultAnimation.Markers["ShowMessageHere"].CustomAction = () =>
			{
				SuspendAnimationSequence();
				ChildDialog = new SpecialCityMessage(city, "[7896]Edinburgh: Mary Queen of Scots speaks to the player to explain the uniqueness of Edinburgh, building the castle.");
				Root.Tasks.Add(WaitForArrivalMessageAndResumeAnimation(ChildDialog));
			};
			// Schedule "Special message" and set ChildDialog = SpecialCityMessage
			return base.SetupArrival();
		}

		/// <summary>
		/// Counterpart to the SuspendAnimationSequence call in the marker action: the resume
		/// happens only after the dialog has disappeared.
		/// </summary>
		private IEnumerator<object> WaitForArrivalMessageAndResumeAnimation(Dialog msgDialog)
		{
			yield return msgDialog.WaitForDisappear();
			ResumeAnimationSequence();
		}

		/// <summary>
		/// Start at (-3, 3) with tangent angle and weight 0; the end point keeps its position and
		/// only its tangent angle is set to 0.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-3f, 3f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = 0;
		}

		protected override void CreateCollectibles()
		{
			new EdinburghKiltBelts(this);
			new EdinburghScarves(this);
			new EdinburghGuitarPics(this);
			new EdinburghRugbyBalls(this);
			new EdinburghKiltPins(this);
			new EdinburghBooks(this);
			new EdinburghTuxedos(this);
			new EdinburghFavouriteCDs(this);
			new EdinburghRugbyJerseys(this);
			new EdinburghGuitarStrings(this);
		}

		/// <summary>
		/// The second base argument is true once the city has any level data or this character was
		/// already introduced in this process. Only an Unintroduced status queues IntroduceTask.
		/// </summary>
		private class EdinburghKiltBelts : ExtendedCollectible
		{
			/// <summary>
			/// Static, so one flag is shared by every instance and by later openings of the map
			/// within the process.
			/// </summary>
			private static bool characterIntroduced = false;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level01-ManWearingKiltKiltsBelts";
			}
			protected override string GetInitialString()
			{
				return "[7746]Edinburgh: Man asks for kilt belts at level 1";
			}
			protected override string GetGoalString()
			{
				return "[7747]Edinburgh: collect all kilt belts";
			}
			public EdinburghKiltBelts(Match.ScreensAndDialogs.Map.Map owner) :
				base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0)
			{
				if (status == CollectibleStatus.Unintroduced)
					m.Root.Tasks.Add(IntroduceTask);
			}

			/// <summary>
			/// Polls with yield 1f until the map is the top dialog and the camera has no target
			/// widget, so the introduction waits for other dialogs and camera flights. If the map
			/// is closing by then, it exits without setting the flag, so a later construction can
			/// still introduce the character.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				do
				{
					yield return 1f;
				}
				while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				if (m.closing) yield break; // Do not IntroduceCharacter if this dialog was closed
				characterIntroduced = true;
				IntroduceCharacter();
			}
		}

		private class EdinburghScarves : AfterBuildingCollectible
		{
			/// <summary>
			/// Key-building index handed to the base constructor; Edinburgh uses 0, 1, 2, 4, 5, 6,
			/// 8, 9 and 10.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-20-25YearOldGirlBooks";
			}
			protected override string GetInitialString()
			{
				return "[7748]Edinburgh: Girl asks for scarves at level 11";
			}
			protected override string GetGoalString()
			{
				return "[7749]Edinburgh: collect all scarves";
			}

			public EdinburghScarves(Match.ScreensAndDialogs.Map.Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null)
			{
			}
		}

		private class EdinburghGuitarPics : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-FemaleBandMemberGuitarPics";
			}
			protected override string GetInitialString()
			{
				return "[7750]Edinburgh: Female Band Member asks for guitar pics at level 21";
			}
			protected override string GetGoalString()
			{
				return "[7751]Edinburgh: collect all guitar pics";
			}

			public EdinburghGuitarPics(Match.ScreensAndDialogs.Map.Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null)
			{
			}
		}

		private class EdinburghRugbyBalls : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-RugbyPlayerRugbyBalls";
			}
			protected override string GetInitialString()
			{
				return "[7752]Edinburgh: Rugby Player asks for rugby balls at level 31";
			}
			protected override string GetGoalString()
			{
				return "[7753]Edinburgh: collect all rugby balls";
			}

			public EdinburghRugbyBalls(Match.ScreensAndDialogs.Map.Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null)
			{
			}
		}

		/// <summary>
		/// The reward is tied to the Chapel_Upgrade node. When constructed with the reward already
		/// collected, it runs "Shown" at once. GiveReward instead queues StartUpgrade, which flies
		/// the camera there and runs "Show". Books, Tuxedos, RugbyJerseys and GuitarStrings repeat
		/// this with their own nodes.
		/// </summary>
		private class EdinburghKiltPins : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-BuilderStainedGlass";
			}
			protected override string GetInitialString()
			{
				return "[7754]Edinburgh: Man asks for kilt pins at level 51";
			}
			protected override string GetGoalString()
			{
				return "[7755]Edinburgh: collect all kilt pins";
			}
			public override string GetDialogMarkerName()
			{
				return "EdinburghStainedGlass";
			}

			public EdinburghKiltPins(Match.ScreensAndDialogs.Map.Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null)
			{
				if (IsRewardCollected())
					(map["Chapel_Upgrade"]!).RunAnimation("Shown");
			}

			/// <summary>
			/// The base reward is given first; the camera sequence runs later as its own root task,
			/// so this returns before the animation plays.
			/// </summary>
			protected override void GiveReward()
			{
				base.GiveReward();
				m.Root.Tasks.Add(StartUpgrade);
			}

			/// <summary>
			/// Dragging stays locked for the whole sequence: yield 2, fly to the node with -1 as
			/// the scale argument, poll with yield 0 until the flight ends, then run "Show". The
			/// finally block unlocks on completion and also if the iterator is disposed while
			/// suspended inside the try.
			/// </summary>
			private IEnumerator<object> StartUpgrade()
			{
				m.Camera.LockDragging();
				try
				{
					yield return 2;
					var ani = map["Chapel_Upgrade"]!;
					m.ZoomAndFlyTo(ani, -1);
					while (m.IsCameraFlyingToViewTarget)
						yield return 0;
					ani.RunAnimation("Show");
				}
				finally
				{
					m.Camera.UnlockDragging();
				}
			}
		}

		/// <summary>
		/// Same reward path as KiltPins, on Gate_Upgrade.
		/// </summary>
		private class EdinburghBooks : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-ScientistPulleys";
			}
			protected override string GetInitialString()
			{
				return "[7756]Edinburgh: Girl asks for books at level 61";
			}
			protected override string GetGoalString()
			{
				return "[7757]Edinburgh: collect all books";
			}
			public override string GetDialogMarkerName()
			{
				return "EdinburghPulleys";
			}

			public EdinburghBooks(Match.ScreensAndDialogs.Map.Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null)
			{
				if (IsRewardCollected())
					(map["Gate_Upgrade"]!).RunAnimation("Shown");
			}

			protected override void GiveReward()
			{
				base.GiveReward();
				m.Root.Tasks.Add(StartUpgrade);
			}

			private IEnumerator<object> StartUpgrade()
			{
				m.Camera.LockDragging();
				try
				{
					yield return 2;
					var ani = map["Gate_Upgrade"]!;
					m.ZoomAndFlyTo(ani, -1);
					while (m.IsCameraFlyingToViewTarget)
						yield return 0;
					ani.RunAnimation("Show");
				}
				finally
				{
					m.Camera.UnlockDragging();
				}
			}
		}

		/// <summary>
		/// Same reward path as KiltPins, on Great_Hall_Upgrate.
		/// </summary>
		private class EdinburghTuxedos : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-ProducerTickets";
			}
			protected override string GetInitialString()
			{
				return "[7758]Edinburgh: Man asks for tuxedos at level 71";
			}
			protected override string GetGoalString()
			{
				return "[7759]Edinburgh: collect all tuxedos";
			}
			public override string GetDialogMarkerName()
			{
				return "EdinburghTickets";
			}

			public EdinburghTuxedos(Match.ScreensAndDialogs.Map.Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null)
			{
				if (IsRewardCollected())
					(map["Great_Hall_Upgrate"]!).RunAnimation("Shown");
			}

			protected override void GiveReward()
			{
				base.GiveReward();
				m.Root.Tasks.Add(StartUpgrade);
			}

			private IEnumerator<object> StartUpgrade()
			{
				m.Camera.LockDragging();
				try
				{
					yield return 2;
					var ani = map["Great_Hall_Upgrate"]!;
					m.ZoomAndFlyTo(ani, -1);
					while (m.IsCameraFlyingToViewTarget)
						yield return 0;
					ani.RunAnimation("Show");
				}
				finally
				{
					m.Camera.UnlockDragging();
				}
			}
		}

		/// <summary>
		/// Tied to index 8 with its own dialog marker; no upgrade animation.
		/// </summary>
		private class EdinburghFavouriteCDs : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-KingJamesVIGlassCleaners";
			}
			protected override string GetInitialString()
			{
				return "[7760]Edinburgh: Female band member asks for favourite CDs at level 91";
			}
			protected override string GetGoalString()
			{
				return "[7761]Edinburgh: collect all Mortar And favourite cds";
			}
			public override string GetDialogMarkerName()
			{
				return "EdinburghGlassCleaners";
			}

			public EdinburghFavouriteCDs(Match.ScreensAndDialogs.Map.Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null)
			{
			}
		}

		/// <summary>
		/// Same reward path as KiltPins, on Cannon_Upgrade.
		/// </summary>
		private class EdinburghRugbyJerseys : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-ProducerCannons";
			}
			protected override string GetInitialString()
			{
				return "[7762]Edinburgh: Rugby Player asks for rugby jerseys at level 101";
			}
			protected override string GetGoalString()
			{
				return "[7763]Edinburgh: collect all rugby jerseys";
			}
			public override string GetDialogMarkerName()
			{
				return "EdinburghCannons";
			}

			public EdinburghRugbyJerseys(Match.ScreensAndDialogs.Map.Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null)
			{
				if (IsRewardCollected())
					(map["Cannon_Upgrade"]!).RunAnimation("Shown");
			}

			protected override void GiveReward()
			{
				base.GiveReward();
				m.Root.Tasks.Add(StartUpgrade);
			}

			private IEnumerator<object> StartUpgrade()
			{
				m.Camera.LockDragging();
				try
				{
					yield return 2;
					var ani = map["Cannon_Upgrade"]!;
					m.ZoomAndFlyTo(ani, -1);
					while (m.IsCameraFlyingToViewTarget)
						yield return 0;
					ani.RunAnimation("Show");
				}
				finally
				{
					m.Camera.UnlockDragging();
				}
			}
		}

		/// <summary>
		/// Same reward path as KiltPins, on Lights_Upgrade.
		/// </summary>
		private class EdinburghGuitarStrings : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-ProducerLights";
			}
			protected override string GetInitialString()
			{
				return "[7764]Edinburgh: Female Band Member asks for guitar strings at level 111";
			}
			protected override string GetGoalString()
			{
				return "[7765]Edinburgh: collect all guitar strings";
			}
			public override string GetDialogMarkerName()
			{
				return "EdinburghLights";
			}

			public EdinburghGuitarStrings(Match.ScreensAndDialogs.Map.Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null)
			{
				if (IsRewardCollected())
					(map["Lights_Upgrade"]!).RunAnimation("Shown");
			}

			protected override void GiveReward()
			{
				base.GiveReward();
				m.Root.Tasks.Add(StartUpgrade);
			}

			private IEnumerator<object> StartUpgrade()
			{
				m.Camera.LockDragging();
				try
				{
					yield return 2;
					var ani = map["Lights_Upgrade"]!;
					m.ZoomAndFlyTo(ani, -1);
					while (m.IsCameraFlyingToViewTarget)
						yield return 0;
					ani.RunAnimation("Show");
				}
				finally
				{
					m.Camera.UnlockDragging();
				}
			}
		}

		/// <summary>
		/// Offers at levels 25 and 103 and spots at levels 43 and 87; the other string arguments
		/// are passed through as given.
		/// </summary>
		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				AddOffer(25, "Level25Offer", "160000B", "180C");
				AddOffer(103, "Level103Offer", "180000D,2GG", "320C");
				AddSpot(43, "Level43-Spot", "Level46_PlaneAni", "150000B,3GG");
				AddSpot(87, "Level87Spot", "Level84_ChopperAni", "180000H,2GG");
			}
		}
	}
}
