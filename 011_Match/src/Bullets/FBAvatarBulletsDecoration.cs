/*
 * Puts the avatar on the current bullet and drives its hats and its jump animation. Init loads the
 * avatar node into the current bullet's FbAvatar frame. It then either sets up the backpack bullet
 * with its watchdog task or, when there is no backpack icon, shows the building-rush hat if that
 * event is active, and finally creates the avatar element. BulletsController.InitCurrentBullet
 * calls PrepareAvatarFlyingAnimation before RunJumpAnimation.
 */
using System.Collections.Generic;
using Lime;
using Match.ScreensAndDialogs.SceneElements;
using TravelMatch.Types.CustomWidgets;
using TravelMatch.Types.Components;

namespace Match.Bullets
{
	public class FBAvatarBulletsDecoration : BulletsDecoration
	{
		/// <summary>
		/// Creates the avatar element inside the current bullet's AvatarContainer, and does nothing
		/// when there is no current bullet.
		/// </summary>
		public void Update()
		{
			Bullet currentBullet = bulletsController.CurrentBullet;
			if (currentBullet == null)
			{
				return;
			}
			AvatarElement.Create(currentBullet.Button["AvatarContainer"]);
		}

		public override IEnumerator<object> Init(BulletsController bulletsController)
		{
			yield return base.Init(bulletsController);
			Bullet currentBullet = bulletsController.CurrentBullet;
			if (currentBullet == null)
			{
				yield break;
			}
			Button button = currentBullet.Button;
			var avatarContainer = button.Find<LazyFrame>("FbAvatar");
			var assetLoader = new NodeAssetLoader<Node>("Game/Bullets/Decorations/FbAvatar", out var avatar);
			yield return assetLoader.LoadAsync();
			avatarContainer.ReplaceContent(avatar.Asset);
			var city = bulletsController.City;
			var backpack = Backpack.GetSuitableBackpack(city);
			if (backpack.ShouldShowAvatarIcon(city, The.Progress))
			{
				backpack.SetupBackpackBullet(button);
				bulletsController.Map.Root.Tasks.Add(backpack.BackpackEndedWatchdog(button));
			}
			else
			{
				if (The.EventManager.BuildingRush.IsActive(The.Progress, city))
				{
					ShowBuildingRushIcon();
				}
			}
			Update();
		}

		public override void Dispose()
		{
		}

		public void ShowBuildingRushIcon()
		{
			Widget w = bulletsController.CurrentBullet.Button;
			// Exactly one of the two hard-hat groups is shown, chosen by whether new avatars are
			// enabled.
			w["FbAvatar"]["HardHatGroup"].Visible = !The.Config.NewAvatarsEnabled;
			w["FbAvatar/AvatarDecorations"]["HardHatGroup"].Visible = The.Config.NewAvatarsEnabled;
		}

		public void HideBuildingRushIcon()
		{
			Widget w = bulletsController.CurrentBullet.Button;
			w["FbAvatar"]["HardHatGroup"].Visible = false;
			w["FbAvatar/AvatarDecorations"]["HardHatGroup"].Visible = false;
		}

		/// <summary>Puts the Magic Hat on the avatar of the current bullet, or takes it off.</summary>
		public void ShowMagicHatIcon(bool show)
		{
			// Does nothing when there is no current bullet.
			Widget w = bulletsController.CurrentBullet?.Button;
			if (w != null)
			{
				w["FbAvatar/AvatarDecorations"]["MagicHatGroup"].Visible = show;
			}
		}

		public void PrepareAvatarFlyingAnimation()
		{
			// Points the current bullet's avatar spline from the previous bullet's avatar to this
			// bullet's top point, then poses the avatar with 'BeforeJump'; at the first level both
			// bullets are Bullets[0].
			Button prevBullet = bulletsController.PreviousBullet.Button;
			Widget currentBullet = bulletsController.CurrentBullet.Button;
			var splineHoming = currentBullet["AvatarSpline"].Components.GetOrAdd<SplineHomingComponent>();
			splineHoming.StartPointName = "SplinePointJumpStart";
			splineHoming.EndPointName = "SplinePointBulletTop";
			var startPos = prevBullet["FbAvatar"];
			splineHoming.StartingPosition = startPos;
			currentBullet["FbAvatar"].RunAnimation("BeforeJump");
		}

		public void RunJumpAnimation()
		{
			// Plays 'Jump' on the current bullet's avatar; InitCurrentBullet calls it only after
			// PrepareAvatarFlyingAnimation has set up the spline.
			Button currentBullet = bulletsController.CurrentBullet.Button;
			currentBullet["FbAvatar"].RunAnimation("Jump");
		}
	}
}
