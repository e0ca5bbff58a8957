/*
 * Shows the new-style avatar on a scene widget by hiding the "Avatar" node, showing "NewAvatar"
 * and painting it from avatar data. Every redraw passes a skin name chosen from whichever
 * decoration group is visible. The stored progress is the base that SetAvatarElement overrides one
 * slot of, so UpdateWithProgress must have run first, which the constructor does.
 */
using Lime;
using Application = Lime.Application;
using Match.Avatars;

namespace Match.ScreensAndDialogs.SceneElements
{
	public class NewAvatarElement : IAvatarElement
	{
		private readonly Widget root;

		private GameProgress progress;

		public NewAvatarElement(Widget root) : this(root, The.Progress)
		{
		}

		public NewAvatarElement(Widget root, GameProgress progress)
		{
			this.root = root;
			root["Avatar"].Visible = false;
			root["NewAvatar"].Visible = true;
			UpdateWithProgress(progress);
		}

		/// <summary>
		/// The hard hat group wins over the backpack when both are visible; null means no skin.
		/// </summary>
		private string GetSkin()
		{
			if (root["AvatarDecorations/HardHatGroup"].Visible)
			{
				return "BuildingRush";
			}
			if (root["AvatarDecorations/BackpackGroup"].Visible)
			{
				return "Backpack";
			}
			return null;
		}

		public void UpdateWithProgress(GameProgress progress)
		{
			this.progress = progress;
			progress.UserAvatar.ApplyToWidget(root["NewAvatar"], GetSkin());
		}

		public void SetUserAvatar(AvatarData avatarData)
		{
			new Avatars.Avatar(avatarData).ApplyToWidget(root["NewAvatar"], GetSkin());
		}

		public void SetAvatarElement(AvatarElementData avatarElement)
		{
			// The three slots are copied into a new AvatarData, so previewing one element does not
			// reassign the slots of the progress's own data.
			AvatarData data = new AvatarData
			{
				Portrait = progress.UserAvatar.Data.Portrait,
				Frame = progress.UserAvatar.Data.Frame,
				Background = progress.UserAvatar.Data.Background
			};
			switch (avatarElement.Type)
			{
			case AvatarElementType.Portrait:
				data.Portrait = avatarElement;
				break;
			case AvatarElementType.Frame:
				data.Frame = avatarElement;
				break;
			case AvatarElementType.Background:
				data.Background = avatarElement;
				break;
			// Unknown element types return without redrawing.
			default:
				return;
			}
			new Avatars.Avatar(data).ApplyToWidget(root["NewAvatar"], GetSkin());
		}
	}
}
