/*
 * Picks the avatar implementation for a scene widget: the new one when the config flag is on, else
 * the old one, using the current player's progress when none is passed.
 */
using Lime;

namespace Match.ScreensAndDialogs.SceneElements
{
	public static class AvatarElement
	{
		public static IAvatarElement Create(Widget root, GameProgress progress = null, ISprite socialAvatar = null)
		{
			if (progress == null)
			{
				progress = The.Progress;
			}
			if (The.Config.NewAvatarsEnabled)
			{
				return new NewAvatarElement(root, progress);
			}
			return new OldAvatarElement(root, progress, socialAvatar);
		}
	}
}
