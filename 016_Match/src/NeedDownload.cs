/*
 * Asks the user to confirm a content download, showing the title and formatting the size into the
 * localized text; OK closes the dialog before running onOk.
 */
using Lime;
using System;

namespace Match
{
	public class NeedDownload : Dialog
	{
		public NeedDownload(string title, string size, Action onOk)
			: base("Shell/NeedDownload")
		{
			Root["Title"].Text = title;
			Root["Txt"].Text = Root["Txt"].Text.Localize(size);
			(Root["BtnOk/Title"] as IText).OverflowMode = TextOverflowMode.Minify;
			(Root["Txt"] as IText).OverflowMode = TextOverflowMode.Minify;
			Root["BtnOk"].Clicked = () => { Close(); onOk.SafeInvoke(); };
			Root["BtnCancel"].Clicked = () => Close();
		}
	}
}
