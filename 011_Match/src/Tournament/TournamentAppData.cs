/*
 * Holds tournament settings saved with app data: a current config index and the two flags
 * LocalPlayer reads, under cheats, to use the machine name and to derive the rave id from the
 * name.
 */
using System;
using ProtoBuf;
using Yuzu;
using Match.Tournament;

namespace Match.Tournament
{
	[ProtoContract]
	public class TournamentAppData : ICloneable
	{
		#region ICloneable Members

		/// <summary>
		/// A memberwise copy is enough because every field is an int or a bool.
		/// </summary>
		public TournamentAppData DeepClone()
		{
			return (TournamentAppData)this.MemberwiseClone();
		}

		object ICloneable.Clone()
		{
			return this.DeepClone();
		}

		#endregion

		[YuzuMember]
		[ProtoMember(1)]
		public int CurrentConfig { get; set; }


		[YuzuMember]
		[ProtoMember(2)]
		public bool UseMachineName { get; set; }

		[YuzuMember]
		[ProtoMember(3)]
		public bool LinkRaveIdToName { get; set; }
	}
}
