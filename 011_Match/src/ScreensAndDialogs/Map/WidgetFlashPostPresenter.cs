using Lime;

namespace Match.ScreensAndDialogs.Map
{
	/// <summary>Post presenter that flashes the widget it is attached to; nothing is drawn without a renderer.</summary>
	public class WidgetFlashPostPresenter : CustomPresenter
	{
	}
}
