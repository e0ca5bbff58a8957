/*
 * Shows a Vegas-skinned promo dialog, marks the promo as seen as soon as it is built, and on OK
 * runs onOk before closing.
 */
using Lime;

namespace Match.ScreensAndDialogs
{
	public class PromoLasVegas : Dialog
	{
		public PromoLasVegas(System.Action onOk) : base("Shell/PromoLasVegas", "Show", Layer.Dialog)
		{
			Sam.ApplySkin(Root, Sam.Skin.Vegas, Sam.Animation.IdleSmiling);
			The.Progress.SeenLasVegasPromo = true;
			((IText)Root["LasVegasTitle/Text"]).OverflowMode = TextOverflowMode.Minify;

			Root["BtnClose"].Clicked = () => Close();
			Root["BtnOk"].Clicked = () => {
				onOk();
				Close();
			};
			Root["Dialog"].RunAnimation("Start");
		}
	}
}
