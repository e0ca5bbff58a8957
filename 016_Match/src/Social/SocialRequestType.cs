/*
 * Social request kinds, each tagged by a SocialRequest attribute with three arguments: a lowercase
 * key, a message text and an integer. Every key is distinct, so a key picks out one member.
 */
namespace Match.Social
{
	public enum SocialRequestType
	{
		/// <summary>
		/// Invite's text is the only one with no bracketed number before its wording.
		/// </summary>
		[SocialRequest("invite_friend", "Come Play Gummy Drop with me!", 0)]
		Invite,
		[SocialRequest("send_life", "[3]Here is a free life from me.", 0)]
		SendLife,
		[SocialRequest("request_life", "[4]I'm out of lives, can you send me some?", 0)]
		AskForLife,
		/// <summary>
		/// The five coin gifts share one text with a {0} composite-format placeholder and all pass
		/// 0; only the send_coins_N key and the member name tell them apart.
		/// </summary>
		[SocialRequest("send_coins_1", "[14253]Here's {0} more coins!", 0)]
		Send1Coin,
		[SocialRequest("send_coins_5", "[14253]Here's {0} more coins!", 0)]
		Send5Coins,
		[SocialRequest("send_coins_10", "[14253]Here's {0} more coins!", 0)]
		Send10Coins,
		[SocialRequest("send_coins_30", "[14253]Here's {0} more coins!", 0)]
		Send30Coins,
		[SocialRequest("send_coins_50", "[14253]Here's {0} more coins!", 0)]
		Send50Coins,
		[SocialRequest("request_money", "[10]I'm out of funds. Send me some coins.", 0)]
		AskForCoins,
		/// <summary>
		/// The third argument is nonzero only on the twelve tech, art and science gifts, ranging
		/// from 1000 to 10000; every other member, including each Ask request, passes 0.
		/// </summary>
		[SocialRequest("send_tech_500", "[757]You have {0} tech drops!", 1000)]
		Send500Tech,
		[SocialRequest("send_tech_2000", "[757]You have {0} tech drops!", 2000)]
		Send2000Tech,
		[SocialRequest("send_tech_5000", "[757]You have {0} tech drops!", 5000)]
		Send5000Tech,
		[SocialRequest("send_tech_10000", "[757]You have {0} tech drops!", 10000)]
		Send10000Tech,
		[SocialRequest("request_tech", "[15]I'm out of tech. Send me some.", 0)]
		AskForTech,
		[SocialRequest("send_art_500", "[758]You have {0} art drops!", 1000)]
		Send500Art,
		[SocialRequest("send_art_2000", "[758]You have {0} art drops!", 2000)]
		Send2000Art,
		[SocialRequest("send_art_5000", "[758]You have {0} art drops!", 5000)]
		Send5000Art,
		[SocialRequest("send_art_10000", "[758]You have {0} art drops!", 10000)]
		Send10000Art,
		[SocialRequest("request_art", "[20]I'm out of art. Send me some.", 0)]
		AskForArt,
		[SocialRequest("send_science_500", "[759]You have {0} science drops!", 1000)]
		Send500Science,
		[SocialRequest("send_science_2000", "[759]You have {0} science drops!", 2000)]
		Send2000Science,
		[SocialRequest("send_science_5000", "[759]You have {0} science drops!", 5000)]
		Send5000Science,
		[SocialRequest("send_science_10000", "[759]You have {0} science drops!", 10000)]
		Send10000Science,
		[SocialRequest("request_science", "[25]I'm out of science. Send me some.", 0)]
		AskForScience,
		/// <summary>
		/// From here to the end, item gifts use send_ keys with fixed texts and no placeholder,
		/// except the voucher packs.
		/// </summary>
		[SocialRequest("send_moves", "[26]Here are extra moves from me.", 0)]
		SendExtraMoves,
		[SocialRequest("send_lightning", "[5567]I've sent you a free Lightning Bolt!", 0)]
		SendLightning,
		[SocialRequest("send_energy", "[5568]I've sent you a free Combo boost!", 0)]
		SendEnergy,
		[SocialRequest("send_kites", "[5569]I've sent you a free Kites boost!", 0)]
		SendKites,
		[SocialRequest("send_plasma_ball", "[5570]I've sent you a free Plasma Strike!", 0)]
		SendPlasmaBall,
		[SocialRequest("send_shovel", "[5571]I've sent you a free Shovel!", 0)]
		SendShovel,
		[SocialRequest("send_time", "[5572]I've sent you an extra time!", 0)]
		SendExtraTime,
		[SocialRequest("send_earthquake", "[5573]I've sent you a free Quake!", 0)]
		SendEarthquake,
		[SocialRequest("send_wind", "[5574]I've sent you a free Wind!", 0)]
		SendWind,
		[SocialRequest("send_waterfall", "[5575]I've sent you a free Waterfall!", 0)]
		SendWaterfall,
		[SocialRequest("send_cloud", "[5576]I've sent you a free Rain Storm!", 0)]
		SendCloud,
		[SocialRequest("send_oasis", "[5577]I've sent you a free Oasis!", 0)]
		SendOasis,
		/// <summary>
		/// The three voucher packs share one text with a {0} placeholder; only their keys and names
		/// differ.
		/// </summary>
		[SocialRequest("send_vouchers_pack1", "[5578]I've sent you {0} vouchers!", 0)]
		SendVouchersPack1,
		[SocialRequest("send_vouchers_pack2", "[5578]I've sent you {0} vouchers!", 0)]
		SendVouchersPack2,
		[SocialRequest("send_vouchers_pack3", "[5578]I've sent you {0} vouchers!", 0)]
		SendVouchersPack3,
	}
}
