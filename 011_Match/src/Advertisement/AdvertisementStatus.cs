/*
 * Status values an advertisement can report, starting at NotStarted = 0.
 */
namespace Match.Advertisement
{
	public enum AdvertisementStatus
	{
		NotStarted,
		NotAvailable,
		Shown,
		Error,
		Completed,
	}
}
