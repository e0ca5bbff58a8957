/*
 * Shows a scrolling language picker built from a template row per language, with the current
 * language ticked. Choosing a language applies it, notifies listeners, then closes and re-creates
 * the dialog at the same scroll position so its text picks up the new font. Japanese, Korean and
 * Chinese need a downloadable bundle: CheckBundle starts or offers the download and remembers
 * which bundle was asked for, and the bundle's completion callback selects that language half a
 * second later if the dialog is still open. Per-row tasks show download progress bars, and Close
 * detaches the shared callbacks.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Net;
using Lime;

namespace Match
{
	public class SelectLang : Dialog
	{
		/// <summary>
		/// Static, so it outlives each dialog; it is invoked after every successful language
		/// switch.
		/// </summary>
		public static Action OnLanguageChanged;

		public class LanguageData
		{
			public string Code;
			public string Name;
		}

		Widget current;
		Action onClose;
		bool closing;
		/// <summary>
		/// Bundle whose completed download should auto-select its language; cleared once the
		/// completion callback consumes it.
		/// </summary>
		DLCBundle selectLanguageBundleAfterDownload;
		ListView listView;

		/// <summary>
		/// skipShow picks the "Shown" animation so the re-created dialog appears at once instead of
		/// animating in again.
		/// </summary>
		public SelectLang(Action onClose, float scrollPosition = 0, bool skipShow = false) : base("Shell/SelectLang", skipShow ? "Shown" : "Show")
		{
			var languages = new List<LanguageData>();
			languages.Add(new LanguageData { Code = "EN", Name = "[547]English" });
			languages.Add(new LanguageData { Code = "FR", Name = "[548]French" });
			languages.Add(new LanguageData { Code = "DE", Name = "[549]German" });
			languages.Add(new LanguageData { Code = "BR", Name = "[550]Brazilian" });
			languages.Add(new LanguageData { Code = "ES", Name = "[551]Spanish" });
			languages.Add(new LanguageData { Code = "RU", Name = "[552]Russian" });
			languages.Add(new LanguageData { Code = "JP", Name = "[553]Japanese" });
			languages.Add(new LanguageData { Code = "IT", Name = "[703]Italian" });
			languages.Add(new LanguageData { Code = "NL", Name = "[895]Netherlands" });
			languages.Add(new LanguageData { Code = "KR", Name = "[1464]Korean" });
			languages.Add(new LanguageData { Code = "CN", Name = "[1465]Chinese" });

			this.onClose = onClose;
			var titleWidget = Root["Title"] as IText;
			titleWidget.OverflowMode = TextOverflowMode.Ellipsis;

			var langWidget = Root["LanguageTemplate"];
			// Rows are stacked from the template's Y, each placed one row height below the
			// previous.
			var y = langWidget.Y;
			Widget lastWidget = null;
			listView = new ListView(Root["Languages"].AsFrame, ScrollDirection.Vertical);
			listView.Slider = Root["SliderGroup"];
			listView.ScrollPosition = scrollPosition;
			foreach (var l in languages) {
				// Template clones are reused for each row, and the Id below lets download
				// callbacks find a row again by code.
				Widget widget = langWidget.DeepCloneFast();
				MakeAllButtonsDraggable(widget);
				widget.Id = "LanguageSlot_" + l.Code;
				widget["CaptionImg"].RunAnimation(l.Code);
				widget.Y = y;
				var localLang = l;
				widget["BtnCheck"].Clicked = () => SetLanguage(localLang.Code, widget);
				y += widget.Height;
				bool isSelectedLanguage = Lime.AssetsBundle.CurrentLanguage == l.Code;
				// When no language is set yet, the English row is treated as selected.
				isSelectedLanguage = isSelectedLanguage || Lime.AssetsBundle.CurrentLanguage == null && l.Code == "EN";
				widget["Check"].RunAnimation(isSelectedLanguage ? "Checked" : "Unchecked");
				if (localLang.Code == "JP")
					tasks.Add(UpdateDownloadBarTask(widget["DownloadProgress"], DLCBundles.Japanese));
				if (localLang.Code == "KR")
					tasks.Add(UpdateDownloadBarTask(widget["DownloadProgress"], DLCBundles.Korean));
				if (localLang.Code == "CN")
					tasks.Add(UpdateDownloadBarTask(widget["DownloadProgress"], DLCBundles.Chinese));
				if(isSelectedLanguage)
					current = widget;
				// Detaches the clone from the template's parent before the list view takes
				// ownership of it.
				widget.Unlink();
				listView.Add(widget);
				lastWidget = widget;
			}
			langWidget.Visible = false;
			if (lastWidget != null)
				lastWidget.RunAnimation("last");
			Root["BtnClose"].Clicked = CloseButton_Clicked;

			// Forces the slider fully visible every frame instead of letting it fade.
			Root.Updating += delta => {
				listView.ForceShowSlider(alpha: 1.0f);
			};

			// These callbacks live on shared bundle objects, which is why Close sets them back to
			// null.
			DLCBundles.Japanese.DownloadCompletionCallback = DownloadFinishedJapanese;
			DLCBundles.Korean.DownloadCompletionCallback = DownloadFinishedKorean;
			DLCBundles.Chinese.DownloadCompletionCallback = DownloadFinishedChinese;

			Root.Update(0);
		}

		protected override bool HandleAndroidBackButton()
		{
			CloseButton_Clicked();
			return true;
		}

		private void CloseButton_Clicked()
		{
			onClose.SafeInvoke();
			Close();
		}

		static void MakeAllButtonsDraggable(Widget widget)
		{
			foreach (var b in widget.Descendants.OfType<Button>()) {
				b.Draggable = true;
			}
		}

		/// <summary>
		/// Clearing the callbacks and setting closing keeps a late download completion or a pending
		/// timer from acting on a closed dialog.
		/// </summary>
		public override void Close()
		{
			DLCBundles.Japanese.DownloadCompletionCallback = null;
			DLCBundles.Korean.DownloadCompletionCallback = null;
			DLCBundles.Chinese.DownloadCompletionCallback = null;
			closing = true;
			base.Close();
		}

		/// <summary>
		/// Does nothing when the language is already current; for bundle languages it also stops
		/// unless CheckBundle reports the bundle attached.
		/// </summary>
		void SetLanguage(string lang, Widget sender)
		{
			if (lang != Lime.AssetsBundle.CurrentLanguage)
			{
				if (lang == "JP" && !CheckBundle(DLCBundles.Japanese, "[553]Japanese"))
					return;
				if (lang == "KR" && !CheckBundle(DLCBundles.Korean, "[1464]Korean"))
					return;
				if (lang == "CN" && !CheckBundle(DLCBundles.Chinese, "[1465]Chinese"))
					return;
				// After this dialog closes, a new one is created with the saved scroll position so
				// the visible text is rebuilt with the new language's font.
				current["Check"].RunAnimation("Uncheck");
				sender["Check"].RunAnimation("Check");
				current = sender;
				The.Application.SetLanguage(lang);
				OnLanguageChanged.SafeInvoke();
				Close();
				// update the dialog with new font
				new SelectLang(onClose, listView.ScrollPosition, skipShow: true);
			}
		}

		/// <summary>
		/// Errors show an alert and stop there; otherwise, only when this bundle was the one
		/// requested, its language is selected after 0.5 s if the dialog is still open and the
		/// bundle reports installed.
		/// </summary>
		void DownloadFinishedJapanese(bool cancelled, Exception error, HttpStatusCode status)
		{
			if (error != null) {
				AlertDialog.ShowDownloadError(error);
				return;
			}
			if (selectLanguageBundleAfterDownload == DLCBundles.Japanese) {
				selectLanguageBundleAfterDownload = null;
				tasks.Add(Toolbox.Timer(0.5f, () => {
					if (!closing && DLCBundles.Japanese.Installed)
						SetLanguage("JP", Root["LanguageSlot_JP"]);
				}));
			}
		}

		void DownloadFinishedKorean(bool cancelled, Exception error, HttpStatusCode status)
		{
			if (error != null) {
				AlertDialog.ShowDownloadError(error);
				return;
			}
			if (selectLanguageBundleAfterDownload == DLCBundles.Korean) {
				selectLanguageBundleAfterDownload = null;
				tasks.Add(Toolbox.Timer(0.5f, () => {
					if (!closing && DLCBundles.Korean.Installed)
						SetLanguage("KR", Root["LanguageSlot_KR"]);
				}));
			}
		}

		void DownloadFinishedChinese(bool cancelled, Exception error, HttpStatusCode status)
		{
			if (error != null) {
				AlertDialog.ShowDownloadError(error);
				return;
			}
			if (selectLanguageBundleAfterDownload == DLCBundles.Chinese) {
				selectLanguageBundleAfterDownload = null;
				tasks.Add(Toolbox.Timer(0.5f, () => {
					if (!closing && DLCBundles.Chinese.Installed)
						SetLanguage("CN", Root["LanguageSlot_CN"]);
				}));
			}
		}

		/// <summary>
		/// Never ends; it waits a frame at a time while idle. A download already running on the
		/// first check shows the bar at once ("Shown"), while later ones animate it in. Progress is
		/// 0–100, so 45 fills the bar to 0.45; the bar keeps updating until both the download has
		/// stopped and its animation has finished, then hides.
		/// </summary>
		IEnumerator<object> UpdateDownloadBarTask(Widget bar, DLCBundle bundle)
		{
			bool immediateShow = true;
			while (true)
			{
				if (!bundle.Downloading) {
					immediateShow = false;
					yield return 0;
					continue;
				}
				bar.RunAnimation(immediateShow ? "Shown" : "Show");
				while (bundle.Downloading || !bar.IsStopped)
				{
					Toolbox.SetProgressBar(bar["ProgressBar"], "Start", "End", bundle.Progress / 100f);
					yield return 0;
				}
				bar.RunAnimation("Hide");
			}
		}

		/// <summary>
		/// Returns true only when no download is running and Attach succeeds. Otherwise it returns
		/// false after resuming a partial download directly, or after asking the user to confirm a
		/// full download of the given size; the download itself first checks for a network
		/// connection.
		/// </summary>
		private bool CheckBundle(DLCBundle bundle, string title)
		{
			if (bundle.Downloading)
				return false;
			if (!bundle.Attach()) {
				Action startDownload = () => {
					if (!Toolbox.IsNetworkAvailable()) {
						new NoInternetConnectionDialog ();
						return;
					}
					bundle.StartDownload();
					selectLanguageBundleAfterDownload = bundle;
				};
				if (bundle.PartiallyDownloaded) {
					startDownload();
				} else {
					new NeedDownload (title, bundle.Size.ToString(), startDownload);
				}
				return false;
			}
			return true;
		}
	}
}
