/*
 * Wraps an avatar widget. The base class starts the "HonorCitizen" animation when a border is
 * requested and "Def" otherwise. The wrapper shows a gold frame and an animated medal when the
 * progress has the anniversary badge, and reads or sets the avatar image texture.
 */
using System;
using Lime;

namespace Match.ScreensAndDialogs.SceneElements
{
    class AvatarElement : SceneElement
    {
        public AvatarElement(Widget root, GameProgress progress) : this(root, progress, progress != null && progress.HonoraryCitizen) { }

        public bool HasBorder;

        public AvatarElement(Widget root, bool showHonoraryBorder) : this(root, The.Progress, showHonoraryBorder) { }

		public AvatarElement(Widget root, GameProgress progress, bool showHonoraryBorder) :
			base(root, showHonoraryBorder ? "HonorCitizen" : "Def")
		{
			this.HasBorder = showHonoraryBorder;
			// A null progress skips the badge, as the first constructor does when it derives the
			// border.
			if (progress != null && progress.AnniversaryPassportBadge)
			{
				Root["GoldFrame"].Visible = true;
				Root["Medal"].Visible = true;
				Root["Medal"].RunAnimation("Start");
			}
		}


        private Widget AvatarImage { get { return Root["FBAvatarImage"]; } }

        public ITexture Texture { get { return AvatarImage.Texture; } set { AvatarImage.Texture = value; } }

        public void SetCurrentUserAvatar()
        {
            AvatarImage.Texture = The.SocialDatabase.Me.AvatarTexture;
        }

    }
}
