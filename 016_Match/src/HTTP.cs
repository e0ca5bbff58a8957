/*
 * Runs HTTP requests through HttpClient with the Android client handler, using a poll-style
 * request object. Send checks the settings, creates a Request, starts its asynchronous send and
 * hands the object back at once. Callers poll IsDone and then use IsSuccess or read Response and
 * Exception. Request always fills StatusCode, Data and Exception before it sets IsDone. A timeout
 * gives status 408 with null Data, and a thrown exception gives status 400 with the exception
 * kept.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Lime;
using Xamarin.Android.Net;

namespace Match
{
	internal static class HTTP
	{
		public static string DataString(this IResponse response)
		{
			return Encoding.UTF8.GetString(response.Data);
		}

		public static IRequest Send(Uri uri, string method = "GET", string data = null)
		{
			// A null string stays null, so no body content is attached to the request. Any other
			// string is sent as its UTF-8 bytes.
			return Send(uri, method, data == null ? null : Encoding.UTF8.GetBytes(data));
		}

		/// <summary>
		/// The timeout is in milliseconds and goes to Task.Delay. Any value below zero means the
		/// request waits with no limit.
		/// </summary>
		public static IRequest Send(Uri uri, string method = "GET", byte[] data = null, int timeout = -1)
		{
			return Send(new RequestSettings { URI = uri, Method = method, Data = data, Timeout = timeout });
		}

		public static IRequest Send(RequestSettings requestSettings)
		{
			if (requestSettings.URI == null) throw new ArgumentNullException("URI must not be null");
			if (requestSettings.Method == null) throw new ArgumentNullException("Method must not be null");

			var request = new Request();
			// Request.Send is async void, so control comes back here at its first await that has
			// not yet completed. The returned request may therefore still be running, and callers
			// must poll IsDone.
			request.Send(requestSettings);

			return request;
		}

		/// <summary>
		/// Only status 200 counts as success, so any other status such as 201 or 204 returns false.
		/// A timed-out request has status 408 and null Data, so it fails without logging a body.
		/// </summary>
		public static bool IsSuccess(IRequest request)
		{
			if (!request.IsDone)
				return false;
			
			if (request.Exception != null) {
				Logger.Write(LogLevel.All, "(HTTPWrapper) " + request.Exception.ToString());
				// Walks the InnerException chain so that each nested message gets its own log
				// line.
				for (var exception = request.Exception; exception != null; exception = exception.InnerException) {
					Logger.Write(LogLevel.All, "(HTTPWrapper) " + exception.Message);
				}

				return false;
			} else {
				if (request.Response.StatusCode != (int)HttpStatusCode.OK) {
					if (request.Response.Data != null) {
						Logger.Write(LogLevel.All, "(HTTPWrapper) " + Encoding.UTF8.GetString(request.Response.Data));
					}
					return false;
				}

				return true;
			}
		}

		public class RequestSettings
		{
			public Uri URI;
			public String Method = "GET";
			public Byte[] Data;
			/// <summary>
			/// The Accept and Content-Type entries are removed from this dictionary while the
			/// request is built, so the caller's dictionary is changed by Send.
			/// </summary>
			public Dictionary<string, string> Headers;
			public int Timeout = -1;
		}

		public interface IResponse
		{
			byte[] Data { get; }

			int StatusCode { get; }
		}

		public interface IRequest
		{
			System.Exception Exception { get; }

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
			private System.Exception exception;
			private Response response = new Response();
			private HttpClient httpClient;
			private HttpRequestMessage request;
			private ByteArrayContent content;

			public IResponse Response { get { return response; } }
			public System.Exception Exception { get { return exception; } }
			public bool IsDone { get; private set; }

			public async void Send(RequestSettings requestSettings)
			{
				try {
					IsDone = false;

					Logger.Write("[HttpClient]: HttpWrapper.Send");

					httpClient = new HttpClient(new AndroidClientHandler());
					// The message below uses an empty relative URI, so the request goes to
					// BaseAddress itself.
					httpClient.BaseAddress = requestSettings.URI;

					// make create content of request
					request = new HttpRequestMessage(new HttpMethod(requestSettings.Method), "");
					if (requestSettings.Data != null) {
						content = new ByteArrayContent(requestSettings.Data);
						request.Content = content;
					}

					if (requestSettings.Headers != null) {
						if (requestSettings.Headers.ContainsKey("Accept")) {
							var value = requestSettings.Headers["Accept"];
							requestSettings.Headers.Remove("Accept");
							httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(value));
						}
						if (requestSettings.Headers.ContainsKey("Content-Type")) {
							var value = requestSettings.Headers["Content-Type"];
							requestSettings.Headers.Remove("Content-Type");
							// Content-Type can only be set on the body. Without Data the value is
							// dropped, because it has already been removed from the dictionary.
							if (request.Content != null) {
								request.Content.Headers.ContentType = new MediaTypeHeaderValue(value);
							}
						}

						foreach (var header in requestSettings.Headers) {
							// HttpRequestHeaders.Add throws when given a content header or an
							// invalid name. The catch below then reports that as status 400.
							request.Headers.Add(header.Key, header.Value);
						}
					}
					Task<HttpResponseMessage> sendTask = httpClient.SendAsync(request);

					if (requestSettings.Timeout > -1) {
						Task delayTask = Task.Delay(requestSettings.Timeout);
						// If the delay wins the race, the request reports 408, but the send task
						// is not cancelled and keeps running.
						if ((await Task.WhenAny(sendTask, delayTask).ConfigureAwait(false)) != sendTask) {
							response.Data = null;
							response.StatusCode = (int)HttpStatusCode.RequestTimeout;
							IsDone = true;
							return;
						}
					} else {
						await sendTask.ConfigureAwait(false);
					}

					// copy result
					var message = sendTask.Result;
					using (MemoryStream ms = new MemoryStream()) {
						await message.Content.CopyToAsync(ms);
						ms.Seek(0, SeekOrigin.Begin);
						response.Data = ms.ToArray();
						response.StatusCode = (int)message.StatusCode;
						// IsDone is set only after Data and StatusCode are filled, so a poller
						// that sees it true reads a complete response.
						IsDone = true;
						return;
					}

				} catch (System.Exception e) {
					exception = e;
					response.Data = null;
					// Every exception, including one from a bad header or a network failure, ends
					// up as status 400 with Exception set.
					response.StatusCode = (int)HttpStatusCode.BadRequest;
					IsDone = true;
				}
			}
		}
	}
}
