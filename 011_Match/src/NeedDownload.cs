/*
 * Asks the user to confirm a download by showing the title and formatting the size into the
 * localized body text; OK closes the dialog and then calls onOk, while Cancel only closes it.
 */
using System;
using Lime;

namespace Match
{
	public class NeedDownload : Dialog
	{
		public NeedDownload(string title, string size, Action onOk) : base("Shell/NeedDownload", "Show") {
			Root["Title"].Text = title;
			Root["Txt"].Text = Root["Txt"].Text.Localize(size);
			(Root["BtnOk/Title"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			(Root["Txt"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			Root["BtnOk"].Clicked = () => {
				Close();
				onOk.SafeInvoke();
			};
			Root["BtnCancel"].Clicked = () => {
				Close();
			};
		}
	}
}
