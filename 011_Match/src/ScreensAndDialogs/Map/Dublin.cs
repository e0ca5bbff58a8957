/*
 * Sets up the Dublin city map on top of the shared Map behaviour; it only sets the arrival spline
 * and registers ten collectibles. The first, DublinCelticOrnaments, is an ExtendedCollectible that
 * introduces its character once the map is idle. The other nine are AfterBuildingCollectible tied
 * to key building ids 0, 1, 2, 4, 5, 6, 8, 9 and 10. Each collectible supplies a character root
 * widget name, a dialog marker name, and an initial and a goal string, each prefixed with a
 * bracketed number.
 */
namespace Match.ScreensAndDialogs.Map
{
	using System.Collections.Generic;
	using Lime;

	public class Dublin : Map
	{
		/// <summary>
		/// Places the start point at fixed coordinates with zero tangent angle and weight. The end
		/// point keeps its position and only has its tangent angle set.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-1.0f, -3.0f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// The constructed objects are not kept here, so any effect comes from each constructor's
		/// work with the owner map, in the order listed.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new DublinCelticOrnaments(this);
			new DublinBarleyHeads(this);
			new DublinCans(this);
			new DublinSilverCombs(this);
			new DublinMetalBearings(this);
			new DublinConesOfHop(this);
			new DublinPieces(this);
			new DublinRawEggs(this);
			new DublinNutRods(this);
			new DublinGramsOfYeast(this);
		}

		private class DublinCelticOrnaments : Map.ExtendedCollectible
		{
			/// <summary>
			/// Static, so the intro is marked as done for every later instance of this class in the
			/// same process, not only for this one.
			/// </summary>
			private static bool characterIntroduced;
			
			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "DublinCollectible1";
			}

			protected override string GetInitialString()
			{
				return "[9818]Dublin: Dancers asks for Celtic ornaments at level 1";
			}

			protected override string GetGoalString()
			{
				return "[9819]Dublin: Collect all Celtic ornaments";
			}

			/// <summary>
			/// The flag passed to the base is true when the city already has level data or the
			/// intro ran earlier in this process. Only a collectible still in Future status
			/// schedules the introduction.
			/// </summary>
			public DublinCelticOrnaments(Map owner):
				base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, null, 10, false)
			{
				if (status == Status.Future)
					m.Root.Tasks.Add(IntroduceTask);
			}

			private IEnumerator<object> IntroduceTask()
			{
				// Checks once per second and always waits at least once. It keeps waiting while
				// another dialog is on top or the camera is aimed at a widget.
				do
				{
					yield return 1.0f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
			
				// If the map began closing during the wait, the flag stays false, so the intro is
				// still owed on the next visit.
				if(!m.closing)
				{
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Key building 0 pairs with Level11-Collectible and marker DublinCollectible2. Each later
		/// class raises the marker number by one and uses widget number 10×(id+1)+1.
		/// </summary>
		private class DublinBarleyHeads : Map.AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;
			
			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "DublinCollectible2";
			}

			protected override string GetInitialString()
			{
				return "[9828]Dublin: Arthur Guinness asks for boutonnieres at level 11";
			}

			protected override string GetGoalString()
			{
				return "[9829]Dublin: Collect all boutonnieres";
			}

			public DublinBarleyHeads(Map owner):
				base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		
		private class DublinCans : Map.AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;
			
			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "DublinCollectible3";
			}

			protected override string GetInitialString()
			{
				return "[9822]Dublin: Fairy asks for cans at level 21";
			}

			protected override string GetGoalString()
			{
				return "[9823]Dublin: Collect all cans";
			}

			public DublinCans(Map owner):
				base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		
		private class DublinSilverCombs : Map.AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;
			
			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "DublinCollectible4";
			}

			protected override string GetInitialString()
			{
				return "[9824]Dublin: Banshee asks for silver combs at level 31";
			}

			protected override string GetGoalString()
			{
				return "[9825]Dublin: Collect all silver combs";
			}

			public DublinSilverCombs(Map owner):
				base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		
		/// <summary>
		/// The key building id jumps from 2 to 4, so id 3 has no collectible in this city; the
		/// widget number jumps to Level51 to match.
		/// </summary>
		private class DublinMetalBearings : Map.AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;
			
			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "DublinCollectible5";
			}

			protected override string GetInitialString()
			{
				return "[9826]Dublin: Dancers asks for metal bearings at level 51";
			}

			protected override string GetGoalString()
			{
				return "[9827]Dublin: Collect all metal bearings";
			}

			public DublinMetalBearings(Map owner):
				base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		
		private class DublinConesOfHop : Map.AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;
			
			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "DublinCollectible6";
			}

			protected override string GetInitialString()
			{
				return "[9820]Dublin: Arthur Guinness asks for sunflowers at level 61";
			}

			protected override string GetGoalString()
			{
				return "[9821]Dublin: Collect all sunflowers";
			}

			public DublinConesOfHop(Map owner):
				base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		
		private class DublinPieces : Map.AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;
			
			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "DublinCollectible7";
			}

			protected override string GetInitialString()
			{
				return "[9830]Dublin: Fairy asks for pieces at level 71";
			}

			protected override string GetGoalString()
			{
				return "[9831]Dublin: Collect all pieces";
			}

			public DublinPieces(Map owner):
				base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		
		private class DublinRawEggs : Map.AfterBuildingCollectible
		{
			/// <summary>
			/// The key building id jumps from 6 to 8, so id 7 has no collectible here; the widget
			/// number follows as Level91.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 8;
			
			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "DublinCollectible8";
			}

			protected override string GetInitialString()
			{
				return "[9832]Dublin: Banshee asks for raw eggs at level 91";
			}

			protected override string GetGoalString()
			{
				return "[9833]Dublin: Collect all raw eggs";
			}

			public DublinRawEggs(Map owner):
				base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		
		private class DublinNutRods : Map.AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;
			
			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "DublinCollectible9";
			}

			protected override string GetInitialString()
			{
				return "[9834]Dublin: Fairy asks for nut rods at level 101";
			}

			protected override string GetGoalString()
			{
				return "[9835]Dublin: Collect all nut rods";
			}

			public DublinNutRods(Map owner):
				base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		
		/// <summary>
		/// The last collectible in the chain: key building 10, Level111-Collectible and marker
		/// DublinCollectible10.
		/// </summary>
		private class DublinGramsOfYeast : Map.AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;
			
			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "DublinCollectible10";
			}

			protected override string GetInitialString()
			{
				return "[9836]Dublin: Arthur Guinness asks for grams of yeast at level 111";
			}

			protected override string GetGoalString()
			{
				return "[9837]Dublin: Collect all grams of yeast";
			}

			public DublinGramsOfYeast(Map owner):
				base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
	}
}
