/*
 * Avatar elements update from game progress and accept either avatar data or element data.
 */
using Match.Avatars;

namespace Match.ScreensAndDialogs.SceneElements
{
	public interface IAvatarElement
	{
		void UpdateWithProgress(GameProgress progress);

		void SetUserAvatar(AvatarData avatarData);

		void SetAvatarElement(AvatarElementData avatarElement);
	}
}
