namespace Match.Components
{
	/// <summary>Base of the HUD components (Lives).</summary>
	public abstract class Component
	{
	}
}
