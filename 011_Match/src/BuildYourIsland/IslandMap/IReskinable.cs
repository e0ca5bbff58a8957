/*
 * Lets an object switch skins: it reports its current and available skins and applies a skin,
 * returning a WaitPredicate.
 */
using System.Collections.Generic;
using Lime;

namespace Match.BuildYourIsland.IslandMap
{
	public interface IReskinable
	{
		BasicSkin CurrentSkin { get; }
		IEnumerable<BasicSkin> AvailiableSkins { get; }
		bool AllowToSwitchReskinable { get; }
		WaitPredicate ApplySkinTypeUnsafe(BasicSkin skin, bool instant = false);
	}

	/// <summary>
	/// Typed variant whose new members hide the untyped ones, so implementers must provide both the
	/// typed and untyped CurrentSkin and AvailiableSkins.
	/// </summary>
	public interface IReskinable<T> : IReskinable where T : BasicSkin
	{
		new T CurrentSkin { get; }
		new IEnumerable<T> AvailiableSkins { get; }
		WaitPredicate ApplySkin(T skin, bool instant = false);
	}
}
