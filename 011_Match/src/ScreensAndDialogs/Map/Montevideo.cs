/*
 * Creates the Montevideo map's ten collectibles, each built from CreateCollectibles with this map
 * as owner. MontevideoSheetOfPaper is an ExtendedCollectible. If it starts Hidden, it queues a
 * coroutine on the map root that polls until the map is the top dialog and the camera has no
 * target widget. If the map is not closing by then, the coroutine sets a static introduced flag
 * and calls IntroduceCharacter. The other nine are AfterBuildingCollectible objects, each with its
 * own key building id constant. Every class fetches its metadata by a key equal to its class name
 * and, in Reward status, attaches an animation blender to a child named "Char".
 */
namespace Match.ScreensAndDialogs.Map
{
	public class Montevideo : Map
	{
		protected override void CreateCollectibles()
		{
			// The instances are discarded here; only their constructors, run in this order, act on
			// the map.
			new Montevideo.MontevideoSheetOfPaper(this);
			new Montevideo.MontevideoHandCymbals(this);
			new Montevideo.MontevideoYellowCard(this);
			new Montevideo.MontevideoDecorativeRibbons(this);
			new Montevideo.MontevideoRedRose(this);
			new Montevideo.MontevideoCalabash(this);
			new Montevideo.MontevideoTwoCups(this);
			new Montevideo.MontevideoWhistle(this);
			new Montevideo.MontevideoHat(this);
			new Montevideo.MontevideoMenu(this);
		}
		class MontevideoSheetOfPaper : ExtendedCollectible
		{
			/// <summary>
			/// Static, so the value outlives this map object; after it becomes true, every later
			/// MontevideoSheetOfPaper passes true to the base regardless of level data.
			/// </summary>
			static bool characterIntroduced;
			/// <summary>
			/// Passes true to the base when cityData.Levels has at least one entry or the
			/// introduction already ran.
			/// </summary>
			public MontevideoSheetOfPaper(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["MontevideoSheetOfPaper"], 10)
			{
				// Hidden queues the introduction task; otherwise only a Reward status with a
				// "Char" child leads to any further work.
				if (status == BasicCollectible.Status.Hidden) {
					m.Root.Tasks.Add(IntroduceTask());
				} else {
					Lime.Widget charWidget;
					if (status == BasicCollectible.Status.Reward && Root.TryFind("Char", out charWidget)) {
						Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
					}
				}
			}
			/// <summary>
			/// Runs as a task on the map root, yielding 1f each loop, so a map hidden under another
			/// dialog or with a camera target widget keeps waiting.
			/// </summary>
			System.Collections.Generic.IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// The flag is set before IntroduceCharacter is called and only on this non-closing
				// path; a closing map leaves it false.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}
		class MontevideoHandCymbals : AfterBuildingCollectible
		{
			/// <summary>
			/// Key building 0 is the earliest; this map uses 0, 1, 2, 4, 5, 6, 8, 9 and 10, leaving
			/// out 3 and 7.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;
			public MontevideoHandCymbals(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["MontevideoHandCymbals"], 10)
			{
				Lime.Widget charWidget;
				// TryFind guards the lookup: with no "Char" child the blender step is skipped.
				if (status == BasicCollectible.Status.Reward && Root.TryFind("Char", out charWidget)) {
					Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
				}
			}
		}
		class MontevideoYellowCard : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;
			public MontevideoYellowCard(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["MontevideoYellowCard"], 10)
			{
				Lime.Widget charWidget;
				if (status == BasicCollectible.Status.Reward && Root.TryFind("Char", out charWidget)) {
					Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
				}
			}
		}
		class MontevideoDecorativeRibbons : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;
			public MontevideoDecorativeRibbons(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["MontevideoDecorativeRibbons"], 10)
			{
				Lime.Widget charWidget;
				if (status == BasicCollectible.Status.Reward && Root.TryFind("Char", out charWidget)) {
					Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
				}
			}
		}
		class MontevideoRedRose : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 3 is skipped, so the red rose follows key building 4.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;
			public MontevideoRedRose(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["MontevideoRedRose"], 10)
			{
				Lime.Widget charWidget;
				if (status == BasicCollectible.Status.Reward && Root.TryFind("Char", out charWidget)) {
					Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
				}
			}
		}
		class MontevideoCalabash : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;
			public MontevideoCalabash(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["MontevideoCalabash"], 10)
			{
				Lime.Widget charWidget;
				if (status == BasicCollectible.Status.Reward && Root.TryFind("Char", out charWidget)) {
					Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
				}
			}
		}
		class MontevideoTwoCups : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;
			public MontevideoTwoCups(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["MontevideoTwoCups"], 10)
			{
				Lime.Widget charWidget;
				if (status == BasicCollectible.Status.Reward && Root.TryFind("Char", out charWidget)) {
					Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
				}
			}
		}
		class MontevideoWhistle : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 7 is skipped, so the whistle follows key building 8.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 8;
			public MontevideoWhistle(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["MontevideoWhistle"], 10)
			{
				Lime.Widget charWidget;
				if (status == BasicCollectible.Status.Reward && Root.TryFind("Char", out charWidget)) {
					Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
				}
			}
		}
		class MontevideoHat : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;
			public MontevideoHat(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["MontevideoHat"], 10)
			{
				Lime.Widget charWidget;
				if (status == BasicCollectible.Status.Reward && Root.TryFind("Char", out charWidget)) {
					Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
				}
			}
		}
		class MontevideoMenu : AfterBuildingCollectible
		{
			/// <summary>
			/// The menu waits for id 10, the highest in this map.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 10;
			public MontevideoMenu(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["MontevideoMenu"], 10)
			{
				Lime.Widget charWidget;
				if (status == BasicCollectible.Status.Reward && Root.TryFind("Char", out charWidget)) {
					// Same Reward-only blender step, with value 7, as every other class in this
					// file.
					Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
				}
			}
		}
	}
}
