/*
 * Defines the Vancouver city map with the same shape as Ulaanbaatar: an arrival-spline override
 * and ten nested collectibles constructed in story order. It declares no key-building or story
 * config tables, and none of its collectibles overrides GetIconTexturePath, so the icon comes from
 * the base classes. The first collectible defers its character introduction to a polling task
 * behind a static flag. The other nine pass a key-building index to AfterBuildingCollectible.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch.Types;

namespace Match.ScreensAndDialogs.Map
{
	public class Vancouver : Map
	{
		/// <summary>
		/// Puts the start of the arrival curve at (-1.3, -1.3) with tangent angle and weight
		/// zeroed. The end point only has its angle zeroed and keeps the position it was given.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-1.3f, -1.3f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// Constructs the collectibles in marker order, VancouverCollectible1 to
		/// VancouverCollectible10, without keeping references here.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new VancouverInvites(this);
			new VancouverHats(this);
			new VancouverPartyBalloons(this);
			new VancouverIceCreamCones(this);
			new VancouverCupcakes(this);
			new VancouverLittleFlags(this);
			new VancouverColoredPaper(this);
			new VancouverWalkieTalkies(this);
			new VancouverSparklers(this);
			new VancouverPairsOfSunglasses(this);
		}

		/// <summary>
		/// Level-1 collectible with its own deferred introduction; the later nine have none.
		/// </summary>
		private class VancouverInvites : ExtendedCollectible
		{
			/// <summary>
			/// This static belongs to this nested class alone and is separate from Ulaanbaatar's
			/// flag of the same name. It stays set for the rest of the process once the
			/// introduction has run.
			/// </summary>
			private static bool characterIntroduced;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "VancouverCollectible1";
			}

			protected override string GetInitialString()
			{
				return "[10966]Vancouver: Asian man asks for invites at level 1";
			}

			protected override string GetGoalString()
			{
				return "[10967]Vancouver: Collect all invites";
			}

			/// <summary>
			/// The base receives true when Levels already has any entry or the character was
			/// introduced earlier; with Levels.Count 0 and the flag false it receives false. Only
			/// the ShouldBeCollected status goes on to schedule the task.
			/// </summary>
			public VancouverInvites(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status != CollectibleStatus.ShouldBeCollected)
				{
					return;
				}
				// Calls IntroduceTask() and adds the resulting enumerator to m.Root.Tasks, so
				// polling starts on later updates rather than inside the constructor.
				m.Root.Tasks.Add(IntroduceTask());
			}

			/// <summary>
			/// Yields 1.0f at least once, then keeps yielding until m.IsTopDialog() is true and
			/// m.Camera has no CameraTargetWidget. If m.closing is set by then, it exits without
			/// touching the flag, so later constructions still see the character as not introduced.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do
				{
					yield return 1.0f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);

				if (!m.closing)
				{
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		private class VancouverHats : AfterBuildingCollectible
		{
			/// <summary>
			/// Index 0 pairs with Level11-Collectible. The widget level is 10 × id + 11 across
			/// these classes, the same mapping Ulaanbaatar uses.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "VancouverCollectible2";
			}

			protected override string GetInitialString()
			{
				return "[10968]Vancouver: Boy asks for hats at level 11";
			}

			protected override string GetGoalString()
			{
				return "[10969]Vancouver: Collect all hats";
			}

			public VancouverHats(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class VancouverPartyBalloons : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "VancouverCollectible3";
			}

			protected override string GetInitialString()
			{
				return "[10970]Vancouver: Parade Girl asks for party balloons at level 21";
			}

			protected override string GetGoalString()
			{
				return "[10971]Vancouver: Collect all party balloons";
			}
			
			public VancouverPartyBalloons(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class VancouverIceCreamCones : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "VancouverCollectible4";
			}

			protected override string GetInitialString()
			{
				return "[10972]Vancouver: Older couple asks for ice cream cones at level 31";
			}

			protected override string GetGoalString()
			{
				return "[10973]Vancouver: Collect all ice cream cones";
			}

			public VancouverIceCreamCones(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class VancouverCupcakes : AfterBuildingCollectible
		{
			/// <summary>
			/// Index 4, skipping 3, gives 51. Level 41 has no collectible.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "VancouverCollectible5";
			}

			protected override string GetInitialString()
			{
				return "[10974]Vancouver: Asian man asks for cupcakes at level 51";
			}

			protected override string GetGoalString()
			{
				return "[10975]Vancouver: Collect all cupcakes";
			}

			public VancouverCupcakes(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class VancouverLittleFlags : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "VancouverCollectible6";
			}

			protected override string GetInitialString()
			{
				return "[10976]Vancouver: Boy asks for little flags at level 61";
			}

			protected override string GetGoalString()
			{
				return "[10977]Vancouver: Collect all little flags";
			}

			public VancouverLittleFlags(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class VancouverColoredPaper : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "VancouverCollectible7";
			}

			protected override string GetInitialString()
			{
				return "[10978]Vancouver: Parade Girl asks for colored paper at level 71";
			}

			protected override string GetGoalString()
			{
				return "[10979]Vancouver: Collect all colored paper";
			}

			public VancouverColoredPaper(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class VancouverWalkieTalkies : AfterBuildingCollectible
		{
			/// <summary>
			/// Index 8, skipping 7, gives 91. Level 81 has no collectible.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "VancouverCollectible8";
			}

			protected override string GetInitialString()
			{
				return "[10980]Vancouver: Asian man asks for walkie talkies at level 91";
			}

			protected override string GetGoalString()
			{
				return "[10981]Vancouver: Collect all walkie talkies";
			}

			public VancouverWalkieTalkies(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class VancouverSparklers : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "VancouverCollectible9";
			}

			protected override string GetInitialString()
			{
				return "[10982]Vancouver: Older couple asks for sparklers at level 101";
			}

			protected override string GetGoalString()
			{
				return "[10983]Vancouver: Collect all sparklers";
			}

			public VancouverSparklers(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class VancouverPairsOfSunglasses : AfterBuildingCollectible
		{
			/// <summary>
			/// Index 10 gives Level111, the last of the ten collectibles.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "VancouverCollectible10";
			}

			protected override string GetInitialString()
			{
				return "[10984]Vancouver: Boy asks for pairs of sunglasses at level 111";
			}

			protected override string GetGoalString()
			{
				return "[10985]Vancouver: Collect all pairs of sunglasses";
			}

			public VancouverPairsOfSunglasses(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
	}
}
