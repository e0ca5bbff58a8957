/*
 * Sets up the Dublin city map by placing the arrival spline start point and creating ten
 * collectibles, each with its own root widget name, dialog marker and pair of localized strings.
 * The first is an ExtendedCollectible whose character introduction is queued on m.tasks. That
 * introduction runs only once m is the top dialog with no camera set. The other nine are
 * AfterBuildingCollectible instances that differ only in the key building id they pass to their
 * base. CreateCollectibles keeps no references to them, so any link between them and the map is
 * made inside the base constructors that receive this.
 */
namespace Match.ScreensAndDialogs.Map
{
	using System.Collections.Generic;
	using Lime;

	public class Dublin : Map
	{
		/// <summary>
		/// Only the start point gets a position, (-1, -3); the end point keeps whatever position it
		/// already has and only has its tangent angle zeroed.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-1.0f, -3.0f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// One instance per collectible is built, in this order. None is stored here, so everything
		/// each one needs must come from its constructor and the owner passed to it.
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

		/// <summary>
		/// Unlike the classes below, this one may hold back its base setup and queue an
		/// introduction task from its constructor.
		/// </summary>
		private class DublinCelticOrnaments : ExtendedCollectible
		{
			/// <summary>
			/// Static, so it outlives this map instance. Once set, a later Dublin map in the same
			/// process passes true to the base constructor even when cityData.Levels is empty.
			/// </summary>
			private static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";
			public override string GetDialogMarkerName() => "DublinCollectible1";
			protected override string GetInitialString() => "[9818]Dublin: Dancers asks for Celtic ornaments at level 1";
			protected override string GetGoalString() => "[9819]Dublin: Collect all Celtic ornaments";

			/// <summary>
			/// The second base argument is true when the city already has at least one level entry
			/// or this character was introduced before. With zero levels and the flag still false
			/// it is false.
			/// </summary>
			public DublinCelticOrnaments(Map owner)
				: base(
					owner,
					owner.cityData.Levels.Count > 0 || characterIntroduced
				)
			{
				// Only an Inactive status queues the introduction, so any status the base sets
				// here other than Inactive skips it.
				if (status == Status.Inactive) {
					m.tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// Checks m after each yield of 1f until m is the top dialog and m.camera is null. The
			/// do-while makes at least one yield happen before the first check.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.camera != null);
				// If m is closing by then, the flag stays false and IntroduceCharacter is skipped,
				// so the next construction queues the task again.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Each AfterBuildingCollectible in this file has an empty constructor body and leaves all
		/// setup to the base.
		/// </summary>
		private class DublinBarleyHeads : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";
			public override string GetDialogMarkerName() => "DublinCollectible2";
			protected override string GetInitialString() => "[9828]Dublin: Arthur Guinness asks for boutonnieres at level 11";
			protected override string GetGoalString() => "[9829]Dublin: Collect all boutonnieres";

			public DublinBarleyHeads(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{

			}
		}

		private class DublinCans : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";
			public override string GetDialogMarkerName() => "DublinCollectible3";
			protected override string GetInitialString() => "[9822]Dublin: Fairy asks for cans at level 21";
			protected override string GetGoalString() => "[9823]Dublin: Collect all cans";

			public DublinCans(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{

			}
		}

		private class DublinSilverCombs : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";
			public override string GetDialogMarkerName() => "DublinCollectible4";
			protected override string GetInitialString() => "[9824]Dublin: Banshee asks for silver combs at level 31";
			protected override string GetGoalString() => "[9825]Dublin: Collect all silver combs";

			public DublinSilverCombs(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{

			}
		}

		private class DublinMetalBearings : AfterBuildingCollectible
		{
			/// <summary>
			/// The nine AfterBuildingCollectible classes here follow level = id × 10 + 11; here 4 ×
			/// 10 + 11 = 51, the level in Level51-Collectible. Ids 3 and 7 are not used by any
			/// class in this file.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName() => "Level51-Collectible";
			public override string GetDialogMarkerName() => "DublinCollectible5";
			protected override string GetInitialString() => "[9826]Dublin: Dancers asks for metal bearings at level 51";
			protected override string GetGoalString() => "[9827]Dublin: Collect all metal bearings";

			public DublinMetalBearings(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{

			}
		}

		private class DublinConesOfHop : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName() => "Level61-Collectible";
			public override string GetDialogMarkerName() => "DublinCollectible6";
			protected override string GetInitialString() => "[9820]Dublin: Arthur Guinness asks for sunflowers at level 61";
			protected override string GetGoalString() => "[9821]Dublin: Collect all sunflowers";

			public DublinConesOfHop(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{

			}
		}

		private class DublinPieces : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName() => "Level71-Collectible";
			public override string GetDialogMarkerName() => "DublinCollectible7";
			protected override string GetInitialString() => "[9830]Dublin: Fairy asks for pieces at level 71";
			protected override string GetGoalString() => "[9831]Dublin: Collect all pieces";

			public DublinPieces(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{

			}
		}

		private class DublinRawEggs : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName() => "Level91-Collectible";
			public override string GetDialogMarkerName() => "DublinCollectible8";
			protected override string GetInitialString() => "[9832]Dublin: Banshee asks for raw eggs at level 91";
			protected override string GetGoalString() => "[9833]Dublin: Collect all raw eggs";

			public DublinRawEggs(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{

			}
		}

		private class DublinNutRods : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName() => "Level101-Collectible";
			public override string GetDialogMarkerName() => "DublinCollectible9";
			protected override string GetInitialString() => "[9834]Dublin: Fairy asks for nut rods at level 101";
			protected override string GetGoalString() => "[9835]Dublin: Collect all nut rods";

			public DublinNutRods(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{

			}
		}

		private class DublinGramsOfYeast : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName() => "Level111-Collectible";
			public override string GetDialogMarkerName() => "DublinCollectible10";
			protected override string GetInitialString() => "[9836]Dublin: Arthur Guinness asks for grams of yeast at level 111";
			protected override string GetGoalString() => "[9837]Dublin: Collect all grams of yeast";

			public DublinGramsOfYeast(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{

			}
		}
	}
}
