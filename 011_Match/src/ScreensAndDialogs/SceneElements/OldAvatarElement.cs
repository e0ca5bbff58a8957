/*
 * Drives the legacy avatar: shows "Avatar", hides "NewAvatar" and sets a border animation on the
 * root from the player's state. GetBorder names the border, then RefreshBorder switches the root
 * animation and picks a "Skin" marker depending on the hard hat group. Only frame elements have an
 * effect: the default and VIP frames map to their borders, and any other frame is ignored.
 */
using Lime;
using Application = Lime.Application;
using Match.Avatars;

namespace Match.ScreensAndDialogs.SceneElements
{
	public class OldAvatarElement : IAvatarElement
	{
		private readonly Widget root;

		private readonly Widget avatarImage;

		private string border;

		public OldAvatarElement(Widget root, GameProgress progress, ISprite socialAvatar)
		{
			this.root = root;
			avatarImage = root["FBAvatarImage"];
			root["Avatar"].Visible = true;
			root["NewAvatar"].Visible = false;
			// With null progress the badge, border and social sprite are all left unset.
			if (progress != null)
			{
				if (progress.AnniversaryPassportBadge)
				{
					root["GoldFrame"].Visible = true;
					root["Medal"].Visible = true;
					root["Medal"].RunAnimation("Start");
				}
				border = GetBorder(progress);
				RefreshBorder(border);
				SetSocialAvatar(socialAvatar);
			}
		}

		public void SetSocialAvatar(ISprite sprite)
		{
			if (sprite != null)
			{
				avatarImage.Sprite = sprite;
			}
		}

		public void UpdateWithProgress(GameProgress progress)
		{
			// Only the current player's progress pulls the sprite from the social database;
			// another player's keeps whatever sprite was set before.
			if (progress == The.Progress)
			{
				avatarImage.Sprite = The.SocialDatabase.Me.AvatarSprite;
			}
			border = GetBorder(progress);
			RefreshBorder(border);
		}

		public void SetUserAvatar(AvatarData avatarData)
		{
			SetAvatarElement(avatarData.Frame);
		}

		public void SetAvatarElement(AvatarElementData avatarElement)
		{
			if (avatarElement.Type != AvatarElementType.Frame)
			{
				return;
			}
			if (avatarElement == AvatarLibraryHelper.DefaultAvatarFrame)
			{
				RefreshBorder("Def");
			}
			else if (avatarElement == AvatarLibraryHelper.VipAccountAvatarElementData)
			{
				RefreshBorder("VIPAccount");
			}
		}

		private void RefreshBorder(string border)
		{
			root.SwitchAnimation(border);
			// The skin marker is switched after the border animation, so it is reapplied on top of
			// each border change.
			bool visible = root["HardHatGroup"].Visible;
			root.TrySwitchAnimation(visible ? "Simplified" : "Def", "Skin");
		}

		/// <summary>
		/// An active VIP spin-the-wheel outranks honorary citizen; null means neither applies.
		/// </summary>
		private string GetBorder(GameProgress progress)
		{
			if (progress.VIPAccountProgress.SpinTheWheelProgress.IsActive())
			{
				return "VIPAccount";
			}
			if (!progress.HonoraryCitizen)
			{
				return null;
			}
			return "HonorCitizen";
		}
	}
}
