/*
 * Sets up the Calgary map's ten collectibles: CreateCollectibles constructs one instance of each
 * nested class, passing this map as owner. The lasso is the only ExtendedCollectible. While its
 * status is Hidden, it queues a task on the map root that waits until the map is the top dialog
 * and the camera has no target widget, then introduces the character and records that in a static
 * flag. The other nine are AfterBuildingCollectible objects, each tied to a key building id
 * constant. Each constructor then checks status: in Reward it attaches an animation blender to a
 * child widget named "Char".
 */
namespace Match.ScreensAndDialogs.Map
{
	public class Calgary : Map
	{
		protected override void CreateCollectibles()
		{
			// The created objects are not kept in any field here; each constructor gets this map
			// as owner, and they run in the listed order, lasso first.
			new Calgary.CalgaryLasso(this);
			new Calgary.CalgaryInstructions(this);
			new Calgary.CalgaryTreeSapling(this);
			new Calgary.CalgaryBaitBox(this);
			new Calgary.CalgaryShovel(this);
			new Calgary.CalgaryMedal(this);
			new Calgary.CalgaryBoloTie(this);
			new Calgary.CalgaryBouquet(this);
			new Calgary.CalgaryHat(this);
			new Calgary.CalgaryLifeJacket(this);
		}
		class CalgaryLasso : ExtendedCollectible
		{
			/// <summary>
			/// Static, so one value is shared by every CalgaryLasso instance for the rest of the
			/// process; once set, later Calgary maps pass true to the base even when
			/// cityData.Levels is empty.
			/// </summary>
			static bool characterIntroduced;
			/// <summary>
			/// The second base argument is true if the city has any level data or the character was
			/// already introduced; the metadata key must equal the string "CalgaryLasso" in the
			/// city's configs.
			/// </summary>
			public CalgaryLasso(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["CalgaryLasso"], 10)
			{
				// Only a Hidden lasso schedules the introduction; any other status skips it and
				// can at most get the blender below.
				if (status == BasicCollectible.Status.Hidden) {
					m.Root.Tasks.Add(IntroduceTask());
				} else {
					Lime.Widget charWidget;
					// When TryFind finds no "Char" child, no blender is attached and nothing else
					// happens.
					if (status == BasicCollectible.Status.Reward && Root.TryFind("Char", out charWidget)) {
						Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
					}
				}
			}
			/// <summary>
			/// Coroutine added to the map root's task list; it yields 1f on each pass and
			/// re-checks, so it keeps waiting while another dialog is on top or the camera still
			/// has a target widget.
			/// </summary>
			System.Collections.Generic.IEnumerator<object> IntroduceTask()
			{
				// The do-while yields at least once before the first check, even if the map is
				// already on top.
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// If the map began closing during the wait, the flag stays false and no
				// introduction runs, so a later construction still passes false unless levels
				// exist.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}
		class CalgaryInstructions : AfterBuildingCollectible
		{
			/// <summary>
			/// Waits for key building 0; the ids used in this map are 0, 1, 2, 4, 5, 6, 8, 9 and
			/// 10, with 3 and 7 not used.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;
			public CalgaryInstructions(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["CalgaryInstructions"], 10)
			{
				Lime.Widget charWidget;
				if (status == BasicCollectible.Status.Reward && Root.TryFind("Char", out charWidget)) {
					Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
				}
			}
		}
		class CalgaryTreeSapling : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;
			public CalgaryTreeSapling(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["CalgaryTreeSapling"], 10)
			{
				Lime.Widget charWidget;
				if (status == BasicCollectible.Status.Reward && Root.TryFind("Char", out charWidget)) {
					Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
				}
			}
		}
		class CalgaryBaitBox : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;
			public CalgaryBaitBox(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["CalgaryBaitBox"], 10)
			{
				Lime.Widget charWidget;
				if (status == BasicCollectible.Status.Reward && Root.TryFind("Char", out charWidget)) {
					Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
				}
			}
		}
		class CalgaryShovel : AfterBuildingCollectible
		{
			/// <summary>
			/// The ids jump from 2 to 4 here because no collectible uses 3.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;
			public CalgaryShovel(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["CalgaryShovel"], 10)
			{
				Lime.Widget charWidget;
				if (status == BasicCollectible.Status.Reward && Root.TryFind("Char", out charWidget)) {
					Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
				}
			}
		}
		class CalgaryMedal : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;
			public CalgaryMedal(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["CalgaryMedal"], 10)
			{
				Lime.Widget charWidget;
				if (status == BasicCollectible.Status.Reward && Root.TryFind("Char", out charWidget)) {
					Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
				}
			}
		}
		class CalgaryBoloTie : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;
			public CalgaryBoloTie(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["CalgaryBoloTie"], 10)
			{
				Lime.Widget charWidget;
				if (status == BasicCollectible.Status.Reward && Root.TryFind("Char", out charWidget)) {
					Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
				}
			}
		}
		class CalgaryBouquet : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;
			public CalgaryBouquet(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["CalgaryBouquet"], 10)
			{
				Lime.Widget charWidget;
				if (status == BasicCollectible.Status.Reward && Root.TryFind("Char", out charWidget)) {
					Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
				}
			}
		}
		class CalgaryHat : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;
			public CalgaryHat(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["CalgaryHat"], 10)
			{
				Lime.Widget charWidget;
				if (status == BasicCollectible.Status.Reward && Root.TryFind("Char", out charWidget)) {
					Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
				}
			}
		}
		class CalgaryLifeJacket : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 10 is the highest key building id any Calgary collectible waits for.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 10;
			public CalgaryLifeJacket(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["CalgaryLifeJacket"], 10)
			{
				Lime.Widget charWidget;
				if (status == BasicCollectible.Status.Reward && Root.TryFind("Char", out charWidget)) {
					Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
				}
			}
		}
	}
}
