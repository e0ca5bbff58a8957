/*
 * A disposable scroll view slot that exposes its root widget.
 */
using System;
using Lime;

namespace Match.BuildYourIsland
{
	public interface IScrollViewSlot : IDisposable
	{
		Widget Root { get; }
	}
}
