using System;
using System.Collections.Generic;
using System.Numerics;
using ProtoBuf;
using Yuzu;

namespace Match
{
	/// <summary>One outback challenge run: each level won gives a key, each key opens one of the nine chests.</summary>
	[ProtoContract]
	public class OutbackChallengeStatus
	{
		public const int ChestCount = 9;

		[YuzuMember, ProtoMember(1)]
		public DateTime Started;

		[YuzuMember, ProtoMember(2)]
		public int KeysCollected;

		[YuzuMember, ProtoMember(3)]
		public int ChestsOpenedBits;

		[YuzuMember, ProtoMember(4)]
		public List<string> UsedRewards;

		public int ChestsOpened => BitOperations.PopCount((uint)ChestsOpenedBits);
		public int UnusedKeys => KeysCollected - ChestsOpened;
		public bool AllKeysCollected => KeysCollected >= ChestCount;
	}
}
