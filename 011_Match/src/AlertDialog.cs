/*
 * Defines small modal dialogs built from "Shell/..." scene assets: a one-message alert, a
 * scrolling list of lines, a no-network notice, a sync tip and an iOS-version notice. Most of them
 * close in the same order, the "Hide" animation and then InvokeClosed, and the Android back button
 * runs that same sequence. ShowDownloadError maps a download exception and the network state to
 * one of these dialogs and returns it already built.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match
{
	public class AlertDialog : Dialog
	{
		public AlertDialog(string text, Layer layer = Layer.Alert) : base("Shell/Alert", "Show", layer)
		{
			var title = Root.Find<RichText>("Title");
			// ShrinkToFit lets long messages scale down to fit the title box.
			title.OverflowMode = TextOverflowMode.ShrinkToFit;
			title.Text = text;
			Root["BtnOk"].Clicked = () => {
				Hide("Hide");
				InvokeClosed();
			};
		}

		/// <summary>
		/// The back button uses the same close path as the OK button and returns true.
		/// </summary>
		protected override bool HandleAndroidBackButton()
		{
			Hide("Hide");
			InvokeClosed();
			return true;
		}

		/// <summary>
		/// The dialog is chosen by exception type, then by network state: an IOException whose
		/// message is exactly "Software caused connection abort" gives the retry text, and any
		/// other IOException gives the disk-space text. A non-IO error gives the retry text while
		/// the network is available and the no-connection dialog when it is not.
		/// </summary>
		public static Dialog ShowDownloadError(Exception error)
		{
			if(error is System.IO.IOException) {
				// The comparison is exact and case-sensitive, so an IO message worded in any other
				// way falls through to the disk-space text.
				if(error.Message == "Software caused connection abort"){
					return new AlertDialog("[1796]There was a download error. Please try downloading again.");
				}else{
					return new AlertDialog("[4026]Not enough disk space. Free some to continue download!");
				}
			} else if(Toolbox.IsNetworkAvailable()) {
				return new AlertDialog("[1796]There was a download error. Please try downloading again.");
			} else {
				return new NoInternetConnectionDialog();
			}
		}
	}

	public class ScrollableAlertDialog : Dialog
	{
		public ScrollableAlertDialog(string[] lines) : base("Shell/AlertScrollable", "Show", Layer.Alert)
		{
			var sample = Root.Find<RichText>("Sample");
			sample.OverflowMode = TextOverflowMode.ShrinkToFit;

			// The "Sample" RichText acts as a template: it is cloned once per line into the
			// vertical list.
			var list = new ListView(Root.Find<Frame>("List"), ScrollDirection.Vertical, false);

			foreach(var line in lines){
				var block = sample.Clone<RichText>();
				block.Text = line;
				list.Add(block);
			}
			// The template is disposed after cloning, so only the clones stay in the dialog; an
			// empty array leaves the list empty.
			sample.UnlinkAndDispose();

			Root["BtnOk"].Clicked = () => {
				Hide("Hide");
				InvokeClosed();
			};
		}

		protected override bool HandleAndroidBackButton()
		{
			Hide("Hide");
			InvokeClosed();
			return true;
		}
	}

    public class NoInternetConnectionDialog : Dialog
    {
        /// <summary>
        /// A null text keeps the title from the asset. When useOkBtn is false, the OK button is
        /// hidden and a task closes the dialog on any tap instead.
        /// </summary>
        public NoInternetConnectionDialog(Layer layer = Layer.Alert, string text = null, bool useOkBtn = true) : base("Shell/NoNetwork", "Show", layer)
        {
			var title = Root.Find<RichText>("Title");
			title.OverflowMode = TextOverflowMode.ShrinkToFit;
			if(text != null)
				title.Text = text;
            if (useOkBtn) {
                Root["BtnOk"].Clicked = () => {
                    Hide("Hide");
                    InvokeClosed();
                };
            } else {
                Root["BtnOk"].Visible = false;
                Root.Tasks.Add(CloseOnClickTask);
            }
        }

        /// <summary>
        /// Does nothing until IsShown becomes true, then checks for a mouse press once per frame
        /// until IsClosed. The first press hides and closes the dialog and ends the loop.
        /// </summary>
        IEnumerator<object> CloseOnClickTask()
        {
            while (!IsShown) yield return null;
            while (!IsClosed) {
                if (Root.Input.WasMousePressed()) {
                    Hide("Hide");
                    InvokeClosed();
                    break;
                }
                yield return null;
            }
        }

        protected override bool HandleAndroidBackButton()
        {
            Hide("Hide");
            InvokeClosed();
            return true;
        }
    }

	public class UnsupportedServerProgressVersion : Dialog
    {
        public UnsupportedServerProgressVersion() : base("Shell/SyncTip", "Show", Layer.Alert)
		{
			// Here OK calls Close directly, not the Hide/InvokeClosed pair the other dialogs use.
			Root["BtnOk"].Clicked += Close;
        }

        /// <summary>
        /// A coroutine helper: a caller task can yield on Show() to wait until this dialog has
        /// disappeared.
        /// </summary>
        public static IEnumerator<object> Show()
        {
            var dialog = new UnsupportedServerProgressVersion();
            yield return dialog.WaitForDisappear();
        }
    }

    public class FeatureIsNotAvaliableOnCurrentIOSVersion : AlertDialog
    {
        public FeatureIsNotAvaliableOnCurrentIOSVersion() : base("[14047]That feature is not available on current iOS version, please update your device", Layer.Alert)
        {}
    }
}
