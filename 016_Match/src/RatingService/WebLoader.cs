/*
 * Downloads resources over HTTP on background tasks and returns them through TaskResult. The
 * bitmap and texture loaders share a private step that copies the whole response into a
 * MemoryStream, then rewind it and decode it once control is back on the coroutine. The XML loader
 * parses inside the background task. Failures are written to the console and leave
 * taskResult.Value unset, so callers test it for null.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Lime;
using System.Net;
using System.Xml;

namespace Match.RatingService
{
	internal static class WebLoader
	{
		private static IEnumerator<object> LoadTextureStreamFromURL(string url, TaskResult<MemoryStream> taskResult)
		{
			MemoryStream textureStream = new MemoryStream();
			bool success = false;

			yield return Task.ExecuteAsync(() =>
				{
					try
					{
						using (var webClient = new WebClient())
						{
							using (Stream textureTransferStream = webClient.OpenRead(url))
							{
								// Success is set only once the stream has opened; an IOException
								// during the copy clears it again, and a WebException while
								// opening leaves it false.
								success = true;
								try
								{
									textureTransferStream.CopyTo(textureStream);
								}
								catch (IOException e)
								{
									success = false;
									System.Console.WriteLine("LoadTextureFromUrl({0}) failed: {1}.", url, e.Message);
								}
							}
						}
					}
					catch (WebException e)
					{
						System.Console.WriteLine("LoadTextureFromUrl({0}) failed: {1}.", url, e.Message);
					}
				});

			// On failure the partially filled stream is not handed out, so a caller never sees a
			// truncated image.
			if (success)
				taskResult.Value = textureStream;
		}
		public static IEnumerator<object> LoadBitmapFromUrlTask(string url, TaskResult<Bitmap> taskResult)
		{
			TaskResult<MemoryStream> textureTaskResult = new TaskResult<MemoryStream>();
			yield return LoadTextureStreamFromURL(url, textureTaskResult);
			if (textureTaskResult.Value != null)
			{
				MemoryStream textureStream = textureTaskResult.Value;
				Bitmap bitmap = new Bitmap();
				// CopyTo left the position at the end, so it must be rewound before decoding.
				textureStream.Position = 0;
				bitmap.LoadFromStream(textureStream);
				taskResult.Value = bitmap;
				textureStream.Dispose();

			}
		}

		public static IEnumerator<object> LoadTextureFromUrlTask(string url, TaskResult<ITexture> taskResult)
		{
			TaskResult<MemoryStream> textureTaskResult = new TaskResult<MemoryStream>();
			yield return LoadTextureStreamFromURL(url, textureTaskResult);
			if (textureTaskResult.Value != null)
			{
				MemoryStream textureStream = textureTaskResult.Value;
				Texture2D texture = new Texture2D();
				textureStream.Position = 0;
				texture.LoadImage(textureStream, true);
				taskResult.Value = texture;
				textureStream.Dispose();
			}
		}

		public static IEnumerator<object> LoadXMLFromUrlTask(string url, TaskResult<XmlDocument> taskResult)
		{
			yield return Task.ExecuteAsync(() =>
			{
				try
				{
					using (var webClient = new WebClient())
					{
						using (Stream stream = webClient.OpenRead(url))
						{
							XmlDocument doc = new XmlDocument();
							doc.Load(stream);
							// Set from the background thread and read by the caller only after the
							// yield completes.
							taskResult.Value = doc;
						}
					}
				}
				catch (WebException e)
				{
					System.Console.WriteLine("LoadXMLFromUrlTask({0}) failed: {1}.", url, e.Message);
				}
			});
		}
	}
}
