/*
 * Sets up the Transilvania2 event map. Once the last key building is constructed, it plays a party
 * track; otherwise it uses the base city music. OnKeyBuildingBuildAnim runs the music choice again
 * when the last building's build animation plays, so the track can change at that moment, while
 * earlier buildings do nothing here. Six collectibles are created: the first is available from the
 * start and the others follow key buildings 0 to 4.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Configs;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
	public class Transilvania2 : EventCityMap
	{
		protected override IEnumerator<object> SetupControlsAsync()
		{
			// Adds nothing beyond the base setup.
			yield return base.SetupControlsAsync();
		}		

		public override void PlayCityMusic()
		{
			// The last building index is count minus one; for example, with 6 key buildings, index
			// 5 is checked.
			bool isLastKBExist = cityData.IsKeyBuildingConstructed(cityConfig.KeyBuildings.Count - 1);
			if (isLastKBExist)
			{
				// Plays the party track in place of the base city music.
				The.SoundManager.PlayMusic("Transilvania2/MonstervilleParty", true);
			}
			else
			{
				base.PlayCityMusic();
			}
		}
		
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// The arrival curve starts at (-1.5, -1) with zero tangent angle and weight. The end
			// point only gets a zero tangent angle.
			startPoint.Position = new Vector2(-1.5f, -1f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;

			endPoint.TangentAngle = 0f;
		}

		/// <summary>
		/// Does not call the base method. Only the last key building id calls PlayCityMusic again,
		/// so the check above can switch to the party track.
		/// </summary>
		protected override void OnKeyBuildingBuildAnim(int id)
		{
			if (id == cityConfig.KeyBuildings.Count - 1)
			{
				PlayCityMusic();
			}
		}
		
		/// <summary>
		/// The constructed objects are not kept here, so each collectible's hookup to the map
		/// happens in its constructor.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new Transilvania2Invitations(this);
			new Transilvania2PaintTubes(this);
			new Transilvania2Brooms(this);
			new Transilvania2Hats(this);
			new Transilvania2HairPins(this);
			new Transilvania2BristleBrushes(this);
		}

		/// <summary>
		/// First collectible, which is available from the start instead of after a key building.
		/// </summary>
		class Transilvania2Invitations : ExtendedCollectible
		{
			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}
			public override string GetDialogMarkerName()
			{
				return "Transilvania2Collectible1";
			}
			protected override string GetInitialString()
			{
				return "[11954]Transilvania2: Dracula asks for Invitations at level 1";
			}
			protected override string GetGoalString()
			{
				return "[11955]Transilvania2: Collect all Invitations";
			}
			
			/// <summary>
			/// Static, so the flag is shared by every instance and stays set when the map is built
			/// again.
			/// </summary>
			static bool characterIntroduced;
			
			/// <summary>
			/// Passes true to the base when any level data exists or the character was already
			/// introduced. If the status is still Unavailable, an introduction task is queued.
			/// </summary>
			public Transilvania2Invitations(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status == CollectibleStatus.Unavailable)
					m.Root.Tasks.Add(IntroduceTask);
			}
			/// <summary>
			/// Checks once per second until the map is the top dialog and the camera has no target
			/// widget. If the map began closing, it stops without setting the flag.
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
		class Transilvania2PaintTubes : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}
			public override string GetDialogMarkerName()
			{
				return "Transilvania2Collectible2";
			}
			protected override string GetInitialString()
			{
				return "[11956]Transilvania2: Mummy asks for Paint Tubes at level 11";
			}
			protected override string GetGoalString()
			{
				return "[11957]Transilvania2: Collect all Paint Tubes";
			}
			public Transilvania2PaintTubes(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		class Transilvania2Brooms : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}
			public override string GetDialogMarkerName()
			{
				return "Transilvania2Collectible3";
			}
			protected override string GetInitialString()
			{
				return "[11958]Transilvania2: Witch asks for Brooms at level 21";
			}
			protected override string GetGoalString()
			{
				return "[11959]Transilvania2: Collect all Brooms";
			}
			public Transilvania2Brooms(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		class Transilvania2Hats : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}
			public override string GetDialogMarkerName()
			{
				return "Transilvania2Collectible4";
			}
			protected override string GetInitialString()
			{
				return "[11960]Transilvania2: Invisible Man asks for Hats at level 31";
			}
			protected override string GetGoalString()
			{
				return "[11961]Transilvania2: Collect all Hats";
			}
			public Transilvania2Hats(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		class Transilvania2HairPins : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 3;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level41-Collectible";
			}
			public override string GetDialogMarkerName()
			{
				return "Transilvania2Collectible5";
			}
			protected override string GetInitialString()
			{
				return "[11962]Transilvania2: Frankenstein & Frankenstein's Bride asks for Hair Pins at level 41";
			}
			protected override string GetGoalString()
			{
				return "[11963]Transilvania2: Collect all Hair Pins";
			}
			public Transilvania2HairPins(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		/// <summary>
		/// Last collectible, which follows key building 4.
		/// </summary>
		class Transilvania2BristleBrushes : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}
			public override string GetDialogMarkerName()
			{
				return "Transilvania2Collectible6";
			}
			protected override string GetInitialString()
			{
				return "[11964]Transilvania2: Wolfman asks for Bristle brushes at level 51";
			}
			protected override string GetGoalString()
			{
				return "[11965]Transilvania2: Collect all Bristle brushes";
			}
			public Transilvania2BristleBrushes(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
	}
}
