/*
 * Avatar unlock condition reporting whether it is met, plus goal and tag strings.
 */
namespace Match.Avatars
{
	public interface IUnlockCondition
	{
		bool IsSatisfied { get; }
		string Goal { get; }
		string Tag { get; }
	}
}
