/*
 * Wraps HttpClient in a request API that callers poll. Send checks the settings, creates a Request
 * and starts its async send, then returns at once while the work continues in the background.
 * Callers poll IsDone and then use IsSuccess, Response and DataString to read the result. Once a
 * Request exists, every outcome ends by filling Response and setting IsDone. Success, offline
 * mode, timeout and exceptions are all handled this way, and failures become status codes 408 or
 * 400 rather than thrown exceptions.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Match
{
    internal static class HTTP
    {
        public interface IResponse
        {
            byte[] Data { get; }

            int StatusCode { get; }
        }

        public class RequestSettings
        {
            public Uri URI;
            public byte[] Data;
            public Dictionary<string, string> Headers;
            public string Method = "GET";
            /// <summary>
            /// Timeout is in milliseconds. The default of -1 waits for the response with no limit.
            /// </summary>
            public int Timeout = -1;
        }

        public interface IRequest
        {
            Exception Exception { get; }
            bool IsDone { get; }
            IResponse Response { get; }
        }

        internal class Response : IResponse
        {
            public byte[] Data { get; set; }
            public int StatusCode { get; set; }
        }

        internal class Request : IRequest
        {
            Response response = new Response();
            Exception exception;

            public IResponse Response
            {
                get { return response; }
            }

            public Exception Exception
            {
                get { return exception; }
            }

            public bool IsDone { get; private set; }

            /// <summary>
            /// async void: the caller gets no task and learns of completion only through IsDone.
            /// Every exception is caught below and becomes a 400 response with Exception set.
            /// </summary>
            public async void Send(RequestSettings requestSettings)
            {
                try
                {
                    IsDone = false;
                    Logger.Write("[HttpClient]: HttpWrapper.Send");
                    ByteArrayContent content = null;
                    using (var request = new HttpRequestMessage(new HttpMethod(requestSettings.Method), requestSettings.URI))
                    {
                        if (requestSettings.Data != null)
                        {
                            content = new ByteArrayContent(requestSettings.Data);
                            request.Content = content;
                        }
                        // Accept goes to the typed Accept collection, and Content-Type must go on
                        // the content headers because request headers reject it. Both keys are
                        // removed from the caller's dictionary so the loop below does not add them
                        // again.
                        if (requestSettings.Headers != null)
                        {
                            string acceptTypeValue;
                            if (requestSettings.Headers.TryGetValue("Accept", out acceptTypeValue))
                            {
                                requestSettings.Headers.Remove("Accept");
                                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(acceptTypeValue));
                            }
                            string contentTypeValue;
                            if (requestSettings.Headers.TryGetValue("Content-Type", out contentTypeValue))
                            {
                                requestSettings.Headers.Remove("Content-Type");
                                // Without a body there is nowhere to put Content-Type, so it is
                                // dropped.
                                if (request.Content != null)
                                {
                                    request.Content.Headers.ContentType = new MediaTypeHeaderValue(contentTypeValue);
                                }
                            }
                            foreach (var header in requestSettings.Headers)
                            {
                                request.Headers.Add(header.Key, header.Value);
                            }
                        }

                        // Offline mode answers 408 with no data after the message is built,
                        // without touching the network.
                        if (NetworkMonitor.OfflineMode)
                        {
                            response.Data = null;
                            response.StatusCode = (int)System.Net.HttpStatusCode.RequestTimeout;
                            IsDone = true;
                            return;
                        }

                        var sendTask = GameHttpClient.Instance.Client.SendAsync(request);

                        // Races the send against a delay. When the delay wins, the send task is
                        // left running, its eventual result is ignored and the caller sees 408.
                        if (requestSettings.Timeout > -1)
                        {
                            var delayTask = Task.Delay(requestSettings.Timeout);
                            if (await Task.WhenAny(sendTask, delayTask).ConfigureAwait(false) != sendTask)
                            {
                                response.Data = null;
                                response.StatusCode = (int)System.Net.HttpStatusCode.RequestTimeout;
                                IsDone = true;
                                return;
                            }
                        }
                        else
                        {
                            await sendTask.ConfigureAwait(false);
                        }

                        // sendTask has finished on both branches by this point, so Result does not
                        // block. A faulted send throws either here or at the await and ends in the
                        // catch.
                        using (var message = sendTask.Result)
                        {
                            using (var ms = new System.IO.MemoryStream())
                            {
                                await message.Content.CopyToAsync(ms);
                                ms.Seek(0, System.IO.SeekOrigin.Begin);

                                // IsDone is set only after Data and StatusCode are filled, so a
                                // poller that sees true reads the finished response.
                                response.Data = ms.ToArray();
                                response.StatusCode = (int)message.StatusCode;
                                IsDone = true;
                                return;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Also receives failures from building headers, such as a header value the
                    // typed parsers reject.
                    exception = ex;
                    response.Data = null;
                    response.StatusCode = (int)System.Net.HttpStatusCode.BadRequest;
                    IsDone = true;
                }
            }
        }

        /// <summary>
        /// Throws if Data is null, which happens on every failure path, so check IsSuccess first.
        /// </summary>
        public static string DataString(this IResponse response)
        {
            return Encoding.UTF8.GetString(response.Data);
        }

        /// <summary>
        /// Encodes a text body as UTF-8 and forwards it to the byte overload with no timeout.
        /// </summary>
        public static IRequest Send(Uri uri, string method = "GET", string data = null)
        {
            return Send(uri, method, data == null ? null : Encoding.UTF8.GetBytes(data));
        }

        public static IRequest Send(Uri uri, string method = "GET", byte[] data = null, int timeout = -1)
        {
            return Send(new RequestSettings { URI = uri, Method = method, Data = data, Timeout = timeout });
        }

        public static IRequest Send(RequestSettings requestSettings)
        {
            if (requestSettings.URI == null)
            {
                throw new ArgumentNullException("URI must not be null");
            }
            if (requestSettings.Method == null)
            {
                throw new ArgumentNullException("Method must not be null");
            }

            var request = new Request();
            request.Send(requestSettings);
            return request;
        }

        /// <summary>
        /// Only status 200 counts as success; any other code, including other 2xx codes, is logged
        /// with its body and fails. A request that is still running also returns false, so false on
        /// its own does not mean the request failed.
        /// </summary>
        public static bool IsSuccess(IRequest request)
        {
            if (!request.IsDone)
            {
                return false;
            }
            if (request.Exception != null)
            {
                Logger.Debug("(HTTPWrapper) " + request.Exception.ToString());
                for (var ex = request.Exception; ex != null; ex = ex.InnerException)
                {
                    Logger.Debug("(HTTPWrapper) " + ex.Message);
                }
                return false;
            }
            if (request.Response.StatusCode != 200)
            {
                if (request.Response.Data != null)
                {
                    Logger.Write("(HTTPWrapper) " + Encoding.UTF8.GetString(request.Response.Data));
                }
                return false;
            }
            return true;
        }
    }
}
