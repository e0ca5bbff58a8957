/*
 * Wraps one shared HttpClient so GET, POST, stream and byte downloads return a TaskResult instead
 * of throwing. Each public request method builds a lambda that makes the call, captures any
 * exception in the result, and passes it to WrapRequest. WrapRequest handles offline mode and
 * empty URLs, then sets Status from the exception type. The client is rebuilt by InitWithProxy,
 * either with or without a proxy, from the constructor or from a debug menu.
 */
using System;
using System.Text;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Match.Testing;
using System.Collections.Generic;
using System.IO;
using System.Web;
using RainbowDash;

namespace Match
{
    public class GameHttpClient
    {
		/// <summary>
		/// Lazy uses the public parameterless constructor on first access to Instance, and its
		/// default mode builds the instance only once even under concurrent access.
		/// </summary>
		static readonly Lazy<GameHttpClient> instance = new Lazy<GameHttpClient>();

		/// <summary>
		/// Replaced by each InitWithProxy call, so requests started afterwards go through the new
		/// client and its proxy.
		/// </summary>
		public HttpClient Client;

		public enum StatusCode
        {
			Ok,
			Timeout,
			Error
        }

		/// <summary>
		/// Status keeps its default Ok, the first enum member, unless WrapRequest finds an
		/// exception or short-circuits, so callers should check Status before reading Value.
		/// </summary>
		public class TaskResult<T>
        {
			public StatusCode Status;
			public Exception Exception;
			public T Value;

			public TaskResult() { }
		}

		public GameHttpClient()
		{
			(string proxyHost, string proxyPort) = GetProxySettings();
			InitWithProxy(proxyHost, proxyPort);
		}

		private (string host, string port) GetProxySettings()
		{
			return (null, null);
		}

		public void InitWithProxy(string proxyHost, string proxyPort)
        {
			WebProxy proxy = null;
			// Both parts must be non-empty for a proxy; for example host "h" with port "" falls
			// back to a client with no proxy.
			if (!string.IsNullOrEmpty(proxyHost) && !string.IsNullOrEmpty(proxyPort))
				proxy = new WebProxy($"{proxyHost}:{proxyPort}");

			if (proxy == null)
			{
				Logger.Write("Initializing http client without proxy");
				Client = new HttpClient();
			}
			else
			{
				Logger.Write($"Initializing http client with proxy {proxy.Address}");
				var httpClientHandler = new HttpClientHandler
				{
					Proxy = proxy,
					UseProxy = true
				};
				Client = new HttpClient(httpClientHandler);
			}
			// When this timeout expires, HttpClient throws TaskCanceledException, and WrapRequest
			// reports that as StatusCode.Timeout rather than Error.
			Client.Timeout = TimeSpan.FromSeconds(10);
		}

		public static GameHttpClient Instance
		{
			get { return instance.Value; }
		}

		public async Task<TaskResult<string>> GetServerTimeAsync(CancellationToken cancellationToken)
		{
			string url = $"{RemoteStorage.ServerUrl}/time.php";
			// The debug override is taken only when debug data exists and its URL differs from the
			// empty string.
			if (DebugData.TryGetInstance(out DebugData instance) && instance.TimeServerUrl != string.Empty)
			{
				url = instance.TimeServerUrl;
			}
			
			return await GetStringAsync(url, cancellationToken);
		}

		public async Task<TaskResult<string>> PostPlayerProfile(string id, Dictionary<string, string> values)
		{
			// Only the user id is URL-encoded into the query string; the profile fields go in the
			// form body below.
			string url = $"{RemoteStorage.ServerUrl}/update_profile.php?user_id={HttpUtility.UrlEncode(id)}";
			var builder = new StringBuilder();
			bool first = true;
			
			foreach (var pair in values)
			{
				// Entries with null or empty values are dropped, and '&' is written only between
				// kept entries, so { a:"1", b:"", c:"x y" } gives "a=1&c=x+y". Keys are appended
				// without encoding.
				if (!string.IsNullOrEmpty(pair.Value))
				{
					if (!first)
						builder.Append('&');

					builder.Append(pair.Key);
					builder.Append('=');
					builder.Append(HttpUtility.UrlEncode(pair.Value));
					first = false;
				}
			}

			// The form is encoded as ASCII and sent without a cancellation token, so only the
			// client timeout can stop it.
			using (var content = new StringContent(builder.ToString(), Encoding.ASCII, "application/x-www-form-urlencoded"))
				return await PostContentAsync(url, content, CancellationToken.None);
		}

		public async Task<TaskResult<string>> PostString(string url, string stringToPost, CancellationToken cancellationToken)
		{
			using (var content = new StringContent(stringToPost))
				return await PostContentAsync(url, content, cancellationToken);
		}
		
		public async Task<TaskResult<string>> PostJson(string url, JObject jsonToPost, CancellationToken cancellationToken)
		{
			// A null JObject is posted as an empty JSON body rather than failing.
			string jsonText = jsonToPost != null ? jsonToPost.ToString() : "";
			using (var content = new StringContent(jsonText, null, "application/json"))
				return await PostContentAsync(url, content, cancellationToken);
		}
		
		public Task<TaskResult<string>> GetStringAsync(string url)
		{
			return GetStringAsync(url, CancellationToken.None);
		}

		public async Task<TaskResult<string>> GetStringAsync(string url, CancellationToken cancellationToken)
        {
			return
				await WrapRequest(url,
			async (effectiveUrl) =>
			{
				var result = new TaskResult<string>();
				try
				{
					Logger.Write("HTTP Client. Getting string from " + url);
					using (var response = await Client.GetAsync(url, cancellationToken))
					{
						// A non-success status throws here, so Value stays null and the exception
						// becomes the result's error.
						response.EnsureSuccessStatusCode();
						result.Value = await response.Content.ReadAsStringAsync();
						return result;
					}
				}
				catch (Exception e)
				{
					result.Exception = e;
					return result;
				}
			});
        }

		public async Task<TaskResult<string>> GetStringAsync(HttpRequestMessage message)
        {
			return await WrapRequest(message.RequestUri.AbsoluteUri, async (effectiveUrl) =>
			{
				var result = new TaskResult<string>();
				Logger.Write("HTTP Client. Getting string from message " + message.RequestUri.AbsoluteUri);

				try
				{
					// An HttpRequestMessage can be sent only once, so the caller must supply a
					// fresh message for each call.
					using (var response = await Client.SendAsync(message, CancellationToken.None))
					{
						response.EnsureSuccessStatusCode();
						result.Value = await response.Content.ReadAsStringAsync();
						return result;
					}
				}
				catch (Exception e)
				{
					result.Exception = e;
					return result;
				}
			});
        }

		public async Task<TaskResult<MemoryStream>> GetStreamCopyAsync(HttpRequestMessage httpRequestMessage)
		{
			return await WrapRequest(httpRequestMessage.RequestUri.AbsoluteUri,
						async (effectiveUrl) =>
						{
							var result = new TaskResult<MemoryStream>();
							try
							{
								Logger.Write("HTTP Client. Getting stream from " + effectiveUrl);
								using (var response = await Client.SendAsync(httpRequestMessage, CancellationToken.None))
								{
									// The body is copied before the status check, so a failed
									// status returns both the copied body in Value and the
									// exception. The MemoryStream is not disposed with the
									// response; the caller owns it.
									var copyStream = new MemoryStream();
									await response.Content.CopyToAsync(copyStream);
									copyStream.Position = 0;
									result.Value = copyStream;
									response.EnsureSuccessStatusCode();
									return result;
								}
							}
							catch (Exception e)
							{
								result.Exception = e;
								return result;
							}
						});
		}

		public async Task<TaskResult<MemoryStream>> GetStreamCopyAsync(string url)
        {
			return await GetStreamCopyAsync(url, CancellationToken.None).ConfigureAwait(false);
        }

		public async Task<TaskResult<MemoryStream>> GetStreamCopyAsync(string url, CancellationToken cancellationToken)
        {

			return await WrapRequest(url,
						async (effectiveUrl) =>
						{
							var result = new TaskResult<MemoryStream>();
							try
							{
								Logger.Write("HTTP Client. Getting stream from " + effectiveUrl);
								// ResponseHeadersRead returns once headers arrive, so the body is
								// streamed into the MemoryStream below under the same cancellation
								// token.
								using (var response = await Client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false))
								{
									if (!response.IsSuccessStatusCode)
									{
										Logger.Write($"{effectiveUrl}: {response.StatusCode}");
									}
									response.EnsureSuccessStatusCode();

									var copyStream = new MemoryStream();
									await response.Content.CopyToAsync(copyStream, cancellationToken).ConfigureAwait(false);
									// The position is rewound so the caller reads the copy from
									// its start.
									copyStream.Position = 0;
									result.Value = copyStream;
									return result;
								}
							}
							catch (Exception e)
							{
								result.Exception = e;
								return result;
							}
						}).ConfigureAwait(false);
		}

		public async Task<TaskResult<byte[]>> GetBytesAsync(string url)
		{
			return await WrapRequest(url,
						async (effectiveUrl) =>
						{
							var result = new TaskResult<byte[]>();
							try
							{
								Logger.Write("HTTP Client. Getting bytes from " + effectiveUrl);
								// GetByteArrayAsync throws on a non-success status, so that case
								// ends in the catch below.
								result.Value = await Client.GetByteArrayAsync(url);
								return result;
							}
							catch (Exception e)
							{
								result.Exception = e;
								return result;
							}
						});
		}

		public async Task<TaskResult<HttpResponseMessage>> GetAsync(string url, CancellationToken cancellationToken)
		{
			return await
				WrapRequest(url,
				async (effectiveUrl) =>
				{
					var result = new TaskResult<HttpResponseMessage>();
					try
					{
						Logger.Write("HTTP Client. Getting response from " + effectiveUrl);
						// The response is returned undisposed and without a status check, so a 404
						// still counts as Ok here, and the caller must dispose Value.
						result.Value = await Client.GetAsync(url, cancellationToken);
						return result;
					}
					catch (Exception e)
					{
						result.Exception = e;
						return result;
					}
				});
		}

		private async Task<TaskResult<string>> PostContentAsync(string url, HttpContent content, CancellationToken cancellationToken)
        {
			return
				await WrapRequest(url,
						async (effectiveUrl) =>
						{
							var result = new TaskResult<string>();
							try
							{
								// ContentLength is computed from the content's headers; for
								// StringContent this is the encoded byte count.
								Logger.Write("HTTP Client. Sending " + content.Headers.ContentLength.ToString() + " bytes");
								using (var response = await Client.PostAsync(effectiveUrl, content, cancellationToken))
								{
									response.EnsureSuccessStatusCode();
									result.Value = await response.Content.ReadAsStringAsync();
									return result;
								}
							}
							catch (Exception e)
							{
								result.Exception = e;
								return result;
							}
						});
		}

        /// <summary>
        /// This is the shared gate for every request. Offline mode and empty URLs return a failed
        /// result without calling the delegate, which receives the same URL it was given.
        /// </summary>
        static async Task<TaskResult<T>> WrapRequest<T>(string url, Func<string, Task<TaskResult<T>>> methodToWrap)
        {
            if (NetworkMonitor.OfflineMode)
            {
                Logger.Write("HTTP Client error: emulate no network is active");

	            // Offline mode is reported as a Timeout with a TaskCanceledException, so callers
	            // see it the same way as a real timeout.
	            return new TaskResult<T>()
	            {
		            Exception = new TaskCanceledException("Emulate no network is active"),
		            Status = StatusCode.Timeout
	            };
            }

	        TaskResult<T> result;

	        if (CheckEmptyUrl(url, out result))
		        return result;

	        result = await methodToWrap(url).ConfigureAwait(false);
	        if (result.Exception != null)
	        {
		        // Both the client timeout and caller cancellation surface as
		        // TaskCanceledException, so both map to Timeout; any other exception maps to
		        // Error.
		        if (result.Exception is TaskCanceledException)
		        {
			        result.Status = StatusCode.Timeout;
			        Logger.Write("HTTP Client error: timed out");
		        }
		        else 
		        {
			        result.Status = StatusCode.Error;
			        Logger.Write("HTTP Client error: " + result.Exception.Message);
		        }
	        }
        
	        return result;

        }

        /// returns true if url is empty
        private static bool CheckEmptyUrl<T>(string url, out TaskResult<T> taskResult)
        {
	        taskResult = null;
	        if (!string.IsNullOrEmpty(url))
		        return false;
	        
	        Logger.Write("Http Client error: empty url");
	        // A null URL is treated the same as an empty one.
	        taskResult = new TaskResult<T>()
	        {
		        Exception = new Exception("Http Client error: empty url"),
		        Status = StatusCode.Error
	        };
	        return true;
        }
        
        /// <summary>
        /// Adds one debug menu item per entry, labelled with the name, a line break and host:port,
        /// that rebuilds the shared client through InitWithProxy. The first entry has null host and
        /// port, which restores a client without a proxy.
        /// </summary>
        public static Section AddCheatSection(Menu menu)
        {
	        var httpClientSection = menu.Section("Proxy");
            var ips = new string[][]
                      {
                          new[]{"none", (string) null, (string) null},
                          new[] { "tester1", "192.168.0.82", "8888" },
                          new[] { "tester2", "192.168.0.84", "8888" },
                          new[] { "tester3", "192.168.0.53", "8888" },
                          new[] { "tester4", "192.168.0.12", "8888" },
                          new[] { "tester5", "192.168.0.184", "8888" },
                          new[] { "tester6", "192.168.0.120", "8888" }
                      };
            // Each foreach iteration captures its own ip array, so each menu item applies its own
            // entry.
            foreach (var ip in ips)
	            httpClientSection.Item($"{ip[0]}\n{ip[1]}:{ip[2]}", 
					() => Instance.InitWithProxy(ip[1], ip[2]));

			return httpClientSection;
        }
    }
}
