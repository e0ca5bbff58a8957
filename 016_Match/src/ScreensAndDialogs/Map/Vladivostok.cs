/*
 * Sets up the Vladivostok city map by placing the arrival spline's start point and creating ten
 * collectible quests. The quest classes only return widget names, marker names and text keys, and
 * their base classes hold all the behaviour. The first quest may queue a one-time character
 * introduction that waits until the map is the top dialog with no camera. Each of the other nine
 * becomes available after the key building id given to its base constructor.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class Vladivostok : Map
	{
		/// <summary>
		/// The start point gets a fixed position with a zeroed tangent angle and weight. The end
		/// point keeps its position and only has its angle reset.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-7, 3);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// Each constructor receives this map as its owner, and nothing is kept in this method. The
		/// order matches markers VladivostokCollectible1 to 10.
		/// </summary>
		protected override void CreateCollectibles ()
		{
			new VladivostokBags (this);
			new VladivostokTubes (this);
			new VladivostokGamepads (this);
			new VladivostokParts (this);
			new VladivostokSnorkels (this);
			new VladivostokLaptops (this);
			new VladivostokCake (this);
			new VladivostokSquids (this);
			new VladivostokCityMaps (this);
			new VladivostokPGGFigurines (this);
		}

		/// <summary>
		/// This quest is tied to the level 1 widget and does not depend on any key building.
		/// </summary>
		class VladivostokBags : ExtendedCollectible
		{
			protected override string GetCharacterRootWidgetName () => "Level1-Collectible";
			public override string GetDialogMarkerName () => "VladivostokCollectible1";
			
			protected override string GetInitialString () => "[11692]Vladivostok: Zarechny asks for Bags at level 1";
			protected override string GetGoalString () => "[11693]Vladivostok: Collect all Bags";
			
			/// <summary>
			/// The flag is shared by all instances. Once it is set, a rebuilt quest passes true to
			/// its base even when the city still has no levels.
			/// </summary>
			static bool characterIntroduced;

			/// <summary>
			/// The introduction is queued only when the base leaves the status Hidden. Example: if
			/// the city already has one level, true is passed to the base, and no task is added
			/// unless the status still comes out Hidden.
			/// </summary>
			public VladivostokBags (Map owner):
				base (owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status == Status.Hidden)
					m.tasks.Add (IntroduceTask ());
			}
			
			/// <summary>
			/// The task re-checks after each 1.0f yield and proceeds only once the map is on top
			/// and its camera is null.
			/// </summary>
			IEnumerator<object> IntroduceTask ()
			{
				do {
					yield return 1.0f;
				} while (!m.IsTopDialog () || m.camera != null);
				// If the task exits because the map is closing, the flag stays false, so the
				// introduction can be queued again next time.
				if (m.closing) yield break;
				// The flag is set ahead of the call, so the introduction is not queued again for
				// instances built later.
				characterIntroduced = true;
				IntroduceCharacter ();
			}
		}

		class VladivostokTubes : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName () => "Level11-Collectible";
			/// <summary>
			/// Ids 0, 1 and 2 map to the widgets at levels 11, 21 and 31.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;
			public override string GetDialogMarkerName () => "VladivostokCollectible2";
			protected override string GetInitialString () => "[11694]Vladivostok: Kir asks for tubes at level 11";
			protected override string GetGoalString () => "[11695]Vladivostok: Collect all tubes";

			public VladivostokTubes (Map owner) :
				base (owner, AppearsAfterKeyBuildingId) { }
		}

		class VladivostokGamepads : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName () => "Level21-Collectible";
			const int AppearsAfterKeyBuildingId = 1;
			public override string GetDialogMarkerName () => "VladivostokCollectible3";
			protected override string GetInitialString () => "[11696]Vladivostok: Pavel asks for gamepads at level 21";
			protected override string GetGoalString () => "[11697]Vladivostok: Collect all gamepads";

			public VladivostokGamepads (Map owner) :
				base (owner, AppearsAfterKeyBuildingId) { }
		}
		
		class VladivostokParts : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName () => "Level31-Collectible";
			const int AppearsAfterKeyBuildingId = 2;
			public override string GetDialogMarkerName () => "VladivostokCollectible4";
			protected override string GetInitialString () => "[11698]Vladivostok: Belogor asks for parts at level 31";
			protected override string GetGoalString () => "[11699]Vladivostok: Collect all parts";

			public VladivostokParts (Map owner) :
				base (owner, AppearsAfterKeyBuildingId) { }
		}

		class VladivostokSnorkels : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName () => "Level51-Collectible";
			/// <summary>
			/// Id 4 follows id 2; id 3 is unused, in step with the missing Level41 widget.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;
			public override string GetDialogMarkerName () => "VladivostokCollectible5";
			protected override string GetInitialString () => "[11700]Vladivostok: Semen asks for snorkels at level 51";
			protected override string GetGoalString () => "[11701]Vladivostok: Collect all snorkels";

			public VladivostokSnorkels (Map owner) :
				base (owner, AppearsAfterKeyBuildingId) { }
		}

		class VladivostokLaptops : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName () => "Level61-Collectible";
			const int AppearsAfterKeyBuildingId = 5;
			public override string GetDialogMarkerName () => "VladivostokCollectible6";
			protected override string GetInitialString () => "[11702]Vladivostok: Tumanov asks for laptops at level 61";
			protected override string GetGoalString () => "[11703]Vladivostok: Collect all laptops";

			public VladivostokLaptops (Map owner) :
				base (owner, AppearsAfterKeyBuildingId) { }
		}
		
		class VladivostokCake : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName () => "Level71-Collectible";
			const int AppearsAfterKeyBuildingId = 6;
			public override string GetDialogMarkerName () => "VladivostokCollectible7";
			protected override string GetInitialString () => "[11704]Vladivostok: Nikita and Masha asks for cake at level 71";
			protected override string GetGoalString () => "[11705]Vladivostok: Collect all cake";

			public VladivostokCake (Map owner) :
				base (owner, AppearsAfterKeyBuildingId) { }
		}

		class VladivostokSquids : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName () => "Level91-Collectible";
			/// <summary>
			/// Id 8 follows id 6; id 7 is unused, in step with the missing Level81 widget.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 8;
			public override string GetDialogMarkerName () => "VladivostokCollectible8";
			protected override string GetInitialString () => "[11706]Vladivostok: Oleg asks for squids at level 91";
			protected override string GetGoalString () => "[11707]Vladivostok: Collect all squids";

			public VladivostokSquids (Map owner) :
				base (owner, AppearsAfterKeyBuildingId) { }
		}
		
		class VladivostokCityMaps : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName () => "Level101-Collectible";
			const int AppearsAfterKeyBuildingId = 9;
			public override string GetDialogMarkerName () => "VladivostokCollectible9";
			protected override string GetInitialString () => "[11708]Vladivostok: Stepan asks for city maps at level 101";
			protected override string GetGoalString () => "[11709]Vladivostok: Collect all city maps";

			public VladivostokCityMaps (Map owner) :
				base (owner, AppearsAfterKeyBuildingId) { }
		}
		
		class VladivostokPGGFigurines : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName () => "Level111-Collectible";
			/// <summary>
			/// Id 10 is the highest on this map and goes with the Level111 widget.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 10;
			public override string GetDialogMarkerName () => "VladivostokCollectible10";
			protected override string GetInitialString () => "[11710]Vladivostok: Grisha asks for PGG figurines at level 111";
			protected override string GetGoalString () => "[11711]Vladivostok: Collect all PGG figurines";

			public VladivostokPGGFigurines (Map owner) :
				base (owner, AppearsAfterKeyBuildingId) { }
		}
	}
}
