/*
 * Enumerates social request kinds, each tagged with a SocialRequestAttribute that holds a distinct
 * key string, a message text and, on some members, an int third argument. Values are implicit,
 * running from Invite at 0 to SendVouchersPack3 at 38, so inserting or reordering members shifts
 * every later value. Texts that contain {0} are composite-format strings and need one argument
 * when formatted; members that share a text differ only in their key.
 */
namespace Match.Social
{
	public enum SocialRequestType
	{
		/// <summary>
		/// Invite passes 0 as its third argument, while members without a third argument rely on
		/// the two-argument attribute constructor.
		/// </summary>
		[SocialRequestAttribute("invite_friend", "Come Play Gummy Drop with me!", 0)]
		Invite,

		[SocialRequestAttribute("send_life", "[3]Here is a free life from me.")]
		SendLife,

		[SocialRequestAttribute("request_life", "[4]I'm out of lives, can you send me some?")]
		AskForLife,

		/// <summary>
		/// The five coin members share one {0} text, so the amount shown comes from the format
		/// argument rather than the text; their values run from 3 to 7.
		/// </summary>
		[SocialRequestAttribute("send_coins_1", "[14253]Here's {0} more coins!")]
		Send1Coin,

		[SocialRequestAttribute("send_coins_5", "[14253]Here's {0} more coins!")]
		Send5Coins,

		[SocialRequestAttribute("send_coins_10", "[14253]Here's {0} more coins!")]
		Send10Coins,

		[SocialRequestAttribute("send_coins_30", "[14253]Here's {0} more coins!")]
		Send30Coins,

		[SocialRequestAttribute("send_coins_50", "[14253]Here's {0} more coins!")]
		Send50Coins,

		[SocialRequestAttribute("request_money", "[10]I'm out of funds. Send me some coins.")]
		AskForCoins,

		/// <summary>
		/// The tech, art and science send members pass an explicit third argument, and each group
		/// has four members; for example, Send500Tech to Send10000Tech take values 9 to 12.
		/// </summary>
		[SocialRequestAttribute("send_tech_500", "[757]You have {0} tech drops!", 1000)]
		Send500Tech,

		[SocialRequestAttribute("send_tech_2000", "[757]You have {0} tech drops!", 2000)]
		Send2000Tech,

		[SocialRequestAttribute("send_tech_5000", "[757]You have {0} tech drops!", 5000)]
		Send5000Tech,

		[SocialRequestAttribute("send_tech_10000", "[757]You have {0} tech drops!", 10000)]
		Send10000Tech,

		/// <summary>
		/// Like the life and coin requests, the tech, art and science requests have no {0}
		/// placeholder and no third argument.
		/// </summary>
		[SocialRequestAttribute("request_tech", "[15]I'm out of tech. Send me some.")]
		AskForTech,

		[SocialRequestAttribute("send_art_500", "[758]You have {0} art drops!", 1000)]
		Send500Art,

		[SocialRequestAttribute("send_art_2000", "[758]You have {0} art drops!", 2000)]
		Send2000Art,

		[SocialRequestAttribute("send_art_5000", "[758]You have {0} art drops!", 5000)]
		Send5000Art,

		[SocialRequestAttribute("send_art_10000", "[758]You have {0} art drops!", 10000)]
		Send10000Art,

		[SocialRequestAttribute("request_art", "[20]I'm out of art. Send me some.")]
		AskForArt,

		[SocialRequestAttribute("send_science_500", "[759]You have {0} science drops!", 1000)]
		Send500Science,

		[SocialRequestAttribute("send_science_2000", "[759]You have {0} science drops!", 2000)]
		Send2000Science,

		[SocialRequestAttribute("send_science_5000", "[759]You have {0} science drops!", 5000)]
		Send5000Science,

		[SocialRequestAttribute("send_science_10000", "[759]You have {0} science drops!", 10000)]
		Send10000Science,

		[SocialRequestAttribute("request_science", "[25]I'm out of science. Send me some.")]
		AskForScience,

		/// <summary>
		/// Each member from SendExtraMoves at 24 through SendOasis at 35 has its own fixed text
		/// with no placeholder.
		/// </summary>
		[SocialRequestAttribute("send_moves", "[26]Here are extra moves from me.")]
		SendExtraMoves,

		[SocialRequestAttribute("send_lightning", "[5567]I've sent you a free Lightning Bolt!")]
		SendLightning,

		[SocialRequestAttribute("send_energy", "[5568]I've sent you a free Combo boost!")]
		SendEnergy,

		[SocialRequestAttribute("send_kites", "[5569]I've sent you a free Kites boost!")]
		SendKites,

		[SocialRequestAttribute("send_plasma_ball", "[5570]I've sent you a free Plasma Strike!")]
		SendPlasmaBall,

		[SocialRequestAttribute("send_shovel", "[5571]I've sent you a free Shovel!")]
		SendShovel,

		[SocialRequestAttribute("send_time", "[5572]I've sent you an extra time!")]
		SendExtraTime,

		[SocialRequestAttribute("send_earthquake", "[5573]I've sent you a free Quake!")]
		SendEarthquake,

		[SocialRequestAttribute("send_wind", "[5574]I've sent you a free Wind!")]
		SendWind,

		[SocialRequestAttribute("send_waterfall", "[5575]I've sent you a free Waterfall!")]
		SendWaterfall,

		[SocialRequestAttribute("send_cloud", "[5576]I've sent you a free Rain Storm!")]
		SendCloud,

		[SocialRequestAttribute("send_oasis", "[5577]I've sent you a free Oasis!")]
		SendOasis,

		/// <summary>
		/// The three voucher packs share one {0} text and differ only in key, at values 36 to 38.
		/// </summary>
		[SocialRequestAttribute("send_vouchers_pack1", "[5578]I've sent you {0} vouchers!")]
		SendVouchersPack1,

		[SocialRequestAttribute("send_vouchers_pack2", "[5578]I've sent you {0} vouchers!")]
		SendVouchersPack2,

		[SocialRequestAttribute("send_vouchers_pack3", "[5578]I've sent you {0} vouchers!")]
		SendVouchersPack3
	}
}
