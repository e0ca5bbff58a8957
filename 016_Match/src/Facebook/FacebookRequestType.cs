/*
 * Lists the social requests the game can send or ask for. Each value carries an FBRequestAttribute
 * with a request identifier, a message and, for tech, art and science gifts, a resource amount.
 */
namespace Match.Facebook
{
	/// <summary>
	/// Each Id string is distinct, so a received identifier maps back to exactly one value; keep
	/// new identifiers unique.
	/// </summary>
	public enum FacebookRequestType
	{
		/// <summary>
		/// Messages use the same bracketed-number prefix form that FacebookUser passes to Localize.
		/// </summary>
		[FBRequest("send_life", "[3]Here is a free life from me.")]
		SendLife,

		/// <summary>
		/// Entries that ask friends for something use identifiers beginning with request_ and give
		/// no resource amount.
		/// </summary>
		[FBRequest("request_life", "[4]I'm out of lives, can you send me some?")]
		AskForLife,

		/// <summary>
		/// The coin amounts appear only in the message text; these entries set no ResourceValue, so
		/// it stays 0.
		/// </summary>
		[FBRequest("send_coins_1", "[5]Here's 10 more coins!")]
		Send1Coin,

		[FBRequest("send_coins_5", "[6]Here's 50 more coins!")]
		Send5Coins,

		[FBRequest("send_coins_10", "[7]Here's 100 more coins!")]
		Send10Coins,

		[FBRequest("send_coins_30", "[8]Here's 300 more coins!")]
		Send30Coins,

		[FBRequest("send_coins_50", "[9]Here's 500 more coins!")]
		Send50Coins,

		[FBRequest("request_money", "[10]I'm out of funds. Send me some coins.")]
		AskForCoins,

		/// <summary>
		/// The third argument is the ResourceValue: this entry carries 1000, and the message has a
		/// {0} slot for a formatted amount.
		/// </summary>
		[FBRequest("send_tech_500", "[757]You have {0} tech drops!", 1000)]
		Send500Tech,

		[FBRequest("send_tech_2000", "[757]You have {0} tech drops!", 2000)]
		Send2000Tech,

		[FBRequest("send_tech_5000", "[757]You have {0} tech drops!", 5000)]
		Send5000Tech,

		[FBRequest("send_tech_10000", "[757]You have {0} tech drops!", 10000)]
		Send10000Tech,

		[FBRequest("request_tech", "[15]I'm out of tech. Send me some.")]
		AskForTech,

		/// <summary>
		/// Art gifts mirror the tech gifts: the same four amounts and one shared message per
		/// resource.
		/// </summary>
		[FBRequest("send_art_500", "[758]You have {0} art drops!", 1000)]
		Send500Art,

		[FBRequest("send_art_2000", "[758]You have {0} art drops!", 2000)]
		Send2000Art,

		[FBRequest("send_art_5000", "[758]You have {0} art drops!", 5000)]
		Send5000Art,

		[FBRequest("send_art_10000", "[758]You have {0} art drops!", 10000)]
		Send10000Art,

		[FBRequest("request_art", "[20]I'm out of art. Send me some.")]
		AskForArt,

		/// <summary>
		/// Science gifts follow the same pattern as the art and tech gifts, with their own message
		/// number.
		/// </summary>
		[FBRequest("send_science_500", "[759]You have {0} science drops!", 1000)]
		Send500Science,

		[FBRequest("send_science_2000", "[759]You have {0} science drops!", 2000)]
		Send2000Science,

		[FBRequest("send_science_5000", "[759]You have {0} science drops!", 5000)]
		Send5000Science,

		[FBRequest("send_science_10000", "[759]You have {0} science drops!", 10000)]
		Send10000Science,

		[FBRequest("request_science", "[25]I'm out of science. Send me some.")]
		AskForScience,

		/// <summary>
		/// The boost and extra-move gifts below use fixed messages with no placeholder and no
		/// resource amount.
		/// </summary>
		[FBRequest("send_moves", "[26]Here are extra moves from me.")]
		SendExtraMoves,

		[FBRequest("send_lightning", "[5567]I've sent you a free Lightning Bolt!")]
		SendLightning,

		[FBRequest("send_energy", "[5568]I've sent you a free Combo boost!")]
		SendEnergy,

		[FBRequest("send_kites", "[5569]I've sent you a free Kites boost!")]
		SendKites,

		[FBRequest("send_plasma_ball", "[5570]I've sent you a free Plasma Strike!")]
		SendPlasmaBall,

		[FBRequest("send_shovel", "[5571]I've sent you a free Shovel!")]
		SendShovel,

		[FBRequest("send_time", "[5572]I've sent you an extra time!")]
		SendExtraTime,

		[FBRequest("send_earthquake", "[5573]I've sent you a free Quake!")]
		SendEarthquake,

		[FBRequest("send_wind", "[5574]I've sent you a free Wind!")]
		SendWind,

		[FBRequest("send_waterfall", "[5575]I've sent you a free Waterfall!")]
		SendWaterfall,

		[FBRequest("send_cloud", "[5576]I've sent you a free Rain Storm!")]
		SendCloud,

		[FBRequest("send_oasis", "[5577]I've sent you a free Oasis!")]
		SendOasis,

		/// <summary>
		/// The three voucher packs share one message with a {0} slot but set no ResourceValue.
		/// </summary>
		[FBRequest("send_vouchers_pack1", "[5578]I've sent you {0} vouchers!")]
		SendVouchersPack1,

		[FBRequest("send_vouchers_pack2", "[5578]I've sent you {0} vouchers!")]
		SendVouchersPack2,

		[FBRequest("send_vouchers_pack3", "[5578]I've sent you {0} vouchers!")]
		SendVouchersPack3
	}
}
