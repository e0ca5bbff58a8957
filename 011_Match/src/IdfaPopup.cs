/*
 * Creates the IDFA popup and switches CurrentLanguage to JP, KR or CN (the first true flag wins)
 * only while the popup is built, then puts the previous language back.
 */
using Lime;

namespace Match
{
	public class IDFAPopup : Dialog
	{
		public static Dialog ShowIDFA(bool useJapanese, bool useKorean, bool useChinese)
		{
			string lang = The.Application.CurrentLanguage;
			if (useJapanese)
			{
				The.Application.CurrentLanguage = "JP";
			}
			else if (useKorean)
			{
				The.Application.CurrentLanguage = "KR";
			}
			else if (useChinese)
			{
				The.Application.CurrentLanguage = "CN";
			}
			var popup = new IDFAPopup();
			The.Application.CurrentLanguage = lang;
			return popup;
		}

		private IDFAPopup() : base("Shell/IDFAPopup", "Show", Layer.Dialog)
		{
			Root["BtnInfo"].Clicked = Close;
		}
	}
}
