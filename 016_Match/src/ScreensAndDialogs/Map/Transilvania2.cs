/*
 * Sets up the Transilvania2 event map: where the arrival spline starts, six collectibles, and a
 * music switch tied to the last key building. PlayCityMusic plays a looping party track once the
 * final key building (index KeyBuildings.Count - 1) is constructed, and otherwise plays the base
 * city music. OnKeyBuildingBuildAnim calls it again when that final building's build animation
 * runs, so the track can change without reopening the map. The control setup overrides add nothing
 * to the base.
 */
using System.Collections.Generic;
using Lime;
 
namespace Match.ScreensAndDialogs.Map
{
	public class Transilvania2 : EventCityMap
	{
		protected override void SetupControls()
		{
			base.SetupControls();		
		}

		protected override IEnumerator<object> SetupControlsAsync()
		{
			yield return base.SetupControlsAsync();		
		}

		protected override void PlayCityMusic()
		{
			// The last index is Count - 1; for example, with 5 key buildings the check is on index
			// 4.
			if (cityData.IsKeyBuildingConstructed(cityConfig.KeyBuildings.Count - 1)) {
				// Returning here keeps base.PlayCityMusic from starting its own track afterwards.
				The.SoundManager.PlayMusic(@"Transilvania2/MonstervilleParty", loop: true);
				return;
			}
			base.PlayCityMusic();
		}

		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// Start point at (-1.5, -1), with a flat, weightless start tangent and the end tangent
			// angle set to 0.
			startPoint.Position = new Vector2(-1.5f, -1f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = 0f;
		}
		
		
		/// <summary>
		/// Reacts only to the final key building; any other id does nothing here.
		/// </summary>
		protected override void OnKeyBuildingBuildAnim(int id)
		{
			if (id == cityConfig.KeyBuildings.Count - 1) {
				// The track switches only if cityData already reports the building as constructed
				// at this point; otherwise PlayCityMusic falls back to the base music.
				PlayCityMusic();
			}
		}
		
		/// <summary>
		/// Six collectibles in order: Invitations first, then key building ids 0 to 4 with no gaps.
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

		private class Transilvania2Invitations : ExtendedCollectible
		{
			public override string GetDialogMarkerName() { return "Transilvania2Collectible1"; }
			
			protected override string GetInitialString()
			{
				return "[11954]Transilvania2: Dracula asks for Invitations at level 1";
			}
			
			protected override string GetGoalString()
			{
				return "[11955]Transilvania2: Collect all Invitations";
			}
			
			protected override string GetCharacterRootWidgetName() { return "Level1-Collectible"; }
 
			/// <summary>
			/// Shared across every Transilvania2Invitations instance; once true, the base gets true
			/// even when cityData.Levels is empty.
			/// </summary>
			static bool characterIntroduced;
			
			/// <summary>
			/// Only a collectible whose status is New queues IntroduceTask.
			/// </summary>
			public Transilvania2Invitations(Map owner) : base(owner, (owner.cityData.Levels.Count > 0 || characterIntroduced), 0) { if (status == CollectibleStatus.New) m.tasks.Add(IntroduceTask()); }
 
			IEnumerator<object> IntroduceTask()
			{
				// Waits in 1f steps, at least once, until the map is the top dialog and has no
				// camera set.
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.camera != null);
				// No introduction while the map is closing, so the flag stays false.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		private class Transilvania2PaintTubes : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;
			
			public override string GetDialogMarkerName() { return "Transilvania2Collectible2"; }
			
			protected override string GetInitialString()
			{
				return "[11956]Transilvania2: Mummy asks for Paint Tubes at level 11";
			}
			
			protected override string GetGoalString()
			{
				return "[11957]Transilvania2: Collect all Paint Tubes";
			}
			
			public Transilvania2PaintTubes(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
			
			protected override string GetCharacterRootWidgetName() { return "Level11-Collectible"; }
		}

		private class Transilvania2Brooms : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;
			
			public override string GetDialogMarkerName() { return "Transilvania2Collectible3"; }
			
			protected override string GetInitialString()
			{
				return "[11958]Transilvania2: Witch asks for Brooms at level 21";
			}
			
			protected override string GetGoalString()
			{
				return "[11959]Transilvania2: Collect all Brooms";
			}
			
			public Transilvania2Brooms(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
			
			protected override string GetCharacterRootWidgetName() { return "Level21-Collectible"; }
		}

		private class Transilvania2Hats : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;
			
			public override string GetDialogMarkerName() { return "Transilvania2Collectible4"; }
			
			protected override string GetInitialString()
			{
				return "[11960]Transilvania2: Invisible Man asks for Hats at level 31";
			}
			
			protected override string GetGoalString()
			{
				return "[11961]Transilvania2: Collect all Hats";
			}
			
			public Transilvania2Hats(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
			
			protected override string GetCharacterRootWidgetName() { return "Level31-Collectible"; }
		}

		private class Transilvania2HairPins : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 3;
			
			public override string GetDialogMarkerName() { return "Transilvania2Collectible5"; }
			
			protected override string GetInitialString()
			{
				return "[11962]Transilvania2: Frankenstein & Frankenstein's Bride asks for Hair Pins at level 41";
			}
			
			protected override string GetGoalString()
			{
				return "[11963]Transilvania2: Collect all Hair Pins";
			}
			
			public Transilvania2HairPins(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
			
			protected override string GetCharacterRootWidgetName() { return "Level41-Collectible"; }
		}

		/// <summary>
		/// The last collectible, tied to key building 4.
		/// </summary>
		private class Transilvania2BristleBrushes : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;
			
			public override string GetDialogMarkerName() { return "Transilvania2Collectible6"; }
			
			protected override string GetInitialString()
			{
				return "[11964]Transilvania2: Wolfman asks for Bristle brushes at level 51";
			}
			
			protected override string GetGoalString()
			{
				return "[11965]Transilvania2: Collect all Bristle brushes";
			}
			
			public Transilvania2BristleBrushes(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
			
			protected override string GetCharacterRootWidgetName() { return "Level51-Collectible"; }
		}
	}
}
