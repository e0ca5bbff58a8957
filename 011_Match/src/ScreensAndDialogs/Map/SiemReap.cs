/*
 * Sets up the Siem Reap map: where the arrival path starts, and ten collectible quests.
 * CreateCollectibles builds them in order. The first is an ExtendedCollectible whose character
 * introduction runs as a polling task. The other nine are AfterBuildingCollectible subclasses,
 * each bound to a key building id through its constructor. Apart from that introduction task, each
 * subclass only returns fixed strings: a character root widget name, a dialog marker name, an
 * initial text and a goal text. In this file, key building id n always sits beside a widget named
 * Level(10n+11).
 */
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class SiemReap : Match.ScreensAndDialogs.Map.Map
	{
		/// <summary>
		/// Only the start point gets a position, (2.8, 3.8), and its tangent angle and weight are
		/// zeroed. The end point keeps the position and weight it came in with; only its tangent
		/// angle is zeroed.
		/// </summary>
		protected override void SetupArrivalSplinePoints (SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2 (2.8f, 3.8f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		protected override void CreateCollectibles ()
		{
			// The constructed objects are not kept by this method. The list runs in ascending key
			// building id order, from the Level1 widget quest to the Level111 one.
			new SiemReapKramaBelts (this);
			new SiemReapRainbowStones (this);
			new SiemReapCrowns (this);
			new SiemReapDharmacakra (this);
			new SiemReapBicepBands (this);
			new SiemReapHeavenBird (this);
			new SiemReapFireballs (this);
			new SiemReapHolyBook (this);
			new SiemReapHeadBands (this);
			new SiemReapLotusPetals (this);
		}

		class SiemReapKramaBelts : ExtendedCollectible
		{
			/// <summary>
			/// Static, so every SiemReapKramaBelts instance shares it, and it keeps its value for
			/// the life of the process when the map is built again. It turns true only once an
			/// introduction is actually started.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName ()
			{
				return "SiemReapCollectible1"; 
			}

			protected override string GetInitialString ()
			{
				return "[9055]SiemReap: Fighter asks for krama-belts at level 1";
			}

			protected override string GetGoalString ()
			{
				return "[9056]SiemReap: Collect all krama-belts";
			}

			/// <summary>
			/// The second base argument is true if the city already has level data or the character
			/// was introduced earlier. For example, a city with zero levels and no earlier
			/// introduction passes false. The introduction task is added to m.Root.Tasks only when
			/// the resulting status is Neighbors.
			/// </summary>
			public SiemReapKramaBelts (Match.ScreensAndDialogs.Map.Map owner)
			: base (owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status == CollectibleStatus.Neighbors) {
					m.Root.Tasks.Add (IntroduceTask);
				}
			}

			/// <summary>
			/// Yields 1f between checks until m.IsTopDialog() holds and m.Camera has no target
			/// widget; the do-while forces at least one wait. If m.closing is set by then, nothing
			/// runs and the flag stays false, so the next construction queues the introduction
			/// again.
			/// </summary>
			IEnumerator<object> IntroduceTask ()
			{
				do {
					yield return 1f;
				} while (!m.IsTopDialog () || m.Camera.CameraTargetWidget != null);
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter ();
				}
			}
		}

		class SiemReapRainbowStones : AfterBuildingCollectible
		{
			/// <summary>
			/// The ids used in this file run 0, 1, 2, 4, 5, 6, 8, 9, 10. Id 0 pairs with the
			/// Level11 widget.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName ()
			{
				return "SiemReapCollectible2"; 
			}

			protected override string GetInitialString ()
			{
				return "[9057]SiemReap: Apsarase asks for rainbow stones at level 11";
			}

			protected override string GetGoalString ()
			{
				return "[9058]SiemReap: Collect all rainbow stones";
			}

			/// <summary>
			/// Passes only the owner and the key building id. These subclasses keep no state of
			/// their own.
			/// </summary>
			public SiemReapRainbowStones (Match.ScreensAndDialogs.Map.Map owner)
			: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SiemReapCrowns : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName ()
			{
				return "SiemReapCollectible3"; 
			}

			protected override string GetInitialString ()
			{
				return "[9059]SiemReap: Snake asks for crowns at level 21";
			}

			protected override string GetGoalString ()
			{
				return "[9060]SiemReap: Collect all crowns";
			}

			public SiemReapCrowns (Match.ScreensAndDialogs.Map.Map owner)
			: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SiemReapDharmacakra : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName ()
			{
				return "SiemReapCollectible4"; 
			}

			protected override string GetInitialString ()
			{
				return "[9061]SiemReap: Monk asks for dharmacakra at level 31";
			}

			protected override string GetGoalString ()
			{
				return "[9062]SiemReap: Collect all dharmacakra";
			}

			public SiemReapDharmacakra (Match.ScreensAndDialogs.Map.Map owner)
			: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SiemReapBicepBands : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 4 sits with Level51 (4 × 10 + 11), because the id sequence skips 3.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName ()
			{
				return "SiemReapCollectible5"; 
			}

			protected override string GetInitialString ()
			{
				return "[9063]SiemReap: Fighter asks for bicep bands at level 51";
			}

			protected override string GetGoalString ()
			{
				return "[9064]SiemReap: Collect all bicep bands";
			}

			public SiemReapBicepBands (Match.ScreensAndDialogs.Map.Map owner)
			: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SiemReapHeavenBird : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level61-Collectible";
			}

			public override string GetDialogMarkerName ()
			{
				return "SiemReapCollectible6"; 
			}

			protected override string GetInitialString ()
			{
				return "[9065]SiemReap: Apsarase asks for heaven bird at level 61";
			}

			protected override string GetGoalString ()
			{
				return "[9066]SiemReap: Collect all heaven bird";
			}

			public SiemReapHeavenBird (Match.ScreensAndDialogs.Map.Map owner)
			: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SiemReapFireballs : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level71-Collectible";
			}

			public override string GetDialogMarkerName ()
			{
				return "SiemReapCollectible7"; 
			}

			protected override string GetInitialString ()
			{
				return "[9067]SiemReap: Snake asks for fireballs at level 71";
			}

			protected override string GetGoalString ()
			{
				return "[9068]SiemReap: Collect all fireballs";
			}

			public SiemReapFireballs (Match.ScreensAndDialogs.Map.Map owner)
			: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SiemReapHolyBook : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level91-Collectible";
			}

			public override string GetDialogMarkerName ()
			{
				return "SiemReapCollectible8"; 
			}

			protected override string GetInitialString ()
			{
				return "[9069]SiemReap: Monk asks for holy book at level 91";
			}

			protected override string GetGoalString ()
			{
				return "[9070]SiemReap: Collect all holy book";
			}

			public SiemReapHolyBook (Match.ScreensAndDialogs.Map.Map owner)
			: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SiemReapHeadBands : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level101-Collectible";
			}

			public override string GetDialogMarkerName ()
			{
				return "SiemReapCollectible9"; 
			}

			protected override string GetInitialString ()
			{
				return "[9071]SiemReap: Fighter asks for head bands at level 101";
			}

			protected override string GetGoalString ()
			{
				return "[9072]SiemReap: Collect all head bands";
			}

			public SiemReapHeadBands (Match.ScreensAndDialogs.Map.Map owner)
			: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SiemReapLotusPetals : AfterBuildingCollectible
		{
			/// <summary>
			/// The highest id here, 10, gives Level111 = 10 × 10 + 11.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level111-Collectible";
			}

			public override string GetDialogMarkerName ()
			{
				return "SiemReapCollectible10"; 
			}

			protected override string GetInitialString ()
			{
				return "[9073]SiemReap: Apsarase asks for lotus petals at level 111";
			}

			protected override string GetGoalString ()
			{
				return "[9074]SiemReap: Collect all lotus petals";
			}

			public SiemReapLotusPetals (Match.ScreensAndDialogs.Map.Map owner)
			: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

	}
}
