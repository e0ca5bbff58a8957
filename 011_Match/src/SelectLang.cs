/*
 * Shows a scrollable list of language slots cloned from a hidden template and switches the app
 * language when one is tapped. The current language is marked checked, and EN is checked when none
 * is set. Japanese, Korean and Chinese first need their bundle: a tap starts or offers the
 * download, a per-slot bar tracks progress, and a completion callback selects the language once it
 * is installed. After a switch, the dialog closes and rebuilds itself at the same scroll position
 * without replaying its show animation. The completion callbacks are static on shared bundles, so
 * Close clears them.
 */
using System;
using System.Collections.Generic;
using Lime;
using Yuzu;
using System.Linq;

namespace Match
{
	public class SelectLang : Dialog
	{
		public class LanguageData
		{
			public string Code;
			public string Name;
		}

		public delegate IEnumerator<object> LanguageChangedDelegate();
		/// <summary>
		/// Static hook that LanguageChangedTask waits on after the new language is applied; when it
		/// is null, the task yields null and continues.
		/// </summary>
		public static LanguageChangedDelegate OnLanguageChanged;

		private Widget current;
		private Action onClose;
		/// <summary>
		/// Set by Close so that auto-selection still queued after a download cannot act on a dialog
		/// that has already closed.
		/// </summary>
		private bool closing;
		/// <summary>
		/// Bundle whose download was started from this dialog; only a completion for this bundle
		/// triggers auto-selection, and the field is cleared once used.
		/// </summary>
		private DLCBundle selectLanguageBundleAfterDownload;
		private ListView listView;

		protected override bool DisableBackgroundRendering { get { return true; } }
		protected override bool DisableBackgroundUpdating { get { return false; } }

		/// <summary>
		/// skipShow picks the "Shown" animation instead of "Show", so the rebuild after a language
		/// switch appears without animating in.
		/// </summary>
		public SelectLang(System.Action onClose, float scrollPosition = 0f, bool skipShow = false) :
			base("Shell/SelectLang", skipShow ? "Shown" : "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None)
		{
			var list = new List<LanguageData>();
			list.Add(new LanguageData { Code="EN", Name = "[547]English"});
			list.Add(new LanguageData { Code="FR", Name = "[548]French"});
			list.Add(new LanguageData { Code="DE", Name = "[549]German"});
			list.Add(new LanguageData { Code="BR", Name = "[550]Brazilian"});
			list.Add(new LanguageData { Code="ES", Name = "[551]Spanish"});
			list.Add(new LanguageData { Code="RU", Name = "[552]Russian"});
			list.Add(new LanguageData { Code="JP", Name = "[553]Japanese"});
			list.Add(new LanguageData { Code="IT", Name = "[703]Italian"});
			list.Add(new LanguageData { Code="NL", Name = "[895]Netherlands"});
			list.Add(new LanguageData { Code="KR", Name = "[1464]Korean"});
			list.Add(new LanguageData { Code="CN", Name = "[1465]Chinese"});

			this.onClose = onClose;
			(Root["Title"] as IText).OverflowMode = TextOverflowMode.Minify;
			var template = Root["LanguageTemplate"];
			// Slots are stacked by adding up their heights; with the template at Y 100 and slots
			// 80 tall, the first three sit at 100, 180 and 260.
			var position = template.Y;
			Widget upperSlot = null;

			Widget slidingArea = Root["SliderGroup"];
			listView = new ListView((Frame)Root["Languages"], slidingArea, ScrollDirection.Vertical);
			listView.ScrollPosition = scrollPosition;
			foreach (var i in list)
			{
				Widget clone = template.Clone<Widget>();
				MakeAllButtonsDraggable(clone);
				clone.Id = "LanguageSlot_" + i.Code;
				clone["CaptionImg"].RunAnimation(i.Code);
				clone.Y = position;
				LanguageData localLang = i;
				clone["BtnCheck"].Clicked = () => SetLanguage(localLang.Code, clone);
				position += clone.Height;

				bool isSelected = The.Application.CurrentLanguage == i.Code;
				// With no current language set, the EN slot is checked.
				isSelected = isSelected || The.Application.CurrentLanguage == null && i.Code == "EN";
				clone["Check"].RunAnimation(isSelected ? "Checked" : "Unchecked");
				if (localLang.Code == "JP") {
					Root.Tasks.Add(UpdateDownloadBarTask(clone["DownloadProgress"], DLCBundles.Japanese));
				}

				if (localLang.Code == "KR") {
					Root.Tasks.Add(UpdateDownloadBarTask(clone["DownloadProgress"], DLCBundles.Korean));
				}

				if (localLang.Code == "CN") {
					Root.Tasks.Add(UpdateDownloadBarTask(clone["DownloadProgress"], DLCBundles.Chinese));
				}

				if (isSelected) {
					current = clone;
				}

				clone.Unlink();
				listView.Add(clone);
				upperSlot = clone;
			}

			template.Visible = false;

			if (upperSlot != null) {
				// upperSlot ends up as the last slot added, so the bottom slot gets the "last"
				// animation.
				upperSlot.RunAnimation("last");
			}

			Root["BtnClose"].Clicked = CloseButton_Clicked;
			Root.Updating += delegate {
				listView.ForceShowSlider();
			};

			DLCBundles.Japanese.DownloadCompletionCallback = DownloadFinishedJapanese;
			DLCBundles.Korean.DownloadCompletionCallback = DownloadFinishedKorean;
			DLCBundles.Chinese.DownloadCompletionCallback = DownloadFinishedChinese;

			// A zero-time update gives the Updating handler and the new tasks a first pass before
			// the dialog is drawn.
			Root.Update(0);
		}

		protected override bool HandleAndroidBackButton()
		{
			CloseButton_Clicked();
			return true;
		}

		void CloseButton_Clicked()
		{
			onClose.SafeInvoke();
			Close();
		}

		static void MakeAllButtonsDraggable(Widget widget)
		{
			foreach (var b in widget.Descendants.OfType<Button>())
			{

			}
		}

		public override void Close()
		{
			DLCBundles.Japanese.DownloadCompletionCallback = null;
			DLCBundles.Korean.DownloadCompletionCallback = null;
			DLCBundles.Chinese.DownloadCompletionCallback = null;
			closing = true;
			base.Close();
		}

		void SetLanguage(string lang, Widget sender)
		{
			// Tapping the language that is already current does nothing.
			if (lang != The.Application.CurrentLanguage) {
				if (lang == "JP" && !CheckBundle(DLCBundles.Japanese, "[553]Japanese")) {
					return;
				}

				if (lang == "KR" && !CheckBundle(DLCBundles.Korean, "[1464]Korean")) {
					return;
				}

				if (lang == "CN" && !CheckBundle(DLCBundles.Chinese, "[1465]Chinese")) {
					return;
				}

				// The locking frame is disposed at the start of LanguageChangedTask, after
				// SetLanguageTask finishes inside the transition.
				current = sender;
				var frame = new LockingFrame(Root, "SetLanguage", 153);

				TransitionScreen.Transit("Shell/LoadingCrossfadeNoText", Toolbox.ContinueWith(
					The.Application.SetLanguageTask(lang),
					LanguageChangedTask(frame)));
			}
		}

		IEnumerator<object> LanguageChangedTask(LockingFrame frame)
		{
			frame.Dispose();
			yield return OnLanguageChanged?.Invoke();
			Close();
			// Rebuilds the dialog with the new language's texts, keeping the list's scroll
			// position.
			new SelectLang(onClose, listView.ScrollPosition, true);
		}

		void DownloadFinishedJapanese(DownloadResult result)
		{
			// On a failed download an alert is shown, and selectLanguageBundleAfterDownload stays
			// set.
			if (result.Exception != null) {
				AlertDialog.ShowDownloadError(result.Exception);
				return;
			}

			if (selectLanguageBundleAfterDownload == DLCBundles.Japanese) {
				selectLanguageBundleAfterDownload = null;
				// After half a second, closing and Installed are checked again before the language
				// is selected.
				Root.Tasks.Add(Task.Delay(0.5f, delegate {
					if (!closing && DLCBundles.Japanese.Installed) {
						SetLanguage("JP", Root["LanguageSlot_JP"]);
					}
				}));
			}
		}

		void DownloadFinishedKorean(DownloadResult result)
		{
			if (result.Exception != null) {
				AlertDialog.ShowDownloadError(result.Exception);
				return;
			}

			if (selectLanguageBundleAfterDownload == DLCBundles.Korean) {
				selectLanguageBundleAfterDownload = null;
				Root.Tasks.Add(Task.Delay(0.5f, delegate {
					if (!closing && DLCBundles.Korean.Installed) {
						SetLanguage("KR", Root["LanguageSlot_KR"]);
					}
				}));
			}
		}

		void DownloadFinishedChinese(DownloadResult result)
		{
			if (result.Exception != null) {
				AlertDialog.ShowDownloadError(result.Exception);
				return;
			}

			if (selectLanguageBundleAfterDownload == DLCBundles.Chinese) {
				selectLanguageBundleAfterDownload = null;
				Root.Tasks.Add(Task.Delay(0.5f, delegate {
					if (!closing && DLCBundles.Chinese.Installed) {
						SetLanguage("CN", Root["LanguageSlot_CN"]);
					}
				}));
			}
		}

		/// <summary>
		/// immediateShow is true only if the bundle is already downloading on the first pass, so a
		/// download that is already running shows its bar at once. A download that starts later
		/// plays "Show". The bar keeps updating until the download stops and the show animation
		/// ends. Progress 40 becomes 0.4 on the bar.
		/// </summary>
		IEnumerator<object> UpdateDownloadBarTask(Widget bar, DLCBundle bundle)
		{
			bool immediateShow = true;

			while (true) {
				if (!bundle.Downloading) {
					immediateShow = false;
					yield return 0;
					continue;
				}

				bar.RunAnimation(immediateShow ? "Shown" : "Show");
				while (bundle.Downloading || bar.DefaultAnimation.IsRunning) {
					Toolbox.SetProgressBar(bar["ProgressBar"], "Start", "End", bundle.Progress / 100f);
					yield return 0;
				}
				bar.RunAnimation("Hide");
			}
		}

		/// <summary>
		/// Returns true only if the bundle attaches. In every other case it returns false, and
		/// selection waits for the completion callback. A partial download resumes without asking.
		/// Otherwise NeedDownload offers the download and shows its size.
		/// </summary>
		bool CheckBundle(DLCBundle bundle, string title)
		{
			if (bundle.Downloading) {
				return false;
			}

			if (!bundle.Attach())  {
				Action downloadAction = () => {
					// Without a network the bundle is not recorded, so no later download
					// completion selects it.
					if (!Toolbox.IsNetworkAvailable()) {
						new NoInternetConnectionDialog(Layer.Alert, null, true);
						return;
					}

					bundle.StartDownload(false, true);
					selectLanguageBundleAfterDownload = bundle;
				};

				if (bundle.PartiallyDownloaded) {
					downloadAction();
				} else {
					new NeedDownload(title, bundle.Size.ToString(), downloadAction);
				}
				return false;
			}

			return true;
		}
	}

}
