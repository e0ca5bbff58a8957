/*
 * Disposable content that fills its Avatars list with elements of one AvatarElementType.
 */
using System;
using System.Collections.Generic;

namespace Match.Avatars.SelectAvatarDialog
{
	public interface IAvatarElementsGroupContent : IDisposable
	{
		List<AvatarElement> Avatars { get; }
		void FillContentWithElementsOfType(AvatarElementType type, bool isPortrait);
	}
}
