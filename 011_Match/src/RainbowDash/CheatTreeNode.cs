/*
 * Platform bit flags whose combined members are unions of single bits, and a cheat-tree node
 * contract.
 */
using System;
using Lime;

namespace RainbowDash
{
	[Flags]
	public enum Platform
	{
		Win = 1 << 0,
		Mac = 1 << 1,
		Gameroom = 1 << 2,
		PC = 1 << 3,
		Amazon = 1 << 4,
		Google = 1 << 5,
		iOS = 1 << 6,
		/// <summary>
		/// Combined values: Android is 16|32=48, Mobile 112, Desktop 15, All 127.
		/// </summary>
		Android = Amazon | Google,
		Mobile = iOS | Amazon | Google,
		Desktop = Win | Mac | Gameroom | PC,
		All = Desktop | Mobile,
	}

	public interface ICheatTreeNode
	{
		Section Parent { get; set; }

		void EnsureCreated();

		string CheatIdText();
	}
}
