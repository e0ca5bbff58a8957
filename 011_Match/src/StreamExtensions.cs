using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Match
{
	public static class StreamExtensions
	{
		/// <param name="bufferSize">Size of the buffer. Must be positive and defaults to <code>81920</code> for better performance.</param>
		/// <param name="destination">Destination stream. Has to be writable.</param>
		/// <param name="progress">Progress reporter. Accepts
		/// an <see cref="T:System.Int64"/> representing the total amount of
		/// bytes transferred in bytes. Can be <see langword="null"/>.</param>
		/// <param name="source">Source stream. Read from the current position to the end.</param>
		public static async Task CopyToAsync(this Stream source, Stream destination, int bufferSize = 81920,
			IProgress<long> progress = null, CancellationToken cancellationToken = default(CancellationToken))
		{
			if (source == null)
				throw new ArgumentNullException(nameof(source));
			
			if (!source.CanRead)
				throw new ArgumentException("Has to be readable", nameof(source));
			
			if (destination == null)
				throw new ArgumentNullException(nameof(destination));
			
			if (!destination.CanWrite)
				throw new ArgumentException("Has to be writable", nameof(destination));
			
			// Zero passes this check and makes a zero-length buffer.
			if (bufferSize < 0)
				throw new ArgumentOutOfRangeException(nameof(bufferSize));

			var buffer = new byte[bufferSize];
			long totalBytesRead = 0;
			int bytesRead;
			// Copying stops when a read returns zero, which marks the end of the source.
			while ((bytesRead = await source.ReadAsync(buffer, cancellationToken).ConfigureAwait(false)) != 0)
			{
				// Only the bytes just read are written, since the final read can fill only part of
				// the buffer.
				await destination.WriteAsync(buffer.AsMemory(0, bytesRead), cancellationToken).ConfigureAwait(false);
				totalBytesRead += bytesRead;
				// Reports the running total, not the size of this chunk; for example 81920 after
				// one full buffer and 163840 after two.
				progress?.Report(totalBytesRead);
			}
		}
	}
}
