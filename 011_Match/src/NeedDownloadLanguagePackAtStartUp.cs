/*
 * Offers a language pack download at startup, with the language name choosing a Win animation and
 * the given localized prompt filling the text. OK and Cancel each close the dialog and then call
 * their own callback. Static AddOpenCheats adds debug items that switch the current language,
 * attach that language's bundle and open this dialog with a fixed prompt and the bundle's size.
 * FillDebugMenuItems reuses it with this dialog's callbacks and adds toggles for the plain and
 * image text groups.
 */
using System;
using Lime;
using RainbowDash;

namespace Match
{
	public class NeedDownloadLanguagePackAtStartUp : Dialog
	{

		private Action onOk;
		private Action onCancel;
		private string language;

		public NeedDownloadLanguagePackAtStartUp(string language, string size, string localizedText, Action onOk, Action onCancel) : base("Shell/NeedDownloadLanguagePackAtStartUp", "Show") {
			this.onOk = onOk;
			this.onCancel = onCancel;
			this.language = language;

			Root["TextLocalized"].Text = localizedText;
			// The existing Size text acts as a template that the size is localized into.
			Root["Size"].Text = Root["Size"].Text.Localize(size);
			(Root["Size"] as IText).OverflowMode = TextOverflowMode.Ellipsis;

			// The language string must match an animation name on the Win widget, e.g. "Japanese"
			// as passed by the debug items.
			Root["Win"].RunAnimation(language);

			Root["BtnOk"].Clicked = () => {
				Close();
				onOk.SafeInvoke();
			};
			Root["BtnCancel"].Clicked = () => {
				Close();
				onCancel.SafeInvoke();
			};
		}
		
		public static void AddOpenCheats(Section section, Action onOk, Action onCancel) {
			section.Item("Open with Japanese", () => {
				The.Application.CurrentLanguage = "JP";
				DLCBundles.Japanese.Attach();
				new NeedDownloadLanguagePackAtStartUp("Japanese", DLCBundles.Japanese.Size.ToString(), "日本語 でプレイするには追加ファイル(6MB)\nのダウンロードが必要です。\nファイルがダウンロードされないとゲームは英語で表示されます。", onOk, onCancel);
			});
			section.Item("Open with Korean", () => {
				The.Application.CurrentLanguage = "KR";
				Lime.Application.CurrentLanguage = "KR";
				DLCBundles.Korean.Attach();
				new NeedDownloadLanguagePackAtStartUp("Korean", DLCBundles.Korean.Size.ToString(), "한국어 버전을 플레이하기 위해서 12 MB\n다운로드 해야 합니다.\n이 파일을 다운도르 받지 않으면 영어로 게임이 플레이 됩니다. ", onOk, onCancel);
			});
			section.Item("Open with Chinese", () => {
				The.Application.CurrentLanguage = "CN";
				Lime.Application.CurrentLanguage = "CN";
				DLCBundles.Chinese.Attach();
				new NeedDownloadLanguagePackAtStartUp("Chinese", DLCBundles.Chinese.Size.ToString(), "需要下载6 MB\n的文件来玩中文版本。\n没有下载该文件的话，\n游戏内容是全英文的。", onOk, onCancel);
			});
		}

		public override void FillDebugMenuItems(RainbowDash.Menu menu) {
			var s = menu.Section("Main");
			s.Item("Toggle normal text", () => Root["TextLocalized"].Visible = !Root["TextLocalized"].Visible);
			s.Item("Toggle image text", () => Root["TextGroup"].Visible = !Root["TextGroup"].Visible);
			// Passes this dialog's stored callbacks, so dialogs opened from the menu report to the
			// same handlers.
			AddOpenCheats(s, onOk, onCancel);
			base.FillDebugMenuItems(menu);
		}
	}
}
