/*
 * Event arguments carrying a Uri, alongside two classes with no members.
 */
using System;

namespace Match.Facebook
{
    public class CookiesCleaner
    {
    }

    public class WebBrowserEventArgs : EventArgs
    {
        public Uri Uri;
    }

    public static class WebBrowserFactory
    {
    }
}
