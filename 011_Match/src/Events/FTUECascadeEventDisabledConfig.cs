/*
 * Keeps every default setting but always reports the event as disabled.
 */
namespace Match.Events
{
	public class FTUECascadeEventDisabledConfig : FTUECascadeEventConfig
	{
		public override bool Enabled => false;
	}
}
