using Lime;

namespace Match.ScreensAndDialogs.GameScreen
{
	/// <summary>
	/// Lines up the power-up buttons: in a row in portrait, in a column in landscape.
	/// </summary>
	public class BonusesLayout : LinearLayout
	{
		public BonusesLayout() : base(The.Application.IsPortraitOrientation ? LayoutDirection.LeftToRight : LayoutDirection.TopToBottom) { }
	}
}
