/*
 * Sets up an event city map: it moves the start of the arrival path, starts a carousel animation
 * when key building 3 is initialized, and creates four story collectibles. The first collectible
 * passes the base whether the city already has levels or its character was already introduced.
 * When the base leaves it NotVisibleNow, a polling task introduces it once the map is the top
 * dialog and the camera has no target widget. The other three appear after given key buildings.
 * When their reward is given, a task locks dragging, flies the camera to an upgrade widget and
 * plays Show. A map built after the reward was collected jumps straight to the Shown state.
 */
using System.Collections.Generic;

namespace Match.ScreensAndDialogs.Map
{
	public class GardenParty2024 : EventCityMap
	{
		/// <summary>
		/// Only the start point is moved, to (-3, 4.5), with zero tangent angle and weight; the end
		/// point keeps the position it arrives with and only its tangent angle is set to zero.
		/// </summary>
		protected override void SetupArrivalSplinePoints(Lime.SplinePoint startPoint, Lime.SplinePoint endPoint)
		{
			startPoint.Position = new Lime.Vector2(-3f, 4.5f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = 0f;
		}

		/// <summary>
		/// The new objects are not kept here, so all their effect comes from what their
		/// constructors do with this map.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new GardenPartyTeaCakes(this);
			new GardenPartyBows(this);
			new GardenPartyPartyGoer(this);
			new GardenPartyStringsOfLights(this);
		}

		protected override void HandleBuiltKBInitialization(int id, Lime.Widget widget)
		{
			// The base initialization runs first, so the carousel starts on a widget the base has
			// already handled; for every other id only the base behaviour applies.
			base.HandleBuiltKBInitialization(id, widget);
			if (id == 3)
			{
				widget["CarouselAni"].RunAnimation("Start");
			}
		}

		private class GardenPartyTeaCakes : Map.ExtendedCollectible
		{
			/// <summary>
			/// Static, so the value outlives this map instance: once set, a later map passes true
			/// to the base even when the city still has no levels.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "GardenPartyCollectible1";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/GardenParty2024/Data/StoryAni/SO1";
			}

			protected override string GetInitialString()
			{
				return "[13848]GardenParty: Young woman asks for tea cakes at level 1";
			}

			protected override string GetGoalString()
			{
				return "[13849]GardenParty: Collect all tea cakes";
			}

			/// <summary>
			/// Example: a city with zero levels whose character was never introduced passes false;
			/// if the base then reports NotVisibleNow, the intro task is scheduled.
			/// </summary>
			public GardenPartyTeaCakes(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status == BasicCollectible.Status.NotVisibleNow)
				{
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			IEnumerator<object> IntroduceTask()
			{
				// The do-while yields at least once before checking, and keeps waiting while
				// another dialog is on top or the camera still has a target widget.
				do
				{
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);

				// If the map began closing while waiting, the flag stays false, so the next map
				// instance again passes false unless the city has levels by then.
				if (!m.closing)
				{
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		private class GardenPartyBows : Map.AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = (int)BuildingIdtype.Snackbar;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "GardenPartyCollectible2";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/GardenParty2024/Data/StoryAni/SO2";
			}

			protected override string GetInitialString()
			{
				return "[13850]GardenParty: Kid asks for bows at level 11";
			}

			protected override string GetGoalString()
			{
				return "[13851]GardenParty: Collect all bows";
			}

			public GardenPartyBows(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
				// When the reward is already collected as the map is built, the finished upgrade
				// state is shown at once, without the camera flight from StartUpgrade.
				if (IsRewardCollected())
				{
					map["Collectible11_Upgrade"].RunAnimation("Shown");
				}
			}

			protected override void GiveReward()
			{
				base.GiveReward();
				// The upgrade runs as a separate root task after the base reward handling has
				// returned.
				m.Root.Tasks.Add(StartUpgrade);
			}

			IEnumerator<object> StartUpgrade()
			{
				// Dragging is locked before the first yield and unlocked in finally, which runs on
				// normal completion and also when the iterator is disposed early, so an
				// interrupted task does not leave dragging locked.
				m.Camera.LockDragging();
				try
				{
					yield return 2;
					Lime.Widget ani = map["Collectible11_Upgrade"];
					m.ZoomAndFlyTo(ani, -1f);
					// Polls on every yield until the fly-to has finished, so Show only starts
					// after the camera reaches the upgrade widget.
					while (m.IsCameraFlyingToViewTarget)
					{
						yield return 0;
					}
					ani.RunAnimation("Show");
				}
				finally
				{
					m.Camera.UnlockDragging();
				}
			}
		}

		private class GardenPartyPartyGoer : Map.AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = (int)BuildingIdtype.PartyTree;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "GardenPartyCollectible3";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/GardenParty2024/Data/StoryAni/SO3";
			}

			protected override string GetInitialString()
			{
				return "[13852]GardenParty: Older woman asks for party goer at level 21";
			}

			protected override string GetGoalString()
			{
				return "[13853]GardenParty: Collect all party goer";
			}

			public GardenPartyPartyGoer(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
				// Same flow as GardenPartyBows, using the Collectible21_Upgrade widget.
				if (IsRewardCollected())
				{
					map["Collectible21_Upgrade"].RunAnimation("Shown");
				}
			}

			protected override void GiveReward()
			{
				base.GiveReward();
				m.Root.Tasks.Add(StartUpgrade);
			}

			IEnumerator<object> StartUpgrade()
			{
				m.Camera.LockDragging();
				try
				{
					yield return 2;
					Lime.Widget ani = map["Collectible21_Upgrade"];
					m.ZoomAndFlyTo(ani, -1f);
					while (m.IsCameraFlyingToViewTarget)
					{
						yield return 0;
					}
					ani.RunAnimation("Show");
				}
				finally
				{
					m.Camera.UnlockDragging();
				}
			}
		}

		private class GardenPartyStringsOfLights : Map.AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = (int)BuildingIdtype.Carousel;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "GardenPartyCollectible4";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/GardenParty2024/Data/StoryAni/SO4";
			}

			protected override string GetInitialString()
			{
				return "[13854]GardenParty: Young man asks for strings of lights at level 31";
			}

			protected override string GetGoalString()
			{
				return "[13855]GardenParty: Collect all strings of lights";
			}

			public GardenPartyStringsOfLights(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
				// Same flow as GardenPartyBows, using the Collectible31_Upgrade widget.
				if (IsRewardCollected())
				{
					map["Collectible31_Upgrade"].RunAnimation("Shown");
				}
			}

			protected override void GiveReward()
			{
				base.GiveReward();
				m.Root.Tasks.Add(StartUpgrade);
			}

			IEnumerator<object> StartUpgrade()
			{
				m.Camera.LockDragging();
				try
				{
					yield return 2;
					Lime.Widget ani = map["Collectible31_Upgrade"];
					m.ZoomAndFlyTo(ani, -1f);
					while (m.IsCameraFlyingToViewTarget)
					{
						yield return 0;
					}
					ani.RunAnimation("Show");
				}
				finally
				{
					m.Camera.UnlockDragging();
				}
			}
		}
	}
}
