/*
 * Sets up the ten collectibles of a city map in ascending key-building order. The first,
 * BratislavaWalkingStick, has no building index and is introduced by a delayed task while Pending.
 * The other nine each wait on one key-building index, drawn from 0, 1, 2, 4, 5, 6, 8, 9 and 10.
 * All ten fetch their metadata with a key equal to their class name. Any of them constructed in
 * Reward status attaches an animation blender to its "Char" child widget when one exists.
 */
using System;
using System.Collections.Generic;
using Lime;
using TravelMatch.Types;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class Bratislava : Match.ScreensAndDialogs.Map.Map
	{
		protected override void CreateCollectibles()
		{
			// The intro collectible comes first, followed by the building-gated ones with indices
			// rising from 0 to 10.
			new Bratislava.BratislavaWalkingStick(this);
			new Bratislava.BratislavaPass(this);
			new Bratislava.BratislavaWhisk(this);
			new Bratislava.BratislavaTouristMat(this);
			new Bratislava.BratislavaAncientScroll(this);
			new Bratislava.BratislavaThermos(this);
			new Bratislava.BratislavaCornHuskDoll(this);
			new Bratislava.BratislavaPlate(this);
			new Bratislava.BratislavaMagnifyingGlass(this);
			new Bratislava.BratislavaClipboard(this);
		}

		/// <summary>
		/// The only collectible not tied to a key building; it reaches the player through
		/// IntroduceCharacter once the map allows.
		/// </summary>
		private class BratislavaWalkingStick : Match.ScreensAndDialogs.Map.Map.ExtendedCollectible
		{
			/// <summary>
			/// The second base argument is true when the city already has level entries or the
			/// static characterIntroduced flag was set by an earlier intro in this process.
			/// </summary>
			public BratislavaWalkingStick(Match.ScreensAndDialogs.Map.Map owner) : base(owner, owner.cityData.Levels.Count > 0 || Bratislava.BratislavaWalkingStick.characterIntroduced, 0, null, null, Match.ScreensAndDialogs.Map.Map.GetCollectibleMetadataConfigs(owner.City)["BratislavaWalkingStick"], 10, false, null)
			{
				// Pending schedules the intro and Reward adds the blender; any other status adds
				// nothing here.
				if (this.status == Match.ScreensAndDialogs.Map.Map.BasicCollectible.Status.Pending)
				{
					this.m.Root.Tasks.Add(this.IntroduceTask(), null);
				}
				else
				{
					if (this.status == Match.ScreensAndDialogs.Map.Map.BasicCollectible.Status.Reward)
					{
						Widget widget;
						// TryFind returns false when no "Char" widget exists under this
						// collectible's root, and then no blender is attached.
						if (this.Root.TryFind("Char", out widget))
						{
							Toolbox.AttachSimpleAnimationBlender(widget, 7);
						}
					}
				}
			}

			/// <summary>
			/// The do-while yields 1f before its first check, then keeps waiting while another
			/// dialog is on top or the camera has a target widget.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				do
				{
					yield return 1f;
				}
				while (!this.m.IsTopDialog() || this.m.Camera.CameraTargetWidget != null);
				// A closing map skips the intro and leaves the flag unset, so a later instance can
				// try again.
				if (!this.m.closing)
				{
					Bratislava.BratislavaWalkingStick.characterIntroduced = true;
					this.IntroduceCharacter();
				}
				yield break;
			}

			/// <summary>
			/// Static, so the value outlives this instance and applies to every later
			/// BratislavaWalkingStick built in the same process.
			/// </summary>
			private static bool characterIntroduced;
		}

		/// <summary>
		/// Tied to key building 0; the constant and the base argument hold the same index.
		/// </summary>
		private class BratislavaPass : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 0;

			public BratislavaPass(Match.ScreensAndDialogs.Map.Map owner) : base(owner, 0, null, null, Match.ScreensAndDialogs.Map.Map.GetCollectibleMetadataConfigs(owner.City)["BratislavaPass"], 10, false, null)
			{
				// Only the Reward step is done here; the Pending intro path exists only on
				// BratislavaWalkingStick.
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

		private class BratislavaWhisk : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			public BratislavaWhisk(Match.ScreensAndDialogs.Map.Map owner) : base(owner, 1, null, null, Match.ScreensAndDialogs.Map.Map.GetCollectibleMetadataConfigs(owner.City)["BratislavaWhisk"], 10, false, null)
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

		private class BratislavaTouristMat : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			public BratislavaTouristMat(Match.ScreensAndDialogs.Map.Map owner) : base(owner, 2, null, null, Match.ScreensAndDialogs.Map.Map.GetCollectibleMetadataConfigs(owner.City)["BratislavaTouristMat"], 10, false, null)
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

		private class BratislavaAncientScroll : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
		{
			/// <summary>
			/// No collectible in this map uses index 3; this one follows 2 with 4.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 4;

			public BratislavaAncientScroll(Match.ScreensAndDialogs.Map.Map owner) : base(owner, 4, null, null, Match.ScreensAndDialogs.Map.Map.GetCollectibleMetadataConfigs(owner.City)["BratislavaAncientScroll"], 10, false, null)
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

		private class BratislavaThermos : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;

			public BratislavaThermos(Match.ScreensAndDialogs.Map.Map owner) : base(owner, 5, null, null, Match.ScreensAndDialogs.Map.Map.GetCollectibleMetadataConfigs(owner.City)["BratislavaThermos"], 10, false, null)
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

		private class BratislavaCornHuskDoll : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;

			public BratislavaCornHuskDoll(Match.ScreensAndDialogs.Map.Map owner) : base(owner, 6, null, null, Match.ScreensAndDialogs.Map.Map.GetCollectibleMetadataConfigs(owner.City)["BratislavaCornHuskDoll"], 10, false, null)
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

		private class BratislavaPlate : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
		{
			/// <summary>
			/// Follows index 6 with 8; index 7 is not used here.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 8;

			public BratislavaPlate(Match.ScreensAndDialogs.Map.Map owner) : base(owner, 8, null, null, Match.ScreensAndDialogs.Map.Map.GetCollectibleMetadataConfigs(owner.City)["BratislavaPlate"], 10, false, null)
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

		private class BratislavaMagnifyingGlass : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			public BratislavaMagnifyingGlass(Match.ScreensAndDialogs.Map.Map owner) : base(owner, 9, null, null, Match.ScreensAndDialogs.Map.Map.GetCollectibleMetadataConfigs(owner.City)["BratislavaMagnifyingGlass"], 10, false, null)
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

		private class BratislavaClipboard : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
		{
			/// <summary>
			/// The last and highest index in this map, 10.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 10;

			public BratislavaClipboard(Match.ScreensAndDialogs.Map.Map owner) : base(owner, 10, null, null, Match.ScreensAndDialogs.Map.Map.GetCollectibleMetadataConfigs(owner.City)["BratislavaClipboard"], 10, false, null)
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
