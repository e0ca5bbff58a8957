/*
 * Builds the ten collectibles of a city map in a fixed order. CartagenaFlower is the only one with
 * an intro: while Pending it schedules a task that waits for a quiet map before calling
 * IntroduceCharacter. The other nine each name one key-building index, taken from 0, 1, 2, 4, 5,
 * 6, 8, 9 and 10. Every collectible fetches its metadata with a key equal to its class name. A
 * collectible constructed in Reward status attaches an animation blender to its "Char" child
 * widget if it finds one.
 */
using System;
using System.Collections.Generic;
using Lime;
using TravelMatch.Types;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class Cartagena : Match.ScreensAndDialogs.Map.Map
	{
		protected override void CreateCollectibles()
		{
			// Construction follows ascending key-building index, with the intro collectible first.
			new Cartagena.CartagenaFlower(this);
			new Cartagena.CartagenaBaseballCap(this);
			new Cartagena.CartagenaRibbonsOnAStick(this);
			new Cartagena.CartagenaNameBadge(this);
			new Cartagena.CartagenaFoldedTripod(this);
			new Cartagena.CartagenaBucketOfPaint(this);
			new Cartagena.CartagenaCanOfFoam(this);
			new Cartagena.CartagenaMassiveWatch(this);
			new Cartagena.CartagenaBeads(this);
			new Cartagena.CartagenaCozyScarf(this);
		}

		/// <summary>
		/// The opening collectible; it has no key-building index and depends on a one-time intro.
		/// </summary>
		private class CartagenaFlower : Match.ScreensAndDialogs.Map.Map.ExtendedCollectible
		{
			/// <summary>
			/// Second base argument: true if the city already lists levels, or if
			/// characterIntroduced was set earlier in this process.
			/// </summary>
			public CartagenaFlower(Match.ScreensAndDialogs.Map.Map owner) : base(owner, owner.cityData.Levels.Count > 0 || Cartagena.CartagenaFlower.characterIntroduced, 0, null, null, Match.ScreensAndDialogs.Map.Map.GetCollectibleMetadataConfigs(owner.City)["CartagenaFlower"], 10, false, null)
			{
				// Status decides the extra step: Pending queues the intro on the owner map's root
				// tasks, Reward attaches the blender, and other statuses add nothing.
				if (this.status == Match.ScreensAndDialogs.Map.Map.BasicCollectible.Status.Pending)
				{
					this.m.Root.Tasks.Add(this.IntroduceTask(), null);
				}
				else
				{
					if (this.status == Match.ScreensAndDialogs.Map.Map.BasicCollectible.Status.Reward)
					{
						Widget widget;
						// When no "Char" widget exists, TryFind returns false and no blender is
						// attached.
						if (this.Root.TryFind("Char", out widget))
						{
							Toolbox.AttachSimpleAnimationBlender(widget, 7);
						}
					}
				}
			}

			/// <summary>
			/// Yields 1f before each check, so at least one wait always happens, then stops once
			/// the map is the top dialog and the camera has no target widget.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				do
				{
					yield return 1f;
				}
				while (!this.m.IsTopDialog() || this.m.Camera.CameraTargetWidget != null);
				// Checked after the wait because the map may have started closing meanwhile; in
				// that case neither the flag nor the intro is touched, and a future instance can
				// retry.
				if (!this.m.closing)
				{
					Cartagena.CartagenaFlower.characterIntroduced = true;
					this.IntroduceCharacter();
				}
				yield break;
			}

			/// <summary>
			/// Static field: one value for the class, not per object, so an intro that ran once
			/// stays recorded for later CartagenaFlower instances in the process.
			/// </summary>
			private static bool characterIntroduced;
		}

		/// <summary>
		/// Gated by key building 0, the same index given by the constant and the base call.
		/// </summary>
		private class CartagenaBaseballCap : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 0;

			public CartagenaBaseballCap(Match.ScreensAndDialogs.Map.Map owner) : base(owner, 0, null, null, Match.ScreensAndDialogs.Map.Map.GetCollectibleMetadataConfigs(owner.City)["CartagenaBaseballCap"], 10, false, null)
			{
				// Reward-only blender setup, repeated in every key-building collectible of this
				// map.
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

		private class CartagenaRibbonsOnAStick : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			/// <summary>
			/// Uses index 1, passed straight to the base constructor.
			/// </summary>
			public CartagenaRibbonsOnAStick(Match.ScreensAndDialogs.Map.Map owner) : base(owner, 1, null, null, Match.ScreensAndDialogs.Map.Map.GetCollectibleMetadataConfigs(owner.City)["CartagenaRibbonsOnAStick"], 10, false, null)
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

		private class CartagenaNameBadge : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			public CartagenaNameBadge(Match.ScreensAndDialogs.Map.Map owner) : base(owner, 2, null, null, Match.ScreensAndDialogs.Map.Map.GetCollectibleMetadataConfigs(owner.City)["CartagenaNameBadge"], 10, false, null)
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

		private class CartagenaFoldedTripod : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
		{
			/// <summary>
			/// Index 4 follows 2; no collectible here uses 3.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 4;

			public CartagenaFoldedTripod(Match.ScreensAndDialogs.Map.Map owner) : base(owner, 4, null, null, Match.ScreensAndDialogs.Map.Map.GetCollectibleMetadataConfigs(owner.City)["CartagenaFoldedTripod"], 10, false, null)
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

		private class CartagenaBucketOfPaint : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;

			public CartagenaBucketOfPaint(Match.ScreensAndDialogs.Map.Map owner) : base(owner, 5, null, null, Match.ScreensAndDialogs.Map.Map.GetCollectibleMetadataConfigs(owner.City)["CartagenaBucketOfPaint"], 10, false, null)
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

		private class CartagenaCanOfFoam : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;

			public CartagenaCanOfFoam(Match.ScreensAndDialogs.Map.Map owner) : base(owner, 6, null, null, Match.ScreensAndDialogs.Map.Map.GetCollectibleMetadataConfigs(owner.City)["CartagenaCanOfFoam"], 10, false, null)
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

		private class CartagenaMassiveWatch : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
		{
			/// <summary>
			/// Index 8 follows 6; none uses 7.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 8;

			public CartagenaMassiveWatch(Match.ScreensAndDialogs.Map.Map owner) : base(owner, 8, null, null, Match.ScreensAndDialogs.Map.Map.GetCollectibleMetadataConfigs(owner.City)["CartagenaMassiveWatch"], 10, false, null)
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

		private class CartagenaBeads : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			public CartagenaBeads(Match.ScreensAndDialogs.Map.Map owner) : base(owner, 9, null, null, Match.ScreensAndDialogs.Map.Map.GetCollectibleMetadataConfigs(owner.City)["CartagenaBeads"], 10, false, null)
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

		private class CartagenaCozyScarf : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
		{
			/// <summary>
			/// The highest index, 10, closes the list.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 10;

			public CartagenaCozyScarf(Match.ScreensAndDialogs.Map.Map owner) : base(owner, 10, null, null, Match.ScreensAndDialogs.Map.Map.GetCollectibleMetadataConfigs(owner.City)["CartagenaCozyScarf"], 10, false, null)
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
