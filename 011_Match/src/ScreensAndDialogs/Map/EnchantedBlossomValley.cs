/*
 * An event-city map with the same spline setup and collectible layout as the grove map, but it
 * keeps the base next-town transition. It sets the arrival start, then creates four collectibles.
 * One is introduced at map start once the map is on top and the camera idle; the other three are
 * attached to key-building indexes 0, 1 and 2.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class EnchantedBlossomValley : EventCityMap
	{
		/// <summary>
		/// Start at (0.48, 0.55) with zero tangent angle and weight; the end point's position is
		/// kept and only its tangent angle is set to 0.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(0.48f, 0.55f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = 0;
		}

		protected override void CreateCollectibles()
		{
			new EnchantedBlossomValleyViolets(this);
			new EnchantedBlossomValleyAcorns(this);
			new EnchantedBlossomValleySpringPlanting(this);
			new EnchantedBlossomValleyFlowers(this);
		}

		/// <summary>
		/// The base argument is true when the city already has level data or the character was
		/// introduced earlier in this process; only an Unintroduced status queues IntroduceTask.
		/// </summary>
		private class EnchantedBlossomValleyViolets : ExtendedCollectible
		{
			/// <summary>
			/// Static, so one flag covers every instance and later openings of the map within the
			/// process.
			/// </summary>
			private static bool characterIntroduced = false;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}
			public override string GetDialogMarkerName()
			{
				return "EnchantedBlossomValleyCollectible1";
			}
			protected override string GetInitialString()
			{
				return "[10817]EnchantedBlossomValley: Wood Sprite asks for violets at level 1";
			}
			protected override string GetGoalString()
			{
				return "[10818]EnchantedBlossomValley: Collect all violets";
			}

			public EnchantedBlossomValleyViolets(Match.ScreensAndDialogs.Map.Map owner) :
				base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0)
			{
				if (status == CollectibleStatus.Unintroduced)
					m.Root.Tasks.Add(IntroduceTask);
			}

			/// <summary>
			/// Rechecks after each yield of 1f. If the map is closing when the wait ends, it leaves
			/// the flag unset so the next construction can still introduce the character.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				do { yield return 1f; } while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				if (m.closing) yield break;
				characterIntroduced = true;
				IntroduceCharacter();
			}
		}

		private class EnchantedBlossomValleyAcorns : AfterBuildingCollectible
		{
			/// <summary>
			/// Index passed to the base constructor along with a null third argument.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}
			public override string GetDialogMarkerName()
			{
				return "EnchantedBlossomValleyCollectible2";
			}
			protected override string GetInitialString()
			{
				return "[10819]EnchantedBlossomValley: Talking Tree asks for acorns at level 11";
			}
			protected override string GetGoalString()
			{
				return "[10820]EnchantedBlossomValley: Collect all acorns";
			}

			public EnchantedBlossomValleyAcorns(Match.ScreensAndDialogs.Map.Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null)
			{
			}
		}

		private class EnchantedBlossomValleySpringPlanting : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}
			public override string GetDialogMarkerName()
			{
				return "EnchantedBlossomValleyCollectible3";
			}
			protected override string GetInitialString()
			{
				return "[10821]EnchantedBlossomValley: Garden Gnome asks for spring planting at level 21";
			}
			protected override string GetGoalString()
			{
				return "[10822]EnchantedBlossomValley: Collect all spring planting";
			}

			public EnchantedBlossomValleySpringPlanting(Match.ScreensAndDialogs.Map.Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null)
			{
			}
		}

		private class EnchantedBlossomValleyFlowers : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}
			public override string GetDialogMarkerName()
			{
				return "EnchantedBlossomValleyCollectible4";
			}
			protected override string GetInitialString()
			{
				return "[10823]EnchantedBlossomValley: Mother Nature asks for flowers at level 31";
			}
			protected override string GetGoalString()
			{
				return "[10824]EnchantedBlossomValley: Collect all flowers";
			}

			public EnchantedBlossomValleyFlowers(Match.ScreensAndDialogs.Map.Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null)
			{
			}
		}
	}
}
