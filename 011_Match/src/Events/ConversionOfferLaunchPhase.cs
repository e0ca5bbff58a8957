/*
 * Conversion offer launch phases: Limited or Permanent.
 */
namespace Match.Events
{
	public enum ConversionOfferLaunchPhase
	{
		Limited,
		Permanent,
	}
}
