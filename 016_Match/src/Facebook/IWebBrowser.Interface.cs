/*
 * Defines a disposable browser view that shows a URI and reports cancellation, navigation and page
 * loads.
 */
using System;
using Lime;

namespace Match.Facebook
{
	public interface IWebBrowser : IDisposable
	{
		void Show(Uri uri);
		void Hide();
		event EventHandler Cancelled;
		event EventHandler<WebBrowserEventArgs> Navigated;
		event EventHandler<WebBrowserEventArgs> Loaded;
	}
}
