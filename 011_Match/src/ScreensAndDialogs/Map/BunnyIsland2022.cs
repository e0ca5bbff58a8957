/*
 * Creates four collectibles for an event city map. The first is introduced by a delayed task while
 * Pending, and the other three each wait on key-building index 0, 1 or 2. Each reads its metadata
 * by a key equal to its class name. When constructed in Reward status, each attaches an animation
 * blender to a "Char" child if one is present.
 */
using System;
using System.Collections.Generic;
using Lime;
using TravelMatch.Types;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class BunnyIsland2022 : EventCityMap
	{
		protected override void CreateCollectibles()
		{
			new BunnyIsland2022.BunnyIsland2022Maps(this);
			new BunnyIsland2022.BunnyIsland2022Basket(this);
			new BunnyIsland2022.BunnyIsland2022FoilSheets(this);
			new BunnyIsland2022.BunnyIsland2022Chicks(this);
		}

		private class BunnyIsland2022Maps : Match.ScreensAndDialogs.Map.Map.ExtendedCollectible
		{
			/// <summary>
			/// The base flag turns true once the city has any levels, or once the static
			/// characterIntroduced flag was set by an earlier intro in this process.
			/// </summary>
			public BunnyIsland2022Maps(Match.ScreensAndDialogs.Map.Map owner) : base(owner, owner.cityData.Levels.Count > 0 || BunnyIsland2022.BunnyIsland2022Maps.characterIntroduced, 0, null, null, Match.ScreensAndDialogs.Map.Map.GetCollectibleMetadataConfigs(owner.City)["BunnyIsland2022Maps"], 10, false, null)
			{
				if (this.status == Match.ScreensAndDialogs.Map.Map.BasicCollectible.Status.Pending)
				{
					this.m.Root.Tasks.Add(this.IntroduceTask(), null);
				}
				else
				{
					if (this.status == Match.ScreensAndDialogs.Map.Map.BasicCollectible.Status.Reward)
					{
						Widget widget;
						if (this.Root.TryFind("Char", out widget))
						{
							Toolbox.AttachSimpleAnimationBlender(widget, 7);
						}
					}
				}
			}

			/// <summary>
			/// Keeps yielding 1f until the map is the top dialog and the camera has no target
			/// widget; if the map is closing by then, both the intro and the flag update are
			/// skipped.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				do
				{
					yield return 1f;
				}
				while (!this.m.IsTopDialog() || this.m.Camera.CameraTargetWidget != null);
				if (!this.m.closing)
				{
					BunnyIsland2022.BunnyIsland2022Maps.characterIntroduced = true;
					this.IntroduceCharacter();
				}
				yield break;
			}

			/// <summary>
			/// Static, so it is shared by every instance of this class.
			/// </summary>
			private static bool characterIntroduced;
		}

		/// <summary>
		/// Index 0 here and in the base call; FoilSheets and Chicks use 1 and 2.
		/// </summary>
		private class BunnyIsland2022Basket : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 0;

			public BunnyIsland2022Basket(Match.ScreensAndDialogs.Map.Map owner) : base(owner, 0, null, null, Match.ScreensAndDialogs.Map.Map.GetCollectibleMetadataConfigs(owner.City)["BunnyIsland2022Basket"], 10, false, null)
			{
				// Only Reward status triggers the blender; a missing "Char" widget is skipped
				// without error.
				if (this.status == Match.ScreensAndDialogs.Map.Map.BasicCollectible.Status.Reward)
				{
					Widget widget;
					if (this.Root.TryFind("Char", out widget))
					{
						Toolbox.AttachSimpleAnimationBlender(widget, 7);
					}
				}
			}
		}

		private class BunnyIsland2022FoilSheets : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			public BunnyIsland2022FoilSheets(Match.ScreensAndDialogs.Map.Map owner) : base(owner, 1, null, null, Match.ScreensAndDialogs.Map.Map.GetCollectibleMetadataConfigs(owner.City)["BunnyIsland2022FoilSheets"], 10, false, null)
			{
				if (this.status == Match.ScreensAndDialogs.Map.Map.BasicCollectible.Status.Reward)
				{
					Widget widget;
					if (this.Root.TryFind("Char", out widget))
					{
						Toolbox.AttachSimpleAnimationBlender(widget, 7);
					}
				}
			}
		}

		private class BunnyIsland2022Chicks : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			public BunnyIsland2022Chicks(Match.ScreensAndDialogs.Map.Map owner) : base(owner, 2, null, null, Match.ScreensAndDialogs.Map.Map.GetCollectibleMetadataConfigs(owner.City)["BunnyIsland2022Chicks"], 10, false, null)
			{
				if (this.status == Match.ScreensAndDialogs.Map.Map.BasicCollectible.Status.Reward)
				{
					Widget widget;
					if (this.Root.TryFind("Char", out widget))
					{
						Toolbox.AttachSimpleAnimationBlender(widget, 7);
					}
				}
			}
		}
	}
}
