/*
 * Plain struct bundling a download's status, any exception, cancel and no-connection flags, and
 * HTTP code.
 */
using System;
using System.Net;

namespace Match
{
    public struct DownloadResult
    {
        public FileDownloader.DownloadStatus DownloadStatus;
        public Exception Exception;
        public bool Canceled;
        public bool NoInternetConnection;
        public HttpStatusCode HttpStatusCode;
    }
}
