/*
 * Game-screen icon for the bonus earned by watching a reward video. It shows only when the payload
 * says the video was watched, plays its bonus animations, fills the counter with the reward text,
 * and swaps text and position animations when orientation changes.
 */
using Lime;
using Match.Advertisement;
using Match.ScreensAndDialogs.GameScreen;

namespace Match
{
	public class SawTheMovieGameScreenIcon : GameScreenIcon
	{
		public SawTheMovieGameScreenIcon() : base(null)
		{
		}

		protected override void InitializeInternal(GameScreenPayload levelPayload, Widget root)
		{
			var goalAnimate = root["Goals"];
			var coinsAnimate = root["CoinsGroup"];
			goalAnimate.RunAnimation("AdBonus");
			coinsAnimate.RunAnimation("Start");
			root.RunAnimation("AdBonus", "TextColor");
			root.RunAnimation("Shown");
			
			root["LikeCounter"].Text = StartOfLevelMultiplierAdvertisement.GetRewardText(false);
		}

		/// <summary>
		/// Nothing to refresh here; the icon's content is set once in InitializeInternal.
		/// </summary>
		public override void Update(int count)
		{
		}

		public override bool ShouldBeShown(GameScreenPayload levelPayload)
		{
			return levelPayload.RewardVideoWatched;
		}
		
		protected override void SetTextProperties(bool isVertical)
		{
			Root.RunAnimation(isVertical ? "AdBonusVertical" : "AdBonusHorizontal", "TextProperties");
		}

		public override void OnOrientationChanged(bool isVertical)
		{
			SetTextProperties(isVertical);
			Root.RunAnimation(isVertical ? "Vertical" : "HorisAdBonus", "Position");
		}
	}
}
