/*
 * Extends ISocialManager with a Rave-initialized check that reads Raven's shared instance on
 * Android and CyvaRio.bfgRave on other platforms.
 */
using System;
using Lime;
using Match.SocialManager;
using Raven = Com.Dalrivel.Belvadex.Bfgreporting.BfgRave;

namespace Match
{
	public static class ISocialManagerExtensions
	{
		public static bool IsRaveInitialized(this ISocialManager sm)
		{
			return OperatingSystem.IsAndroid() ? Raven.SharedInstance().IsRaveInitialized : CyvaRio.bfgRave.IsRaveInitialized;
		}
	}
}
