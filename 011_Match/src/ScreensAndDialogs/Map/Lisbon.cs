/*
 * Sets up the Lisbon city map by fixing where the arrival spline starts and creating ten
 * collectible quests. Each quest is a nested class that hands its base class a character widget
 * name, a dialog marker name and two display strings. CreateCollectibles builds them in a fixed
 * order with this map as owner, and no field here keeps the instances. The sponges quest is gated
 * by level progress and a one-time introduction task, while each of the other nine only names the
 * key building id after which it appears.
 */
using Lime;
using System.Collections.Generic;
using TravelMatch;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class Lisbon : Map
	{
		/// <summary>
		/// Moves the start point to (-1.5, -0.8) and zeroes its tangent angle and weight; the end
		/// point keeps its position and only has its tangent angle set to 0.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-1.5f, -0.8f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		protected override void CreateCollectibles()
		{
			// Each collectible gets this map as owner; the results are discarded, so any
			// registration happens inside the base constructors.
			new LisbonSponges(this);
			new LisbonStrings(this);
			new LisbonProtractors(this);
			new LisbonRedGreen(this);
			new LisbonMasks(this);
			new LisbonSheets(this);
			new LisbonEngineeringScales(this);
			new LisbonFanVuvuzelas(this);
			new LisbonPieces(this);
			new LisbonMetronomes(this);
		}

		/// <summary>
		/// The only Lisbon collectible that is not tied to a key building; whether it starts out
		/// introduced is decided by level progress instead.
		/// </summary>
		class LisbonSponges : ExtendedCollectible
		{
			/// <summary>
			/// Static, so it is shared by every LisbonSponges instance for the life of the process,
			/// and a Lisbon map built later in the same run passes true even with no levels.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "LisbonCollectible1";
			}

			protected override string GetInitialString()
			{
				return "[9369]Lisbon: Neuroscientist asks for sponges at level 1";
			}

			protected override string GetGoalString()
			{
				return "[9370]Lisbon: Collect all sponges";
			}

			/// <summary>
			/// The second base argument is true when cityData.Levels has at least one entry or the
			/// character was already introduced; a city with 0 levels and the flag still false
			/// passes false.
			/// </summary>
			public LisbonSponges(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				// Only an Undone collectible schedules the introduction on the map root's task
				// list.
				if (status == CollectibleStatus.Undone) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			IEnumerator<object> IntroduceTask()
			{
				// The do-while yields at least once before the first check, then keeps waiting
				// while the map is not the top dialog or the camera still has a target widget.
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || (m.Camera.CameraTargetWidget != null));
				// If the map is closing by the time the wait ends, nothing happens and the flag
				// stays false, so the next construction schedules the task again.
				if (!m.closing) {
					// Set before IntroduceCharacter runs, so a collectible constructed afterwards
					// already sees it as true.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		class LisbonStrings : AfterBuildingCollectible
		{
			/// <summary>
			/// Across the nine building-gated classes the ids are 0, 1, 2, 4, 5, 6, 8, 9 and 10; no
			/// Lisbon collectible uses 3 or 7.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "LisbonCollectible2";
			}

			protected override string GetInitialString()
			{
				return "[9371]Lisbon: Cello player asks for strings at level 11";
			}

			protected override string GetGoalString()
			{
				return "[9372]Lisbon: Collect all strings";
			}

			/// <summary>
			/// Passes only the owner and the building id; the base class gets everything else from
			/// the overridden methods.
			/// </summary>
			public LisbonStrings(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class LisbonProtractors : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "LisbonCollectible3";
			}

			protected override string GetInitialString()
			{
				return "[9373]Lisbon: Architect asks for protractors at level 21";
			}

			protected override string GetGoalString()
			{
				return "[9374]Lisbon: Collect all protractors";
			}

			public LisbonProtractors(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class LisbonRedGreen : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "LisbonCollectible4";
			}

			protected override string GetInitialString()
			{
				return "[9375]Lisbon: Fan asks for red-green at level 31";
			}

			protected override string GetGoalString()
			{
				return "[9376]Lisbon: Collect all red-green";
			}

			public LisbonRedGreen(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class LisbonMasks : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 4 follows id 2 because no collectible in this city uses 3.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "LisbonCollectible5";
			}

			protected override string GetInitialString()
			{
				return "[9377]Lisbon: Neuroscientist asks for masks at level 51";
			}

			protected override string GetGoalString()
			{
				return "[9378]Lisbon: Collect all masks";
			}

			public LisbonMasks(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class LisbonSheets : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "LisbonCollectible6";
			}

			protected override string GetInitialString()
			{
				return "[9379]Lisbon: Cello player asks for sheets at level 61";
			}

			protected override string GetGoalString()
			{
				return "[9380]Lisbon: Collect all sheets";
			}

			public LisbonSheets(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class LisbonEngineeringScales : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "LisbonCollectible7";
			}

			protected override string GetInitialString()
			{
				return "[9381]Lisbon: Architect asks for engineering scales at level 71";
			}

			protected override string GetGoalString()
			{
				return "[9382]Lisbon: Collect all engineering scales";
			}

			public LisbonEngineeringScales(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class LisbonFanVuvuzelas : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 8 follows id 6 because no collectible in this city uses 7.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "LisbonCollectible8";
			}

			protected override string GetInitialString()
			{
				return "[9383]Lisbon: Fan asks for fan vuvuzelas at level 91";
			}

			protected override string GetGoalString()
			{
				return "[9384]Lisbon: Collect all fan vuvuzelas";
			}

			public LisbonFanVuvuzelas(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class LisbonPieces : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "LisbonCollectible9";
			}

			protected override string GetInitialString()
			{
				return "[9385]Lisbon: Architect asks for pieces at level 101";
			}

			protected override string GetGoalString()
			{
				return "[9386]Lisbon: Collect all pieces";
			}

			public LisbonPieces(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class LisbonMetronomes : AfterBuildingCollectible
		{
			/// <summary>
			/// Highest building id in this city, so this is the last collectible to appear.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "LisbonCollectible10";
			}

			protected override string GetInitialString()
			{
				return "[9387]Lisbon: Cello player asks for metronomes at level 111";
			}

			protected override string GetGoalString()
			{
				return "[9388]Lisbon: Collect all metronomes";
			}

			public LisbonMetronomes(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}
	}
}
