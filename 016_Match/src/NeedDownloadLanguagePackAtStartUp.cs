/*
 * Shows a startup dialog about a language pack that must be downloaded, with a localized message
 * and the pack size. Buttons close it and then run the matching callback. Every frame it checks
 * the cheats hot spot and opens a debug menu that can toggle the text widgets or open a fresh copy
 * of the dialog for another language.
 */
using System;

namespace Match
{
	public class NeedDownloadLanguagePackAtStartUp : Dialog
	{
		Action onOk;
		Action onCancel;
		string language;

		public NeedDownloadLanguagePackAtStartUp (string language, string size, string localizedText, Action onOk, Action onCancel) : base ("Shell/NeedDownloadLanguagePackAtStartUp", "Show", Layer.Dialog, true)
		{
			this.onOk = onOk;
			this.onCancel = onCancel;
			this.language = language;
			#pragma warning disable 612
			Root ["TextLocalized"].Text = localizedText;
			// The Size widget's own text is a format template, localized with the size string as
			// its argument.
			Root ["Size"].Text = Root ["Size"].Text.Localize (size);
			(Root ["Size"] as Lime.IText).OverflowMode = Lime.TextOverflowMode.Loose;
			#pragma warning restore 612
			// The animation is named after the language, so "Japanese", "Korean" or "Chinese" each
			// select their own variant of the window.
			Root ["Win"].RunAnimation (language);
			// Each button closes the dialog first and only then runs its callback.
			Root ["BtnOk"].Clicked = () => { Close (); onOk.SafeInvoke (); };
			Root ["BtnCancel"].Clicked = () => { Close (); onCancel.SafeInvoke (); };
			Root.Updating += Update;
		}

		void Update (float delta)
		{
			if (WasCheatsHotSpotClicked ()) {
				ShowCheatsMenu ();
			}
		}


		/// <summary>
		/// Each item sets the current asset language to a code, attaches the matching DLC bundle
		/// and opens a new dialog with that bundle's size and a fixed message. The dialog that is
		/// already open is not closed.
		/// </summary>
		public static void AddOpenCheats (RainbowDash.Section section, Action onOk, Action onCancel)
		{
			section.Item ("Open with Japanese", () => {
				Lime.AssetsBundle.CurrentLanguage = "JP";
				DLCBundles.Japanese.Attach ();
				new NeedDownloadLanguagePackAtStartUp ("Japanese", DLCBundles.Japanese.Size.ToString (), "日本語 でプレイするには追加ファイル(6MB)\r\nのダウンロードが必要です。\r\nファイルがダウンロードされないとゲームは英語で表示されます。", onOk, onCancel);
			});
			section.Item ("Open with Korean", () => {
				Lime.AssetsBundle.CurrentLanguage = "KR";
				DLCBundles.Korean.Attach ();
				new NeedDownloadLanguagePackAtStartUp ("Korean", DLCBundles.Korean.Size.ToString (), "한국어 버전을 플레이하기 위해서 12 MB\r\n다운로드 해야 합니다.\r\n이 파일을 다운도르 받지 않으면 영어로 게임이 플레이 됩니다. ", onOk, onCancel);
			});
			section.Item ("Open with Chinese", () => {
				Lime.AssetsBundle.CurrentLanguage = "CN";
				DLCBundles.Chinese.Attach ();
				new NeedDownloadLanguagePackAtStartUp ("Chinese", DLCBundles.Chinese.Size.ToString (), "需要下载6 MB\r\n的文件来玩中文版本。\r\n没有下载该文件的话，\r\n游戏内容是全英文的。", onOk, onCancel);
			});
		}

		void ShowCheatsMenu ()
		{
			var menu = new RainbowDash.Menu (The.World);
			var main = menu.Section ("Main");
			main.Item ("Toggle normal text", () => {
				Root ["TextLocalized"].Visible = !Root ["TextLocalized"].Visible;
			});
			main.Item ("Toggle image text", () => {
				Root ["TextGroup"].Visible = !Root ["TextGroup"].Visible;
			});
			AddOpenCheats (main, onOk, onCancel);
			Toolbox.AddDebugInfoMenu (menu);
			menu.Show ();
		}
	}
}
