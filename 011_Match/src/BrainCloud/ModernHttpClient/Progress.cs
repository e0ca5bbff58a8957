/*
 * Progress callback signature taking three byte counts as long integers.
 */
namespace BrainCloud.ModernHttpClient
{
	public delegate void ProgressDelegate(long bytes, long totalBytes, long totalBytesExpected);
}
