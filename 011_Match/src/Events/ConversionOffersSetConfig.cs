/*
 * Describes one offer set: the player types it targets, its offers, and its cooldown, restart
 * interval and duration.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using Match.Tutorial;
using static Match.PlayerSegmentator;

namespace Match.Events
{
	public class ConversionOffersSetConfig
	{
		public List<PlayerType> TargetPlayers;
		public List<ConversionOfferConfig> Content;
		public TimeSpan Cooldown;
		public TimeSpan RestartInterval;
		public TimeSpan Duration;
	}
}
