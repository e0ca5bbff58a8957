/*
 * Holds enums and a small struct used across the game: debug display modes, a level position,
 * chest states stored with protobuf, gift kinds, notification flags, dialog origins and dictionary
 * modes.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Lime;
using ProtoBuf;
using Yuzu;

namespace Match
{
	public enum DebugInfoMode
	{
		Off,
		FPS_Only,
		Testing,
		Full,
		Perfomance,
		Memory,
		GlobalMap,
		CityMap,
		LevelTuning,
		Deeplink,
		BuildingRush,
		Transactions,
		LevelHelperBonus,
		MutableCity,
		VideoAds,
		Tournament,
		Config,
		LapsedPayer,
		CommunityGoal,
		SurpriseReward,
	}

	public struct LevelRecord
	{
		public int Level;
		public int Tier;
		public int BranchIndex;
	}

	/// <summary>
	/// Stored data keeps each state's numeric value, so inserting or reordering members changes
	/// what saved chests decode to.
	/// </summary>
	[ProtoContract]
	public enum ChestStatus
	{
		[ProtoEnum]
		Initial,
		[ProtoEnum]
		Activated,
		[ProtoEnum]
		Done,
	}

	public enum __AnniversaryGiftType
	{
		Undefined,
		Vouchers,
		PassportBadge,
		PassportBadge4Years,
	}

	public enum LocalNoteFlag
	{
		NONE = 0,
		/// <summary>
		/// Values are bit flags that can be combined with OR; NONE is zero.
		/// </summary>
		HEADS_UP_NOTIFICATION = 1 << 0,
		PROMPT_ASK_FOR_LIFE = 1 << 1,
	}

	public enum BalloonRaceDialogOrigin
	{
		ThresholdLeap,
		MapIcon,
		GlobalMapReward,
	}

	public enum DictionaryMode
	{
		Default,
		PC,
	}
}
